/*
 * Carries no request data beyond a version number and serializes to XML with
 * DataContractSerializer. Because the type implements ISerializable, that serializer writes
 * through GetObjectData, which stores only the version, and reads through the SerializationInfo
 * constructor. Create and GetVersionedSerialization(version) ignore the requested version and
 * always emit version 1.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

using ZALDETIA.Versioning;

namespace ZALDETIA.CommonLibrary.ABTesting
{
	[Serializable]
	public class GetAllABTestsParameters : ISerializable, IVersionConvertable
	{
		#region Version Variables
		private const int VERSION_NUMBER = 1;
		private const string VERSIONING_NAME = "version";
		#endregion

		public GetAllABTestsParameters()
		{ }

		public static string Create(int? version)
		{
			GetAllABTestsParameters wrapper = new GetAllABTestsParameters();
			return wrapper.GetVersionedSerialization(version);
		}

		/// <summary>
		/// The version is read but not used; GetInt32 throws SerializationException when the entry
		/// is missing, so serialized data must contain it.
		/// </summary>
		public GetAllABTestsParameters(SerializationInfo info, StreamingContext context)
		{
			Int32 version = info.GetInt32(VERSIONING_NAME);
		}

		public static GetAllABTestsParameters LoadSerialization(string serialization)
		{
			DataContractSerializer serializer = new DataContractSerializer(typeof(GetAllABTestsParameters));
			using (StringReader stringReader = new StringReader(serialization))
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				// Fragment conformance matches the writer settings used in GetSerialization.
				settings.ConformanceLevel = ConformanceLevel.Fragment;

				using (var reader = XmlReader.Create(stringReader, settings))
				{
					return serializer.ReadObject(reader) as GetAllABTestsParameters;
				}
			}
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(VERSIONING_NAME, VERSION_NUMBER);
		}

		public String GetSerialization()
		{
			DataContractSerializer serializer = new DataContractSerializer(this.GetType());
			using (StringWriter stringWriter = new StringWriter())
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.ConformanceLevel = ConformanceLevel.Fragment;
				settings.OmitXmlDeclaration = true;

				using (var writer = XmlWriter.Create(stringWriter, settings))
				{
					serializer.WriteObject(writer, this);
					// The flush is needed because the XmlWriter buffers its output and is disposed
					// only after the return value has been computed.
					writer.Flush();
					stringWriter.Flush();
					return stringWriter.ToString();
				}
			}
		}

		#region IVersionConvertable Members

		public string ConversionData { get; private set; }

		public string VersioningName
		{
			get { return VERSIONING_NAME; }
		}

		public Int32 VersioningNumber
		{
			get { return VERSION_NUMBER; }
		}

		public void ConvertToPreviousVersion(Int32? previousVersion){}

		public String GetVersionedSerialization()
		{
			return GetSerialization();
		}

		public String GetVersionedSerialization(Int32? version)
		{
			return GetVersionedSerialization();
		}

		public void RevertFromPreviousConversion(Int32? previousVersion){}

		#endregion
	}
}
