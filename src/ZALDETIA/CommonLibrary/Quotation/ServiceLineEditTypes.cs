namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// How a service line is edited.
    /// </summary>
    public enum ServiceLineEditTypes
    {
        eNewServiceLine,
        eCreateServiceOrderFromService
    }
}
