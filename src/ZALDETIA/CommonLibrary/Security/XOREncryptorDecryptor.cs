// Stand-in for the product's hidden key helper (part 014's PKInfo.dat key): the helper and its key
// are not part of this source, so it decodes nothing and always refuses.
using System;

namespace ZALDETIA.CommonLibrary.Security
{
    public static class XOREncryptorDecryptor
    {
        public static string EncryptDecrypt(string Text)
        {
            throw new NotSupportedException("The key helper is not part of this source.");
        }
    }
}
