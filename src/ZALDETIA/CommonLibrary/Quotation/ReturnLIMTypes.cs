namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Whether a line item master is a return, and of what.
    /// </summary>
    public enum ReturnLIMTypes
    {
        NotReturnLIM,
        ReturnMaster
    }
}
