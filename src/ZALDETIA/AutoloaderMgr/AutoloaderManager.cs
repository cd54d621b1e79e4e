using System;
using System.Net;
using System.Windows.Forms;
using ZALDETIA.CommonLibrary;
using ZALDETIA.User;

namespace ZALDETIA.AutoloaderMgr
{
    /// <summary>Runs the autoloader for the login: checks the update service, downloads and applies the updates.</summary>
    public static class AutoloaderManager
    {
        /// <summary>
        /// Checks for updates with the program's session, or, when the update service does not
        /// take it, by signing in to the service with the user's name and password; downloads the
        /// files that differ and puts them in place (after a backup of the program folder).
        /// AnyUpdatesFound tells whether the check found files to update or did not finish.
        /// The service's address comes from the settings file in RootDirectory (RemoteServer1 and
        /// AutoloaderService, as handed in here).
        /// </summary>
        public static AutoloaderAction CheckForUpdates(IASIProgressCallback2 Callback, string RootDirectory, string SessionID, string RemoteServer1, string AutoloaderService,
            bool SecureService, Guid UserID, bool AllowBackgroundAutoloader, string ApplicationName, bool SkipAutoLoaderUpdate, bool ShowUI,
            ref bool AnyUpdatesFound, ref bool CustomDBUpdate, clsSessionCookie SessionCookie, string UserName, string Password)
        {
            AnyUpdatesFound = false;
            if (SkipAutoLoaderUpdate)
            {
                return AutoloaderAction.ThinClientSuccessfullyResetTo30;
            }
            Autoloader.Autoloader oAutoloader = new Autoloader.Autoloader(RootDirectory, !ShowUI);
            oAutoloader.UseSession(SessionID, UserID, UserName, Password);
            try
            {
                int iFiles;
                try
                {
                    iFiles = oAutoloader.CheckForUpdates();
                }
                catch (Exception ex) when (!(ex is WebException && ((WebException)ex).Response == null))
                {
                    // the service refused the program's session: sign in to it
                    if (oAutoloader.DoLogin(UserName, Password) != DialogResult.OK)
                    {
                        AnyUpdatesFound = true;
                        return AutoloaderAction.UpdateAborted;
                    }
                    iFiles = oAutoloader.CheckForUpdates();
                }
                if (iFiles == 0)
                {
                    return AutoloaderAction.ThinClientSuccessfullyResetTo30;
                }
                AnyUpdatesFound = true;
                if ((Callback != null && Callback.Canceled) || !oAutoloader.DownloadUpdates())
                {
                    return AutoloaderAction.UpdateAborted;
                }
            }
            catch (WebException)
            {
                // the update service cannot be reached: the program starts as it is
                AnyUpdatesFound = true;
                return AutoloaderAction.UpdateAborted;
            }
            try
            {
                oAutoloader.ApplyUpdates();
                return AutoloaderAction.ThinClientSuccessfullyResetTo30;
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException)
            {
                return AutoloaderAction.ThinClientFailedToResetTo30;
            }
        }
    }
}
