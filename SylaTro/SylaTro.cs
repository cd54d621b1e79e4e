/*
 * Runs the FENMERO connectivity tests with a username and password from the command line, prints
 * each pipe-delimited result row to the console, and emails an HTML table of the results when any
 * test fails or when a third argument is given. Main parses the arguments, runs the tests, and
 * builds the message. GetApplicationVersion and GetPKVersion supply the version lines at the foot
 * of the mail. ReadMailServerSettings changes the shared static mail fields just before the SMTP
 * client is built, so configured host, port and SSL values take effect only from that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using ZALDETIA.CommonLibrary;
using ZALDETIA.FENMEROConnectivityTests;
using ZALDETIA.ApplicationConfiguration;

namespace SylaTro
{
    /// <summary>
    /// Command-line entry point that runs the FENMERO connectivity tests and emails the results
    /// when a test fails or when sending on pass is requested.
    /// </summary>
    public class SylaTro
    {
        // Email Constants
        private static string EMAIL_SUBJECT_FAIL = "FENMERO Connectivity Test Failure";
        private static string EMAIL_SUBJECT_PASS = "FENMERO Connectivity Test Success";
        /// <summary>
        /// Host, port and SSL flag are only defaults; ReadMailServerSettings may overwrite these
        /// static fields from appSettings, while the sender address and password are never reread.
        /// </summary>
        private static string EMAIL_CLIENT = "pod51010.outlook.com";
        private static string EMAIL_ADDRESS = "testapp@mailer.example";
        private static int EMAIL_PORT = 587;
        private static string EMAIL_PASSWORD = "<SMTP_PASSWORD>";
        private static bool EMAIL_ENABLE_SSL = true;

        // Other Constants
        private static string APP_VERSION_FILE = "FENMERO_App.ver";

        /// <summary>
        /// Accepts exactly two or three arguments; any other count prints usage and exits without
        /// running tests or sending mail.
        /// </summary>
        private static void Main(string[] args)
        {
            // Local Variable Declarations
            clsApplicationConfiguration clsAppConfig;
            string strUsername = String.Empty;
            string strPassword = String.Empty;
            MailMessage objEmail;
            SmtpClient objSMTPClient;
            bool blnSendOnPass = false;
            List<string> lstResults;
            bool blnAllTestsPassed;
            StringBuilder sbdHTMLResults;
            
            // Verify argument list
            if (args.Length == 2)
            {
                strUsername = args[0];
                strPassword = args[1];
            }
            else if (args.Length == 3)
            {
                strUsername = args[0];
                strPassword = args[1];
                // The third argument's text is never inspected, so "SylaTro.exe user pw no" still
                // turns on mailing when all tests pass.
                blnSendOnPass = true;
            }
            else
            {
                System.Console.WriteLine();
                System.Console.WriteLine("Usage: SylaTro.exe username password [sendonpass]");

                return;
            }

            // Run connectivity tests
            System.Console.WriteLine();

            // Run All Tests Silently from App
            var objTestCase = new FENMEROConnectivityTests(string.Empty, strUsername, strPassword, false);
            // The overall pass flag decides whether mail is sent; lstResults holds one
            // pipe-delimited row per message, which both the console and HTML output split on '|'.
            blnAllTestsPassed = objTestCase.RunAllTests(out lstResults);

            // Display test results
            if (lstResults != null)
            {
                if (lstResults.Count > 0)
                {
                    System.Console.WriteLine("Test Results:");
                }
                foreach (string strResult in lstResults)
                {
                    // Pipes become tabs for console columns, so "ERROR|Login|Timed out" prints as
                    // three tab-separated fields.
                    System.Console.WriteLine(strResult.Replace('|', '\t'));
                }
            }

            // Send Email if configured to do so
            if (blnSendOnPass || !blnAllTestsPassed)
            {
                // The configuration object is created only when a mail will be sent, and it
                // supplies the single recipient address.
                clsAppConfig = new clsApplicationConfiguration();
                objEmail = new MailMessage();
                
                // Send an email regardless of whether tests failed or passed 
                // if the option is specified on the command line
                try
                {
                    // Create Email
                    objEmail.IsBodyHtml = true;
                    objEmail.From = new MailAddress(EMAIL_ADDRESS);
                    objEmail.Subject = blnAllTestsPassed ? EMAIL_SUBJECT_PASS : EMAIL_SUBJECT_FAIL;
                    // A failed run gets the failure subject and High priority; a passing run sent
                    // because of the third argument gets Normal.
                    objEmail.Priority = blnAllTestsPassed ? MailPriority.Normal : MailPriority.High;
                    objEmail.To.Add(new MailAddress(clsAppConfig.ConnectivityTestCompanyEmail));

                    // Build email body
                    sbdHTMLResults = new StringBuilder();
                    // The words passed or failed are joined into the format string, and the date
                    // and time come from two separate reads of the local clock.
                    sbdHTMLResults.AppendFormat("On {0} at {1}, the FENMERO connectivity tests " + (blnAllTestsPassed ? "passed" : "failed") + " with the following messages:\n<br>\n<br>\n",
                        DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
                    sbdHTMLResults.AppendLine("<table border=\"1\" style=\"padding-right:8px\">");
                    // Add Header Row
                    sbdHTMLResults.AppendLine("\t<tr style=\"font-weight:bold;\">");
                    sbdHTMLResults.AppendLine("\t<td>Result</th>");
                    sbdHTMLResults.AppendLine("\t<td>Test</th>");
                    sbdHTMLResults.AppendLine("\t<td>Message</th>");
                    sbdHTMLResults.AppendLine("\t</tr>");
                    // Add Test Result Rows
                    foreach (string strResult in lstResults)
                    {
                        sbdHTMLResults.AppendLine("\t<tr>");
                        // Add cells with applicable formatting
                        foreach (string strCell in strResult.Split('|'))
                        {
                            // Default Cell Style
                            var strStyle = string.Empty;
                            // Make errors red and bold
                            if (strCell.ToUpper().Trim() == "ERROR")
                            {
                                // Matching trims and ignores case, so a cell reading " error " is
                                // styled red and bold, but it is written out untrimmed.
                                strStyle = " style=\"color:red; font-weight:bold;\" ";
                            }
                            sbdHTMLResults.AppendFormat("\t\t<td{0}>{1}</td>\n", strStyle, strCell);
                        }
                        sbdHTMLResults.AppendLine("\t</tr>");
                    }
                    sbdHTMLResults.AppendLine("</table><br>");
                    // The version lines follow the table, using &nbsp between each label and its
                    // value.
                    sbdHTMLResults.AppendLine("Application Version:&nbsp" + GetApplicationVersion() + "<br>");
                    sbdHTMLResults.AppendLine("PK Version:&nbsp" + GetPKVersion());
                    objEmail.Body = sbdHTMLResults.ToString();

                    // Send Email
                    ReadMailServerSettings();
                    // ReadMailServerSettings runs here, after the body is built, so its overrides
                    // apply to this client. A bad setting throws into the catch below.
                    objSMTPClient = new SmtpClient(EMAIL_CLIENT)
                        {
                            UseDefaultCredentials = false,
                            Credentials = new NetworkCredential(EMAIL_ADDRESS, EMAIL_PASSWORD),
                            EnableSsl = EMAIL_ENABLE_SSL,
                            Port = EMAIL_PORT
                        };
                    // Any exception while building or sending, including from configuration,
                    // version lookups or settings parsing, is printed and Main still ends
                    // normally.
                    objSMTPClient.Send(objEmail);
                }
                catch (Exception objEx)
                {
                    // Don't stop because of an email failure
                    System.Console.WriteLine(objEx.ToString());
                }
            }
        }
        // End of Main

        /// <summary>
        /// The mail server named above is replaced by the one the program's settings
        /// (SylaTro.exe.config appSettings EMAIL_CLIENT, EMAIL_PORT, EMAIL_ENABLE_SSL) name, when set.
        /// </summary>
        private static void ReadMailServerSettings()
        {
            System.Collections.Specialized.NameValueCollection settings = System.Configuration.ConfigurationManager.AppSettings;
            // A missing key returns null, so the current value is kept.
            EMAIL_CLIENT = settings["EMAIL_CLIENT"] ?? EMAIL_CLIENT;
            // int.Parse throws on non-numeric text such as "587a", and that exception reaches
            // Main's catch, so no mail is sent.
            EMAIL_PORT = settings["EMAIL_PORT"] != null ? int.Parse(settings["EMAIL_PORT"]) : EMAIL_PORT;
            // bool.Parse accepts "true" or "false" in any case, and any other text throws.
            EMAIL_ENABLE_SSL = settings["EMAIL_ENABLE_SSL"] != null ? bool.Parse(settings["EMAIL_ENABLE_SSL"]) : EMAIL_ENABLE_SSL;
        }

        /// <summary>
        /// Returns only the first line of the version file, resolved against the current working
        /// directory, or a fixed message when the file is absent. An empty file also gives that
        /// message, since ReadLine returns null.
        /// </summary>
        private static string GetApplicationVersion()
        {
            string appVersion = "Application version not found";
            //check that file exists
            if (System.IO.File.Exists(APP_VERSION_FILE))
            {
                using (System.IO.StreamReader textFile = System.IO.File.OpenText(APP_VERSION_FILE))
                {
                    string tempString = "";
                    if ((tempString = textFile.ReadLine()) != null)
                    {
                        appVersion = tempString;
                    }
                }
            }

            return appVersion;
        }

        private static string GetPKVersion()
        {
            ZALDETIA.ApplicationObject.clsApplicationObject appObj = new ZALDETIA.ApplicationObject.clsApplicationObject();
            // Reads every configurator from local data and keeps the largest PKVersion. For
            // versions 3, 7 and 5, the loop leaves highestPK at 7.
            ConfiguratorStructList configuratorStructs = appObj.LocalDataAccess.GetAllConfigurators();

            // Find highest PK version
            int highestPK = int.MinValue;

            for (int index = 0; index < configuratorStructs.Count; index++)
            {
                ConfiguratorStruct configurator = configuratorStructs[index];
                if (configurator.PKVersion > highestPK)
                {
                    highestPK = configurator.PKVersion;
                }
            }

            // int.MinValue acts as the marker for no configurators found. A configurator whose
            // PKVersion is itself int.MinValue therefore also yields the not-found text.
            if (highestPK == int.MinValue)
            {
                return "PK version not found";
            }

            return highestPK.ToString();
        }
    }
}
