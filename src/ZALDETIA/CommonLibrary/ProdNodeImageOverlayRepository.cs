// Missing type of the common library, written from its caller (011): the one shared store of the
// overlay images of product tree nodes, which the configurator fills from its host's serialization.
using System.Collections.Generic;
using System.Xml.Linq;

namespace ZALDETIA.CommonLibrary
{
    public class ProdNodeImageOverlayRepository
    {
        private static readonly ProdNodeImageOverlayRepository m_oInstance = new ProdNodeImageOverlayRepository();

        private readonly List<ProdNodeImageOverlay> m_lOverlays = new List<ProdNodeImageOverlay>();

        public static ProdNodeImageOverlayRepository Instance
        {
            get { return m_oInstance; }
        }

        /// <summary>Replaces the overlays by those of the serialization (one child element each).</summary>
        public void LoadSerialization(string Serialization)
        {
            lock (m_lOverlays)
            {
                m_lOverlays.Clear();
                foreach (XElement oOverlay in XElement.Parse(Serialization).Elements())
                {
                    m_lOverlays.Add(new ProdNodeImageOverlay());
                }
            }
        }
    }
}
