using System;
using System.Data.Common;
using System.Text;
using System.Xml;

using ZALDETIA.CommonLibrary;

namespace ZALDETIA.CommonLibrary.Brands
{
    /// <summary>
	/// Brand Object
	/// </summary>
	public class Brand
	{
		#region Member Variables

		private int m_iBrandID;
		private BrandStatus m_eStatus;
		private string m_sBackendName;
		private string m_sDisplayName;
		private string m_sDatabaseName;
		private string m_sDescription;

		private int? m_iNonHotFixBrandID;

		private string m_sMainSqlConnectionString;
		private string m_sSqlConnectionString;
		private string m_sLocalDatabaseLocation;
		private string m_sBraberenConnectionString;

		private bool m_bIsHotFix;
		private bool m_bIsHotFixMainDB;
		private int m_iPKVersion;
        #endregion

		#region Construction

		/// <summary>
        /// Class Constructor.
		/// </summary>
		public Brand()
		{
			// Set default values
			m_iBrandID = 0;
			m_eStatus = BrandStatus.Unknown;
			m_sBackendName = String.Empty;
			m_sDisplayName = String.Empty;
			m_sDatabaseName = String.Empty;
			m_sDescription = String.Empty;
			m_sMainSqlConnectionString = String.Empty;
			m_sSqlConnectionString = String.Empty;
			m_sBraberenConnectionString = String.Empty;
			m_bIsHotFix = false;
			m_bIsHotFixMainDB = false;
			m_iPKVersion = 0;
            PKVendorBackendName = null;
			IsTopLevel = true;
			PublishBrandID = -1;
			m_iNonHotFixBrandID = null;
			UseRandomBaseAddresses = false;
			StartingBaseAddress = 0;
			InfoLinkURL = string.Empty;
			InfoLinkIconURL = string.Empty;
			InfoLinkToolTipMessage = string.Empty;
		}

		/// <summary>
		/// Create and return a copy of this object
		/// </summary>
		public Brand Clone()
		{
			// The new Brand's constructor already sets defaults, and every field is then copied
			// over. m_iNonHotFixBrandID is copied through the field because it has no setter.
			Brand NewBrand = new Brand();
			NewBrand.BrandID = this.BrandID;
			NewBrand.Status = this.Status;
			NewBrand.BackendName = this.BackendName;
			NewBrand.DisplayName = this.DisplayName;
			NewBrand.DatabaseName = this.DatabaseName;
			NewBrand.Description = this.Description;
			NewBrand.MainSqlConnectionString = this.MainSqlConnectionString;
			NewBrand.SqlConnectionString = this.SqlConnectionString;
			NewBrand.LocalDatabaseLocation = this.LocalDatabaseLocation;
			NewBrand.BraberenConnectionString = this.BraberenConnectionString;
			NewBrand.IsHotFix = this.IsHotFix;
			NewBrand.IsHotFixMainDB = this.IsHotFixMainDB;
			NewBrand.PKVersion = this.PKVersion;
			NewBrand.ProductTreeImageLocation = this.ProductTreeImageLocation;
			NewBrand.PKVendorBackendName = this.PKVendorBackendName;
			NewBrand.PublishBrandID = this.PublishBrandID; 
			NewBrand.IsTopLevel = this.IsTopLevel;
			NewBrand.m_iNonHotFixBrandID = this.m_iNonHotFixBrandID;
			NewBrand.UseRandomBaseAddresses = this.UseRandomBaseAddresses;
			NewBrand.StartingBaseAddress = this.StartingBaseAddress;
			NewBrand.DefinesNomenclature = this.DefinesNomenclature;
			NewBrand.InfoLinkURL = this.InfoLinkURL;
			NewBrand.InfoLinkIconURL = this.InfoLinkIconURL;
			NewBrand.InfoLinkToolTipMessage = this.InfoLinkToolTipMessage; 

			return NewBrand;
		}

		/// <summary>
		/// Function to nullify the various connection strings assigned to this Brand.
		/// The intention here being to obscure connection strings when files of interest
		/// are passed to a third party.
		/// </summary>
		public void ClearConnectionStrings()
		{
			// Empty strings, not null, are set here so the serializer's IsNullOrEmpty checks drop
			// these elements from the output.
			MainSqlConnectionString = string.Empty;
			SqlConnectionString = string.Empty;
			LocalDatabaseLocation = string.Empty;
			BraberenConnectionString = string.Empty;
		}

