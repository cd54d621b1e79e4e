namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// How a quote relates to the quote it was made from (StandardQuote: made on its own).
    /// </summary>
    public enum ChildQuoteTypes
    {
        StandardQuote,
        Alternative,
        OrderAlternative,
        Revision,
        InventoryOrder,
        ServiceOrder,
        Return,
        ContractAdjustment,
        CreditMemo,
        Contract,
        // the child kinds the quote-header add-on (036) checks
        Advanced,
        CompanionQuote,
        DuplicateQuote,
        Alternate = Alternative,
        Service = ServiceOrder,
        BusinessOnly
    }
}
