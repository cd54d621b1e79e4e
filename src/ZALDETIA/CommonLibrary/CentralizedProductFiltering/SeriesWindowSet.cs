/*
 * Holds series and window-set pairings, with a combined series label, a filter for active series,
 * and a comparer that treats entries as equal when their series IDs match.
 */
namespace ZALDETIA.CommonLibrary.CentralizedProductFiltering
{
    using System.Collections.Generic;
    using System.Linq;

    public class SeriesWindowSetInfo
    {
        public string sSeriesDisplayName { get; set; }


        public int iSeriesID { get; set; }


        public bool bActiveSeries { get; set; }


        public string sSeriesBackEndName { get; set; }


        public int iWindowSetID { get; set; }


        public string sWindowSetName { get; set; }


        public string sSeriesName 
        {
            get 
            {
                // Example: display name Oak with backend name OAK1 gives "Oak (OAK1)"; when the
                // two names are equal, only the display name is returned.
                return !(this.sSeriesDisplayName.Equals(this.sSeriesBackEndName)) ? this.sSeriesDisplayName + " (" + this.sSeriesBackEndName + ")":this.sSeriesDisplayName;
            }
        }
    }

    public class SeriesWindowSetInfoList : List<SeriesWindowSetInfo>
    {
        public IEnumerable<SeriesWindowSetInfo> ActiveSeries
        {
            get
            {
                // An empty list yields null rather than an empty sequence; otherwise the filter
                // runs lazily each time it is enumerated.
                return this.Count > 0 ? this.Where(oSeriesWindowSetInfo => oSeriesWindowSetInfo.bActiveSeries):null;
            }
            private set { }
        }
    }

    public class SeriesWindowSetInfoComparer : IEqualityComparer<SeriesWindowSetInfo>
    {
       public bool Equals(SeriesWindowSetInfo object1, SeriesWindowSetInfo object2)
       {
           // Only iSeriesID counts, so Distinct with this comparer keeps one entry per series
           // regardless of window set.
           return object1.iSeriesID.Equals(object2.iSeriesID);
       }

       public int GetHashCode(SeriesWindowSetInfo obj)
       {
           return obj.iSeriesID.GetHashCode();
       }
    }
}
