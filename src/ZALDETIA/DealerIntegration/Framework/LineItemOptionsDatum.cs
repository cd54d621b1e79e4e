/*
 * Holds one line-item option answer, addressed by window set, window, glass, grille bar, mull and
 * sub-unit numbers, and moves it to and from XML. Each datum writes a LineItemOption element
 * inside a LineItemOptions container. Values equal to their defaults are left out when writing,
 * and reading leaves fields at those same defaults when an element is absent, so a write then read
 * keeps the values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace ZALDETIA.DealerIntegration.Framework
{
	public class LineItemOptionsDatum
	{
		private const string ZERO = "0";

		public int WindowSetNumber;
		public int WindowNumber;
		public int GlassNumber;
		public string Question;
		public string Answer;
		public int GrilleBarNumber;
		public int MullNumber;
		/// <summary>
		/// Defaults to -1, not 0, and serialization skips "-1", so an unset sub-unit stays unset
		/// after a round trip.
		/// </summary>
		public int SubUnitNumber = -1;
		public string QuestionBackendName;
		public string AnswerBackendName;
		public bool? Visible;
		public LineItemOptionsDatum(int WindowSetNumber, int WindowNumber, int GlassNumber, string Question, string Answer, int GrilleBarNumber, int MullNumber, int SubUnitNumber, bool? Visible, string QuestionBackendName, string AnswerBackendName)
		{
			this.WindowSetNumber = WindowSetNumber;
			this.WindowNumber = WindowNumber;
			this.GlassNumber = GlassNumber;
			this.Question = Question;
			this.Answer = Answer;
			this.GrilleBarNumber = GrilleBarNumber;
			this.MullNumber = MullNumber;
			this.SubUnitNumber = SubUnitNumber;
			this.Visible = Visible;
			this.QuestionBackendName = QuestionBackendName;
			this.AnswerBackendName = AnswerBackendName;
		}

		/// <summary>
		/// Absent child elements leave fields at their defaults. Present but non-numeric text makes
		/// Int32.Parse throw, and a Visible value other than true or false makes Boolean.Parse
		/// throw.
		/// </summary>
		public LineItemOptionsDatum(XmlNode node)
		{
			XmlNode tempNode = node.SelectSingleNode("WindowSetNumber");
			if (tempNode != null)
			{
				WindowSetNumber = Int32.Parse(tempNode.InnerText);
			}
			tempNode = node.SelectSingleNode("WindowNumber");
			if (tempNode != null)
			{
				WindowNumber = Int32.Parse(tempNode.InnerText);
			}
			tempNode = node.SelectSingleNode("GlassNumber");
			if (tempNode != null)
			{
				GlassNumber = Int32.Parse(tempNode.InnerText);
			}
			tempNode = node.SelectSingleNode("Question");
			if (tempNode != null)
			{
				Question = tempNode.InnerText;
			}
			tempNode = node.SelectSingleNode("Answer");
			if (tempNode != null)
			{
				Answer = tempNode.InnerText;
			}
			tempNode = node.SelectSingleNode("GrilleBarNumber");
			if (tempNode != null)
			{
				GrilleBarNumber = Int32.Parse(tempNode.InnerText);
			}
			tempNode = node.SelectSingleNode("MullNumber");
			if (tempNode != null)
			{
				MullNumber = Int32.Parse(tempNode.InnerText);
			}
			tempNode = node.SelectSingleNode("SubUnitNumber");
			if (tempNode != null)
			{
				SubUnitNumber = Int32.Parse(tempNode.InnerText);
			}
			tempNode = node.SelectSingleNode("QuestionBackendName");
			if (tempNode != null)
			{
				QuestionBackendName = tempNode.InnerText;
			}
			tempNode = node.SelectSingleNode("AnswerBackendName");
			if (tempNode != null)
			{
				AnswerBackendName = tempNode.InnerText;
			}
			tempNode = node.SelectSingleNode("Visible");
			if (tempNode != null)
			{
				Visible = Boolean.Parse(tempNode.InnerText);
			}
		}

		/// <summary>
		/// Appends to the caller's list without clearing it. Non-element children such as
		/// whitespace or comments are skipped, and each element child becomes one datum.
		/// </summary>
		public static void LoadListSerialization(XmlNode node, List<LineItemOptionsDatum> LineItemOptions)
		{
			foreach (XmlNode cdNode in node.ChildNodes)
			{
				if (cdNode.NodeType == XmlNodeType.Element)
				{
					LineItemOptions.Add(new LineItemOptionsDatum(cdNode));
				}
			}
		}

		public static void GetSerialization(XmlWriter oWriter, List<LineItemOptionsDatum> LineItemOptions)
		{
			oWriter.WriteStartElement("LineItemOptions");

			foreach (LineItemOptionsDatum LineItemOption in LineItemOptions)
			{
				LineItemOption.GetSerialization(oWriter);
			}
			oWriter.WriteEndElement();
		}

		/// <summary>
		/// Empty fields are never written. For example, WindowNumber 0 gives "0", which matches the
		/// skip value and is omitted, while 3 is written as
		/// &lt;WindowNumber&gt;3&lt;/WindowNumber&gt;.
		/// </summary>
		public void GetSerialization(XmlWriter oWriter)
		{
			IFormatProvider formatProvider = CultureInfo.InvariantCulture;
			bool useEmptyField = false;

			oWriter.WriteStartElement("LineItemOption");

			CommonFunctions.WriteElement(oWriter, "WindowSetNumber", WindowSetNumber.ToString(), useEmptyField, "0");
			CommonFunctions.WriteElement(oWriter, "WindowNumber", WindowNumber.ToString(), useEmptyField, "0");
			CommonFunctions.WriteElement(oWriter, "GlassNumber", GlassNumber.ToString(), useEmptyField, "0");
			CommonFunctions.WriteElement(oWriter, "Question", Question, useEmptyField);
			CommonFunctions.WriteElement(oWriter, "Answer", Answer, useEmptyField);
			CommonFunctions.WriteElement(oWriter, "GrilleBarNumber", GrilleBarNumber.ToString(), useEmptyField, "0");
			CommonFunctions.WriteElement(oWriter, "MullNumber", MullNumber.ToString(), useEmptyField, "0");
			CommonFunctions.WriteElement(oWriter, "SubUnitNumber", SubUnitNumber.ToString(), useEmptyField, "-1");
			CommonFunctions.WriteElement(oWriter, "QuestionBackendName", QuestionBackendName, useEmptyField);
			CommonFunctions.WriteElement(oWriter, "AnswerBackendName", AnswerBackendName, useEmptyField);
			// A null Visible is left out entirely. Otherwise it is written as "True" or "False",
			// which Boolean.Parse accepts when read back.
			if (Visible != null)
			{
				CommonFunctions.WriteElement(oWriter, "Visible", Visible.Value.ToString(), useEmptyField);
			}

			oWriter.WriteEndElement();
		}

	}
}
