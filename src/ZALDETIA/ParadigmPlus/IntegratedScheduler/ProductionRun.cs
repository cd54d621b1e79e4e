/*
 * Holds the four values SaveProductionRun writes to one ProductionRun row; a new instance starts
 * with a fresh ID, no quote, an empty name and today's date.
 */
using System;

namespace ZALDETIA.ParadigmPlus.IntegratedScheduler
{
	public class ProductionRun
	{
		#region private data members

		private Guid m_gID;
		private Guid m_gQuoteID;
		private string m_sName;
		private DateTime m_dtDateScheduled;

		#endregion
		#region Constructor
		// constructor
		public ProductionRun()
		{
			// A fresh ID makes SaveProductionRun insert a new row unless the caller first sets ID
			// to an existing run's ID.
			m_gID = Guid.NewGuid();
			m_gQuoteID = Guid.Empty;
			m_sName = "";
			m_dtDateScheduled = DateTime.Today;
		}
		#endregion

		#region public members
		public Guid ID
		{
			get {return m_gID;}
			set {m_gID = value;}
		}

		public Guid QuoteID
		{
			get {return m_gQuoteID;}
			set {m_gQuoteID = value;}
		}

		public string Name
		{
			get {return m_sName;}
			set {m_sName = value;}
		}

		public DateTime DateScheduled
		{
			get {return m_dtDateScheduled;}
			set {m_dtDateScheduled = value;}
		}

		#endregion

	}
}
