/*
 * Appends an exception to Error.log through LogUtility, formatted by
 * CommonFunctions.CreateErrorMessage; the one-argument overload uses ErrorHandler.GetAppPath, and
 * any failure is silently swallowed.
 */
using System;
using System.Windows.Forms;
using ZALDETIA.ParadigmPlus.Log;

namespace ZALDETIA.Errorhandler
{
    public static class ErrorLogging
    {
        public static void WriteToErrorLog(System.Exception exception)
        {
            WriteToErrorLog(exception, ErrorHandler.GetAppPath());
        }

        public static void WriteToErrorLog(System.Exception exception, string path)
        {
            try
            {
                LogUtility log = new LogUtility(path, "Error.log", false);

                log.PostMessage(CommonFunctions.CreateErrorMessage(exception));
            }
            catch
            {
            }
        }
    }
}
