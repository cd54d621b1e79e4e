namespace ZALDETIA.DealerIntegration.Framework
{
    /// <summary>
    /// Which list of additional fields is written; the name is the wrapper element's name.
    /// </summary>
    public enum AdditionalFieldType
    {
        AdditionalFields,
        CustomFields,
        LineItemExtraDataFields
    }
}
