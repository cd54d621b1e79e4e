using System;

namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// The visibility setting of one layer name of a drawing.
    /// </summary>
    [Serializable]
    public class LayerTag
    {
        public string sName;
        public bool fVisible;

        public LayerTag(string Name, bool Visible)
        {
            sName = Name;
            fVisible = Visible;
        }

        public override string ToString()
        {
            return sName;
        }
    }
}
