namespace ZALDETIA.CommonLibrary.ABTesting
{
    /// <summary>
    /// Why an A/B test code was written on an order. None: assigned to the order itself;
    /// Alternate and Copy: carried over when the order was made an alternate or copied
    /// (ABTestCodeCollection.CloneForAlternate / CloneForCopy). These three count as active codes.
    /// Stored as int values in binary and XML data.
    /// </summary>
    public enum ABTestGroupReason
    {
        None = 0,
        Alternate = 1,
        Copy = 2
    }
}