		#endregion

		#region Properties

        /// <summary>
        /// Internal brand key
        /// </summary>
		public int BrandID
		{
			get { return m_iBrandID; }
			set { m_iBrandID = value; }
		}

		/// <summary>
		/// This returns the BrandID of this branch if it's not a hotfix branch.
		/// If this is a hotfix branch, then it returns the BrandID of its 
		/// source (non-hotfix) branch.
		/// </summary>
		public int NonHotFixBrandID
		{
			get 
			{
				if (m_iNonHotFixBrandID.HasValue)
				{
					return m_iNonHotFixBrandID.Value;
				}
				else 
				{
					return m_iBrandID;
				}
			}
		}

		/// <summary>
		/// Replaces the hotfix branched BrandID with a unique fake ID value.
		/// After this function is called, the original branched BrandID can be found in the
		/// NonHotFixBrandID property.  The BrandID property will then contain this fake ID.
		/// This is done so that the BrandID values for each hotfix can continue to be unique,
		/// but, the app "thinks" they're the branched BrandIDs.
		/// </summary>
		internal void SetHotFixBrandID(int fakeID)
		{
			// Set IsHotFix before calling this, or it throws.
			if (!m_bIsHotFix)
				throw new InvalidOperationException("Cannot set a hotfix brand ID value on a non-hotfix brand object.");

			// Only the first call saves the real BrandID. Later calls just swap in a new fake ID,
			// so NonHotFixBrandID keeps pointing at the source brand.
			if (!m_iNonHotFixBrandID.HasValue)
				m_iNonHotFixBrandID = m_iBrandID;

			m_iBrandID = fakeID;
		}

        /// <summary>
        /// Brand status
        /// </summary>
		public BrandStatus Status
		{
			get { return m_eStatus; }
			set { m_eStatus = value; }
		}

		
        /// <summary>
        /// Built into vendor specific - must not change after installed
        /// </summary>
		public string BackendName
		{
			get { return m_sBackendName; }
			set { m_sBackendName = value; }
		}


		/// <summary>
        /// User visible name - shouldn't display if same as BackEndName
		/// </summary>
		public string DisplayName
		{
			get { return m_sDisplayName; }
			set { m_sDisplayName = value; }
		}

        /// <summary>
        /// Database name
        /// </summary>
		public string DatabaseName
		{
			get { return m_sDatabaseName; }
			set { m_sDatabaseName = value; }
		}

        /// <summary>
        /// Visible description
        /// </summary>
		public string Description
		{
			get { return m_sDescription; }
			set { m_sDescription = value; }
		}

		/// <summary>
		/// The server location and authentication strings for this particular brand
		/// </summary>
		public string MainSqlConnectionString
		{
			get { return m_sMainSqlConnectionString; }
			set { m_sMainSqlConnectionString = value; }
		}

		/// <summary>
		/// The server location and authentication strings for this particular brand
		/// </summary>
		public string SqlConnectionString
		{
			get { return m_sSqlConnectionString; }
			set { m_sSqlConnectionString = value; }
		}

        /// <summary>
        /// Local path to database if exists
        /// </summary>
		public string LocalDatabaseLocation
		{
			get { return m_sLocalDatabaseLocation; }
			set { m_sLocalDatabaseLocation = value; }
		}

		/// <summary>
		/// The server location and authentication strings for the Braberen database
		/// associated with this particular brand.
		/// </summary>
		public string BraberenConnectionString
		{
			get { return m_sBraberenConnectionString; }
			set { m_sBraberenConnectionString = value; }
		}

		/// <summary>
		/// Indicates whether this brand is a hotfix brand.
		/// </summary>
		public bool IsHotFix
		{
			get { return m_bIsHotFix; }
			set {m_bIsHotFix = value;}
		}

		/// <summary>
		/// Indicates whether this brand is a hotfix brand that should be
		/// leveraged in a stand alone PMGRMain database.  This is important
		/// in order for the app to understand whether PMGRHotFix status is to be
		/// used for PMGRMain queries and the like.  Note that I say PMGRMain here
		/// even though the real database name is of course variable.  A 'main'
		/// database is traditionally the stand alone database of that name, but,
		/// it can also simply be the main DB used along side a PMGRHotFix db.
		/// </summary>
		public bool IsHotFixMainDB
		{
			get { return m_bIsHotFixMainDB; }
			set { m_bIsHotFixMainDB = value; }
		}

