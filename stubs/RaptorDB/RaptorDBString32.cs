// Stand-in for the RaptorDB key/value store: keeps the pairs in one file (FileName + ".kv"),
// read whole when opened and written back on Shutdown when something changed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RaptorDB
{
    public class RaptorDBString32 : ARaptorDBString
    {
        private readonly string m_sFile;
        private readonly bool m_bReadOnly;
        private readonly Dictionary<string, byte[]> m_dicValues;
        private bool m_bDirty;
        private bool m_bShutdown;

        public RaptorDBString32(string FileName, bool CaseInsensitive, bool ReadOnly)
        {
            // RaptorDB itself keeps its data in separate data and index files, while this stub
            // keeps every pair in this one file and reads it whole in Load.
            m_sFile = FileName + ".kv";
            m_bReadOnly = ReadOnly;
            m_dicValues = new Dictionary<string, byte[]>(CaseInsensitive ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
            Load();
        }

        /// <summary>The third flag (AllowDuplicates) has no effect here: a key holds one value.</summary>
        public RaptorDBString32(string FileName, bool CaseInsensitive, bool AllowDuplicates, bool ReadOnly)
            : this(FileName, CaseInsensitive, ReadOnly)
        {
        }

        private void Load()
        {
            if (!File.Exists(m_sFile))
            {
                return;
            }
            using (BinaryReader r = new BinaryReader(File.OpenRead(m_sFile), Encoding.UTF8))
            {
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    string sKey = r.ReadString();
                    int iLength = r.ReadInt32();
                    m_dicValues[sKey] = r.ReadBytes(iLength);
                }
            }
        }

        public override bool Get(string Key, out byte[] Value)
        {
            return m_dicValues.TryGetValue(Key, out Value);
        }

        public override void Set(string Key, byte[] Value)
        {
            if (m_bReadOnly)
            {
                throw new InvalidOperationException("The store " + m_sFile + " is open read-only.");
            }
            m_dicValues[Key] = Value;
            m_bDirty = true;
        }

        public override void Shutdown()
        {
            if (m_bShutdown)
            {
                return;
            }
            m_bShutdown = true;
            if (!m_bDirty)
            {
                return;
            }
            string sDir = Path.GetDirectoryName(Path.GetFullPath(m_sFile));
            Directory.CreateDirectory(sDir);
            using (BinaryWriter w = new BinaryWriter(File.Create(m_sFile), Encoding.UTF8))
            {
                foreach (KeyValuePair<string, byte[]> kvp in m_dicValues)
                {
                    w.Write(kvp.Key);
                    w.Write(kvp.Value.Length);
                    w.Write(kvp.Value);
                }
            }
            m_bDirty = false;
        }
    }
}
