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

        /// <summary>A log that drops, when it is opened, the time-stamped entries older than DaysToKeep days.</summary>
        public LogUtility(string Path, string FileName, bool TimeStamp, int DaysToKeep)
            : this(Path, FileName, TimeStamp)
        {
            lock (m_oLock)
            {
                if (!File.Exists(m_sFile))
                {
                    return;
                }
                DateTime dtOldest = DateTime.Now.AddDays(-DaysToKeep);
                string[] asLines = File.ReadAllLines(m_sFile);
                string[] asKept = asLines.Where(l =>
                {
                    DateTime dtEntry;
                    int iSpace = l.IndexOf(' ');
                    return iSpace <= 0 || !DateTime.TryParse(l.Substring(0, iSpace), out dtEntry) || dtEntry >= dtOldest;
                }).ToArray();
                if (asKept.Length != asLines.Length)
                {
                    File.WriteAllLines(m_sFile, asKept);
                }
            }
        }

        public void PostMessage(Exception Error)
        {
            PostMessage(Error == null ? string.Empty : Error.ToString());
        }

        /// <summary>Logs an error's message with its source and stack trace.</summary>
        public void PostMessage(string Message, string Source, string StackTrace)
        {
            PostMessage(Message + Environment.NewLine + "Source: " + Source + Environment.NewLine + StackTrace);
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
