// Stand-in for the product's hidden file decryption (PKInfo.dat): not part of this source, so it
// decodes nothing and always refuses.
using System;

namespace ZALDETIA.CommonLibrary.Security
{
    public class Encryption
    {
        public Encryption(string Key)
        {
        }

        /// <summary>The decryption with the program's own key.</summary>
        public Encryption()
        {
        }

        public string Decrypt(string FilePath)
        {
            throw new NotSupportedException("The file decryption is not part of this source.");
        }
    }
}
