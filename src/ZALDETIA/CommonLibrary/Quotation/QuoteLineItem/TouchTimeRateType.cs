namespace ZALDETIA.CommonLibrary.Quotation.QuoteLineItem
{
    /// <summary>
    /// The rate a touch time is charged at. Callers (038, 041) store and pass the numeric value read from the
    /// custom configuration ("RateType"); the named values are not known from this code.
    /// </summary>
    public enum TouchTimeRateType
    {
    }
}
