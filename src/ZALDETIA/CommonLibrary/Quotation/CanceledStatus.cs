namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Whether a line item is canceled.
    /// </summary>
    public enum CanceledStatus
    {
        False = 0,
        True = 1,
        /// <summary>The spelling the line-item list (026) uses for True.</summary>
        Canceled = True,
        /// <summary>A part line of an add-on's unit (AlviLin stops reading a unit's service codes there).</summary>
        Activated = 2,
        NotCanceled = False,
        FullyCanceled = Canceled
    }
}
