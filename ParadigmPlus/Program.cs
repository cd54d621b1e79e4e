using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.Authenticate;
using ZALDETIA.CommonLibrary.TerminalServer;
using ZALDETIA.Errorhandler;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.ParadigmPlus.ClientApplication
{
    /// <summary>
    /// The program's start: errors go to the error report dialog, the application object is made
    /// from the settings beside the program, the login screen signs the user in (at once when a
    /// user name and password are given on the command line), then the main window runs.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => ShowError(e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => ShowError(e.ExceptionObject as Exception);

            clsApplicationObject appObject = new clsApplicationObject(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            Form1 mainForm = Start(appObject, args.Length >= 2 ? args[0] : null, args.Length >= 2 ? args[1] : null);
            if (mainForm == null)
            {
                return 1;
            }
            Application.Run(mainForm);
            return 0;
        }

        /// <summary>
        /// Logs the user in; on success returns the main window for that user, else null.
        /// </summary>
        public static Form1 Start(clsApplicationObject appObject, string userName, string password)
        {
            AProgrammingPoints programmingPoints = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig,
                string.IsNullOrEmpty(appObject.AppConfig.CustomizationPath) ? appObject.AppPath : appObject.AppConfig.CustomizationPath);
            string[] commandLine = Environment.GetCommandLineArgs();
            programmingPoints.BeforeLaunchBraberen(new BeforeLaunchBraberenInfo(appObject, commandLine.Length > 0 ? commandLine.Skip(1).ToArray() : commandLine));
            using (ZALDETIA.ParadigmPlus.SplashScreen.SplashScreen splash = new ZALDETIA.ParadigmPlus.SplashScreen.SplashScreen(
                appObject, appObject.AppConfig.ApplicationIconActual, false, TerminalServer.IsTerminalSession(),
                AuthApplications.ParadigmPlus, programmingPoints, false))
            {
                splash.SetTitleBar = appObject.AppConfig.ApplicationName;
                if (userName != null && password != null)
                {
                    splash.AutoLogin(userName, password);
                }
                if (splash.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
            }
            ErrorHandler.UserID = appObject.User.UserID;
            return new Form1(appObject, programmingPoints);
        }

        private static void ShowError(Exception error)
        {
            if (error == null)
            {
                return;
            }
            using (ErrorHandler oErrorHandler = new ErrorHandler(error))
            {
                oErrorHandler.ShowDialog();
            }
        }
    }
}