        /// <summary>
        /// Paradigm version this DB is from (10x0 or 11.0 etc)
        /// </summary>
		public int PKVersion
		{
			get { return m_iPKVersion; }
			set { m_iPKVersion = value; }
		}

        /// <summary>
        /// Product Tree image location (file or */images?fpathid= for SPARK 10-14)
        /// </summary>
		public string ProductTreeImageLocation { get; set; }
        
        /// <summary>
        /// This is the backend name of the vendor that owns this Brand.
        /// </summary>
		public string PKVendorBackendName { get; set; }
        
        /// <summary>
        /// We need a brand filter that is removed when we Commit so we get
        /// everything (aka Everything), but yet we need to ensure that we
        /// publish a the proper brand commit
        /// </summary>
		public int PublishBrandID { get; set; }
        
        /// <summary>
        /// If true, this is not the DEFAULT or ProductKnowledge brand that covers
        /// stuff common to all brands and may be used by default if a brand is not
        /// dependency specified.
        /// </summary>
		public bool IsTopLevel {get; set;}

		/// <summary>
		/// Is this the MainDB brand or a hotfix overlay?
		/// </summary>
		public bool IsMainDB
		{
			// Two empty strings compare equal, so a new Brand, or one after
			// ClearConnectionStrings, reports true.
			get 
			{
				// The Main DB is the only brand whose ParadigmPlus connection
				// string is the same as the Main Connection string, so we can 
				// really tell by simply comparing the two.
				return this.SqlConnectionString == this.MainSqlConnectionString;				 
			}
		}


		public bool UseRandomBaseAddresses { get; set; }
		public int StartingBaseAddress { get; set; }

		public bool DefinesNomenclature { get; set; }

		public string InfoLinkURL { get; set; }
		public string InfoLinkIconURL { get; set; }

		public string InfoLinkToolTipMessage { get; set; }

		#endregion

		#region Methods

		public override string ToString()
		{
			return m_sDisplayName;
		}

		public void SetSqlConnectionFromParadigmConnection(string sMainPPConnectionString)
		{
			this.m_sMainSqlConnectionString = sMainPPConnectionString;

			// DatabaseName must be set before this call, because the branded string is built from
			// it.
			this.m_sSqlConnectionString = Brand.CreateBrandedParadigmPlusConnectionStringFromParadigmPlusConnectionString(this.m_sMainSqlConnectionString, this.DatabaseName);
		}

		/// <summary>
		/// Builds a connection string for the branded database by replacing the
		/// database name in the given ParadigmPlus connection string.
		/// </summary>
		public static string CreateBrandedParadigmPlusConnectionStringFromParadigmPlusConnectionString(string ParadigmPlusConnectionString, string BrandedDatabaseName)
		{
			// Only the value of the database field is replaced; the server name and other fields
			// are left as they are. An empty value makes Replace throw ArgumentException.
			string MatchString = SQLHelper.GetConnectionStringField(ParadigmPlusConnectionString, "database");	
			string[] parts = ParadigmPlusConnectionString.Split(';');
			for (int i = 0; i < parts.Length; i++)
			{
				int eq = parts[i].IndexOf('=');
				if (eq < 0)
					continue;
				string key = parts[i].Substring(0, eq).Trim();
				if (string.Equals(key, "database", StringComparison.OrdinalIgnoreCase) || string.Equals(key, "initial catalog", StringComparison.OrdinalIgnoreCase))
					parts[i] = parts[i].Substring(0, eq + 1) + parts[i].Substring(eq + 1).Replace(MatchString, BrandedDatabaseName);
			}
			ParadigmPlusConnectionString = string.Join(";", parts);

			return ParadigmPlusConnectionString;
		}

