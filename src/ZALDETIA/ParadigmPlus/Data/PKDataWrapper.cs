// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Data of a PK object saved beside its library (binary serialized): loading reads a saved
    /// wrapper of the same kind and takes over its values.
    /// </summary>
    [Serializable]
    public abstract class PKDataWrapper
    {
        /// <summary>Reads the saved wrapper from the stream (types resolved through Binder when given).</summary>
        public void LoadBinarySerialization(Stream Data, SerializationBinder Binder = null)
        {
            BinaryFormatter oFormatter = new BinaryFormatter();
            if (Binder != null)
            {
                oFormatter.Binder = Binder;
            }
            object oLoaded = oFormatter.Deserialize(Data);
            if (oLoaded == null || oLoaded.GetType() != GetType())
            {
                throw new SerializationException("The data is not a " + GetType().Name + ".");
            }
            foreach (PropertyInfo oProperty in GetType().GetProperties())
            {
                if (oProperty.CanRead && oProperty.CanWrite && oProperty.GetIndexParameters().Length == 0)
                {
                    oProperty.SetValue(this, oProperty.GetValue(oLoaded, null), null);
                }
            }
        }
    }
}
