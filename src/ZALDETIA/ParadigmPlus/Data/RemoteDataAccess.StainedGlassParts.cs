/*
 * Reads stained glass part catalogs (backers, spacers, boxes, caming, grooves, metal materials,
 * clusters), item master attributes and workstation routing from SQL Server into plain objects or
 * lists. Each lookup opens its own connection through GetSQLConnection, builds either a stored
 * procedure call or a text query whose values go in through CreateParams, and maps the rows it
 * reads. Most methods serialize on the shared m_sLocker, though the groove and metal material
 * lists do not. The item master getters fall back to -1, an empty string or false, while the SG
 * list methods swallow exceptions and return whatever rows were mapped before the failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Drawing;
using System.IO;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Scheduling;

namespace ZALDETIA.ParadigmPlus.Data
{
	public partial class RemoteDataAccess :  IAppDataAccess, IDataAccess, ICloneable, IDisposable
	{
		public double GetItemMasterPartVolume(string Code)
		{
			// All callers sharing m_sLocker run these queries one at a time, so a slow query
			// blocks every other locked lookup on this object.
			lock(m_sLocker)
			{
			double dPartVolume = -1;
			using (SqlConnection connection =  GetSQLConnection(SQLConnectionTypes.Inventory))
			{
				if(connection != null)
				{
					SqlCommand oSqlCommand = new SqlCommand("GetItemMasterPartVolume",connection);
					CreateParams(oSqlCommand,"@Code",SqlDbType.VarChar,Code);
					oSqlCommand.CommandType = CommandType.StoredProcedure;
					oSqlCommand.CommandTimeout = m_oAppConfig.CommandTimeOut;

					using(SqlDataReader dr = oSqlCommand.ExecuteReader())
					{
						if (dr.Read())
						{
							dPartVolume = Convert.ToDouble(dr[0]);
						}
					}
					return dPartVolume;
				}
			}
			return dPartVolume;
			}
		}
		/// <summary>
		/// Same shape as the part volume lookup, but returns an empty string when there is no
		/// connection or no row; only column 0 of the first row is read.
		/// </summary>
		public string GetItemMasterAdditionalField1(string Code)
		{
			lock(m_sLocker)
			{
			string sAdditionalField1 = "";
			using (SqlConnection connection = GetSQLConnection(SQLConnectionTypes.Inventory))
			{
				if(connection != null)
				{
					SqlCommand oSqlCommand = new SqlCommand("GetItemMasterAdditionalField1",connection);
					CreateParams(oSqlCommand,"@Code",SqlDbType.VarChar,Code);
					oSqlCommand.CommandType = CommandType.StoredProcedure;
					oSqlCommand.CommandTimeout = m_oAppConfig.CommandTimeOut;

					using(SqlDataReader dr = oSqlCommand.ExecuteReader())
					{
						if (dr.Read()) 
						{
							sAdditionalField1 = dr.GetString(0);
						}
					}
				}
				return sAdditionalField1;
			}
			}
		}
		/// <summary>
		/// Reads column 0 of the first row from GetItemMasterAdditionalField2, giving an empty
		/// string when nothing is found.
		/// </summary>
		public string GetItemMasterAdditionalField2(string Code)
		{
			lock(m_sLocker)
			{
			string sAdditionalField2 = "";
			using (SqlConnection connection = GetSQLConnection(SQLConnectionTypes.Inventory))
			{
				if(connection != null)
				{
					SqlCommand oSqlCommand = new SqlCommand("GetItemMasterAdditionalField2",connection);
					CreateParams(oSqlCommand,"@Code",SqlDbType.VarChar,Code);
					oSqlCommand.CommandType = CommandType.StoredProcedure;
					oSqlCommand.CommandTimeout = m_oAppConfig.CommandTimeOut;

					using(SqlDataReader dr = oSqlCommand.ExecuteReader())
					{
						if (dr.Read())
						{
							sAdditionalField2 = dr.GetString(0);
						}
					}
				}
			}
			return sAdditionalField2;
			}
		}
		/// <summary>
		/// Reads a bit column as bool from the first row; false is returned both for "not special"
		/// and for "no row or no connection", so callers cannot tell these apart.
		/// </summary>
		public bool GetItemMasterSpecialOrder(string Code)
		{
			lock(m_sLocker)
			{
			bool bSpecialOrder = false;
			using (SqlConnection connection = GetSQLConnection(SQLConnectionTypes.Inventory))
			{
				if(connection != null)
				{
					SqlCommand oSqlCommand = new SqlCommand("GetItemMasterSpecialOrder",connection);
					CreateParams(oSqlCommand,"@Code",SqlDbType.VarChar,Code);
					oSqlCommand.CommandType = CommandType.StoredProcedure;
					oSqlCommand.CommandTimeout = m_oAppConfig.CommandTimeOut;

					using(SqlDataReader dr = oSqlCommand.ExecuteReader())
					{
						if (dr.Read())
						{
							bSpecialOrder = dr.GetBoolean(0);
						}
					}
				}
			}
			return bSpecialOrder;
			}
		}
		/// <summary>
		/// Ignores all three arguments and always hands back a new empty ResultList.
		/// </summary>
		public ResultList GetResults(int WSID, float Width, float Height)
		{
			return new ResultList();
		}

		/// <summary>
		/// Builds the route in two passes on one Scheduler connection: first every step row becomes
		/// a Workstation with ID, capacity used and sequence, then each workstation is filled in by
		/// a separate GetWorkstationInfoByWorkstationID call.
		/// </summary>
		public ArrayList GetRouting(string RouteCode)
		{
			lock(m_sLocker)
			{
			ArrayList aRouting = new ArrayList();
			using (SqlConnection connection = GetSQLConnection(SQLConnectionTypes.Scheduler))
			{
				if(connection != null)
				{
					SqlCommand oSqlCommand = new SqlCommand("GetRoutingByRouteCode",connection);
					CreateParams(oSqlCommand,"@RouteCode",SqlDbType.VarChar,RouteCode);
					oSqlCommand.CommandType = CommandType.StoredProcedure;
					oSqlCommand.CommandTimeout = m_oAppConfig.CommandTimeOut;

					using(SqlDataReader oSqlDataReader = oSqlCommand.ExecuteReader())
					{
						while (oSqlDataReader.Read())
						{
							Workstation oWorkstation = new Workstation();
							oWorkstation.CapacityUsed = Convert.ToSingle(oSqlDataReader["CapacityUsed"]);
							oWorkstation.ID = (int)oSqlDataReader["WorkCenterID"];
							// The Sequence column is unboxed as a byte, so it must be a tinyint;
							// the value is stored as its decimal text, e.g. 3 becomes "3".
							oWorkstation.Sequence = ((byte)(oSqlDataReader["Sequence"])).ToString();
							aRouting.Add(oWorkstation);
						}
					}

					// The first reader is already disposed here, which matters because a
					// SqlConnection normally allows only one open data reader at a time.
					foreach (Workstation oWorkstation in aRouting)
					{
						SqlCommand oGetWorkstationSqlCommand = new SqlCommand("GetWorkstationInfoByWorkstationID",connection);
						CreateParams(oGetWorkstationSqlCommand, "@ID", SqlDbType.Int, oWorkstation.ID);
						oGetWorkstationSqlCommand.CommandType = CommandType.StoredProcedure;
						oGetWorkstationSqlCommand.CommandTimeout = m_oAppConfig.CommandTimeOut;
						using(SqlDataReader dr = oGetWorkstationSqlCommand.ExecuteReader())
						{
							// A workstation with no info row keeps its Name, MaxCapacity and
							// Description unset but stays in the route.
							if(dr.Read())
							{
								oWorkstation.Name = dr.GetString(0);
								// Column 1 is read as a double and narrowed to float for
								// MaxCapacity.
								oWorkstation.MaxCapacity = Convert.ToSingle(dr.GetDouble(1));
								oWorkstation.Description = dr.GetString(2);
							}
						}						
					}
				}
			}
			return aRouting;
			}
		}

		private string SafeString(string instr) 
		{
			// Delegates to SQLHelper.MakeSQLStatementSafeQuotesAllowed without changing the
			// result.
			return SQLHelper.MakeSQLStatementSafeQuotesAllowed(instr);
		}

		protected override PKDataMethods DeterminePKVersionAccess()
		{
			// Delegates to DataAccessStatic using this instance's sBasePath.
			return DataAccessStatic.DeterminePKVersionAccess(sBasePath); 
		}

		public DateTime EffectiveOrCurrentDate
		{
			get
			{
				// DateTime.MinValue marks "no effective date"; in that case today's date at
				// midnight is returned.
				if(dtEffectiveDate != DateTime.MinValue)
					return dtEffectiveDate;
				else
					return DateTime.Today;
			}
		}

		public DBSchemaVersions GetDBSchema(SqlConnection Connection)
		{
			// Passes the caller's connection straight through with the flag set to true; the
			// connection is not opened or disposed here.
			return DataAccessStaticPublic.GetDBSchemaVersion(Connection,true);
		}

		/// <summary>
		/// Reports whether dimpricing has a TotalWidthAndHeight column; schemas at or past
		/// SchemaVersion20070221_TotalWidthHeight are assumed to have it without any query.
		/// </summary>
		protected override bool DimPricingTotalWidthAndHeightColumnExists()
		{
			bool bExist = true;
			if(m_eCurrentSchemaVersion < DBSchemaVersions.SchemaVersion20070221_TotalWidthHeight)
			{
				try
				{
					using(SqlConnection oSqlConnection = GetSQLConnection())
					{
						// The "where 1=0" filter returns no rows, so the query only checks that
						// the column name resolves; an unknown column makes the command throw.
						using(SqlCommand oSqlCommand = new SqlCommand("select TotalWidthAndHeight from dimpricing with (NOLOCK) "+
							" where 1=0",oSqlConnection))
						{
							oSqlCommand.ExecuteScalar();
						}
					}
				}
				catch
				{
					// Any exception, including a failed connection, is reported as the column
					// being absent.
					bExist = false;
				}
			}
			return bExist;
		}

		[Obsolete]
		public ArrayList LoadFavorite(int ID)
		{
			// Kept only for callers; returns an empty list with capacity 1.
			return new ArrayList(1);
		}

		[Obsolete]
		public ArrayList FindAllFavorite()
		{
			return new ArrayList();
		}

		/// <summary>
		/// Adds the parameter by name and type with no size, then sets its value by looking it up
		/// again by the same name.
		/// </summary>
		private void CreateParams(SqlCommand Command, string PropertyName, SqlDbType Type, 
			object Value)
		{
			Command.Parameters.Add(PropertyName, Type);
			Command.Parameters[PropertyName].Value = Value;
		}

		/// <summary>
		/// Loads every SG_Backer row into a Backer; each column copy has its own try, so a missing
		/// column or a non-string value such as DBNull leaves that property at its default while
		/// the row is still added.
		/// </summary>
		public ArrayList GetSGBackerList()
		{
			ArrayList returnList = new ArrayList();
			lock(m_sLocker)
			{
				try
				{
					
					string string_sql = "SELECT * FROM SG_Backer  with (NOLOCK) ";
					using (SqlConnection connection =  GetSQLConnection())
					{
						SqlDataAdapter da = new SqlDataAdapter(new SqlCommand (string_sql, connection)
							{CommandType = CommandType.Text});
						DataSet dset = new DataSet();
						da.Fill(dset, "SG_Backer");

						if (dset.Tables[0].Rows.Count > 0)
						{
							foreach(DataRow row in dset.Tables[0].Rows)
							{
								Backer backer = new Backer();
								// The Width column is stored into Thickness.
								try{backer.Thickness = (string)row["Width"];} catch{}
								try{backer.PartName = (string)row["Name"];} catch{}
								try{backer.PartNumber = (string)row["PartNumber"];} catch{}
								try{backer.Description = (string)row["Description"];} catch{}
								try{backer.Type = (string)row["Type"];} catch{}
								returnList.Add(backer);
							}
						}
					}
				}
				catch{}
			}
			return returnList;
		}

		public ArrayList GetSGSpacerList(string sSpacerType, string sSpacerWidth, float fSpacerMaxThickness)
		{
			ArrayList returnList = new ArrayList();
			lock(m_sLocker)
			{
				try
				{
					string string_sql = "SELECT * FROM SG_Spacer  with (NOLOCK) ";
					if (sSpacerType.Length > 0 || sSpacerWidth.Length > 0)
						string_sql += " WHERE";
					if (sSpacerType.Length > 0)
						string_sql += " (((SG_Spacer.Type)=@Type))";
					if (sSpacerType.Length > 0 && sSpacerWidth.Length > 0)
						string_sql += " AND";
					if (sSpacerWidth.Length > 0)
						string_sql += " (((SG_Spacer.Width)=@Width))";
					string_sql += " ORDER BY SG_Spacer.Type ";									

					using (SqlConnection connection =  GetSQLConnection())
					{
						SqlCommand oSqlCommand = new SqlCommand (string_sql, connection)
							{CommandType = CommandType.Text};
						// Parameters are added under the same Length tests used for the SQL text,
						// so every placeholder in the query has a matching parameter.
						if (sSpacerType.Length > 0)
							CreateParams(oSqlCommand, "@Type", SqlDbType.VarChar, sSpacerType);
						if (sSpacerWidth.Length > 0)
							CreateParams(oSqlCommand, "@Width", SqlDbType.VarChar, sSpacerWidth);
						SqlDataAdapter da = new SqlDataAdapter(oSqlCommand);
						DataSet dset = new DataSet();
						da.Fill(dset, "SG_Spacer");

						if (dset.Tables[0].Rows.Count > 0)
						{
							foreach(DataRow row in dset.Tables[0].Rows)
							{

								Spacer spacer = new Spacer();
								try{spacer.Thickness = (string)row["Thickness"];} catch{}
								try{spacer.WidthInch = (string)row["Width"];} catch{}
								try{spacer.Heartline = (string)row["Heartline"];} catch{}
								try{spacer.Type = (string)row["Type"];} catch{}
								try{spacer.ChannelType = (string)row["ChannelType"];} catch{}
								try{spacer.PartName = (string)row["Name"];} catch{}
								try{spacer.PartNumber = (string)row["PartNumber"];} catch{}
								try{spacer.Description = (string)row["Description"];} catch{}
								returnList.Add(spacer);
							}
							// Thickness filtering runs only for a positive maximum; zero or a
							// negative value keeps every spacer.
							if (fSpacerMaxThickness > 0f)
							{
								// RemoveAt(x--) steps back so the item that slides into slot x is
								// checked next: with thicknesses 0.5, 0.8, 0.9 and a maximum of
								// 0.6, removing 0.8 at x=1 moves 0.9 into slot 1, which is then
								// tested and removed.
								for(int x=0; x<returnList.Count; x++)
								{
									// Spacers thicker than the maximum are dropped.
									if ((float)SGFunctions.GetDecimal(((Spacer)returnList[x]).Thickness) > fSpacerMaxThickness)
										returnList.RemoveAt(x--);
								}
							}
						}
					}
				}
				catch{}
			}
			return returnList;
		}

		/// <summary>
		/// Chooses one of three WHERE forms so the AND appears only when both type and width are
		/// given; the text always ends with a space before ORDER BY.
		/// </summary>
		public ArrayList GetSGBoxList(string sBoxType, string sBoxWidth)
		{
			ArrayList returnList = new ArrayList();
			lock(m_sLocker)
			{
				try
				{
					string string_sql = "SELECT * FROM SG_Box  with (NOLOCK) ";
					if (sBoxType.Length > 0  && sBoxWidth.Length > 0)
						string_sql += "WHERE (((SG_Box.Type)=@Type) AND ((SG_Box.Width)=@Width)) ";
					else if (sBoxType.Length > 0)
						string_sql += "WHERE (((SG_Box.Type)=@Type)) ";
					else if (sBoxWidth.Length > 0)
						string_sql += "WHERE (((SG_Box.Width)=@Width)) ";									
					string_sql += "ORDER BY SG_Box.Type ";									

					using (SqlConnection connection =  GetSQLConnection())
					{
						SqlCommand oSqlCommand = new SqlCommand (string_sql, connection)
							{CommandType = CommandType.Text};
						if (sBoxType.Length > 0)
							CreateParams(oSqlCommand, "@Type", SqlDbType.VarChar, sBoxType);
						if (sBoxWidth.Length > 0)
							CreateParams(oSqlCommand, "@Width", SqlDbType.VarChar, sBoxWidth);
						SqlDataAdapter da = new SqlDataAdapter(oSqlCommand);
						DataSet dset = new DataSet();
						da.Fill(dset, "SG_Box");

						if (dset.Tables[0].Rows.Count > 0)
						{
							foreach(DataRow row in dset.Tables[0].Rows)
							{
								Box box = new Box();
								try{box.WidthInch = (string)row["Width"];} catch{}
								try{box.Type = (string)row["Type"];} catch{}
								try{box.Material = (string)row["Material"];} catch{}
								try{box.PartName = (string)row["Name"];} catch{}
								try{box.PartNumber = (string)row["PartNumber"];} catch{}
								try{box.HeartlineInch = (string)row["HeartlineOffset"];} catch{}
								try{box.Description = (string)row["Description"];} catch{}
								returnList.Add(box);
							}
						}
					}
				}
				catch{}
			}
			return returnList;
		}

		/// <summary>
		/// With a material, joins SG_Box to SG_BoxToCaming on the box material and then to
		/// SG_Caming, returning distinct caming rows linked to that box material, so only materials
		/// present in SG_Box can match; with an empty material every SG_Caming row is returned.
		/// </summary>
		public ArrayList GetSGCamingList(string sMaterial)
		{
			ArrayList returnList = new ArrayList();
			lock(m_sLocker)
			{
				try
				{
					string string_sql;
					if (sMaterial.Length > 0)
					{
						string_sql = "SELECT DISTINCT SG_Caming.* ";
						string_sql += "FROM (SG_Box with (NOLOCK)  INNER JOIN SG_BoxToCaming with (NOLOCK)  ON SG_Box.Material = SG_BoxToCaming.Box) INNER JOIN SG_Caming  with (NOLOCK)  ON SG_BoxToCaming.Caming = SG_Caming.Material ";
						string_sql += "WHERE (((SG_BoxToCaming.Box)=@Material)) ";
					}
					else
						string_sql = "SELECT * FROM SG_Caming  with (NOLOCK) ";

					using (SqlConnection connection =  GetSQLConnection())
					{
						SqlCommand oSqlCommand = new SqlCommand (string_sql, connection)
							{CommandType = CommandType.Text};
						if (sMaterial.Length > 0)
							CreateParams(oSqlCommand, "@Material", SqlDbType.VarChar, sMaterial);
						SqlDataAdapter da = new SqlDataAdapter(oSqlCommand);
						DataSet dset = new DataSet();
						da.Fill(dset, "SG_Caming");

						if (dset.Tables[0].Rows.Count > 0)
						{
							foreach(DataRow row in dset.Tables[0].Rows)
							{
								Caming caming = new Caming();
								try{caming.WidthInch = (string)row["Width"];} catch{}
								try{caming.PartName = (string)row["Name"];} catch{}
								try{caming.Material = (string)row["Material"];} catch{}
								try{caming.PartNumber = (string)row["PartNumber"];} catch{}
								try{caming.Description = (string)row["Description"];} catch{}
								try{caming.HeartlineInch = (string)row["HeartlineOffset"];} catch{}
								returnList.Add(caming);
							}
						}
					}
				}
				catch{}
			}
			return returnList;
		}
	
		/// <summary>
		/// Returns each distinct caming width as a string; a width that is not a string, such as
		/// NULL, is skipped by the per-row try rather than added.
		/// </summary>
		public ArrayList GetSGCamingWidths()
		{
			ArrayList returnList = new ArrayList();
			lock(m_sLocker)
			{
				try
				{
					string string_sql = "SELECT DISTINCT Width FROM SG_Caming  with (NOLOCK) ";

					using (SqlConnection connection =  GetSQLConnection())
					{
						SqlDataAdapter da = new SqlDataAdapter(new SqlCommand (string_sql, connection)
							{CommandType = CommandType.Text});
						DataSet dset = new DataSet();
						da.Fill(dset, "SG_Caming");

						if (dset.Tables[0].Rows.Count > 0)
						{
							foreach(DataRow row in dset.Tables[0].Rows)
							{
								try{returnList.Add((string)row["Width"]);} catch{}
							}
						}
					}
				}
				catch{}
			}
			return returnList;
		}
		/// <summary>
		/// Reads every SG_GrooveTypes row without taking m_sLocker; a NULL Name or Description
		/// makes GetString throw, which ends the loop and returns the grooves read so far.
		/// </summary>
		public ArrayList GetSGGrooveTypeList()
		{
			ArrayList returnList = new ArrayList();
			try
			{
				using (SqlConnection connection =  GetSQLConnection())
				{
					SqlCommand cmd = new SqlCommand("SELECT * FROM SG_GrooveTypes", connection);
					SqlDataReader dr = cmd.ExecuteReader();
					while(dr.Read())
					{
						Groove o = new Groove();
						o.ID = dr.GetInt32(dr.GetOrdinal("ID"));
						o.Name = dr.GetString(dr.GetOrdinal("Name"));
						o.Description = dr.GetString(dr.GetOrdinal("Description"));
						returnList.Add(o);
					}
					dr.Close();
				}
			}
			catch{}
			return returnList;
		}
		/// <summary>
		/// Works like the groove list but over SG_MetalMaterials, with the same unlocked access and
		/// the same partial result when a read throws.
		/// </summary>
		public ArrayList GetSGMetalMaterialList()
		{
			ArrayList returnList = new ArrayList();
			try
			{
				using (SqlConnection connection =  GetSQLConnection())
				{
					SqlCommand cmd = new SqlCommand("SELECT * FROM SG_MetalMaterials", connection);
					SqlDataReader dr = cmd.ExecuteReader();
					while(dr.Read())
					{
						MetalMaterial o = new MetalMaterial();
						o.ID = dr.GetInt32(dr.GetOrdinal("ID"));
						o.Name = dr.GetString(dr.GetOrdinal("Name"));
						o.Description = dr.GetString(dr.GetOrdinal("Description"));
						returnList.Add(o);
					}
					dr.Close();
				}
			}
			catch{}
			return returnList;
		}

		/// <summary>
		/// Loads clusters, optionally of one type, ordered by name; unlike the other fields,
		/// FriendlyID is parsed outside any inner try, so an unparsable ID ends the whole loop and
		/// returns only the clusters already added.
		/// </summary>
		public ArrayList GetSGClusterList(string sClusterType)
		{
			ArrayList returnList = new ArrayList();
			lock(m_sLocker)
			{
				try
				{
					string string_sql = "select * from SG_Clusters  with (NOLOCK) ";
					if (sClusterType.Length > 0)
						string_sql += " where Type = @Type";
					string_sql += " order by Name";

					using (SqlConnection connection =  GetSQLConnection())
					{
						SqlCommand oSqlCommand = new SqlCommand (string_sql, connection)
							{CommandType = CommandType.Text};
						if (sClusterType.Length > 0)
							CreateParams(oSqlCommand, "@Type", SqlDbType.VarChar, sClusterType);
						SqlDataAdapter da = new SqlDataAdapter(oSqlCommand);
						DataSet dset = new DataSet();
						da.Fill(dset, "SG_Clusters");

						if (dset.Tables[0].Rows.Count > 0)
						{
							foreach(DataRow row in dset.Tables[0].Rows)
							{
								ClusterPiece pC = new ClusterPiece();
								pC.FriendlyID = int.Parse(row["ID"].ToString());
								try{pC.Name = row["Name"].ToString();} catch{}
								// Failed text and number fields fall back to "", false or 0; a
								// DBNull value converts to "" through ToString and then fails
								// int.Parse or bool.Parse, giving the fallback.
								try{pC.PartNumber = row["PartNumber"].ToString();} catch{pC.PartNumber = "";}
								try{pC.Description = row["Description"].ToString();} catch{pC.Description = "";}
								try{pC.HasBevel = bool.Parse(row["HasBevel"].ToString());} catch{pC.HasBevel = false;}
								try{pC.SolderCount = int.Parse(row["SolderCount"].ToString());} catch{pC.SolderCount = 0;}
								try{pC.GlassPieces = int.Parse(row["GlassPieces"].ToString());} catch{pC.GlassPieces = 0;}
								try{pC.CamingTotalLength = int.Parse(row["CamingTotalLength"].ToString());} catch{pC.CamingTotalLength = 0;}
								try{pC.CamingArchedPieces = int.Parse(row["CamingArchedPieces"].ToString());} catch{pC.CamingArchedPieces = 0;}
								try{pC.CamingPieces = int.Parse(row["CamingPieces"].ToString());} catch{pC.CamingPieces = 0;}
								// The DXF column is stored compressed and is expanded with
								// Zip.UnZipDataByte; on failure DXF is left as it was.
								try{pC.DXF = Zip.UnZipDataByte((byte[])row["DXF"]);} catch{}
								try
								{
									// An empty decompressed image leaves Image unset instead of
									// letting Bitmap fail on an empty stream.
									byte[] b = Zip.UnZipDataByte((byte[])row["DXFImage"]);
									if(b.Length != 0)
									{
										MemoryStream ms = new MemoryStream(b, true);
										ms.Write(b, 0, b.Length);
										// Position is reset to 0 after the write so the Bitmap
										// decodes from the first byte; the stream is left open, as
										// a Bitmap built from a stream needs that stream for its
										// lifetime.
										ms.Position = 0;
										pC.Image = new Bitmap(ms);
									}
								}
								catch{}

								returnList.Add(pC);
							}
						}
					}
				}
				catch{}
			}
			return returnList;
		}
	
		/// <summary>
		/// Returns the ClusterTypes column of every SG_ClusterTypes row as text; a NULL value
		/// becomes an empty string through ToString, and any query failure yields an empty list.
		/// </summary>
		public ArrayList GetSGClusterTypes()
		{
			ArrayList returnList = new ArrayList();
			lock(m_sLocker)
			{
				try
				{
					string string_sql = "select * from SG_ClusterTypes with (NOLOCK) ";

					using (SqlConnection connection =  GetSQLConnection())
					{
						SqlDataAdapter da = new SqlDataAdapter(new SqlCommand (string_sql, connection)
							{CommandType = CommandType.Text});
						DataSet dset = new DataSet();
						da.Fill(dset, "SG_ClusterTypes");

						if (dset.Tables[0].Rows.Count > 0)
						{
							foreach(DataRow row in dset.Tables[0].Rows)
							{
								returnList.Add(row["ClusterTypes"].ToString());
							}
						}
					}
				}
				catch{}
			}
			return returnList;
		}

	}
}
