/*
 * Runs the update engine end to end against an UpdateServerHost listening on a free local port.
 * Each test gets its own server, server folder and program folder. Files under the server's Files
 * folder are what the server offers, and files in the program folder are what the machine already
 * has. RunLoginUpdateCheck signs in as demo through AutoloaderManager.CheckForUpdates, and the
 * tests then inspect the program folder, its Backup folder, the manifest and the log files. The
 * last test calls Autoloader.ApplyUpdates directly on a program folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UpdateServer;
using Xunit;
using ZALDETIA.Autoloader;
using ZALDETIA.AutoloaderMgr;
using ZALDETIA.User;

namespace ParadigmPlus.Tests
{
    /// <summary>The update-server stand-in on a free port of this machine, serving a folder of its own; Users.txt holds demo/demo.</summary>
    internal sealed class LocalUpdateServer : IDisposable
    {
        private readonly UpdateServerHost m_oHost;

        public LocalUpdateServer()
        {
            // Binding to port 0 makes the system pick an unused loopback port. The listener is
            // stopped at once so the HTTP host can take that port.
            TcpListener oFree = new TcpListener(IPAddress.Loopback, 0);
            oFree.Start();
            this.Port = ((IPEndPoint)oFree.LocalEndpoint).Port;
            oFree.Stop();
            this.Folder = NewFolder("pp006server_");
            // demo with password demo is the one account written for the server; the refused
            // sign-in test passes "wrong" instead.
            File.WriteAllText(Path.Combine(this.Folder, "Users.txt"), "demo demo\n");
            // The host serves the same /AutoloaderService/ path that NewProgramFolder writes into
            // the settings.
            m_oHost = new UpdateServerHost(this.Folder, "http://localhost:" + this.Port + "/AutoloaderService/");
            m_oHost.Start();
        }

        public int Port { get; private set; }

        public string Folder { get; private set; }

        /// <summary>A program folder whose settings point the autoloader at this server.</summary>
        public string NewProgramFolder()
        {
            string sRoot = NewFolder("pp006root_");
            // RemoteServer1 is the only place these tests give the server's port; the URL passed
            // in RunLoginUpdateCheck has none.
            File.WriteAllText(Path.Combine(sRoot, "ParadigmPlus.settings.xml"),
                "<configuration><appSettings><add key=\"RemoteServer1\" value=\"http://localhost:" + this.Port + "/\" />" +
                "<add key=\"AutoloaderService\" value=\"/AutoloaderService/\" /></appSettings></configuration>");
            return sRoot;
        }

        public static string NewFolder(string Prefix)
        {
            // The GUID keeps folders of tests running side by side apart; nothing here deletes
            // them.
            string sFolder = Path.Combine(Path.GetTempPath(), Prefix + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }

        public void Dispose()
        {
            // Only the host is disposed; the folders created are not removed.
            m_oHost.Dispose();
        }
    }

    /// <summary>The update engine (006) against the update-server stand-in on this machine.</summary>
    public class AutoloaderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and calls Dispose after it, so every test
        /// starts with a fresh server on its own port and an empty program folder.
        /// </summary>
        private readonly LocalUpdateServer m_oServer = new LocalUpdateServer();
        private readonly string m_sRoot;
        private readonly string m_sServerFolder;

        public AutoloaderTests()
        {
            m_sRoot = m_oServer.NewProgramFolder();
            m_sServerFolder = m_oServer.Folder;
        }

        public void Dispose()
        {
            m_oServer.Dispose();
        }

        private static byte[] RandomBytes(int Length)
        {
            // Random content keeps the zipped transfer about as large as the file, and makes any
            // misplaced byte show up in the equality checks.
            byte[] ab = new byte[Length];
            new Random().NextBytes(ab);
            return ab;
        }

        private void ServerFile(string Name, byte[] Content)
        {
            // Names such as "Help/New.chm" keep their subfolder under Files, and that subfolder is
            // created first.
            string sPath = Path.Combine(m_sServerFolder, "Files", Name);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllBytes(sPath, Content);
        }

        private AutoloaderAction RunLoginUpdateCheck(string Password, out bool AnyUpdatesFound)
        {
            // Both ref flags start false. Afterwards AnyUpdatesFound tells whether updates were
            // found, even when the run was aborted, as in ARefusedSignInAbortsTheUpdate.
            AnyUpdatesFound = false;
            bool bCustomDB = false;
            // A new cookie is made for each run, and both its SessionID and the cookie itself are
            // passed.
            clsSessionCookie oCookie = new clsSessionCookie();
            return AutoloaderManager.CheckForUpdates(null, m_sRoot, oCookie.SessionID, "http://localhost/", "/AutoloaderService/", false, Guid.Empty,
                false, null, false, false, ref AnyUpdatesFound, ref bCustomDB, oCookie, "demo", Password);
        }

        [Fact]
        public void TheLoginsUpdateCheckDownloadsTheChangedFilesAndKeepsABackup()
        {
            // Program.dll differs from the local copy, Help/New.chm is new, and Data/Same.txt is
            // byte for byte the same. So two of the three files need fetching, which is the "2
            // files to update" the log must show.
            byte[] abNewProgram = RandomBytes(200 * 1024);   // several chunks
            byte[] abSame = RandomBytes(1000);
            byte[] abNewHelp = RandomBytes(500);
            ServerFile("Program.dll", abNewProgram);
            ServerFile("Help/New.chm", abNewHelp);
            ServerFile("Data/Same.txt", abSame);
            File.WriteAllText(Path.Combine(m_sRoot, "Program.dll"), "old program");
            Directory.CreateDirectory(Path.Combine(m_sRoot, "Data"));
            File.WriteAllBytes(Path.Combine(m_sRoot, "Data", "Same.txt"), abSame);

            bool bAnyUpdates;
            // ThinClientSuccessfullyResetTo30 is the result every successful run in these tests
            // returns.
            Assert.Equal(AutoloaderAction.ThinClientSuccessfullyResetTo30, RunLoginUpdateCheck("demo", out bAnyUpdates));

            Assert.True(bAnyUpdates);
            Assert.Equal(abNewProgram, File.ReadAllBytes(Path.Combine(m_sRoot, "Program.dll")));
            Assert.Equal(abNewHelp, File.ReadAllBytes(Path.Combine(m_sRoot, "Help", "New.chm")));
            // The replaced Program.dll is kept under Backup, and the backup does not copy itself
            // into Backup\Backup. A successful run leaves no manifest behind.
            Assert.Equal("old program", File.ReadAllText(Path.Combine(m_sRoot, "Backup", "Program.dll")));
            Assert.False(Directory.Exists(Path.Combine(m_sRoot, "Backup", "Backup")));
            Assert.False(File.Exists(Path.Combine(m_sRoot, "AutoloaderManifest.xml")));
            // only the changed file was asked for; the sign-in sent the machine's facts
            Assert.Contains("2 files to update", File.ReadAllText(Path.Combine(m_sRoot, "Autoloader.log")));
            Assert.Contains("MachineInformation", File.ReadAllText(Path.Combine(m_sServerFolder, "Machines.log")));
        }

        [Fact]
        public void AZippedFileOfMoreThanSixtyChunksArrivesWhole()
        {
            // With 66 full chunks of random data, the zipped file still needs more than 60 chunks.
            byte[] abLarge = RandomBytes(66 * UpdateServerHost.CHUNK_SIZE);   // random bytes do not shrink: over 60 chunks
            ServerFile("Large.dat", abLarge);

            bool bAnyUpdates;
            Assert.Equal(AutoloaderAction.ThinClientSuccessfullyResetTo30, RunLoginUpdateCheck("demo", out bAnyUpdates));
            Assert.Equal(abLarge, File.ReadAllBytes(Path.Combine(m_sRoot, "Large.dat")));
        }

        [Fact]
        public void AnUpToDateProgramFindsNoUpdates()
        {
            ServerFile("Program.dll", RandomBytes(100));
            // The local copy is byte-identical, so nothing is fetched and no Backup folder is
            // created.
            File.Copy(Path.Combine(m_sServerFolder, "Files", "Program.dll"), Path.Combine(m_sRoot, "Program.dll"));

            bool bAnyUpdates;
            Assert.Equal(AutoloaderAction.ThinClientSuccessfullyResetTo30, RunLoginUpdateCheck("demo", out bAnyUpdates));
            Assert.False(bAnyUpdates);
            Assert.False(Directory.Exists(Path.Combine(m_sRoot, "Backup")));
        }

        [Fact]
        public void ARefusedSignInAbortsTheUpdate()
        {
            ServerFile("Program.dll", RandomBytes(100));

            bool bAnyUpdates;
            // A refused sign-in aborts the run, yet AnyUpdatesFound is already true, and the
            // program folder gets no Program.dll.
            Assert.Equal(AutoloaderAction.UpdateAborted, RunLoginUpdateCheck("wrong", out bAnyUpdates));
            Assert.True(bAnyUpdates);
            Assert.False(File.Exists(Path.Combine(m_sRoot, "Program.dll")));
        }

        [Fact]
        public void AServerThatIsUpdatingAbortsTheDownload()
        {
            ServerFile("Program.dll", RandomBytes(3000));
            // Updating.flag in the server folder makes the server refuse the download.
            File.WriteAllText(Path.Combine(m_sServerFolder, "Updating.flag"), string.Empty);

            bool bAnyUpdates;
            Assert.Equal(AutoloaderAction.UpdateAborted, RunLoginUpdateCheck("demo", out bAnyUpdates));
            Assert.False(File.Exists(Path.Combine(m_sRoot, "Program.dll")));
            // the engine's own "server updating" branch ran (its log line), not an ordinary failure
            Assert.Contains("The update server is updating", File.ReadAllText(Path.Combine(m_sRoot, "Autoloader.log")));
            // the manifest keeps the file for the next run
            Assert.Contains("Program.dll", File.ReadAllText(Path.Combine(m_sRoot, "AutoloaderManifest.xml")));
        }

        [Fact]
        public void AFileLeftByAnEarlierRunWithTheWantedHashIsReusedWithoutDownload()
        {
            byte[] abProgram = RandomBytes(3000);
            ServerFile("Program.dll", abProgram);
            // an earlier run fetched it, then stopped; now the server would refuse every chunk
            string sEarlierRun = Path.Combine(Path.GetTempPath(), "Autoloader", "earlier" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sEarlierRun);
            File.WriteAllBytes(Path.Combine(sEarlierRun, "Program.dll"), abProgram);
            File.WriteAllText(Path.Combine(m_sServerFolder, "Updating.flag"), string.Empty);

            bool bAnyUpdates;
            Assert.Equal(AutoloaderAction.ThinClientSuccessfullyResetTo30, RunLoginUpdateCheck("demo", out bAnyUpdates));
            Assert.Equal(abProgram, File.ReadAllBytes(Path.Combine(m_sRoot, "Program.dll")));
            Assert.False(Directory.Exists(sEarlierRun));
        }

        [Fact]
        public void ApplyingBacksUpTheProgramAndDeletesTheListedFiles()
        {
            // Old.dll and OldFolder are listed for removal and Keep.dll is not. notes.donotcopy
            // checks that files with that extension are left out of the backup.
            File.WriteAllText(Path.Combine(m_sRoot, "Old.dll"), "old");
            Directory.CreateDirectory(Path.Combine(m_sRoot, "OldFolder", "Sub"));
            File.WriteAllText(Path.Combine(m_sRoot, "OldFolder", "Sub", "x.txt"), "x");
            File.WriteAllText(Path.Combine(m_sRoot, "Keep.dll"), "keep");
            File.WriteAllText(Path.Combine(m_sRoot, "notes.donotcopy"), "not backed up");
            // one line names nothing that exists and is passed over
            File.WriteAllText(Path.Combine(m_sRoot, "RemoveFiles.txt"), "Old.dll\n\nOldFolder\nMissing.dll\n");
            // the licence-named purge file is read but not decoded: it purges nothing
            File.WriteAllBytes(Path.Combine(m_sRoot, Autoloader.LICENSE_ENC), RandomBytes(64));

            // No server is involved here. Listed entries are copied into Backup, folders with
            // their subfolders, and then deleted; blank and missing entries are skipped.
            new Autoloader(m_sRoot, true).ApplyUpdates();

            Assert.False(File.Exists(Path.Combine(m_sRoot, "Old.dll")));
            Assert.False(Directory.Exists(Path.Combine(m_sRoot, "OldFolder")));
            Assert.True(File.Exists(Path.Combine(m_sRoot, "Keep.dll")));
            Assert.True(File.Exists(Path.Combine(m_sRoot, Autoloader.LICENSE_ENC)));
            Assert.Equal("old", File.ReadAllText(Path.Combine(m_sRoot, "Backup", "Old.dll")));
            Assert.Equal("x", File.ReadAllText(Path.Combine(m_sRoot, "Backup", "OldFolder", "Sub", "x.txt")));
            Assert.False(File.Exists(Path.Combine(m_sRoot, "Backup", "notes.donotcopy")));
        }
    }
}
