// Missing type of the common library, written from its callers (the WPF configurator controls of 016): one timing
// counter of the performance data list.
using System;
using System.Diagnostics;

namespace ZALDETIA.CommonLibrary
{
    [Serializable]
    public class ParadigmPerformance
    {
        [NonSerialized]
        private Stopwatch m_oStopwatch = new Stopwatch();

        public ParadigmPerformance(string Name, string Description)
        {
            this.Name = Name;
            this.Description = Description;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        /// <summary>The time counted between each Start and Stop, added up.</summary>
        public TimeSpan Elapsed { get { return m_oStopwatch.Elapsed; } }

        public void Start()
        {
            m_oStopwatch.Start();
        }

        public void Stop()
        {
            m_oStopwatch.Stop();
        }
    }
}
