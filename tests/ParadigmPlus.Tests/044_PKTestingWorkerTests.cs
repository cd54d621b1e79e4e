/*
 * Runs the PKTesting worker as a separate process on one test case and reads its result back from
 * the same file. The test copies the program's binaries and schema into a fresh folder. It
 * serialises a PKTestThread holding an application object, a PkTestingClass and an empty quote
 * into case.bin with BinaryFormatter, starts the worker under mono with that file name and waits
 * for it to exit. The worker is expected to overwrite case.bin with the finished case, or to leave
 * a case.bin.error file beside it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.PKTesting;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class PKTestingWorkerTests
    {
        [Fact]
        public void TheWorkerRunsTheCaseInItsFileAndWritesTheResultBack()
        {
            // the worker and the local database schema that ships beside the program, in a folder of their own
            string sFolder = Path.Combine(Path.GetTempPath(), "pp044_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sFolder);
            // Only the top level of the output folder is copied, and only files with these
            // extensions.
            foreach (string sFile in Directory.GetFiles(Path.GetDirectoryName(typeof(PKTestingWorkerTests).Assembly.Location)))
                if (sFile.EndsWith(".dll") || sFile.EndsWith(".exe") || sFile.EndsWith(".sql") || sFile.EndsWith(".dll.config"))
                    File.Copy(sFile, Path.Combine(sFolder, Path.GetFileName(sFile)));

            PKTestThread oCase = new PKTestThread
            {
                oAppObjectXML = new clsApplicationObject(sFolder).GetSerialization(),
                oPKTestingClassXML = new PkTestingClass().GetSerialization(),
                oQuoteBytes = new clsQuotation().GetBinarySerialization()
            };
            string sCaseFile = Path.Combine(sFolder, "case.bin");
            using (FileStream oOut = File.Create(sCaseFile))
                new BinaryFormatter().Serialize(oOut, oCase);

            int nExitCode;
            // The relative case.bin argument resolves against WorkingDirectory; with
            // UseShellExecute false, mono itself is started as the process.
            using (Process oProcess = Process.Start(new ProcessStartInfo("mono", "PKTestingWorker.exe case.bin") { WorkingDirectory = sFolder, UseShellExecute = false }))
            {
                oProcess.WaitForExit();
                nExitCode = oProcess.ExitCode;
            }

            // When an error file exists, its text becomes the assertion message, so the worker's
            // own report shows in the failure.
            Assert.False(File.Exists(sCaseFile + ".error"), File.Exists(sCaseFile + ".error") ? File.ReadAllText(sCaseFile + ".error") : null);
            PKTestThread oResult;
            using (FileStream oIn = File.OpenRead(sCaseFile))
                oResult = (PKTestThread)new BinaryFormatter().Deserialize(oIn);
            // a quote without lines has nothing that can fail: the case passes and the exit code says 1
            Assert.True(oResult.bSuccess);
            // oResultData must be an empty collection, not null.
            Assert.Empty(oResult.oResultData);
            Assert.Equal(1, nExitCode);
        }
    }
}
