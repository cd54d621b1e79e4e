using System;
using System.Diagnostics;

namespace ZALDETIA.Autoloader.Shared
{
    /// <summary>
    /// The figures of an update run's download: the chunks done of the total, the average transfer
    /// rate (KB/s) and the time left, and the KB fetched from the caches and from the server.
    /// Each buffer is a download stage (a file list or a zip download) whose unpacking adds to the
    /// time left.
    /// </summary>
    public class DownloadInfo
    {
        private readonly Stopwatch m_oTimer = new Stopwatch();
        private double m_dSeconds;
        private double m_dTimedKB;
        private int m_iChunksDone;

        /// <summary>The chunks of the whole run (Autoloader.TotalFileSize counts them).</summary>
        public long TotalChunks { get; set; }

        public int Buffers { get; private set; }

        public double TotalKBFromCache { get; private set; }

        public double TotalKBFromServer { get; private set; }

        public void AddBuffer()
        {
            this.Buffers++;
        }

        public void StartTimer()
        {
            m_oTimer.Restart();
        }

        /// <summary>Ends the timing of one chunk of the size given (0 for a failed chunk, which counts no chunk).</summary>
        public void StopTimer(double ChunkSizeInKB)
        {
            m_oTimer.Stop();
            m_dSeconds += m_oTimer.Elapsed.TotalSeconds;
            m_dTimedKB += ChunkSizeInKB;
            if (ChunkSizeInKB > 0)
                m_iChunksDone++;
        }

        public void AddToTotalFilesKB(bool FromCache, double ChunkSizeInKB)
        {
            if (FromCache)
                this.TotalKBFromCache += ChunkSizeInKB;
            else
                this.TotalKBFromServer += ChunkSizeInKB;
        }

        public double CurrentAvgTransferRate
        {
            get { return m_dSeconds > 0 ? m_dTimedKB / m_dSeconds : 0; }
        }

        public int PercentCompleted
        {
            get { return this.TotalChunks > 0 ? (int)Math.Min(100, m_iChunksDone * 100 / this.TotalChunks) : 0; }
        }

        /// <summary>The time left at the average time a chunk took, plus a second for each buffer to unpack.</summary>
        public string EstTimeLeft
        {
            get
            {
                double dPerChunk = m_iChunksDone > 0 ? m_dSeconds / m_iChunksDone : 0;
                double dLeft = Math.Max(0, this.TotalChunks - m_iChunksDone) * dPerChunk + this.Buffers;
                return TimeSpan.FromSeconds(Math.Round(dLeft)).ToString();
            }
        }
    }
}
