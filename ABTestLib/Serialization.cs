/*
 * Extension methods that turn ISerializable objects such as ABTest into XML fragment text with
 * DataContractSerializer, and back. Both directions get their serializer from GetSerializer. Its
 * known-type list is built once from the exported types of the ABTest and query-expression
 * assemblies, then cached in a static field.
 */
using ApplicationQuery.Expressions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

namespace ABTestLib
{
    public static class Serialization
    {
        private static Type[] _serializableTypes;

        /// <summary>
        /// Null or empty text throws ArgumentNullException. The reader accepts a fragment to match
        /// the writer, which omits the XML declaration, and an object not of type T comes back as
        /// null.
        /// </summary>
        public static T DataContractDeserialize<T>(this string value)
            where T: class, ISerializable
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            var serializer = Serialization.GetSerializer(typeof(T));
            using (var sr = new StringReader(value))
            using (var reader = XmlReader.Create(sr, new XmlReaderSettings()
                {
                    ConformanceLevel = ConformanceLevel.Fragment
                }))
            {
                return serializer.ReadObject(reader) as T;
            }
        }

        /// <summary>
        /// A type qualifies if it is an enum, has an interface named ISerializable, or carries an
        /// inherited or direct Serializable attribute. List&lt;AQueryExpression&gt; is added
        /// explicitly, and Union removes types listed twice.
        /// </summary>
        public static IEnumerable<Type> GetAllSerializableTypes()
        {
            if (_serializableTypes == null)
            {
                _serializableTypes = 
                    typeof(ABTest).Assembly.GetExportedTypes().Where(
                        t => t.IsEnum || t.GetInterface(typeof(ISerializable).Name) != null
                            || t.GetCustomAttributes(typeof(SerializableAttribute), true).Length > 0
                        ).Union(
                        typeof(AQueryExpression).Assembly.GetExportedTypes().Where(
                        t => t.IsEnum || t.GetInterface(typeof(ISerializable).Name) != null
                            || t.GetCustomAttributes(typeof(SerializableAttribute), true).Length > 0
                        )).Union(new Type[] { typeof(List<AQueryExpression>) }).ToArray();
            }
            return _serializableTypes;
        }

        public static string GetDataContractSerialization<T>(this T value)
            where T: class, ISerializable
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var serializer = Serialization.GetSerializer(typeof(T));
            using (var sw = new StringWriter())
            using (var writer = XmlWriter.Create(sw, new XmlWriterSettings
                {
                    ConformanceLevel = ConformanceLevel.Fragment,
                    OmitXmlDeclaration = true
                }))
            {
                serializer.WriteObject(writer, value);
                // Both flushes run before ToString so that output buffered in the XmlWriter
                // reaches the StringWriter.
                writer.Flush();
                sw.Flush();
                return sw.ToString();
            }
        }

        /// <summary>
        /// The root element is named after the type's simple name with an empty namespace, so
        /// reading back needs a serializer built for the same type.
        /// </summary>
        public static DataContractSerializer GetSerializer(Type type)
        {
            return new DataContractSerializer(type, type.Name, string.Empty, Serialization.GetAllSerializableTypes());
        }
    }
}
