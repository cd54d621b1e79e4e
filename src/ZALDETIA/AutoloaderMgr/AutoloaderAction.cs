namespace ZALDETIA.AutoloaderMgr
{
    /// <summary>How an update check at login ended.</summary>
    public enum AutoloaderAction
    {
        /// <summary>The program is up to date (after applying the updates found).</summary>
        ThinClientSuccessfullyResetTo30,
        /// <summary>The updates are more than the login can apply: the autoloader program is to run.</summary>
        ThinClientFileExceeded,
        /// <summary>The updates were downloaded but could not be put in place.</summary>
        ThinClientFailedToResetTo30,
        /// <summary>The update check or download did not finish: the program starts as it is.</summary>
        UpdateAborted
    }
}
