using System.Text;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Compresses text for storage (e.g. the database's "...Comp" columns) and back, as UTF-8
    /// in GZip form.
    /// </summary>
    public static class Zip
    {
        public static byte[] ZipData(string data)
        {
            return Ionic.Zlib.GZipStream.CompressBuffer(Encoding.UTF8.GetBytes(data));
        }

        public static byte[] ZipData(byte[] data)
        {
            return Ionic.Zlib.GZipStream.CompressBuffer(data);
        }

        public static byte[] UnZipDataByte(byte[] data)
        {
            return Ionic.Zlib.GZipStream.UncompressBuffer(data);
        }

        public static string UnZipData(byte[] data)
        {
            return Encoding.UTF8.GetString(Ionic.Zlib.GZipStream.UncompressBuffer(data));
        }
    }
}
