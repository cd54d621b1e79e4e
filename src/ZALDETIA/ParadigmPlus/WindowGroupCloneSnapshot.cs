// Missing type of the window model, written from its caller (011's global changes): the answers of a
// window group, taken so that another group (on another data access) can be given the same ones.
using System;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class WindowGroupCloneSnapshot
    {
        /// <summary>The group's unit configuration (AWindowGroup.GetSerialization).</summary>
        public string UnitConfiguration { get; set; }
    }
}
