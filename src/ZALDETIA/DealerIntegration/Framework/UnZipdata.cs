/*
 * Unpacks a zip archive held in memory that must contain exactly one entry, and returns that entry
 * either as raw bytes or as text. The text path picks the decoding from a leading UTF-8 byte-order
 * mark, and the public wrapper exposes that decoding to callers outside the assembly.
 */
using System.IO;
using System.Text;
using Ionic.Zip;

namespace ZALDETIA.DealerIntegration.Framework
{
	internal class CompressionLibrary
	{
		public static byte[] UnZipDataByte(byte[] aInData)
		{
			using (MemoryStream inStream = new MemoryStream(aInData))
			{
				using (ZipFile zip = ZipFile.Read(inStream))
				{
					zip.UseZip64WhenSaving = Zip64Option.Always;
					// An archive with zero entries or more than one raises BadReadException. With
					// one entry, the loop returns on its first pass.
					if (zip.Entries.Count == 1)
					{
						foreach (ZipEntry ze in zip)
						{
							using (MemoryStream ms = new MemoryStream())
							{   
								ze.Extract(ms);    
								return ms.ToArray();
							}
						}
					}
					else
					{
						throw new BadReadException("Expected 1 file in input zip stream, found: " + zip.Entries.Count);
					}
				}
			}
		   
			return null;
		}
		public static string UnZipData(byte[] inData)
		{
			using (MemoryStream inStream = new MemoryStream(inData))
			{
				using (ZipFile zip = ZipFile.Read(inStream))
				{
					zip.UseZip64WhenSaving = Zip64Option.Always;
					if (zip.Entries.Count == 1)
					{
						foreach (ZipEntry ze in zip)
						{
							using (MemoryStream ms = new MemoryStream())
							{
								ze.Extract(ms);
								return CompressionLibraryPublic.GetStringForDefaultOrUTF8WithBOMEncodedBinaryData(ms.ToArray());
							}
						}
					}
					else
					{
						throw new BadReadException("Expected 1 file in input zip stream, found: " + zip.Entries.Count);
					}
				}
			}
			return null;
		}
	}   


	/// <summary>
	/// Wrapping some public methods from the internal class.
	/// </summary>
	public class CompressionLibraryPublic
	{
		/// <summary>
		/// When the data starts with the UTF-8 mark, the first three bytes are dropped and the rest
		/// is decoded as UTF-8, so bytes EF BB BF 41 give "A". Anything else, including data
		/// shorter than three bytes, is decoded with Encoding.Default.
		/// </summary>
		public static string GetStringForDefaultOrUTF8WithBOMEncodedBinaryData(byte[] data)
		{
			// utf8 with BOM EF BB BF
			if (data.Length >= 3 &&
				data[0] == (byte)0xef && // 239
				data[1] == (byte)0xbb && // 187
				data[2] == (byte)0xbf)   // 191
				return Encoding.UTF8.GetString(data, 3, data.Length - 3);
			else // return the existing encoding.
				return Encoding.Default.GetString(data);
		}
	}
}
