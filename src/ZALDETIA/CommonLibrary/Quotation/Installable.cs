namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Whether a line can be installed, and whether its installation is added as a charge line.
    /// </summary>
    public enum Installable
    {
        No = 0,
        Yes = 1,
        CreateAsChargeLine = 2
    }
}