		/// <summary>
		/// Appends the version number to the database name. For example, "Server=s;Database=PK"
		/// with version 1060 gives a database of "PK1060".
		/// </summary>
		public static string CreateVersionedParadigmPlusConnectionStringFromUnversionedParadigmPlusConnectionString(string UnversionedConnectionString, int PKVersion)
		{
			System.Data.Common.DbConnectionStringBuilder csBuilder = new DbConnectionStringBuilder();
			csBuilder.ConnectionString = UnversionedConnectionString;
			
			if (csBuilder.ContainsKey("database"))
			{
				// The "database" key wins when both "database" and "initial catalog" are present.
				csBuilder["database"] = csBuilder["database"].ToString() + PKVersion.ToString();
			}
			else if (csBuilder.ContainsKey("initial catalog"))
			{
				csBuilder["initial catalog"] = csBuilder["initial catalog"].ToString() + PKVersion.ToString();
			}
			else
			{
				csBuilder = null;
			}

			if (csBuilder != null)
			{
				// The builder writes the string back in its own normalized form, so key case and
				// spacing can differ from the input.
				return csBuilder.ToString();
			}
			else 
			{
				// If we couldn't find a db key, we'll just tag the version onto the
				// end of the ConnectionString and return that.
				return UnversionedConnectionString + PKVersion.ToString();
			}
		}

		#endregion

		#region Serialization

