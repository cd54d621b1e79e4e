using System;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// What a line edit or new line through EditItemShared (ZALDETIA.QuoteManagement) gave: the
    /// line and whether the quote changed.
    /// </summary>
    public class EditItemSharedResults
    {
        public Guid LineItemMasterID { get; set; }
        public bool Changed { get; set; }
        public string ErrorMessage { get; set; }
    }
}
