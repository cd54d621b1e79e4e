// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.WebCommon
{
    /// <summary>
    /// Named flags packed into bits: the position of a name in the list given to the constructor is
    /// the position of its bit in the written bytes.
    /// </summary>
    public class FENMEROBitContainerCollection
    {
        private readonly List<string> m_lNames;
        private readonly bool[] m_abValues;

        public FENMEROBitContainerCollection(List<string> Names)
        {
            m_lNames = new List<string>(Names);
            m_abValues = new bool[m_lNames.Count];
        }

        public bool this[string Name]
        {
            get { return m_abValues[IndexOf(Name)]; }
            set { m_abValues[IndexOf(Name)] = value; }
        }

        private int IndexOf(string Name)
        {
            int iIndex = m_lNames.IndexOf(Name);
            if (iIndex < 0)
            {
                throw new KeyNotFoundException(Name);
            }
            return iIndex;
        }

        public void GetBinarySerialization(SerializationWriter writer)
        {
            byte[] abBytes = new byte[(m_abValues.Length + 7) / 8];
            for (int i = 0; i < m_abValues.Length; i++)
            {
                if (m_abValues[i])
                {
                    abBytes[i / 8] |= (byte)(1 << (i % 8));
                }
            }
            writer.Write(abBytes);
        }

        public void LoadBinarySerialization(SerializationReader reader)
        {
            byte[] abBytes = reader.ReadBytes((m_abValues.Length + 7) / 8);
            for (int i = 0; i < m_abValues.Length; i++)
            {
                m_abValues[i] = (abBytes[i / 8] & (1 << (i % 8))) != 0;
            }
        }
    }
}
