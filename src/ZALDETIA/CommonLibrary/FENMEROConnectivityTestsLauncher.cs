/*
 * Looks for the connectivity tests library beside this assembly and optionally asks the user
 * first. It then loads the library by reflection, builds its tests object with the credentials and
 * runs all tests. It returns true only when the tests were launched.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Offers the connectivity tests (FENMEROConnectivityTests.dll beside the program) after a
    /// failed connection; nothing is offered when they are not installed.
    /// </summary>
    public static class FENMEROConnectivityTestsLauncher
    {
        public static bool TryPromptToRunTests(string ApplicationName, string UserName, string Password, bool Prompt)
        {
            // The file is looked for in the folder of this assembly, not in the working directory.
            string sFile = Path.Combine(Path.GetDirectoryName(typeof(FENMEROConnectivityTestsLauncher).Assembly.Location), "FENMEROConnectivityTests.dll");
            if (!File.Exists(sFile))
            {
                return false;
            }
            if (Prompt && MessageBox.Show("The server could not be reached. Run the connectivity tests?", "FENMERO Connectivity Tests", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return false;
            }
            try
            {
                // The constructor must take the application name, user name, password and a bool
                // (passed true); if the type is not found, CreateInstance returns null and the
                // next line throws into the catch.
                object oTests = Assembly.LoadFile(sFile).CreateInstance("ZALDETIA.FENMEROConnectivityTests.FENMEROConnectivityTests", false, BindingFlags.CreateInstance, null, new object[] { ApplicationName, UserName, Password, true }, null, null);
                // RunAllTests is matched by its two callback parameter types, and both callbacks
                // are passed null; without such a method GetMethod returns null and the Invoke
                // call throws, which the catch reports.
                oTests.GetType().GetMethod("RunAllTests", new Type[] { typeof(Action<bool>), typeof(Action<int[]>) }).Invoke(oTests, new object[] { null, null });
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to launch the tests." + Environment.NewLine + ex.Message, "FENMERO Connectivity Tests");
                return false;
            }
        }
    }
}
