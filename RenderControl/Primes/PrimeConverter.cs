using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// Reads a stored drawing: the serialized prime containers of a line.
    /// </summary>
    public class PrimeConverter
    {
        /// <summary>The prime containers serialized to a stream (read back by ConvertStreamToPrimes).</summary>
        public Stream ConvertPrimeToStream(ArrayList Primes)
        {
            MemoryStream oStream = new MemoryStream();
            new BinaryFormatter().Serialize(oStream, Primes);
            oStream.Position = 0;
            return oStream;
        }

        /// <summary>The prime containers of the stream; null when the stream is empty.</summary>
        public ArrayList ConvertStreamToPrimes(Stream Primes)
        {
            if (Primes == null || (Primes.CanSeek && Primes.Length == 0))
            {
                return null;
            }
            if (Primes.CanSeek)
            {
                Primes.Position = 0;
            }
            object oPrimes = new BinaryFormatter().Deserialize(Primes);
            return oPrimes as ArrayList ?? new ArrayList((ICollection)oPrimes);
        }
    }
}
