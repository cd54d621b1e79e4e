using System;
using System.Security.Cryptography;
using System.Text;

namespace ZALDETIA.Errorhandler
{
	/// <summary>
	/// Protects an error record for the current user (a SHA-256 checksum of the text, then the text,
	/// encrypted with the user's data protection scope).
	/// </summary>
	internal class BaseCampEncryption
	{
		public byte[] Encrypt(string Contents)
		{
			byte[] btText = Encoding.UTF8.GetBytes(Contents ?? string.Empty);
			byte[] btSum;
			using (SHA256 sha = SHA256.Create())
			{
				btSum = sha.ComputeHash(btText);
			}
			byte[] btAll = new byte[btSum.Length + btText.Length];
			Buffer.BlockCopy(btSum, 0, btAll, 0, btSum.Length);
			Buffer.BlockCopy(btText, 0, btAll, btSum.Length, btText.Length);
			return ProtectedData.Protect(btAll, null, DataProtectionScope.CurrentUser);
		}
	}
}
