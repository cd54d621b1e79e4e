/*
 * Runs SylaTro.exe under mono as a separate process in a temporary program folder and checks both
 * its printed results and the failure report it mails. The server address points at a loopback
 * port that was opened and released at once, so the server check fails. LocalSmtpListener handles
 * one SMTP session on a background thread and keeps the DATA body. The test first runs with a
 * wrong password, waits for the listener thread to finish, and then runs with demo/demo to see the
 * local login pass.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ZALDETIA.ApplicationObject;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class SylaTroTests
    {
        /// <summary>Answers one SMTP session on 127.0.0.1 (no TLS, no AUTH) and keeps what DATA received.</summary>
        private sealed class LocalSmtpListener
        {
            /// <summary>
            /// Port 0 lets the operating system choose a free port, which Port reads back.
            /// </summary>
            private readonly TcpListener m_oListener = new TcpListener(IPAddress.Loopback, 0);
            private readonly Thread m_oThread;
            public string Message;

            public LocalSmtpListener()
            {
                m_oListener.Start();
                // A background thread, so a session that never arrives does not keep the test
                // process alive.
                m_oThread = new Thread(Serve) { IsBackground = true };
                m_oThread.Start();
            }

            public int Port => ((IPEndPoint)m_oListener.LocalEndpoint).Port;

            /// <summary>
            /// Join returns false if the session is still running when the timeout runs out.
            /// </summary>
            public bool Wait(int Milliseconds) => m_oThread.Join(Milliseconds);

            private void Serve()
            {
                // Only one client is accepted; after that session the listener is stopped.
                using (TcpClient oClient = m_oListener.AcceptTcpClient())
                using (NetworkStream oStream = oClient.GetStream())
                using (StreamReader oReader = new StreamReader(oStream, Encoding.ASCII))
                using (StreamWriter oWriter = new StreamWriter(oStream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                {
                    oWriter.WriteLine("220 localhost");
                    string sLine;
                    while ((sLine = oReader.ReadLine()) != null)
                    {
                        // Only the first word counts, in upper case; EHLO, MAIL, RCPT and any
                        // other verb get a plain 250 OK.
                        string sVerb = sLine.Split(' ')[0].ToUpperInvariant();
                        if (sVerb == "DATA")
                        {
                            oWriter.WriteLine("354 go on");
                            StringBuilder sb = new StringBuilder();
                            // Keeps headers and body line by line until a lone "." ends the data.
                            while ((sLine = oReader.ReadLine()) != null && sLine != ".")
                                sb.AppendLine(sLine);
                            Message = sb.ToString();
                            oWriter.WriteLine("250 queued");
                        }
                        else if (sVerb == "QUIT")
                        {
                            oWriter.WriteLine("221 bye");
                            break;
                        }
                        else
                        {
                            oWriter.WriteLine("250 OK");
                        }
                    }
                }
                // Also reached when the client disconnects without QUIT, since ReadLine then
                // returns null.
                m_oListener.Stop();
            }
        }

        [Fact]
        public void AFailedRunIsPrintedAndItsReportReachesTheLocalMailServer()
        {
            // SylaTro.exe and its assemblies (FENMEROConnectivityTests.dll, CommonLibrary) in a program folder of their own
            string sFolder = Path.Combine(Path.GetTempPath(), "pp056_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            // Copies the executables, assemblies, schema and configuration files from the test
            // output folder.
            foreach (string sFile in Directory.GetFiles(Path.GetDirectoryName(typeof(SylaTroTests).Assembly.Location)))
                if (sFile.EndsWith(".dll") || sFile.EndsWith(".exe") || sFile.EndsWith(".sql") || sFile.EndsWith(".dll.config"))
                    File.Copy(sFile, Path.Combine(sFolder, Path.GetFileName(sFile)));
            // the server port on this machine is closed; the local database is made from the schema that ships beside the program
            TcpListener oClosed = new TcpListener(IPAddress.Loopback, 0);
            // Binding to port 0 and releasing the port at once gives a port number where nothing
            // is listening afterwards.
            oClosed.Start();
            int nClosedPort = ((IPEndPoint)oClosed.LocalEndpoint).Port;
            oClosed.Stop();
            File.WriteAllText(Path.Combine(sFolder, "ParadigmPlus.settings.xml"),
                "<configuration><appSettings><add key=\"LocalBrabeRenDatabase\" value=\"ParadigmPlus.db3\" />" +
                "<add key=\"RemoteServer1\" value=\"http://127.0.0.1:" + nClosedPort + "/\" />" +
                "<add key=\"ConnectivityTestCompanyEmail\" value=\"support@example.test\" /></appSettings></configuration>");
            // Constructed only for its effect on the folder; the instance is not kept.
            new clsApplicationObject(sFolder);
            LocalSmtpListener oSmtp = new LocalSmtpListener();
            // Points SylaTro's mail settings at the listener, in plain text without SSL.
            File.WriteAllText(Path.Combine(sFolder, "SylaTro.exe.config"),
                "<configuration><appSettings><add key=\"EMAIL_CLIENT\" value=\"127.0.0.1\" /><add key=\"EMAIL_PORT\" value=\"" + oSmtp.Port +
                "\" /><add key=\"EMAIL_ENABLE_SSL\" value=\"false\" /></appSettings></configuration>");

            // Reads all standard output before WaitForExit, so a full output buffer cannot stall
            // the child process while the test waits.
            string Run(string Arguments)
            {
                ProcessStartInfo oStart = new ProcessStartInfo("mono", "SylaTro.exe " + Arguments)
                {
                    WorkingDirectory = sFolder,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                using (Process oProcess = Process.Start(oStart))
                {
                    string sText = oProcess.StandardOutput.ReadToEnd();
                    oProcess.WaitForExit();
                    return sText;
                }
            }
            // The wrong password makes the login check fail, and that failure makes SylaTro send
            // its report.
            string sOutput = Run("demo wrong");

            Assert.Contains("PASS\tLocal Database", sOutput);
            Assert.Contains("ERROR\tServer", sOutput);
            // without the server the user is checked against the local database (demo/demo)
            Assert.Contains("ERROR\tLogin\tUnsuccessfulNetworkLogin", sOutput);
            // Message is set on the listener thread, so it is read only after Wait confirms the
            // session ended; the run's output serves as the failure text.
            Assert.True(oSmtp.Wait(10000), sOutput);
            Assert.Contains("Subject: FENMERO Connectivity Test Failure", oSmtp.Message);
            Assert.Contains("support@example.test", oSmtp.Message);
            // The second run's mail is not awaited, because the listener has already stopped.
            Assert.Contains("PASS\tLogin", Run("demo demo"));
        }
    }
}