		/// <summary>
		/// This function provides an XML-serialized string representation of the 
		/// information held in the object.
		/// </summary>
		/// <returns>The serialized XML string.</returns>
		public string GetSerialization()
		{
			StringBuilder stringBuilder = new StringBuilder();
			
			// Unlike the list serializers, these writer settings come from XmlSettingHelper.
			using (XmlWriter writer = XmlWriter.Create(stringBuilder, XmlSettingHelper.GetSettings()))
			{
				this.GetSerialization(writer);
				writer.Flush();
				writer.Close();
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// This function writes an XML-serialized representation of the 
		/// information held in the object to the given writer.
		/// </summary>
		public void GetSerialization(XmlWriter writer)
		{
			//open
			writer.WriteStartElement("Brand");
			
			//Brand ID
			writer.WriteStartElement("BrandID");
			writer.WriteString(m_iBrandID.ToString());
			writer.WriteEndElement();

			// NonHotFixBrandID is written only when a hotfix ID has been swapped in. The loader
			// sets the backing field only when the element is present, which keeps this round trip
			// exact.
			if (m_iNonHotFixBrandID.HasValue)
			{
				writer.WriteElementString("NonHotFixBrandID", m_iNonHotFixBrandID.Value.ToString());
			}

			//Status
			writer.WriteStartElement("Status");
			// Status is stored as its integer value, so renumbering BrandStatus members changes
			// how saved files load.
			writer.WriteString(Convert.ToInt32(m_eStatus).ToString());
			writer.WriteEndElement();

			//Backend name
			writer.WriteStartElement("BackendName");
			writer.WriteString(m_sBackendName);
			writer.WriteEndElement();
					
			//DisplayName
			writer.WriteStartElement("DisplayName");
			writer.WriteString(m_sDisplayName);
			writer.WriteEndElement();

			//DatabaseName
			writer.WriteStartElement("DatabaseName");
			writer.WriteString(m_sDatabaseName);
			writer.WriteEndElement();

			//Description
			if (!string.IsNullOrEmpty(m_sDescription))
			{
				writer.WriteStartElement("Description");
				writer.WriteString(m_sDescription);
				writer.WriteEndElement();
			}

			//Main ParadigmPlus connection string
			if (!string.IsNullOrEmpty(m_sMainSqlConnectionString))
			{
				writer.WriteStartElement("MainSqlConnectionString");
				writer.WriteString(m_sMainSqlConnectionString);
				writer.WriteEndElement();
			}
	
			//ParadigmPlus connection string
			if (!string.IsNullOrEmpty(m_sSqlConnectionString))
			{
				writer.WriteStartElement("SqlConnectionString");
				writer.WriteString(m_sSqlConnectionString);
				writer.WriteEndElement();
			}
										
			//Braberen connection string
			if (!string.IsNullOrEmpty(m_sBraberenConnectionString))
			{
				writer.WriteStartElement("BraberenConnectionString");
				writer.WriteString(m_sBraberenConnectionString);
				writer.WriteEndElement();
			}
			
            //Vendor Backend Name
			if (PKVendorBackendName != null)
			{
				writer.WriteStartElement("PKVendorBackendName");
				writer.WriteString(PKVendorBackendName);
				writer.WriteEndElement();
			}
			
            //Product Tree Image Location
			if (ProductTreeImageLocation != null)
			{
				writer.WriteStartElement("ProductTreeImageLocation");
				writer.WriteString(ProductTreeImageLocation);
				writer.WriteEndElement();
			}	
						
			// Optional elements are written only when they differ from their defaults. On load, an
			// absent element leaves the constructor default in place.
			if (UseRandomBaseAddresses)
			{
				writer.WriteStartElement("UseRandomBaseAddresses");
				writer.WriteString(UseRandomBaseAddresses.ToString());
				writer.WriteEndElement();
			}

			if (StartingBaseAddress != 0)
			{
				writer.WriteStartElement("StartingBaseAddress");
				writer.WriteString(StartingBaseAddress.ToString());
				writer.WriteEndElement();
			}
			
			if (DefinesNomenclature)
			{
				writer.WriteElementString("DefinesNomenclature", DefinesNomenclature.ToString());
			}

			// A null InfoLink value passes this check, and WriteElementString then writes an empty
			// element. Loading that back gives an empty string, not null.
			if (InfoLinkURL != String.Empty)
			{
				writer.WriteElementString("InfoLinkURL", InfoLinkURL);
			}

			if (InfoLinkIconURL != String.Empty)
			{
				writer.WriteElementString("InfoLinkIconURL", InfoLinkIconURL);
			}

			if (InfoLinkToolTipMessage != String.Empty)
			{
				writer.WriteElementString("InfoLinkToolTipMessage", InfoLinkToolTipMessage);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// This function loads the content held in an XML-serialized string 
		/// into the object.
		/// </summary>
		/// <param name="sSerialization">The serialized XML string.</param>
		public void LoadSerialization(string sSerialization)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(sSerialization);

			LoadSerialization(doc.DocumentElement);

		}

		public void LoadSerialization(XmlNode oNode)
		{
			XmlNode xnID = oNode.SelectSingleNode("BrandID");
			// A missing BrandID, Status, BackendName, DisplayName or DatabaseName element throws
			// NullReferenceException. A non-numeric BrandID becomes 0.
			int.TryParse(xnID.InnerText, out m_iBrandID);

			xnID = oNode.SelectSingleNode("NonHotFixBrandID");
			if (xnID != null)
			{
				// Unlike BrandID, this uses int.Parse and throws on malformed text.
				m_iNonHotFixBrandID = int.Parse(xnID.InnerText);
			}

			XmlNode xnStatus = oNode.SelectSingleNode("Status");
			int i;
			// A non-numeric Status keeps the current value instead of resetting it. Any integer is
			// cast in, even one outside the defined BrandStatus members.
			if (int.TryParse(xnStatus.InnerText, out i))
				m_eStatus = (BrandStatus) i;

			XmlNode xnBackendName = oNode.SelectSingleNode("BackendName");
			m_sBackendName = xnBackendName.InnerText;

			XmlNode xnDisplayName = oNode.SelectSingleNode("DisplayName");
			m_sDisplayName = xnDisplayName.InnerText;

			XmlNode xnDatabaseName = oNode.SelectSingleNode("DatabaseName");
			m_sDatabaseName = xnDatabaseName.InnerText;

			XmlNode xnDescription = oNode.SelectSingleNode("Description");
			if (xnDescription != null)
			{
				m_sDescription = xnDescription.InnerText;
			}

			XmlNode xnMainSqlConnectionString = oNode.SelectSingleNode("MainSqlConnectionString");
			if (xnMainSqlConnectionString != null)
			{
				m_sMainSqlConnectionString = xnMainSqlConnectionString.InnerText;
			}

			XmlNode xnSqlConnectionString = oNode.SelectSingleNode("SqlConnectionString");
			if(xnSqlConnectionString != null)
			{
				m_sSqlConnectionString = xnSqlConnectionString.InnerText;
			}
			
			XmlNode xnCpConnectionString = oNode.SelectSingleNode("BraberenConnectionString");
			if (xnCpConnectionString != null)
			{
				m_sBraberenConnectionString = xnCpConnectionString.InnerText;
			}

			XmlNode xnPicturePath = oNode.SelectSingleNode("ProductTreeImageLocation");
			if (xnPicturePath != null)
			{
				this.ProductTreeImageLocation = xnPicturePath.InnerText;
			}

			XmlNode xnVendor = oNode.SelectSingleNode("PKVendorBackendName");
			if (xnVendor != null)
			{
				this.PKVendorBackendName = xnVendor.InnerText;
			}

			bool b = false;
			XmlNode xnRandomAddresses = oNode.SelectSingleNode("UseRandomBaseAddresses");
			if (xnRandomAddresses != null && bool.TryParse(xnRandomAddresses.InnerText, out b))
			{
				UseRandomBaseAddresses = b;
			}

			int startingAddress = 0;
			XmlNode xnStartingAddress = oNode.SelectSingleNode("StartingBaseAddress");
			if (xnStartingAddress != null && int.TryParse(xnStartingAddress.InnerText, out startingAddress))
			{
				StartingBaseAddress = startingAddress;
			}

			XmlNode xnDefinesNomenclature = oNode.SelectSingleNode("DefinesNomenclature");
			if (xnDefinesNomenclature != null)
			{
				// bool.Parse throws on anything but "True" or "False", in any case.
				// UseRandomBaseAddresses, by contrast, ignores bad text.
				DefinesNomenclature = bool.Parse(xnDefinesNomenclature.InnerText);
			}

			XmlNode xnInfoLinkURL = oNode.SelectSingleNode("InfoLinkURL");
			if (xnInfoLinkURL != null)
			{
				InfoLinkURL = xnInfoLinkURL.InnerText;
			}

			XmlNode xnInfoLinkIconURL = oNode.SelectSingleNode("InfoLinkIconURL");
			if (xnInfoLinkIconURL != null)
			{
				InfoLinkIconURL = xnInfoLinkIconURL.InnerText;
			}

			XmlNode xnInfoLinkToolTipMessage = oNode.SelectSingleNode("InfoLinkToolTipMessage");
			if (xnInfoLinkToolTipMessage != null)
			{
				InfoLinkToolTipMessage = xnInfoLinkToolTipMessage.InnerText;
			}
		}

		#endregion

	}

	#region BrandList

	/// <summary>
	/// List of Brand objects.
	/// </summary>
	public class BrandList : System.Collections.Generic.List<Brand>
	{
		private string m_sBraberenConnectionString;
		private string m_sParadigmPlusConnectionString;

		public BrandList() : base() { }
		public BrandList(int capacity) : base(capacity) { }
		public BrandList(System.Collections.Generic.IEnumerable<Brand> collection) : base(collection) { }

		/// <summary>
		/// The Braberen connection string to be used by anything attempting to create
		/// a CarTestBrand object from this BrandList.
		/// </summary>
		public string BraberenConnectionString
		{
			// The list-level string applies only to brands present when it is set. Brands added
			// afterwards keep their own value.
			get { return m_sBraberenConnectionString; }
			set
			{
				m_sBraberenConnectionString = value;
				foreach (Brand branding in this)
				{
					branding.BraberenConnectionString = value;
				}
			}
		}

		/// <summary>
		/// The ParadigmPlus connection string to be used by anything attempting to create
		/// a CarTestBrand object from this BrandList.
		/// </summary>
		public string ParadigmPlusConnectionString
		{
			get { return m_sParadigmPlusConnectionString; }
			set { m_sParadigmPlusConnectionString = value; }
		}

		/// <summary>
		/// Searches for and retrieves the brand with the given BrandID.
		/// </summary>
		public Brand Find(int iBrandID)
		{
			// Uses List<T>.Find(Predicate), so it returns the first brand with the ID, or null if
			// there is none.
			return this.Find(delegate (Brand oBrand) { return oBrand.BrandID == iBrandID; });
		}

		public System.Collections.Generic.List<string> GetBrandNames(bool SkipDefaultBrand)
		{
			System.Collections.Generic.List<string> brandNames = new System.Collections.Generic.List<string>();

			foreach (Brand brand in this)
			{
				string name = brand.BackendName;
				// When SkipDefaultBrand is true, brands with a null or empty BackendName are left
				// out. Otherwise every name is returned, including empty ones.
				if (!SkipDefaultBrand || !string.IsNullOrEmpty(name))
				{
					brandNames.Add(name);
				}
			}
			return brandNames;
		}

		public System.Collections.Generic.List<string> GetBrandNames()
		{
			return GetBrandNames(false);
		}

		public System.Collections.Generic.List<int> GetBrandIDs()
		{
			System.Collections.Generic.List<int> brandList = new System.Collections.Generic.List<int>();
			foreach (Brand branding in this)
			{
				brandList.Add(branding.BrandID);
			}
			return brandList;
		}

		public BrandList Clone()
		{
			BrandList clonedList = new BrandList();
			// This setter also writes the string into each brand, but the list is still empty
			// here. The cloned brands keep their own copied values.
			clonedList.BraberenConnectionString = this.BraberenConnectionString;
			clonedList.ParadigmPlusConnectionString = this.ParadigmPlusConnectionString;

			foreach (Brand branding in this)
			{
				Brand newBrand = branding.Clone();
				clonedList.Add(newBrand);
			}
			return clonedList;
		}

		public void SetSqlConnectionFromParadigmConnection(string sMainPPConnectionString)
		{
			this.m_sParadigmPlusConnectionString = sMainPPConnectionString;

			foreach (Brand branding in this)
			{
				branding.SetSqlConnectionFromParadigmConnection(sMainPPConnectionString);
			}
		}

		/// <summary>
		/// Function to remove brands from this BrandList whose BrandIDs are 
		/// not contained in the AllowedBrandIDs list.
		/// This is used to filter the BrandList scraped from the service to 
		/// ensure using integrators will only have access to them that the
		/// credentials in their ENV file demand.
		/// </summary>
		/// <param name="AllowedBrandIDs"></param>
		public void FilterBrands(System.Collections.Generic.List<int> AllowedBrandIDs)
		{
			// we need to build a side list so that we don't have any collection-modified
			// issues while iterating.
			System.Collections.Generic.List<Brand> BrandsToRemove = new System.Collections.Generic.List<Brand>();
			foreach (Brand Branding in this)
			{
				// AllowedBrandIDs must not be null. An empty list removes every brand. Matching
				// uses BrandID, which for a hotfix brand with a swapped ID is the fake ID.
				if (!AllowedBrandIDs.Contains(Branding.BrandID))
				{
					BrandsToRemove.Add(Branding);
				}
			}

			//now remove the brandings
			foreach (Brand Branding in BrandsToRemove)
			{
				this.Remove(Branding);
			}
		}

		#region Serialization

		/// <summary>
		/// This function provides an XML-serialized string representation of the 
		/// information held in the object.
		/// </summary>
		/// <returns>The serialized XML string.</returns>
		public string GetSerialization()
		{
			StringBuilder sb = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;

			using (XmlWriter writer = XmlWriter.Create(sb, settings))
			{
				writer.WriteStartElement("BrandList");

				if (! string.IsNullOrEmpty(m_sBraberenConnectionString))
				{
					//BraberenConnection
					writer.WriteStartElement("BraberenConnectionString");
					writer.WriteString(m_sBraberenConnectionString);
					writer.WriteEndElement();
				}

				if (! string.IsNullOrEmpty(m_sParadigmPlusConnectionString))
				{
					//DatabaseConnection
					writer.WriteStartElement("ParadigmPlusConnectionString");
					writer.WriteString(m_sParadigmPlusConnectionString);
					writer.WriteEndElement();
				}

				//Brands
				foreach (Brand oBrand in this)
				{
					oBrand.GetSerialization(writer);
				}

				writer.WriteEndElement();
				writer.Flush();
				writer.Close();

				return sb.ToString();
			}
		}

		/// <summary>
		/// This function loads the content held in an XML-serialized string 
		/// into the object.
		/// </summary>
		/// <param name="sXML">The serialized XML string.</param>
		public void LoadSerialization(string sXML)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(sXML);
			XmlElement xeDocElement = doc.DocumentElement;

			XmlNode xnCPConnectionString = xeDocElement.SelectSingleNode("BraberenConnectionString");
			if (xnCPConnectionString != null)
			{
				// This writes the backing field directly, so loaded brands keep the
				// BraberenConnectionString stored in their own elements rather than the list's
				// value.
				m_sBraberenConnectionString = xnCPConnectionString.InnerText;
			}

			XmlNode xnPPConnectionString = xeDocElement.SelectSingleNode("ParadigmPlusConnectionString");
			if (xnPPConnectionString != null)
			{
				m_sParadigmPlusConnectionString = xnPPConnectionString.InnerText;
			}

			// Brands are appended to the existing contents, so loading into a non-empty list adds
			// duplicates.
			XmlNodeList xnlBrands = xeDocElement.SelectNodes("Brand");
			foreach (XmlNode xnBranding in xnlBrands)
			{
				Brand oBrand = new Brand();
				oBrand.LoadSerialization(xnBranding);
				this.Add(oBrand);
			}
		}

		#endregion
	}

	#endregion
}
