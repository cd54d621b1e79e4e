using System;
using System.Collections;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// A named layer of a prime container: the primes drawn on it and its display colour.
    /// </summary>
    [Serializable]
    public class LayerContainer
    {
        public ArrayList oPrimes;
        public string sLayerName;
        public Guid oLayerID;
        public Color color;
        private RectangleF m_oLimits;

        public LayerContainer()
        {
            oPrimes = new ArrayList();
            sLayerName = "";
            oLayerID = Guid.NewGuid();
            color = Color.White;
        }

        public LayerContainer(string LayerName) : this()
        {
            sLayerName = LayerName;
        }

        /// <summary>
        /// The bounds of the layer's primes, as last calculated.
        /// </summary>
        public RectangleF Limits
        {
            get { return m_oLimits; }
            set { m_oLimits = value; }
        }

        /// <summary>
        /// Adds a prime to the layer and widens the limits to hold it.
        /// </summary>
        public void AddPrime(object Prime)
        {
            oPrimes.Add(Prime);
            PrimeHelper.RecalculateLimits(this);
        }

        /// <summary>
        /// Returns a copy of the layer with copies of its primes.
        /// </summary>
        public LayerContainer Clone()
        {
            LayerContainer oLC = new LayerContainer(sLayerName);
            oLC.oLayerID = oLayerID;
            oLC.color = color;
            oLC.m_oLimits = m_oLimits;
            foreach (object oPrime in oPrimes)
            {
                if (oPrime is ADrawItems)
                    oLC.oPrimes.Add(((ADrawItems)oPrime).Clone());
                else if (oPrime is PrimeContainer)
                    oLC.oPrimes.Add(((PrimeContainer)oPrime).SmartClone());
                else
                    oLC.oPrimes.Add(oPrime);
            }
            return oLC;
        }
    }
}
