using System;
using System.Security.Cryptography;
using System.Text;

namespace ZALDETIA.LocalDataAccess
{
    /// <summary>
    /// A user row of the local database. Passwords are kept as PBKDF2-SHA1 (1000 rounds, 32 bytes)
    /// of the password with the user's salt.
    /// </summary>
    internal class LocalUser
    {
        public Guid UserID;
        public byte[] Salt;
        public byte[] HashedPassword;
        public bool Manufacturer;
        public bool Active;
        public DateTime PasswordExpirationDate;
        public DateTime? LastOnlineLogin;
        public int MaxComputerNames;
        public string SecurityXML;

        public static byte[] HashPassword(string Password, byte[] Salt)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(Password), Salt, 1000))
            {
                return kdf.GetBytes(32);
            }
        }

        /// <summary>The plain password when given, else the hashed password handed in.</summary>
        public bool PasswordMatches(ZALDETIA.User.clsUser User)
        {
            byte[] btGiven = User.Password != null ? HashPassword(User.Password, this.Salt) : User.HashedPassword;
            if (btGiven == null || btGiven.Length != this.HashedPassword.Length)
            {
                return false;
            }
            int iDiff = 0;
            for (int i = 0; i < btGiven.Length; i++)
            {
                iDiff |= btGiven[i] ^ this.HashedPassword[i];
            }
            return iDiff == 0;
        }
    }
}
