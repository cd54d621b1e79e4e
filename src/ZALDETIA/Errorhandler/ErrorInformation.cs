using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ZALDETIA.Errorhandler
{
	/// <summary>
	/// The content of an error report: general information and each level of the exception
	/// chain, read from an exception or from a report's XML, and written back as XML.
	/// </summary>
	public class ErrorInformation
	{
		private ErrorConfig m_oConfig;
		private object[] m_oObjects;
		private string m_sAppPath;

		/// <summary>
		/// Objects may be null. It is read only when GetSerialization is asked to include objects.
		/// </summary>
		public ErrorInformation(ErrorConfig Config, object[] Objects, string AppPath)
		{
			m_oConfig = Config;
			m_oObjects = Objects;
			m_sAppPath = AppPath;
			this.GeneralErrorInformation = new GeneralErrorInformation();
			this.ExceptionErrorInformations = new List<ExceptionErrorInformation>();
		}

		public GeneralErrorInformation GeneralErrorInformation { get; private set; }

		public List<ExceptionErrorInformation> ExceptionErrorInformations { get; private set; }

		/// <summary>The exception reported, or null for a report read from XML.</summary>
		public Exception Error { get; private set; }

		public void Initialize(Exception err, Assembly Parent)
		{
			this.Error = err;
			// A null Parent falls back to this assembly's name and version.
			AssemblyName oName = (Parent ?? Assembly.GetExecutingAssembly()).GetName();
			// A non-empty configured name or version wins over the assembly's.
			this.GeneralErrorInformation.Application = string.IsNullOrEmpty(m_oConfig.ApplicationName) ? oName.Name : m_oConfig.ApplicationName;
			this.GeneralErrorInformation.Version = string.IsNullOrEmpty(m_oConfig.ApplicationVersion) ? oName.Version.ToString() : m_oConfig.ApplicationVersion;
			this.GeneralErrorInformation.Date = DateTime.Now;
			this.GeneralErrorInformation.DateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
			this.GeneralErrorInformation.Region = CultureInfo.CurrentCulture.Name;
			// StandardName is used even while daylight saving time is in effect.
			this.GeneralErrorInformation.TimeZone = TimeZoneInfo.Local.StandardName;
			// Levels count inward: an exception with two nested InnerExceptions gives levels 0, 1
			// and 2. Only InnerException is followed.
			int iLevel = 0;
			for (Exception e = err; e != null; e = e.InnerException)
			{
				// TargetSite and StackTrace are null for an exception that was never thrown.
				// Target becomes empty here, and StackTrace becomes empty when serialised.
				this.ExceptionErrorInformations.Add(new ExceptionErrorInformation
				{
					Level = iLevel++,
					Type = e.GetType().FullName,
					Target = e.TargetSite != null ? e.TargetSite.ToString() : string.Empty,
					Message = e.Message,
					StackTrace = e.StackTrace
				});
			}
		}

		/// <summary>
		/// LoadXml throws on malformed text. The root element's name is not checked, and a missing
		/// General element leaves those fields null.
		/// </summary>
		public void Initialize(string XMLError)
		{
			XmlDocument oDoc = new XmlDocument();
			oDoc.LoadXml(XMLError);
			XmlElement oGeneral = (XmlElement)oDoc.DocumentElement.SelectSingleNode("General");
			if (oGeneral != null)
			{
				this.GeneralErrorInformation.Application = oGeneral.GetAttribute("Application");
				this.GeneralErrorInformation.Version = oGeneral.GetAttribute("Version");
				DateTime dt;
				// A missing or unparsable Date leaves DateTime.MinValue. RoundtripKind keeps the
				// Kind that the "o" format wrote.
				DateTime.TryParse(oGeneral.GetAttribute("Date"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dt);
				this.GeneralErrorInformation.Date = dt;
				this.GeneralErrorInformation.DateFormat = oGeneral.GetAttribute("DateFormat");
				this.GeneralErrorInformation.Region = oGeneral.GetAttribute("Region");
				this.GeneralErrorInformation.TimeZone = oGeneral.GetAttribute("TimeZone");
			}
			foreach (XmlElement oEx in oDoc.DocumentElement.SelectNodes("Exception"))
			{
				int iLevel;
				// An unparsable or missing Level becomes 0.
				int.TryParse(oEx.GetAttribute("Level"), out iLevel);
				this.ExceptionErrorInformations.Add(new ExceptionErrorInformation
				{
					Level = iLevel,
					Type = oEx.GetAttribute("Type"),
					Target = oEx.GetAttribute("Target"),
					Message = oEx.SelectSingleNode("Message") != null ? oEx.SelectSingleNode("Message").InnerText : string.Empty,
					StackTrace = oEx.SelectSingleNode("StackTrace") != null ? oEx.SelectSingleNode("StackTrace").InnerText : string.Empty
				});
			}
		}

		public string GetSerialization()
		{
			return GetSerialization(false);
		}

		/// <param name="IncludeObjects">Also writes the objects handed in with the error.</param>
		public string GetSerialization(bool IncludeObjects)
		{
			StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
			using (XmlTextWriter w = new XmlTextWriter(sw))
			{
				w.Formatting = Formatting.Indented;
				// No XML declaration is written. Initialize(string) reads this layout back, apart
				// from the Object elements.
				w.WriteStartElement("Error");
				w.WriteStartElement("General");
				w.WriteAttributeString("Application", this.GeneralErrorInformation.Application ?? string.Empty);
				w.WriteAttributeString("Version", this.GeneralErrorInformation.Version ?? string.Empty);
				w.WriteAttributeString("Date", this.GeneralErrorInformation.Date.ToString("o", CultureInfo.InvariantCulture));
				w.WriteAttributeString("DateFormat", this.GeneralErrorInformation.DateFormat ?? string.Empty);
				w.WriteAttributeString("Region", this.GeneralErrorInformation.Region ?? string.Empty);
				w.WriteAttributeString("TimeZone", this.GeneralErrorInformation.TimeZone ?? string.Empty);
				w.WriteEndElement();
				foreach (ExceptionErrorInformation oEx in this.ExceptionErrorInformations)
				{
					w.WriteStartElement("Exception");
					w.WriteAttributeString("Level", oEx.Level.ToString(CultureInfo.InvariantCulture));
					w.WriteAttributeString("Type", oEx.Type ?? string.Empty);
					w.WriteAttributeString("Target", oEx.Target ?? string.Empty);
					w.WriteElementString("Message", oEx.Message ?? string.Empty);
					w.WriteElementString("StackTrace", oEx.StackTrace ?? string.Empty);
					w.WriteEndElement();
				}
				if (IncludeObjects && m_oObjects != null)
				{
					foreach (object o in m_oObjects)
					{
						w.WriteElementString("Object", o == null ? string.Empty : o.ToString());
					}
				}
				w.WriteEndElement();
			}
			// The StringWriter was closed along with the XmlTextWriter, but it keeps its text.
			return sw.ToString();
		}
	}
}
