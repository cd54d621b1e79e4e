/*
 * Holds one AB test definition and converts it between an XML element, a binary stream,
 * ISerializable data and database rows. Each form writes a version number first, and readers fill
 * fields only when that number is at least 1. ValidateDefinition checks the required fields and
 * that the test text parses as XML with an abtest root. The builder and the binary loader run that
 * check and throw on failure, while the XML and ISerializable paths assign fields without it.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Linq;

using ABTestLib;
using ZALDETIA.Versioning;


namespace ZALDETIA.CommonLibrary.ABTesting
{
	[Serializable]
	public class ABTestDefinition : AWTSBinarySerializationWithKey, ISerializable, IVersionConvertable
	{
		#region Members

		#region Version Variables
		private const Int32 VERSION_NUMBER = 1;
		private const String VERSIONING_NAME = "version";
		#endregion

		public string ActionCode { get; private set; }
		public string Code { get; private set; }
		public DateTime? EndDate { get; private set; }
		public override object Key
		{
			get { return Code; }
		}
		public DateTime? LastSync { get; private set; }
		public DateTime StartDate { get; private set; }
		public ABTestStatus Status { get; private set; }
		public string TestDefinition { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Gathers every basic failure into one space-separated message before it parses the XML,
		/// so a caller sees all missing fields at once; on success the message is a fixed
		/// confirmation.
		/// </summary>
		public bool ValidateDefinition(out string message)
		{
			StringBuilder sbMessage = new StringBuilder();

			if (String.IsNullOrEmpty(Code))
				sbMessage.AppendDelimited(" ", "A code is required for an AB Test Definition.");

			if (String.IsNullOrEmpty(ActionCode))
				sbMessage.AppendDelimited(" ", "An action code is required for an AB Test Definition.");

			// StartDate is a non-nullable DateTime, so one that was never set keeps
			// DateTime.MinValue and fails here.
			if (StartDate == DateTime.MinValue || StartDate == DateTime.MaxValue)
				sbMessage.AppendDelimited(" ", "An valid start date is required for an AB Test Definition.");

			string invalidXMLMessage = "A test definition composed of valid XML is required.";
			if (String.IsNullOrEmpty(TestDefinition))
				sbMessage.AppendDelimited(" ", invalidXMLMessage);

			// if basics (so far) aren't met, don't bother parsing definition
			if (sbMessage.Length > 0)
			{
				message = sbMessage.ToString();
				return false;
			}

			// This point is reached only when all four basic fields are present, so the builder is
			// still empty and any message below holds only the XML complaint.
			try
			{
				// Parse the test definition as XML so that we can validate it
				XDocument doc = XDocument.Parse(TestDefinition);

				// Passes when the root's local name is abtest, whatever its namespace; a root such
				// as test fails with the generic message and no exception text.
				if (doc.Root.Name.LocalName != "abtest" && doc.Element("abtest") == null)
				{
					message = invalidXMLMessage;
					return false;
				}
			}
			catch (Exception e)
			{
				// A parse failure puts the exception's text on a new line after the generic
				// message.
				message = sbMessage.AppendDelimited(" ", invalidXMLMessage).AppendLine().Append(e).ToString();
				return false;
			}

			// All is well...
			message = "ABTest is valid.";
			return true;
		}

		#endregion

		#region Constructor(s)

		internal ABTestDefinition()
		{ }

		internal ABTestDefinition(string code, ABTestStatus status, string actionCode,
			DateTime startDate, DateTime? endDate, string testDefinition, DateTime? lastSync)
		{
			Code = code;
			Status = status;
			ActionCode = actionCode;
			StartDate = startDate;
			EndDate = endDate;
			TestDefinition = testDefinition;
			LastSync = lastSync;
		}

		#endregion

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

		/// <summary>
		/// Both versioning hooks do nothing, and both GetVersionedSerialization overloads ignore
		/// the requested version and return the current version 1 XML.
		/// </summary>
		public void ConvertToPreviousVersion(Int32? previousVersion){}

		public String GetVersionedSerialization()
		{
			return GetSerialization();
		}

		public String GetVersionedSerialization(Int32? version)
		{
			return GetSerialization();
		}

		public void RevertFromPreviousConversion(Int32? previousVersion){}

		#endregion

		#region String Serialization

		/// <summary>
		/// Parses the text into an XElement and hands it to the element constructor, so
		/// LoadSerialization accepts what GetSerialization produces.
		/// </summary>
		public ABTestDefinition(string value) : this(XElement.Parse(value)) { }

		public static string GetSerialization(ABTestDefinition test)
		{
			return test.GetSerialization();
		}

		public static ABTestDefinition LoadSerialization(string value)
		{
			return new ABTestDefinition(value);
		}

		public string GetSerialization()
		{
			return GetElement().ToString();
		}

		/// <summary>
		/// The version, code, actioncode, status and startdate attributes are required, because
		/// reading Value on a missing one throws NullReferenceException; enddate and lastsync stay
		/// null when absent.
		/// </summary>
		internal ABTestDefinition(XElement element) : this()
		{
			if (int.Parse(element.Attribute(VERSIONING_NAME).Value) >= VERSION_NUMBER)
			{
				Code = element.Attribute("code").Value;
				ActionCode = element.Attribute("actioncode").Value;
				Status = (ABTestStatus) int.Parse(element.Attribute("status").Value);
				StartDate = element.Attribute("startdate").Value.ParseUniversalSortableString();

				XAttribute endDate = element.Attribute("enddate");
				if (endDate != null)
					EndDate = endDate.Value.ParseUniversalSortableString();

				XAttribute lastSync = element.Attribute("lastsync");
				if (lastSync != null)
					LastSync = lastSync.Value.ParseUniversalSortableString();

				// element.Value is the element's concatenated text, which reverses GetElement
				// storing the definition as a text node, so markup escaped on write is restored
				// here.
				TestDefinition = element.Value;
			}
		}

		internal XElement GetElement()
		{
			// Passing the definition string as content creates a text node, so its XML is escaped
			// and does not become nested child elements.
			var result = new XElement("abtestdefinition",
				new XAttribute(VERSIONING_NAME, VERSION_NUMBER),
				new XAttribute("code", Code),
				new XAttribute("actioncode", ActionCode),
				new XAttribute("status", (int) Status),
				new XAttribute("startdate", StartDate.ToUniversalSortableString()),
				TestDefinition
				);

			if (EndDate.HasValue)
				result.Add(new XAttribute("enddate", EndDate.Value.ToUniversalSortableString()));

			if (LastSync.HasValue)
				result.Add(new XAttribute("lastsync", LastSync.Value.ToUniversalSortableString()));

			return result;
		}

		#endregion

		#region Binary Serialization

		public ABTestDefinition(byte[] serialization)
		{
			LoadBinarySerialization(serialization);
		}

		/// <summary>
		/// The field order here must match LoadBinarySerialization exactly: version, code, status,
		/// action code, start date, end date, last sync, definition.
		/// </summary>
		protected override byte[] GetBinarySerialization(ZALDETIA.ParadigmPlus.WebCommon.SerializationWriter writer, bool CalledFromParent)
		{
			writer.Write(VERSION_NUMBER);

			writer.Write(Code);
			writer.Write((Int32) Status);
			writer.Write(ActionCode);
			writer.Write(StartDate);
			writer.WriteNullable(EndDate);
			writer.WriteNullable(LastSync);
			writer.Write(TestDefinition);

			return writer.ToArray();
		}

		protected override void LoadBinarySerialization(ZALDETIA.ParadigmPlus.WebCommon.SerializationReader reader, bool CalledFromParent)
		{
			Int32 version = reader.ReadInt32();

			if (version >= VERSION_NUMBER)
			{
				Code = reader.ReadString();
				Status = (ABTestStatus) reader.ReadInt32();
				ActionCode = reader.ReadString();
				StartDate = reader.ReadDateTime();
				EndDate = reader.ReadNullableDateTime();
				LastSync = reader.ReadNullableDateTime();
				TestDefinition = reader.ReadString();
			}

			String message;
			// Validation runs after reading, so a stream whose version is below 1 leaves every
			// field at its default and throws here.
			if (!ValidateDefinition(out message))
			{
				throw new ABTestDefinitionArgumentException(message);
			}
		}

		#endregion

		#region General Serialization

		/// <summary>
		/// This is the counterpart of GetObjectData, so the keys must match; the test text is
		/// stored under definition.
		/// </summary>
		protected ABTestDefinition(SerializationInfo info, StreamingContext context)
		{
			var version = info.GetInt32(VERSIONING_NAME);

			if (version >= VERSION_NUMBER)
			{
				Code = info.GetString("code");
				Status = (ABTestStatus) info.GetInt32("status");
				ActionCode = info.GetString("actioncode");
				StartDate = info.GetDateTime("startdate");
				EndDate = (DateTime?) info.GetValue("enddate", typeof(DateTime?));
				TestDefinition = info.GetString("definition");
				LastSync = (DateTime?) info.GetValue("lastsync", typeof(DateTime?));
			}
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(VERSIONING_NAME, VERSION_NUMBER);

			info.AddValue("code", Code);
			info.AddValue("status", Status);
			info.AddValue("actioncode", ActionCode);
			info.AddValue("startdate", StartDate);
			info.AddValue("enddate", EndDate, typeof(DateTime?));
			info.AddValue("definition", TestDefinition);
			info.AddValue("lastsync", LastSync, typeof(DateTime?));
		}

		#endregion

		#region Table Decipher

		/// <summary>
		/// Expects columns in order: code, status as Int16, action code, start date, nullable end
		/// date, definition, nullable last sync.
		/// </summary>
		public static ABTestDefinitionCollection FillABTestDefinitions(IDataReader oReader)
		{
			ABTestDefinitionCollection oResultCollectionToReturn = new ABTestDefinitionCollection();
			// One builder is reused for every row, and each row sets all seven fields, so no value
			// carries over from the previous row.
			ABTestDefinitionBuilder oBuilder = new ABTestDefinitionBuilder();

			while (oReader.Read())
			{
				oBuilder.SetCode(oReader.GetString(0))
						.SetStatus((ABTestStatus) oReader.GetInt16(1))
						.SetActionCode(oReader.GetString(2))
						.SetStartDate(oReader.GetDateTime(3))
						.SetEndDate(oReader.IsDBNull(4) ? new DateTime?() : oReader.GetDateTime(4))
						.SetTestDefinition(oReader.GetString(5))
						.SetLastSync(oReader.IsDBNull(6) ? new DateTime?() : oReader.GetDateTime(6));

				// GetTestDefinition validates, so the first invalid row throws
				// ABTestDefinitionArgumentException and no collection is returned.
				oResultCollectionToReturn.Add(oBuilder.GetTestDefinition());
			}

			return oResultCollectionToReturn;
		}

		#endregion
	}
}
