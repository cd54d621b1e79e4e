/*
 * Holds invoice line data in plain property bags. InvoicedWO ties a work order to an invoice line.
 * InvoicedWOList is an ArrayList whose indexer hands elements back already cast to InvoicedWO.
 * CreditItem carries a credited amount for a client. Both item classes implement IInvoiceItem and
 * set their ItemType in the constructor, though its setter lets a caller change it.
 */
using System;
using System.Collections;

namespace ZALDETIA.CommonLibrary.Invoicing
{
	/// <summary>
	/// Summary description for InvoicedWorkOrder.
	/// </summary>
	public class InvoicedWO : IInvoiceItem
	{
		private Guid	m_gInvoiceID;
		private Guid	m_gLineItemID;
		private int		m_iWorkOrderID;
		private float	m_fQuantity;
		private float	m_fUnitPrice;
		private string	m_sDescription;
		private InvoiceItemTypes	m_eItemType;

		/// <summary>
		/// Every field starts empty or zero, so an unfilled item has Guid.Empty ids, zero quantity
		/// and price, and an empty description.
		/// </summary>
		public InvoicedWO()
		{
			m_gInvoiceID	= Guid.Empty;
			m_gLineItemID	= Guid.Empty;
			m_iWorkOrderID	= 0;
			m_fQuantity		= 0.0f;
			m_fUnitPrice	= 0.0f;
			m_sDescription	= "";
			m_eItemType		= InvoiceItemTypes.WorkOrder;
		}

		public Guid InvoiceID
		{
			get { return	m_gInvoiceID;   }
			set	{ m_gInvoiceID	= value;	}
		}
		public Guid LineItemID
		{
			get { return	m_gLineItemID;   }
			set	{ m_gLineItemID	= value;	}
		}
		public int WorkOrderID
		{
			get { return	m_iWorkOrderID;   }
			set	{ m_iWorkOrderID	= value;	}
		}
		public InvoiceItemTypes ItemType
		{
			get { return	m_eItemType;   }
			set	{ m_eItemType	= value;	}
		}
		public float Quantity
		{
			get { return	m_fQuantity;   }
			set	{ m_fQuantity	= value;	}
		}
		public string Desription
		{
			get { return	m_sDescription;   }
			set	{ m_sDescription	= value;	}
		}
		public float UnitPrice
		{
			get { return	m_fUnitPrice;   }
			set	{ m_fUnitPrice	= value;	}
		}
	}

	public class InvoicedWOList : System.Collections.ArrayList
	{
		public InvoicedWO this[int indexin]
		{
			// The cast throws InvalidCastException when the stored element is not an InvoicedWO,
			// and the inherited Add(object) accepts any object.
			get{return (InvoicedWO)base[indexin];}
			set{base[indexin] = value;}
		}
		public InvoicedWOList()
		{}
	}

	public class CreditItem : IInvoiceItem
	{
		private string	m_gID;
		private Guid	m_gClientID;
		private float	m_fQuantity;
		private float	m_fAmount;
		private string	m_sNotes;
		private DateTime	m_dtCreatedDate;
		private DateTime	m_dtIntegrationDate;		
		private InvoiceItemTypes	m_eItemType;

		/// <summary>
		/// A new credit gets its own ID as a fresh Guid string, a quantity of 1 and a local-time
		/// creation stamp; the amount keeps the float default of zero.
		/// </summary>
		public CreditItem()
		{
			m_gID			= System.Guid.NewGuid().ToString();
			m_gClientID		= Guid.Empty;
			m_fQuantity		= 1;
			m_sNotes		= "";
			m_dtCreatedDate	= System.DateTime.Now;
			m_dtIntegrationDate	= DateTime.MinValue;
			m_eItemType = InvoiceItemTypes.CreditItem;
		}

		public string ID
		{
			get { return	m_gID;   }
			set	{ m_gID	= value;	}
		}
		public Guid ClientID
		{
			get { return	m_gClientID;   }
			set	{ m_gClientID	= value;	}
		}
		public DateTime CreationDate
		{
			get { return	m_dtCreatedDate;   }
			set	{ m_dtCreatedDate	= value;	}
		}
		public DateTime IntegrationDate
		{
			get { return	m_dtIntegrationDate;   }
			set	{ m_dtIntegrationDate	= value;	}
		}
		public InvoiceItemTypes  ItemType
		{
			get { return	m_eItemType;   }
			set	{ m_eItemType	= value;	}
		}
		public float Quantity
		{
			get { return	m_fQuantity;   }
			set	{ m_fQuantity	= value;	}
		}
		/// <summary>
		/// Desription and UnitPrice keep the same property names as InvoicedWO but read and write
		/// the notes and amount fields.
		/// </summary>
		public string Desription
		{
			get { return	m_sNotes;   }
			set	{ m_sNotes	= value;	}
		}
		public float UnitPrice
		{
			get { return	m_fAmount;   }
			set	{ m_fAmount	= value;	}
		}
	}
}
