using System;

namespace ZALDETIA.GlobalChanges
{
    /// <summary>
    /// What a global series change does: the new series (or the window set to use, -1 for none)
    /// for the chosen line item masters.
    /// </summary>
    public class GlobalSeriesChangeOptions
    {
        public Guid[] LineItemMastersToChange { get; set; }
        public string NewSeries { get; set; }
        public int NewWindowSetID { get; set; } = -1;
    }
}
