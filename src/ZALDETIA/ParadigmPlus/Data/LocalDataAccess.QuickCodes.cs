/*
 * Reads window, window set, tree, quick code and standard group data for LocalDataAccess from the
 * connection pplusConn. Each SQL command is built through DBFactory for the configured
 * m_ProviderType, and the rows are mapped into info objects, lists or a DataSet. Most public
 * methods hold m_oLocker for their whole body, so calls on one instance run one at a time against
 * the shared connection; BuildWindowSetList takes no lock and relies on its caller holding it.
 * Several queries and column lists depend on m_eCurrentSchemaVersion, and some lookups swallow
 * errors from tables that may be absent and return whatever they have read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Runtime.Caching;
using System.Runtime.InteropServices;
using RaptorDB;
using ZALDETIA.User;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.ParadigmPlus;
using FENMEROObjectCache = ZALDETIA.ParadigmPlus.Data.Cache.FENMEROObjectCache;

namespace ZALDETIA.ParadigmPlus.Data
{
	public partial class LocalDataAccess: IAppDataAccess
	{
		#region FUNCTIONS

		/// <summary>
		/// Lists the windows included in window WID through CustomUnitInclusions, one WindowInfo
		/// per row, ordered by window id. Names are taken from the windows table as stored, without
		/// the translation GetAllWindows applies. No rows gives an empty list, never null.
		/// </summary>
		public ArrayList GetAllowedWIDs(int WID)
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetAllowedWIDs");
				WindowInfo oInfo;
				ArrayList oList = new ArrayList();

				// The inner join drops any inclusion whose WindowIncluded has no matching windows
				// row.
				string cmdtext = "select CustomUnitInclusions.WindowIncluded, windows.name " +
												 "from CustomUnitInclusions inner join windows on windows.windowid = CustomUnitInclusions.WindowIncluded " +
												 "where CustomUnitInclusions.windowid = " + WID + " order by windows.windowid";

				using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
				{
					cmd.CommandType = CommandType.Text;
					using (DbDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							oInfo = new WindowInfo();
							oInfo.WindowID = rdr.GetInt32(0);
							oInfo.WindowName = rdr.GetString(1);
							oList.Add(oInfo);
						}
					}
				}

				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return oList;
			}
		}

		/// <summary>
		/// Returns the window sets included in WindowSetID whose location matches the requested one
		/// or is CustomLocation.Both, so a Both row appears whatever location is asked for. Each
		/// name goes through the translator keyed by the window set ID and the "Name" field.
		/// </summary>
		public ArrayList GetCustomInclusions(int WindowSetID, CustomLocation location)
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetCustomInclusions");
				WindowSetInfo oInfo;
				ArrayList oList = new ArrayList();

				// Both enum values are written into the text as their integer values; asking for
				// Both itself makes the two conditions identical.
				string cmdtext = "select WindowSets.WindowSetID, NAME " +
					"from WindowSets inner join CustomInclusions on CustomInclusions.WindowSetIncluded = WindowSets.WindowSetID " +
					"where CustomInclusions.WindowSetID = " + WindowSetID + " and (location = " + Convert.ToInt32(location) +
					" or location = " + Convert.ToInt32(CustomLocation.Both) + ")";


				using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
				{
					cmd.CommandType = CommandType.Text;
					using (DbDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							oInfo = new WindowSetInfo();
							oInfo.WindowSetID = rdr.GetInt32(0);
							oInfo.WindowSetName = DataAccessStatic.Translate(rdr.GetString(1), TranslationTables.WindowSets, oInfo.WindowSetID.ToString(), "Name", m_bEnableTranslator, m_oTranslator);

							oList.Add(oInfo);
						}
					}
				}

				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return oList;
			}
		}

		/// <summary>
		/// Same mapping as GetCustomInclusions, but reads the Inclusions table with no location
		/// filter. The query has no order by, so row order is whatever the database returns.
		/// </summary>
		public ArrayList GetAllowedWISDs(int WindowSetID)
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetAllowedWISDs");
				WindowSetInfo oInfo;
				ArrayList oList = new ArrayList();

				string cmdtext = "select WindowSets.WindowSetID, NAME " +
												 "from WindowSets inner join Inclusions on Inclusions.WindowSetIncluded = WindowSets.WindowSetID " +
												 "where Inclusions.WindowSetID = " + WindowSetID;

				using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
				{
					cmd.CommandType = CommandType.Text;
					using (DbDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							oInfo = new WindowSetInfo();
							oInfo.WindowSetID = rdr.GetInt32(0);
							oInfo.WindowSetName = DataAccessStatic.Translate(rdr.GetString(1), TranslationTables.WindowSets, oInfo.WindowSetID.ToString(), "Name", m_bEnableTranslator, m_oTranslator);

							oList.Add(oInfo);
						}
					}
				}

				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return oList;
			}
		}

		/// <summary>
		/// Walks the tree from root parent 0 through BuildWindowSetList. The lock taken here also
		/// covers every recursive query, since BuildWindowSetList locks nothing itself.
		/// </summary>
		public NameIDList GetAllWindowsetsInTree()
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetAllWindowsetsInTree");
				NameIDList list = new NameIDList();
				BuildWindowSetList(0, list);
				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return list;
			}
		}

		/// <summary>
		/// Appends, depth first, the window sets of every node below parentID and then those
		/// attached to parentID itself, so a node's own sets come after all of its descendants'.
		/// Example: node 0 has children 5 then 7 by TreeOrder, and 5 has child 9; the list gets the
		/// sets of 9, then 5, then 7, then those with TreeID 0. Names are not translated here.
		/// </summary>
		private void BuildWindowSetList(int parentID, NameIDList windowsets)
		{
			// The child IDs are collected fully and the reader disposed before recursing, so no
			// reader from this level is still open on pplusConn while the nested calls run their
			// own commands.
			List<int> children = new List<int>();

			string cmdtext = "select ID from tree where parent = " + parentID + " order by TreeOrder";
			using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
			using (DbDataReader rdr = cmd.ExecuteReader())
				while (rdr.Read())
					children.Add(rdr.GetInt32(0));

			foreach (int child in children)
				BuildWindowSetList(child, windowsets);

			// A node with no window sets adds nothing; the root call with parentID 0 also picks up
			// window sets whose TreeID is 0.
			cmdtext = "select WindowSetID, Name from WindowSets where TreeID = " + parentID + " order by fldOrder";
			using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
			using (DbDataReader rdr = cmd.ExecuteReader())
				while (rdr.Read())
					windowsets.Add(new NameID() { ID = rdr.GetInt32(0), Name = rdr.GetString(1) });
		}

		/// <summary>
		/// Returns every window set ordered by ID, with each name translated per row through
		/// TranslationTables.WindowSets.
		/// </summary>
		public ArrayList GetAllWindowsets()
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetAllWindowsets");
				ZALDETIA.ParadigmPlus.WindowSetInfo oInfo;
				ArrayList oList = new ArrayList();

				string cmdtext = "select WindowSetID, NAME from WindowSets order by windowsetid";

				using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
				{
					cmd.CommandType = CommandType.Text;
					using (DbDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							oInfo = new ZALDETIA.ParadigmPlus.WindowSetInfo();

							oInfo.WindowSetID = rdr.GetInt32(0);
							oInfo.WindowSetName = DataAccessStatic.Translate(rdr.GetString(1), TranslationTables.WindowSets, oInfo.WindowSetID.ToString(), "Name", m_bEnableTranslator, m_oTranslator);

							oList.Add(oInfo);
						}
					}
				}

				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return oList;
			}
		}

		/// <summary>
		/// Returns every window ordered by window id, with names translated through
		/// TranslationTables.Windows, unlike GetAllowedWIDs.
		/// </summary>
		public ArrayList GetAllWindows()
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetAllWindows");
				WindowInfo oInfo;
				ArrayList oList = new ArrayList();

				string cmdtext = "select windowid, name from windows order by windowid";
				using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
				{
					cmd.CommandType = CommandType.Text;
					using (DbDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							oInfo = new WindowInfo();

							oInfo.WindowID = rdr.GetInt32(0);
							oInfo.WindowName = DataAccessStatic.Translate(rdr.GetString(1), TranslationTables.Windows, oInfo.WindowID.ToString(), "Name", m_bEnableTranslator, m_oTranslator);

							oList.Add(oInfo);
						}
					}
				}

				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return oList;
			}
		}

		private static void AddQuickCodeParameter(DbCommand cmd, string QuickCode)
		{
			DbParameter param = cmd.CreateParameter();
			param.ParameterName = "@QuickCode";
			param.Value = (object)QuickCode ?? string.Empty;
			cmd.Parameters.Add(param);
		}

		/// <summary>
		/// Looks the code up in a fixed order and returns the first match: WindowsetStandards,
		/// WindowsetStandards2, QuickCode, and, from schema v4.0.0 on, FullyConfiguredQuickCodes.
		/// Only the first row of each query is read. Returns null when nothing matches.
		/// </summary>
		public ZALDETIA.ParadigmPlus.QuickCode GetQuickCode(string QuickCode)
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetQuickCode");

				ZALDETIA.ParadigmPlus.QuickCode o = null;



				// This first query runs even for a null code, which AddQuickCodeParameter turns
				// into an empty string. The later queries are skipped for null, so a null code can
				// only match here.
				string cmdtext = "select standardid, quickcode, WSID from WindowsetStandards where quickcode = @QuickCode";

				using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
				{
					cmd.CommandType = CommandType.Text;
					AddQuickCodeParameter(cmd, QuickCode);
					using (DbDataReader rdr = cmd.ExecuteReader())
					{
						if (rdr.Read())
						{
							o = new ZALDETIA.ParadigmPlus.QuickCode();
							o.Code = (string)rdr["QuickCode"];
							// ID is parsed from the column's text form, so the column may come
							// back either as a Guid or as a string in Guid format; any other text
							// makes the Guid constructor throw.
							o.ID = new Guid(rdr["StandardID"].ToString());
							o.QuickCodeType = QuickCodeTypes.WindowSetStandard;
							o.StopAtLayout = false;
							o.WSID = Convert.ToInt32(rdr["WSID"]);
						}
					}
				}




				if (o == null && QuickCode != null)
				{
					// Reached only when WindowsetStandards had no row. Standards from this table
					// also carry Height, Width and NumberWide.
					cmdtext = "select standardid, quickcode, WSID, Height, Width, numberwide from WindowsetStandards2 where quickcode = @QuickCode";
					using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
					{
						cmd.CommandType = CommandType.Text;
						AddQuickCodeParameter(cmd, QuickCode);
						using (DbDataReader rdr = cmd.ExecuteReader())
						{
							if (rdr.Read())
							{
								o = new ZALDETIA.ParadigmPlus.QuickCode();
								o.Code = (string)rdr["QuickCode"];
								o.ID = new Guid(rdr["StandardID"].ToString());
								o.QuickCodeType = QuickCodeTypes.WindowSetStandard2;
								o.StopAtLayout = false;
								o.WSID = Convert.ToInt32(rdr["WSID"]);
								o.Height = Convert.ToSingle(rdr["Height"]);
								o.Width = Convert.ToSingle(rdr["Width"]);
								o.NumberWide = Convert.ToInt32(rdr["NumberWide"]);
							}
						}
					}
				}


				if (o == null && QuickCode != null)
				{
					// Only QuickCode rows carry their own StopAtLayout flag; every other source
					// sets it to false.
					cmdtext = "select id, code, stopatlayout, Windowsetid, numberwide from QuickCode where code = @QuickCode";
					using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
					{
						cmd.CommandType = CommandType.Text;
						AddQuickCodeParameter(cmd, QuickCode);
						using (DbDataReader rdr = cmd.ExecuteReader())
						{
							if (rdr.Read())
							{
								o = new ZALDETIA.ParadigmPlus.QuickCode();
								o.Code = (string)rdr["Code"];
								o.ID = new Guid(rdr["ID"].ToString());
								o.QuickCodeType = QuickCodeTypes.QuickCode;
								o.StopAtLayout = Convert.ToBoolean(rdr["StopAtLayout"]);
								o.WSID = Convert.ToInt32(rdr["WindowSetID"]);
								o.NumberWide = Convert.ToInt32(rdr["NumberWide"]);
							}
						}
					}
				}


				// Schemas older than v4.0.0 skip this table entirely, so fully configured codes
				// are never found there.
				if (o == null && QuickCode != null && m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchema_v4_0_0)
				{
					cmdtext = "select id from FullyConfiguredQuickCodes where QuickCode = @QuickCode";
					using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
					{
						cmd.CommandType = CommandType.Text;
						AddQuickCodeParameter(cmd, QuickCode);
						using (DbDataReader rdr = cmd.ExecuteReader())
						{
							if (rdr.Read())
							{
								o = new ZALDETIA.ParadigmPlus.QuickCode();
								// Code is copied from the argument, not the row. WSID, NumberWide
								// and the sizes are left at their defaults.
								o.Code = QuickCode;
								o.ID = new Guid(rdr["ID"].ToString());
								o.QuickCodeType = QuickCodeTypes.FullyConfigured;
								o.StopAtLayout = false;
							}

						}
					}
				}


				if (o != null)
				{
					// BrandID is stamped once here, whichever source matched.
					o.BrandID = m_iCurrentBrandID;
				}

				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return o;
			}
		}

		/// <summary>
		/// Gathers the quick codes from the same four tables as GetQuickCode, each stamped with the
		/// current brand, then sorts the combined list with QuickCodeComparer. The per-query order
		/// by clauses therefore only affect the order before the sort. Errors from
		/// WindowsetStandards and QuickCode are swallowed; errors from WindowsetStandards2 and
		/// FullyConfiguredQuickCodes propagate to the caller.
		/// </summary>
		public ZALDETIA.CommonLibrary.ZALDETIAArrayList3 GetAllQuickCodes()
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetAllQuickCodes");

				string cmdtext;
				ZALDETIA.ParadigmPlus.QuickCode o;
				QuickCodeList qclist = new QuickCodeList();

				try
				{

					// Rows added before a failure stay in the list, since the catch only ends this
					// query.
					cmdtext = "select standardid, quickcode, WSID from WindowsetStandards where quickcode is not null order by quickcode";
					using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
					{
						cmd.CommandType = CommandType.Text;
						using (DbDataReader rdr = cmd.ExecuteReader())
						{
							while (rdr.Read())
							{
								o = new ZALDETIA.ParadigmPlus.QuickCode();
								o.BrandID = m_iCurrentBrandID;
								o.Code = (string)rdr["QuickCode"];
								o.ID = new Guid(rdr["StandardID"].ToString());
								o.QuickCodeType = QuickCodeTypes.WindowSetStandard;
								o.StopAtLayout = false;
								o.WSID = Convert.ToInt32(rdr["WSID"]);
								qclist.Add(o);
							}
						}
					}

				}
				catch
				{
					// there might not be a Windowsetstandard table - do nothing in case of error
				}


				// The left join keeps standards that have no group. Their GroupName comes back as
				// DBNull and is left unset.
				cmdtext = "select standardid, quickcode, WSID, Height, Width, NumberWide, groupname " +
									"from WindowsetStandards2 left join WindowSetStandardGroup on WindowSetStandardGroup.groupid = WindowsetStandards2.groupid where quickcode is not null order by quickcode";
				using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
				{
					cmd.CommandType = CommandType.Text;
					using (DbDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							o = new ZALDETIA.ParadigmPlus.QuickCode();
							o.BrandID = m_iCurrentBrandID;
							o.Code = (string)rdr["QuickCode"];
							o.ID = new Guid(rdr["StandardID"].ToString());
							o.QuickCodeType = QuickCodeTypes.WindowSetStandard2;
							o.StopAtLayout = false;
							o.WSID = Convert.ToInt32(rdr["WSID"]);
							o.Height = Convert.ToSingle(rdr["Height"]);
							o.Width = Convert.ToSingle(rdr["Width"]);
							o.NumberWide = Convert.ToInt32(rdr["NumberWide"]);
							if (rdr["GroupName"] != DBNull.Value)
							{
								o.GroupName = (string)rdr["GroupName"];
							}
							qclist.Add(o);
						}
					}
				}

				// The column list grows with the schema: Description from v2.18.0, and the tree
				// columns from v4.14.0. The read below checks the same versions, so it only asks
				// for columns that were selected. Example: at a schema between v2.18.0 and
				// v4.14.0, the select has six columns and only Description is read beyond the base
				// fields.
				cmdtext = "select id,code,stopatlayout,Windowsetid,numberwide";
				if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchema_v2_18_0) cmdtext += ",Description";
				if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchema_v4_14_0) cmdtext += ",TreeID,TreeOrder,ProductTreeImageLocation,ProductTreeDisplayName";
				cmdtext += " from QuickCode order by code";
				try
				{
					using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
					{
						cmd.CommandType = CommandType.Text;
						using (DbDataReader rdr = cmd.ExecuteReader())
						{
							while (rdr.Read())
							{
								o = new ZALDETIA.ParadigmPlus.QuickCode();
								o.BrandID = m_iCurrentBrandID;
								o.Code = (string)rdr["Code"];
								o.ID = new Guid(rdr["ID"].ToString());
								o.QuickCodeType = QuickCodeTypes.QuickCode;
								o.StopAtLayout = Convert.ToBoolean(rdr["StopAtLayout"]);
								o.WSID = Convert.ToInt32(rdr["WindowSetID"]);
								o.NumberWide = Convert.ToInt32(rdr["NumberWide"]);
								if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchema_v2_18_0)
								{
									if (rdr["Description"] != DBNull.Value)
										o.Description = rdr["Description"].ToString();

									if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchema_v4_14_0)
									{
										if (rdr["TreeID"] != DBNull.Value)
											o.TreeID = Convert.ToInt32(rdr["TreeID"]);
										if (rdr["TreeOrder"] != DBNull.Value)
											o.TreeOrder = Convert.ToInt32(rdr["TreeOrder"]);
										if (rdr["ProductTreeImageLocation"] != DBNull.Value)
											o.ProductTreeImageRelativePath = rdr["ProductTreeImageLocation"].ToString();
										if (rdr["ProductTreeDisplayName"] != DBNull.Value)
											o.ProductTreeDisplayName = rdr["ProductTreeDisplayName"].ToString();
									}
								}
								qclist.Add(o);
							}
						}
					}
				}
				catch
				{
					// there might not be a quickcode table - do nothing in case of error
				}

				// Fully configured codes are listed only from v2.18.0 on, and only rows with
				// QuickCodeType 1. The column list again grows at v4.14.0, matching the guarded
				// reads below.
				if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchema_v2_18_0)
				{
					cmdtext = "select Id,QuickCode,Description";
					if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchema_v4_14_0)
					{
						cmdtext += ",TreeID,TreeOrder,ProductTreeImageLocation,ProductTreeDisplayName";
					}
					cmdtext += " from FullyConfiguredQuickCodes where QuickCodeType = 1";
					using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
					{
						cmd.CommandType = CommandType.Text;
						using (DbDataReader rdr = cmd.ExecuteReader())
						{
							while (rdr.Read())
							{
								o = new ZALDETIA.ParadigmPlus.QuickCode();
								o.BrandID = m_iCurrentBrandID;
								// Code is read with ToString here, so a DBNull code becomes an
								// empty string, where the string casts in the other queries would
								// throw.
								o.Code = rdr["QuickCode"].ToString();
								o.ID = new Guid(rdr["ID"].ToString());
								o.QuickCodeType = QuickCodeTypes.FullyConfigured;
								o.StopAtLayout = false;
								if (rdr["Description"] != DBNull.Value)
									o.Description = rdr["Description"].ToString();
								if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchema_v4_14_0)
								{
									if (rdr["TreeID"] != DBNull.Value)
										o.TreeID = Convert.ToInt32(rdr["TreeID"]);
									if (rdr["TreeOrder"] != DBNull.Value)
										o.TreeOrder = Convert.ToInt32(rdr["TreeOrder"]);
									if (rdr["ProductTreeImageLocation"] != DBNull.Value)
										o.ProductTreeImageRelativePath = rdr["ProductTreeImageLocation"].ToString();
									if (rdr["ProductTreeDisplayName"] != DBNull.Value)
										o.ProductTreeDisplayName = rdr["ProductTreeDisplayName"].ToString();
								}
								qclist.Add(o);
							}
						}
					}
				}

				// TrimToSize drops spare capacity; the sort then sets the final order the caller
				// sees.
				qclist.TrimToSize();
				qclist.Sort(new QuickCodeComparer());
				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return qclist;
			}
		}

		/// <summary>
		/// Builds a MullList constructed with NumberWide * NumberHigh and adds NumberHigh *
		/// (NumberWide - 1) results of GetWindowSetVMull(WSID), skipping nulls, so the list may
		/// hold fewer. Example: 3 wide and 2 high gives 6 for the constructor and 4 calls; 0 wide
		/// gives -2, which is clamped to 0, so no calls are made. The list is returned as object.
		/// </summary>
		public object GetWindowSetVMulls(int WSID, int NumberWide, int NumberHigh)
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetVMulls");
				int iNumMulls = NumberHigh * (NumberWide - 1);
				if (iNumMulls < 0)
				{
					iNumMulls = 0;
				}
				ZALDETIA.ParadigmPlus.MullList oVMulls = new ZALDETIA.ParadigmPlus.MullList(NumberWide * NumberHigh);
				// Each pass makes the same call with the same WSID.
				for (int i = 0; i < iNumMulls; i++)
				{
					ZALDETIA.ParadigmPlus.Mull oMull = (ZALDETIA.ParadigmPlus.Mull)GetWindowSetVMull(WSID);
					if (oMull != null)
					{
						oVMulls.Add(oMull);
					}
				}
				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return oVMulls;
			}
		}

		/// <summary>
		/// Returns null, not an empty array, when the schema is older than v15.0.0. The cache key
		/// is the ID and the type joined by a "\0||\0" separator, for example "42\0||\0" followed
		/// by the type name. The database query runs under the lock.
		/// </summary>
		public KeyValuePair<string, string>[] GetQuestionExtraFields(Guid questionID, QuestionExtraFieldType questionType)
		{
			KeyValuePair<string, string>[] ret = null;

			if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchema_v15_0_0)
			{
				ret = DataAccessStatic.RunCachedLookup(m_oCache, m_oCacheSettings, DataAccessCacheTimeToLiveSettings.CacheTypes.QuestionExtraFields,
					String.Join("\0||\0", questionID, questionType),
					() => { lock (m_oLocker) { return DataAccessStatic.GetQuestionExtraFields(null, questionID, questionType, m_ProviderType, pplusConn); } });
			}

			return ret;
		}

		/// <summary>
		/// Works like the Guid overload, except the int ID fills the first argument of the lookup
		/// and the Guid argument is null. The cache lookup itself takes no lock; only a miss takes
		/// m_oLocker to run the query.
		/// </summary>
		public KeyValuePair<string, string>[] GetQuestionExtraFields(int questionIntID, QuestionExtraFieldType questionType)
		{
			KeyValuePair<string, string>[] ret = null;

			if (m_eCurrentSchemaVersion >= DBSchemaVersions.DBSchema_v15_0_0)
			{
				ret = DataAccessStatic.RunCachedLookup(m_oCache, m_oCacheSettings, DataAccessCacheTimeToLiveSettings.CacheTypes.QuestionExtraFields,
					String.Join("\0||\0", questionIntID, questionType),
					() => { lock (m_oLocker) { return DataAccessStatic.GetQuestionExtraFields(questionIntID, null, questionType, m_ProviderType, pplusConn); } });
			}

			return ret;
		}

		/// <summary>
		/// Returns a new empty list whatever FieldName is.
		/// </summary>
		public List<string> GetExtraFieldValues(string FieldName)
		{
			return new List<string>();
		}
		#endregion

		#region PROPERTIES
		/// <summary>
		/// WorkingPath reads and writes sBasePath under m_oLocker; the other path properties access
		/// their fields without locking.
		/// </summary>
		public string WorkingPath
		{
			get
			{
				lock (m_oLocker)
				{
					return sBasePath;
				}
			}
			set
			{
				lock (m_oLocker)
				{
					sBasePath = value;
				}
			}
		}

		public string AppPath
		{
			get
			{
				return m_sAppPath;
			}
			set
			{
				m_sAppPath = value;
			}
		}

		public string AppMDBPath
		{
			get
			{
				return m_sAppMDBPath;
			}
			set
			{
				m_sAppMDBPath = value;
			}
		}

		public string ConfiguratorPath
		{
			get
			{
				return m_sConfiguratorPath;
			}
			set
			{
				m_sConfiguratorPath = value;
			}
		}

		public string AppImagesPath
		{
			get
			{
				return m_sAppImagesPath;
			}
			set
			{
				m_sAppImagesPath = value;
			}
		}

		public string ConfiguratorImagesPath
		{
			get
			{
				return m_sConfiguratorImagesPath;
			}
			set
			{
				m_sConfiguratorImagesPath = value;
			}
		}

		public string PKPath
		{
			get
			{
				return m_sPKPath;
			}
			set
			{
				m_sPKPath = value;
			}
		}

		public string PKMDBPath
		{
			get
			{
				return m_sPKMDBPath;
			}
			set
			{
				m_sPKMDBPath = value;
			}
		}

		/// <summary>
		/// Read-only here; callers cannot replace the connection string through this property.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				return m_sPPConnectionString;
			}
		}

		public clsUser UserObject
		{
			get
			{
				return oUser;
			}
		}

		/// <summary>
		/// Fills a new DataSet through the provider's data adapter with every nonconfigureditems
		/// row. Unlike most reads in this class, it writes no debug trace.
		/// </summary>
		public DataSet GetAllNonConfiguredItems()
		{
			lock (m_oLocker)
			{
				DataSet ds;

				string cmdtext = "select nonconfigid, name, price, icon from nonconfigureditems";
				using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
				{
					cmd.CommandType = CommandType.Text;
					using (DbDataAdapter da = DBFactory.GetDataAdapter(m_ProviderType, cmd))
					{
						ds = new DataSet();
						da.Fill(ds);
					}
				}
				return ds;
			}
		}
		#endregion

		#region Stuff we don't support in the LDA - used for AWF save/build

		/// <summary>
		/// Always throws NotImplementedException after taking the lock, so no caller of this data
		/// access can use it.
		/// </summary>
		public Guid AddEDIWindowset(Guid ID, string Desc, string Serialization, int WSID, string EDICode,
		 string IntegrationDBConnectionString, string CustomerItemNumber, Guid ConfiguratorVersion)
		{
			lock (m_oLocker)
			{
				throw new NotImplementedException("AddEDIWindowset");
			}
		}

		#endregion

		#region New for Standard Groups

		/// <summary>
		/// If several rows match, the last non-null name wins. Returns "" when there is no row or
		/// only null names. This method runs under the lock.
		/// </summary>
		public string GetWindowsetStandardGroupName(Guid GroupID)
		{
			lock (m_oLocker)
			{
			string ret = "";

			// The Guid is written into the SQL text in its default string form between single
			// quotes. GetWindowSetStandardGroup instead formats its Guid with
			// DBFactory.GetGuidSyntax for the provider.
			string cmdtext = "select groupname from WindowSetStandardGroup where GroupID = '" + GroupID.ToString() + "'";
			using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
			using (DbDataReader rdr = cmd.ExecuteReader())
			{
				while (rdr.Read())
				{
					if (!rdr.IsDBNull(0))
					{
						ret = rdr.GetString(0);
					}
				}
			}

			return ret;
			}
		}

		/// <summary>
		/// Returns the GroupIDs as boxed Guids. Any failure, such as a missing table, is swallowed,
		/// and whatever was read before it is returned, possibly an empty list.
		/// </summary>
		public ArrayList GetWindowSetStandardGroups(int WindowSetID)
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetStandardGroups");
				ArrayList ret = new ArrayList();
				try
				{
					string cmdtext = "select GroupID from WindowSetStandardGroup where WindowSetID = " + WindowSetID;
					using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
					{
						cmd.CommandType = CommandType.Text;
						using (DbDataReader rdr = cmd.ExecuteReader())
						{
							while (rdr.Read())
							{
								ret.Add(rdr.GetGuid(0));
							}
						}
					}
				}
				catch
				{
					// not a big deal this may not exist on an uncompiled wise
				}
				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return ret;
			}
		}

		/// <summary>
		/// Same pattern for WindowStandardGroups keyed by window ID. Errors are swallowed, and the
		/// list holds only the Guids read before any failure.
		/// </summary>
		public ArrayList GetStandardGroups(int WindowID)
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetStandardGroups");
				ArrayList ret = new ArrayList();
				try
				{
					string cmdtext = "select GroupID from WindowStandardGroups where WindowID = " + WindowID;
					using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
					{
						cmd.CommandType = CommandType.Text;
						using (DbDataReader rdr = cmd.ExecuteReader())
						{
							while (rdr.Read())
							{
								ret.Add(rdr.GetGuid(0));
							}
						}
					}
				}
				catch
				{
					// not a big deal this may not exist on an uncompiled wise
				}
				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return ret;
			}
		}

		/// <summary>
		/// Returns a StandardGroupQuestions with GroupID set even when the dimension query fails.
		/// Dimension IDs read before a failure are kept.
		/// </summary>
		public object GetWindowSetStandardGroup(Guid GroupID)
		{
			lock (m_oLocker)
			{
				DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetStandardGroup");
				ZALDETIA.ParadigmPlus.StandardGroupQuestions ret = new ZALDETIA.ParadigmPlus.StandardGroupQuestions();
				ret.GroupID = GroupID;
				try
				{
					string cmdtext = "select DimensionID from WindowSetStandardGroupToDimension where groupid = " +
						DBFactory.GetGuidSyntax(m_ProviderType, GroupID);
					using (DbCommand cmd = DBFactory.GetCommand(m_ProviderType, cmdtext, pplusConn))
					{
						cmd.CommandType = CommandType.Text;
						using (DbDataReader rdr = cmd.ExecuteReader())
						{
							while (rdr.Read())
							{
								ret.Dimensions.Add(rdr.GetGuid(0));
							}
						}
					}
				}
				catch
				{
					// not a big deal this may not exist on an uncompiled wise
				}
				DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
				return ret;
			}
		}

		#endregion
	}
}
