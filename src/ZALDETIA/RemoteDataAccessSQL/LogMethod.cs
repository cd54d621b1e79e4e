using System;
using System.Diagnostics;

namespace ZALDETIA.RemoteDataAccessSQL
{
    /// <summary>
    /// Times one call of the server data layer: opened when the call begins, and on Dispose it
    /// writes a usage entry (method, machine, user, milliseconds) to the trace listeners.
    /// </summary>
    public class LogMethod : IDisposable
    {
        private readonly Guid m_gMachineID;
        private readonly Guid m_gUserID;
        private readonly string m_sMethod;
        private readonly Stopwatch m_oStopwatch;
        private bool m_bDisposed;

        public LogMethod(Guid MachineID, Guid UserID, string ConnectionString, string Method)
        {
            m_gMachineID = MachineID;
            m_gUserID = UserID;
            m_sMethod = Method;
            m_oStopwatch = Stopwatch.StartNew();
        }

        public void Dispose()
        {
            if (m_bDisposed)
            {
                return;
            }
            m_bDisposed = true;
            m_oStopwatch.Stop();
            Trace.WriteLine(string.Format("{0} machine {1} user {2} {3} ms", m_sMethod, m_gMachineID, m_gUserID, m_oStopwatch.ElapsedMilliseconds), "RemoteDataAccessSQL");
        }
    }
}
