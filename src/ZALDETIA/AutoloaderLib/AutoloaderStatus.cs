namespace ZALDETIA.AutoloaderLib
{
    /// <summary>The largest values the file and total progress bars of the status window take.</summary>
    public class AutoloaderStatus
    {
        public long MaxProgressBarValue { get; set; } = 1000;

        public long MaxTotalProgressBarValue { get; set; } = 1000;
    }
}
