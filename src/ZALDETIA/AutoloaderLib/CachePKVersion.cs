/*
 * Pairs a brand version with a cache location kind, starting each instance with a new BrandVersion
 * and the None location.
 */
namespace ZALDETIA.AutoloaderLib
{
    public class CachePKVersion
    {
        public BrandVersion BrandVersionInfo
        {
            get;
            set;
        }

        public PKCacheLocationType PKLocation
        {
            get;
            set;
        }

        public CachePKVersion()
        {
            Init();
        }

        /// <summary>
        /// Sets the defaults, so BrandVersionInfo starts non-null rather than empty.
        /// </summary>
        private void Init()
        {
            this.BrandVersionInfo = new BrandVersion();
            this.PKLocation = PKCacheLocationType.None;
        }
    }
}
