namespace ZALDETIA.AutoloaderLib
{
    /// <summary>Why an update run is cancelled: AutoCancel when the autoloader cancels it itself.</summary>
    public enum AutoloaderBaseCampCancelType
    {
        UserCancel,
        AutoCancel
    }
}
