using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to OverrideProductGroupFailMessage: the message shown for a line that product group
    /// filtering removes; the hook may replace it.
    /// </summary>
    public class OverrideProductGroupFailMessageParamInfo
    {
        public OverrideProductGroupFailMessageParamInfo(string message, clsLineItemMaster lineItemMaster)
        {
            Message = message;
            LineItemMaster = lineItemMaster;
        }

        public string Message { get; set; }
        public clsLineItemMaster LineItemMaster { get; private set; }
    }
}
