/*
 * Maps serialized type names back to runtime types during deserialization. Names starting with
 * "com.asicode:" that mention window, grilleapp or grillepattern are resolved by having the
 * injected class factory build an object of that kind and returning its runtime type. All other
 * names load the named assembly directly.
 */
using ZALDETIA.ParadigmPlus;
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace ZALDETIA.ParadigmPlus.Data
{
    public class ClassFactorySerialLoader : SerializationBinder
    {
        private IASIClassFactory moClassFactory;

        public ClassFactorySerialLoader(IASIClassFactory classfactory)
        {
            moClassFactory = classfactory;
        }

        public sealed override Type BindToType(string assemblyName, string typeName)
        {
            if (assemblyName.StartsWith("com.asicode:"))
            {
                // The checks run in this order, so a name containing both "window" and a grille
                // word takes the window branch.
                if (assemblyName.ToLower().IndexOf("window") > 0)
                {
                    // The key is the text after the marker, so "MainWID42" gives "42".
                    String sKey = typeName.Substring(typeName.IndexOf("WID") + 3);
                    // Keeps only the text before the first comma, dropping version details; a name
                    // without a comma makes Substring throw.
                    String sAssemblyName = assemblyName.Substring(0, assemblyName.IndexOf(","));
                    return moClassFactory.GetObject("window", sKey, sAssemblyName, 0).GetType();
                }
                else if (assemblyName.ToLower().IndexOf("grilleapp") > 0)
                {
                    String sKey = typeName.Substring(typeName.IndexOf("GA") + 2);
                    String sAssemblyName = assemblyName.Substring(0, assemblyName.IndexOf(","));
                    return moClassFactory.GetObject("grilleapp", sKey, sAssemblyName, 0).GetType();
                }
                else if (assemblyName.ToLower().IndexOf("grillepattern") > 0)
                {
                    String sKey = typeName.Substring(typeName.IndexOf("GP") + 2);
                    String sAssemblyName = assemblyName.Substring(0, assemblyName.IndexOf(","));
                    return moClassFactory.GetObject("grillepattern", sKey, sAssemblyName, 0).GetType();
                }
                else return Assembly.Load(assemblyName).GetType(typeName);
               
            }
            else return Assembly.Load(assemblyName).GetType(typeName);
        }
    }
}
