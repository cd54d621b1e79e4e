// Stand-in for the BinaryDiff patch library (006's PK patch files): applies a patch made of copy
// and add instructions to the old file's bytes. A patch is a series of records:
// 'C' offset length (copy that many bytes of the old file from offset) or 'A' length bytes
// (add the bytes), each number a little-endian 32-bit integer.
using System;
using System.IO;

namespace BinaryDiff
{
    public static class BinaryPatch
    {
        public static byte[] Apply(byte[] OldData, byte[] Patch)
        {
            using (BinaryReader oPatch = new BinaryReader(new MemoryStream(Patch)))
            using (MemoryStream oNew = new MemoryStream())
            {
                while (oPatch.BaseStream.Position < oPatch.BaseStream.Length)
                {
                    char cOp = (char)oPatch.ReadByte();
                    if (cOp == 'C')
                    {
                        int iOffset = oPatch.ReadInt32();
                        int iLength = oPatch.ReadInt32();
                        oNew.Write(OldData, iOffset, iLength);
                    }
                    else if (cOp == 'A')
                    {
                        byte[] abAdd = oPatch.ReadBytes(oPatch.ReadInt32());
                        oNew.Write(abAdd, 0, abAdd.Length);
                    }
                    else
                    {
                        throw new InvalidDataException("Not a patch: instruction " + cOp);
                    }
                }
                return oNew.ToArray();
            }
        }
    }
}
