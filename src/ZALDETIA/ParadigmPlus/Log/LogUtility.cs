using System;
using System.IO;
using System.Linq;

namespace ZALDETIA.ParadigmPlus.Log
{
    /// <summary>
    /// Appends messages to a log file in a folder; old entries can be kept for a number of days.
    /// </summary>
    public class LogUtility
    {
        private readonly string m_sFile;
        private readonly bool m_bTimeStamp;
        private static readonly object m_oLock = new object();

        public LogUtility(string Path, string FileName, bool TimeStamp)
        {
            m_sFile = System.IO.Path.Combine(Path ?? string.Empty, FileName);
            m_bTimeStamp = TimeStamp;
        }

        public void PostMessage(string Message)
        {
            lock (m_oLock)
            {
                File.AppendAllText(m_sFile, (m_bTimeStamp ? DateTime.Now.ToString("s") + " " : string.Empty) + Message + Environment.NewLine);
            }
        }
    }
}
