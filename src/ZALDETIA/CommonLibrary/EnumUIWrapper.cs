using System;
using System.Collections.Generic;
using System.Resources;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// An enum value shown in a list: ToString gives its text from the resources (keyed by the
    /// value's name), or the name when the resources have none.
    /// </summary>
    public class EnumUIWrapper<T> where T : struct
    {
        private readonly string m_sText;

        public EnumUIWrapper(T Value, ResourceManager Resources)
        {
            this.Value = Value;
            string sName = Value.ToString();
            m_sText = (Resources == null ? null : Resources.GetString(sName)) ?? sName;
        }

        public T Value { get; private set; }

        public override string ToString()
        {
            return m_sText;
        }

        public static List<EnumUIWrapper<T>> GetValues(ResourceManager Resources)
        {
            List<EnumUIWrapper<T>> lValues = new List<EnumUIWrapper<T>>();
            foreach (T eValue in Enum.GetValues(typeof(T)))
            {
                lValues.Add(new EnumUIWrapper<T>(eValue, Resources));
            }
            return lValues;
        }
    }
}
