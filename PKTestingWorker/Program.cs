using System;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.PKTesting;

namespace PKTestingWorker
{
    internal class Program
    {

        /// <summary>
        /// The exit code is 1 when the test case reports success and 0 when it fails or throws. The
        /// first argument must name the job file.
        /// </summary>
        private static int Main(string[] args)
        {
            return RunTest(args[0]) ? 1 : 0;
        }

        /// <summary>
        /// Reads a binary-serialized PKTestThread from the file, restores its shared static
        /// objects, runs the test case, and writes the updated thread back over the same file.
        /// </summary>
        public static bool RunTest(string FileName)
        {
            try
            {
                var oSerializtion = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                PKTestThread oPKTestThread;

                using (var inFile = new System.IO.FileStream(FileName, System.IO.FileMode.Open))
                {
                    oPKTestThread = oSerializtion.Deserialize(inFile) as PKTestThread;
                    inFile.Close();
                }

                // The static application object, testing class and quote are rebuilt from the
                // thread's serialized payloads before default result data is generated and the
                // case is processed.
                PKTestThread._oAppObject = new clsApplicationObject();
                PKTestThread._oAppObject.LoadSerialization(oPKTestThread.oAppObjectXML);

                PKTestThread._oPKTestingClass = new PkTestingClass();
                PKTestThread._oPKTestingClass.LoadSerialization(oPKTestThread.oPKTestingClassXML);

                PKTestThread._oQuote = new clsQuotation();
                ((AWTSBinarySerialization)PKTestThread._oQuote).LoadBinarySerialization(oPKTestThread.oQuoteBytes);
                oPKTestThread.oResultData = oPKTestThread.GenerateDefaultResultData(oPKTestThread);

                oPKTestThread.ProcessTestCase();

                // FileMode.Create truncates the input file, so the caller reads results back from
                // the path it supplied.
                using (var outFile = new System.IO.FileStream(FileName, System.IO.FileMode.Create))
                {
                    oSerializtion.Serialize(outFile, oPKTestThread);
                    outFile.Close();
                }
                return oPKTestThread.bSuccess;
            }
            catch (Exception oException)
            {
                // Any exception, including one during the write-back, is saved as text to a file
                // with an ".error" suffix, and the run reports failure.
                WriteErrorMessage(FileName + ".error", oException);
                return false;
            }
        }

        private static void WriteErrorMessage(string fileName, Exception error)
        {
            System.IO.File.WriteAllText(fileName, error.ToString());
        }
    }
}
