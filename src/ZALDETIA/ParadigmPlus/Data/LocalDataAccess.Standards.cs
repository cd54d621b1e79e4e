using System;
using System.Data;
using System.Collections;
using System.Data.Common;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {
        /// <summary>
        /// Runs the caller's query text as-is. Each row must supply height, Width, StandardID, Name
        /// and HashValue, or the conversion throws. GroupID and VisibleInConfigurator are optional.
        /// </summary>
        private ZALDETIAArrayList3 GetAllWindowStandards(string CmdString) 
        {
            // Held for the whole query so that calls on this instance do not interleave their use
            // of pplusConn.
            lock (m_oLocker)
            {
                // Must stay paired with the EndDebugTrace call at the end of the method.
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetAllWindowStandards");
                DataSet dataSet;
                StandardList list = new StandardList();
                Standard standard;
                double dimension;
                using (DbCommand command = DBFactory.GetCommand(m_ProviderType, CmdString, pplusConn))
                {
                    command.CommandType = CommandType.Text; 
                    using (DbDataAdapter adapter =  DBFactory.GetDataAdapter(m_ProviderType, command))
                    {
                        dataSet = new DataSet ();
                        adapter.Fill(dataSet);  
                        // An empty result returns an empty list, never null.
                        if (dataSet.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow row in dataSet.Tables[0].Rows)
                            {
                                standard = new Standard ();
                                // The double is narrowed to float, so 1200.5 stays exact, while
                                // values needing more than about seven significant digits are
                                // rounded.
                                dimension = Convert.ToDouble(row["height"]);
                                standard.Height = (float)dimension;
                                dimension = Convert.ToDouble(row["Width"]);
                                standard.Width = (float)dimension;
                                standard.ID = new Guid (row["StandardID"].ToString());
                                standard.Name = (string)row["Name"];
                                standard.HashCode = Convert.ToInt32 (row["HashValue"]);
			        			try 
			        			{
                                    // GroupID is parsed before the visibility column is read. If
                                    // it is missing or not a Guid, the catch runs,
                                    // VisibleInConfigurator is never checked, and the standard
                                    // becomes visible.
                                    standard.GroupID = new Guid(row["GroupID"].ToString()); 
			        				// A NULL in VisibleInConfigurator leaves Visible as the
			        				// Standard constructor set it. Only the value 1 means visible;
			        				// 0 or 2 give false.
			        				if (row["VisibleInConfigurator"] != DBNull.Value)
			        				{
			        					if (Convert.ToInt32(row["VisibleInConfigurator"]) == 1)
			        					{
			        						standard.Visible = true; 
			        					}
			        					else 
			        					{
			        						standard.Visible = false;
			        					}
			        				}
			        			}
			        			catch
			        			{
			        				// Any failure while reading GroupID or the visibility value
			        				// makes the standard visible rather than dropping it from the
			        				// list.
			        				standard.Visible = true;
			        			}
                                list.Add (standard);     
                            }															           
                        }

                    }
                }
	        			DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return list;
            }
        }
        ///<summary>
        /// Add a Window Set Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<param name="Name"></param>
        ///<param name="Height"></param>
        ///<param name="Width"></param>
        ///<param name="Serialization"></param>
        ///<param name="HashValue"></param>
        ///<param name="WSID"></param>
        ///<param name="NumberWide"></param>        
        ///<returns></returns>
        public Guid AddWindowSetStandard (Guid StandardID, string Name, float Height, float Width, string Serialization, int HashValue, int WSID, int NumberWide)
        {
            // Every add, edit, rename and delete of a standard throws in local data access, even
            // while the lock is held.
            lock (m_oLocker)
            {
                throw new NotImplementedException("addwindowsetstandard is not implemented in local data access");
            }
        }        
        ///<summary>
        /// Edit an existing Window Set Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<param name="Name"></param>
        ///<param name="Height"></param>
        ///<param name="Width"></param>
        ///<param name="Serialization"></param>
        ///<param name="HashValue"></param>
        ///<param name="WSID"></param>
        ///<param name="NumberWide"></param>        
        ///<returns></returns>       
        public Guid EditWindowSetStandard (Guid StandardID, string Name, float Height, float Width, string Serialization, int HashValue, int WSID, int NumberWide) 
        {
            lock (m_oLocker)
            {
                throw new NotImplementedException("editwindowsetstandard is not implemented in local data access");
            }
        }
        ///<summary>
        /// Add a Window Set Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<param name="Name"></param>
        ///<param name="Height"></param>
        ///<param name="Width"></param>
        ///<param name="HashValue"></param>
        ///<param name="WSID"></param>
        ///<param name="NumberWide"></param>
        ///<param name="GroupID"></param>
        ///<returns></returns>
        public Guid AddWindowSetStandard2 (Guid StandardID, string Name, float Height, float Width, int HashValue, int WSID, int NumberWide, Guid GroupID)
        {
            lock (m_oLocker)
            {
                throw new NotImplementedException("addwindowsetstandard2 is not implemented in local data access");
            }
        }
        ///<summary>
        /// Edit an existing Window Set Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<param name="Name"></param>
        ///<param name="Height"></param>
        ///<param name="Width"></param>
        ///<param name="HashValue"></param>
        ///<param name="WSID"></param>
        ///<param name="NumberWide"></param>
        ///<param name="GroupID"></param>
        ///<returns></returns> 
        public Guid EditWindowSetStandard2 (Guid StandardID, string Name, float Height, float Width, int HashValue, int WSID, int NumberWide, Guid GroupID)
        {
            lock (m_oLocker)
            {
                throw new NotImplementedException("editwindowsetstandard2 is not implemented in local data access");
            }
        }

        ///<summary>
        /// Rename a Window Set Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<param name="Name"></param>        
        public void RenameWindowSetStandard (Guid StandardID, string Name) 
        {
            lock (m_oLocker)
            {
                throw new NotImplementedException("renamewindowsetstandard is not implemented in local data access");
            }
        }
        
        ///<summary>
        /// Delete a Window Set Standard
        ///</summary>
        ///<param name="StandardID"></param> 
        public void DeleteWindowSetStandard (Guid StandardID)
        {
            lock (m_oLocker)
            {
                throw new NotImplementedException("deletewindowsetstandard is not implemented in local data access");
            }
        }
        ///<summary>
        /// Add a Window Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<param name="Name"></param>
        ///<param name="Height"></param>
        ///<param name="Width"></param>
        ///<param name="Serialization"></param>
        ///<param name="HashValue"></param>
        ///<param name="WID"></param>
        ///<param name="WSID"></param>
        ///<param name="GroupID"></param>
        ///<returns></returns>
        public Guid AddWindowStandard (Guid StandardID, string Name, float Height, float Width, string Serialization, int HashValue, int WID, int WSID, Guid GroupID)
        {
            lock (m_oLocker)
            {
                throw new NotImplementedException("addwindowstandard is not implemented in local data access");
            }
        }
         ///<summary>
        /// Edit an existing Window Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<param name="Name"></param>
        ///<param name="Height"></param>
        ///<param name="Width"></param>
        ///<param name="Serialization"></param>
        ///<param name="HashValue"></param>
        ///<param name="WID"></param>
        ///<param name="WSID"></param>
        ///<param name="GroupID"></param>
        ///<returns></returns>
        public Guid EditWindowStandard (Guid StandardID, string Name, float Height, float Width, string Serialization, int HashValue, int WID, int WSID, Guid GroupID)
        {
            lock (m_oLocker)
            {
                throw new NotImplementedException("editwindowstandard is not implemented in local data access");
            }
        }
        /// <summary>
        /// Rename a Window Standard
        /// </summary>
        /// <param name="StandardID"></param>
        /// <param name="Name"></param>
        public void RenameWindowStandard (Guid StandardID, string Name)
        {
            lock (m_oLocker)
            {
                throw new NotImplementedException("renamewindowstandard is not implemented in local data access");
            }
        }
        
        ///<summary>
        /// Retrieve a Window Set Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<returns>
        /// The serialized Standard Object
        ///</returns>
        public string GetWindowSetStandard (Guid StandardID) 
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetStandard"); 
                string cmdstring;
                DataSet dataSet;
                string string_to_be_returned = "";
                cmdstring = "select xml from windowsetstandards where standardid = '" + StandardID.ToString () + "'";
                using (DbCommand command = DBFactory.GetCommand(m_ProviderType, cmdstring, pplusConn))
                {
                    command.CommandType = CommandType.Text; 
                    using (DbDataAdapter adapter =  DBFactory.GetDataAdapter(m_ProviderType, command))
                    {
                        dataSet = new DataSet ();
                        adapter.Fill(dataSet);  
                        if (dataSet.Tables[0].Rows.Count > 0)
                        {
                            // Only the first row is used. A NULL xml value makes the cast throw
                            // instead of returning the empty default.
                            string_to_be_returned = (string)dataSet.Tables[0].Rows[0][0];                                                          
                        }
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return string_to_be_returned;
            }
        }

        /// <summary>
        /// This method is superceded by GetWindowSetStandard2Class(). You should call that instead.
        /// </summary>
        /// <param name="StandardID"></param>
        /// <returns></returns>
        [Obsolete()]
        public string GetWindowSetStandard2(Guid StandardID)
        {
            // Always throws. GetWindowSetStandard2Class returns the object form instead.
            throw new NotSupportedException();
        }
        
        ///<summary>
        /// Retrieve a Window Set Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<returns>
        /// An ZALDETIA.ParadigmPlus.Standard object
        ///</returns>
        public object GetWindowSetStandard2Class (Guid StandardID) 
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetStandard2Class"); 
                string cmdstring;
                DataSet dataSet;
                Standard standard_to_be_returned = null;
	            // This reads the windowsetstandards2 table, whose hash column is hashcode, not
	            // hashvalue.
	            cmdstring = "select standardid, width, height, name, hashcode, numberwide from windowsetstandards2 where standardid = '" + StandardID.ToString () + "'";
                using (DbCommand command = DBFactory.GetCommand(m_ProviderType, cmdstring, pplusConn))
                {
                    command.CommandType = CommandType.Text; 
                    using (DbDataAdapter adapter =  DBFactory.GetDataAdapter(m_ProviderType, command))
                    {
                        dataSet = new DataSet ();
                        adapter.Fill(dataSet);  
                        if (dataSet.Tables[0].Rows.Count > 0)
                        {
                            // If more than one row shares the ID, the last row read wins. When
                            // none match, null is returned.
                            foreach (DataRow row in dataSet.Tables[0].Rows)
                            {
                                standard_to_be_returned = new Standard ();
                                var dimension = Convert.ToDouble(row["height"]);
                                standard_to_be_returned.Height = Convert.ToSingle(dimension);
                                dimension = Convert.ToDouble(row["Width"]);
                                standard_to_be_returned.Width = Convert.ToSingle(dimension);
                                standard_to_be_returned.ID = new Guid (row["StandardID"].ToString());
                                standard_to_be_returned.Name = (string)row["Name"];
                                standard_to_be_returned.standardType = StandardTypes.WindowSet2;
                                standard_to_be_returned.HashCode = Convert.ToInt32 (row["HashCode"]);
                                standard_to_be_returned.NumberWide = Convert.ToInt32 (row["NumberWide"]);                  
                                // Standards loaded by ID are always marked visible. There is no
                                // visibility column in this query.
                                standard_to_be_returned.Visible = true;
                            }
                        }
                    }
                }
	            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return standard_to_be_returned;
            }
        }
        ///<summary>
        /// Retrieve a Window Set Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<returns>
        /// An ZALDETIA.ParadigmPlus.Standard object
        ///</returns>

        public object GetWindowSetStandardClass (Guid StandardID) 
        {
            lock (m_oLocker)
            {
	            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetStandardClass"); 
                DataSet dataSet;
                Standard standard_to_be_returned = null;
                // This reads the windowsetstandards table, whose hash column is hashvalue. The
                // result is typed as WindowSet, not WindowSet2.
                string cmdstring = "select standardid, width, height, name, hashvalue, numberwide from windowsetstandards where standardid = '" 
                                    + StandardID.ToString () + "'";

                using (DbCommand command = DBFactory.GetCommand(m_ProviderType, cmdstring, pplusConn))
                {
                    command.CommandType = CommandType.Text; 
                    using (DbDataAdapter adapter =  DBFactory.GetDataAdapter(m_ProviderType, command))
                    {
                        dataSet = new DataSet ();
                        adapter.Fill(dataSet);  
                        if (dataSet.Tables[0].Rows.Count > 0)
                        {
                            // If more than one row shares the ID, the last row read wins. When
                            // none match, null is returned.
                            foreach (DataRow row in dataSet.Tables[0].Rows)
                            {
                                standard_to_be_returned = new Standard ();
                                var dimension = Convert.ToDouble(row["height"]);
                                standard_to_be_returned.Height = Convert.ToSingle(dimension);
                                dimension = Convert.ToDouble(row["Width"]);
                                standard_to_be_returned.Width = Convert.ToSingle(dimension);             
                                standard_to_be_returned.ID = new Guid (row["StandardID"].ToString());
                                standard_to_be_returned.Name = (string)row["Name"];
                                standard_to_be_returned.standardType = StandardTypes.WindowSet;
                                standard_to_be_returned.HashCode = Convert.ToInt32 (row["hashvalue"]);                                
                                standard_to_be_returned.NumberWide = Convert.ToInt32 (row["NumberWide"]);
                                standard_to_be_returned.Visible = true;
                            }
                        }
                    }

                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return standard_to_be_returned;
            }
        }

        ///<summary>
        /// Retrieve the group of a Window Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<returns>
        /// The group id of the window standard.
        ///</returns>
        public Guid GetWindowStandardGroupID (Guid StandardID)
		{
            lock (m_oLocker)
            {
	            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowStandardGroupID"); 
                DataSet dataSet;
                Guid groupID_to_be_returned = Guid.Empty;
	            string cmdstring = "select GroupID from windowstandards where standardid = '" + StandardID.ToString () + "'";
                using (DbCommand command = DBFactory.GetCommand(m_ProviderType, cmdstring, pplusConn))
                {
                    command.CommandType = CommandType.Text; 
                    using (DbDataAdapter adapter =  DBFactory.GetDataAdapter(m_ProviderType, command))
                    {
                        dataSet = new DataSet ();
                        adapter.Fill(dataSet);
                        if (dataSet.Tables[0].Rows.Count > 0)
                        {                      
                            // A NULL GroupID turns into an empty string, and new Guid then throws
                            // a FormatException. Guid.Empty is returned only when there is no row
                            // at all.
                            groupID_to_be_returned = new Guid (dataSet.Tables[0].Rows[0][0].ToString());                         
                        }
                    }
                }
	           	 DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return groupID_to_be_returned;
            }
		}

        ///<summary>
        /// Retrieve a Window Standard
        ///</summary>
        ///<param name="StandardID"></param>
        ///<returns>
        /// The serialized window standard object.
        ///</returns>
        public string GetWindowStandard (Guid StandardID)
        {
            lock (m_oLocker)
            {
	            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowStandard"); 
                DataSet dataSet;
                string string_to_be_returned = "";
                string cmdstring = "select xml from windowstandards where standardid = '" + StandardID.ToString () + "'";
                using (DbCommand command = DBFactory.GetCommand(m_ProviderType, cmdstring, pplusConn))
                {
                    command.CommandType = CommandType.Text; 
                    using (DbDataAdapter adapter =  DBFactory.GetDataAdapter(m_ProviderType, command))
                    {
                        dataSet = new DataSet ();
                        adapter.Fill(dataSet);  
                        if (dataSet.Tables[0].Rows.Count > 0)
                        {
                            // Only the first row is used. A NULL xml value makes the cast throw.
                            // When no row matches, the empty string is returned.
                            string_to_be_returned = (string)dataSet.Tables[0].Rows[0][0];
                        }
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return string_to_be_returned;
            }
        }

        public int GetWindowsetStandardWSID(Guid StandardID)
        {
            lock (m_oLocker)
            {
	            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowsetStandardWSID"); 
                DataSet dataSet;
                int wsid_to_be_returned = 0;
                // The Guid is concatenated in its default hyphenated form. 0 comes back when no
                // row matches. A NULL WSID makes Convert.ToInt32 throw.
                string cmdstring = "select WSID from WindowSetStandards where StandardID = '" + StandardID + "'";
                using (DbCommand command = DBFactory.GetCommand(m_ProviderType, cmdstring, pplusConn))
                {
                    command.CommandType = CommandType.Text; 
                    using (DbDataAdapter adapter =  DBFactory.GetDataAdapter(m_ProviderType, command))
                    {
                        dataSet = new DataSet ();
                        adapter.Fill(dataSet);  
                        if (dataSet.Tables[0].Rows.Count > 0)
                        {
                            wsid_to_be_returned = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);
                        }
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return wsid_to_be_returned;
            }
        }

        public int GetStandardWSID(Guid StandardID)
        {
            lock (m_oLocker)
            {
    			DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetStandardWSID"); 
                DataSet dataSet;
                int wsid_to_be_returned = 0;
                // Same as GetWindowsetStandardWSID, but reads the WindowStandards table. 0 means
                // no matching row.
                string cmdstring = "select WSID from WindowStandards where StandardID = '" + StandardID + "'";
                using (DbCommand command = DBFactory.GetCommand(m_ProviderType, cmdstring, pplusConn))
                {
                    command.CommandType = CommandType.Text; 
                    using (DbDataAdapter adapter =  DBFactory.GetDataAdapter(m_ProviderType, command))
                    {
                        dataSet = new DataSet ();
                        adapter.Fill(dataSet);  
                        if (dataSet.Tables[0].Rows.Count > 0)
                        {
                            wsid_to_be_returned = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);
                        }
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return wsid_to_be_returned;
            }
        }
        
        ///<summary>
        /// Delete a window Standard
        ///</summary>
        ///<param name="StandardID"></param>     

        public void DeleteWindowStandard (Guid StandardID)
        {
            lock (m_oLocker)
            {
                throw new NotImplementedException("deletewindowstandard is not implemented in local data access");
            }
        }

        /// <summary>
        /// This method will load all extensible mull options for the mull passed in matching the windowset,orientation, products groups 
        /// if applicable and/or product based filtering rules applicable
        /// </summary>
        /// <param name="mull"></param>
        /// <param name="WSID"></param>
        /// <param name="type"></param>
        /// <param name="bUseProductGroups"></param>
        private void LoadExtensibleMullOptions(Mull mull, int WSID, MullOrientations type, bool bUseProductGroups, ProductGroupKey oProductGroupKey)
        {
            // No lock is taken here. The call runs on whatever thread calls LoadMullAnswers.
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadExtensibleMullOptions"); 
            // All instance state the static loader needs is passed in explicitly, including the
            // connection, schema version, client, business segment, translator and centralized
            // rules.
            DataAccessStatic.LoadExtensibleMullOptions(mull, WSID, type, bUseProductGroups, oProductGroupKey, pplusConn, UsedProductGroupObjectFilterTypes, m_eCurrentSchemaVersion, m_gClientID, m_sBizSegmentCode, m_oProductGroupHelper, ProductGroups, m_bEnableTranslator, m_oTranslator, CentralizedProductFilterRules);
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
        }

        /// <summary>
        /// Internal only load method for the setting of prompts for a particular
        /// mull type and windowset on the mull object.
        /// </summary>
        /// <param name="mull"></param>
        /// <param name="WSID"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private void LoadMullAnswers(Mull mull, int WSID, MullOrientations type, bool bUseProductGroups, ProductGroupKey oProductGroupKey) 
        {
            // if our database is a 3g database.
            if ((m_oAppConfig.UseExtendedMullDatabaseStructure)&&((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.v3_7_4_0))
            {
                // When the extended structure is enabled and the schema is at least v3_7_4_0, the
                // extensible options are loaded first. The classic query below still runs in every
                // case.
                LoadExtensibleMullOptions(mull, WSID, type, bUseProductGroups, oProductGroupKey);
            }
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "LoadMullAnswers"); 
            DataSet dataSet;
            MullAnswer mullAnswer;
            AnswerList answers;
            double mullValue;
            string cmdstring = "SELECT mullvalues.* FROM ";
            // SqlClient gets the flat join form. Every other provider gets the parenthesized
            // nested form. Both select the same mull values for a window set.
            if (m_ProviderType == DataProviderType.SqlClient)
            {
                cmdstring += "MullValues INNER JOIN WindowSetsToMulls ON MullValues.MullID = WindowSetsToMulls.MullID INNER JOIN WindowSets ON WindowSets.WindowSetID = WindowSetsToMulls.WindowSetID";
            }
            else
            {
                cmdstring += "MullValues INNER JOIN (WindowSets INNER JOIN WindowSetsToMulls ON WindowSets.WindowSetID = WindowSetsToMulls.WindowSetID) ON MullValues.MullID = WindowSetsToMulls.MullID";
            }
	        // WSID and orientation are inlined as integers, so WSID 12 produces
	        // "WindowSetsToMulls.WindowSetID = 12". The mullorder sort fixes the order of the
	        // answers.
	        cmdstring = cmdstring + " where WindowSetsToMulls.WindowSetID = " + WSID.ToString() + " and Mullvalues.MullOrientation = " + Convert.ToInt32(type) + " order by mullorder";
            using (DbCommand command = DBFactory.GetCommand(m_ProviderType, cmdstring, pplusConn))
            {
                command.CommandType = CommandType.Text; 
                using (DbDataAdapter adapter =  DBFactory.GetDataAdapter(m_ProviderType, command))
                {
                    dataSet = new DataSet ();
                    adapter.Fill(dataSet);  
                    // With no matching rows, mull.Answers is left exactly as it was. It is not
                    // cleared.
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        // Vertical mulls use the RulesMull link. Every other orientation uses
                        // HorizontalMullRules.
                        var linkType = type == MullOrientations.Vertical?LinkedObjectsForProductGroups.RulesMull:LinkedObjectsForProductGroups.HorizontalMullRules;
                        // Product-group filtering applies only when the caller asks for it and the
                        // RulesNumber filter type is in use.
                        bool useProductGroupBased = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.RulesNumber, UsedProductGroupObjectFilterTypes);
                        // Window-set level filtering needs the caller flag plus the vertical or
                        // horizontal mull filter type that matches this orientation.
                        bool useWindowSetBased = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(type == MullOrientations.Vertical?LinkedObjectsForProductGroupsFlags.VerticalMull:LinkedObjectsForProductGroupsFlags.MullHorizontal, UsedProductGroupObjectFilterTypes);
                        //Advanced/Centralized rules filtering of mull prompts, attributes and items 
                        bool useSetRuleDrivenFiltering = false;
                        bool usedInMullRuleDrivenFiltering = false;
                        CentralizedProductFilterRuleSet ruleSet = null;
                        // Centralized filtering is considered only when the rule set exists and
                        // holds at least one rule. Otherwise both flags stay false, ruleSet stays
                        // null, and it is never dereferenced.
                        if (CentralizedProductFilterRules != null && CentralizedProductFilterRules.Count > 0)
                        {
                            ruleSet = CentralizedProductFilterRules;
                            if (type == MullOrientations.Vertical)
                            {
                                useSetRuleDrivenFiltering = LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.WindowsetVerticalMull, CentralizedProductFilterRules.UsedFilterTypes);
                                usedInMullRuleDrivenFiltering = LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.MullVertical, CentralizedProductFilterRules.UsedFilterTypes);
                            }
                            else
                            {
                                useSetRuleDrivenFiltering = LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.WindowsetHorizontalMull, CentralizedProductFilterRules.UsedFilterTypes);
                                usedInMullRuleDrivenFiltering = LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.MullHorizontal, CentralizedProductFilterRules.UsedFilterTypes);
                            }
                            //Only if any of the two types are involved in filtering, do we ever build up the product group key for evaluation.
                            if (useSetRuleDrivenFiltering || usedInMullRuleDrivenFiltering) 
                            {
                                // The hash is built once per call, before the row loop, and only
                                // when one of the two rule types is in use. Both arguments are
                                // passed by ref, so ruleSet and oProductGroupKey may be replaced
                                // here. Code below must use these variables, not the fields.
                                DataAccessStatic.BuildProductFilterRulesHash(ref ruleSet, ref oProductGroupKey);
                            }
                        }       

                        answers = new AnswerList ();
                        FilteringTypes newValue;
                        foreach (DataRow row in dataSet.Tables[0].Rows)
                        {
                            mullAnswer = new MullAnswer ();
                            mullAnswer.ID = new Guid (row["MullID"].ToString());
                            // The display name is translated through the MullsE table, keyed by
                            // the mull ID and the field name.
                            mullAnswer.DisplayName = DataAccessStatic.Translate(row["DisplayName"].ToString(), TranslationTables.MullsE, mullAnswer.ID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator);
                            mullValue = Convert.ToDouble(row["MullValue"]);
                            mullAnswer.FloatValue = (float)mullValue;
                            //Set default, then try to figure out something more fitting for the active object, based
                            //on the current innermost level.
                            newValue = FilteringTypes.ShowActive;
                            mullAnswer.ActiveProductGroup = null;
                            if (useProductGroupBased)
                            {
                                // oProductGroupKey is one object shared by all rows and by every
                                // level below. Each level must call SetData before it evaluates,
                                // or it would read the previous row's or level's data.
                                oProductGroupKey.SetData(LinkedObjectsForProductGroups.Part, mullAnswer.ID);
                                newValue = m_oProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, m_gClientID, m_sBizSegmentCode, mullAnswer);
                            }
                            //Set the window-set level rules, after product group levels (third one).
                            if (useWindowSetBased && newValue == FilteringTypes.ShowActive)
                            {
                                oProductGroupKey.SetData(linkType, WSID, mullAnswer.ID);
                                newValue = m_oProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, m_gClientID, m_sBizSegmentCode, mullAnswer);
                            }
                            //Centralized rule methods for windowset and mulls, to overwrite whatever came before
                            if (useSetRuleDrivenFiltering) {
                                var rule = type == MullOrientations.Vertical?LinkedObjectsForProductGroups.MullVerticalWindowset:LinkedObjectsForProductGroups.MullHorizontalWindowSet;
                                oProductGroupKey.SetData(rule);
                                newValue = ruleSet.DetermineObjectRuleFilterType(oProductGroupKey);
                            }
                            
                            // This test runs after the window-set rule, so it sees that rule's
                            // result. The mull lookup rule is applied only while the value is
                            // still ShowActive or ActiveForProductGroupLevel. Any other value,
                            // such as a hidden result, is final and the lookup cannot bring the
                            // mull back.
                            if((newValue == FilteringTypes.ShowActive || newValue == FilteringTypes.ActiveForProductGroupLevel) && usedInMullRuleDrivenFiltering) {
                                var rule = type == MullOrientations.Vertical?LinkedObjectsForProductGroups.MullVerticalLookup:LinkedObjectsForProductGroups.MullHorizontalLookup;
                                oProductGroupKey.SetData(rule, null, mullAnswer.ID);
                                newValue = ruleSet.DetermineObjectRuleFilterType(oProductGroupKey);
                            }
                            mullAnswer.FilterType = newValue;
                            // Any nonzero integer counts as visible: 2 gives true and 0 gives
                            // false. This differs from GetAllWindowStandards, where only 1 means
                            // visible. A NULL in Visible makes Convert.ToInt32 throw, which is not
                            // caught here.
                            mullAnswer.Visible = Convert.ToBoolean(Convert.ToInt32(row["Visible"]));
                            try
                            {
                                // A NULL MullType, a missing column or a non-numeric value all
                                // fall back to MullTypes.None. An integer with no matching enum
                                // member, such as 99, is still cast and kept as (MullTypes)99.
                                if (row.IsNull("MullType"))
                                {
                                    mullAnswer.mullType = MullTypes.None;
                                }
                                else
                                {
                                    mullAnswer.mullType = (MullTypes)Convert.ToInt32(row["MullType"]);
                                }
                            }
                            catch
                            {
                                mullAnswer.mullType = MullTypes.None;
                            }
                            try
                            {
                                // A whitespace-only backend name such as "   " trims to length 0
                                // and is treated like NULL. Either way the translated DisplayName
                                // set above is used, so DisplayName must be assigned before this
                                // block.
                                if (row["BackendName"] != DBNull.Value)
                                {
                                    mullAnswer.BackendName = (string)row["BackendName"];
                                    if (mullAnswer.BackendName.Trim().Length == 0) mullAnswer.BackendName = mullAnswer.DisplayName;//Force verify Backend name  - USE latest displayname
                                }
                                else
                                {
                                    mullAnswer.BackendName = mullAnswer.DisplayName;//Force verify Backend name  - USE latest displayname
                                }

                            }
                            catch
                            {
                                mullAnswer.BackendName = mullAnswer.DisplayName;//Force verify Backend name  - USE latest displayname
                            }
                            // HelpImage and HelpDescription are read only on schema v4_2_2 or
                            // later. On older schemas both keep the values the new MullAnswer
                            // starts with.
                            if ((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.v4_2_2)
                            {
                                if (row["HelpImage"] != DBNull.Value)
                                {
                                    mullAnswer.HelpImage = (string)row["HelpImage"];
                                }
                                if (row["HelpDescription"] != DBNull.Value)
                                {

                                    mullAnswer.HelpDescription = DataAccessStatic.Translate(row["HelpDescription"].ToString(), TranslationTables.MullsE, mullAnswer.ID.ToString(), "HelpDescription", m_bEnableTranslator, m_oTranslator);
                                }
                            }

                            answers.Add (mullAnswer);
                        }
                        // The whole list is replaced on the mull, in mullorder order. Answers from
                        // any earlier load are dropped.
                        mull.Answers = answers;
                    }
                }
            }
	        DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
        }

         ///<summary>
        /// Retrieves a particular Workstation Node.
        ///</summary>
        ///<param name="name"></param>
        ///<returns></returns>
        public object GetWorkstation (string name)
        {
            lock (m_oLocker)
            {
                // Always throws, even though the three other workstation lookups return null.
                throw new NotImplementedException("GetWorkCenter is not implemented in local data access");
            }
        }

        ///<summary>
        /// Retrieves a particular Workstation Node.
        ///</summary>
        ///<param name="WorkstationName"></param>
        ///<returns></returns>
        public object GetWorkstationForMultiLevelBom (string WorkstationName)
        {
            lock (m_oLocker)
            {
                // Local data access always returns null for workstation, machine group and
                // machine-and-group lookups. Callers must accept null.
                return null;
            }
        }
        ///<summary>
        /// Retrieves a particular Department and Workstation Node.
        ///</summary>
        ///<param name="DeptName"></param>
        ///<param name="WorkstationName"></param>
        ///<returns></returns>
        public object GetWorkstationForMultiLevelBom (string DeptName, string WorkstationName)
        {
            // Unlike the one-argument overload, this overload takes no lock.
            return null;
        }

        ///<summary>
        /// Retrieves a particular Branch, Department and Workstation Node.
        ///</summary>
        ///<param name="BranchName"></param>
        ///<param name="DeptName"></param>
        ///<param name="WorkstationName"></param>
        ///<returns></returns>
        public object GetWorkstationForMultiLevelBom (string BranchName, string DeptName, string WorkstationName)
        {
            return null;
        }

        ///<summary>
        /// Get a machine and its associated machine group, if it has one
        ///</summary>
        ///<param name="MachineName"></param>
        ///<param name="MachineGroupName"></param>
        ///<returns></returns>
        public object GetMachineAndGroup (string MachineName, string MachineGroupName)
        {
            return null;
        }


        ///<summary>
        /// Retrieves a particular machine node.
        ///</summary>
        ///<param name="MachineName"></param>
        ///<returns></returns>
        public object GetMachine (string MachineName)
        {
            // Every GetMachine overload throws, whatever the number of arguments.
            throw new System.NotImplementedException();
        }
        ///<summary>
        /// Retrieves a particular machine node.
        ///</summary>
        ///<param name="WorkstationName"></param>
        ///<param name="MachineName"></param>
        ///<returns></returns>
        public object GetMachine (string WorkstationName, string MachineName)
        {
            throw new System.NotImplementedException();
        }
        ///<summary>
        /// Retrieves a particular machine node.
        ///</summary>
        ///<param name="DeptName"></param>
        ///<param name="WorkstationName"></param>
        ///<param name="MachineName"></param>
        ///<returns></returns>
        public object GetMachine (string DeptName, string WorkstationName, string MachineName)
        {
            throw new System.NotImplementedException();
        }
        
        ///<summary>
        /// Retrieves a particular machine node.
        ///</summary>
        ///<param name="BranchName"></param>
        ///<param name="DeptName"></param>        
        ///<param name="WorkstationName"></param>
        ///<param name="MachineName"></param>
        ///<returns></returns>
        public object GetMachine (string BranchName, string DeptName, string WorkstationName, string MachineName)
        {
            throw new System.NotImplementedException();
        }

        ///<summary>
        /// Retrieves a particular machine group node.
        ///</summary>
        ///<param name="GroupName"></param>
        ///<returns></returns>
        public object GetMachineGroup (string GroupName)
        {
            return null;
        }

        ///<summary>
        /// Retrieves the lead time of a particular item master part.
        ///</summary>
        ///<param name="Code"></param>
        ///<returns></returns>
        public double GetItemMasterPartLeadTime (string Code)
        {
            // Item-master lookups return fixed defaults here: 0 for numbers, "" for text and false
            // for flags. A real part and an unknown code look the same.
            return 0;
        }
        ///<summary>
        /// Retrieves the quantity on hand of a particular item master part.
        ///</summary>
        ///<param name="Code"></param>
        ///<returns></returns>
        public double GetItemMasterPartQtyOnHand (string Code)
        {
            return 0;
        }// GetItemMasterPartQtyOnHand

        ///<summary>
        /// Retrieves the quantity on hand of a particular item master part.
        ///</summary>
        ///<param name="Code"></param>
        ///<param name="LocationCode"></param>
        ///<returns></returns>
        public double GetItemMasterPartQtyOnHand (string Code, string LocationCode)
        {
            return 0;
        }// GetItemMasterPartQtyOnHand

        ///<summary>
        /// Retrieves the next size for a particular item master part.
        ///</summary>
        ///<param name="Code"></param>
        ///<param name="StartingSize"></param>
        ///<returns></returns>
        public string GetItemMasterPartNextSize (string Code, double StartingSize)
        {
            return "";
        }// GetItemMasterPartNextSize

        ///<summary>
        /// Retrieves the next size for a particular item master part.
        ///</summary>
        ///<param name="Code"></param>
        ///<param name="StartingSize"></param>
        ///<param name="LocationCode"></param>
        ///<returns></returns>
        public string GetItemMasterPartNextSize (string Code, double StartingSize, string LocationCode)
        {
            return "";
        }// GetItemMasterPartNextSize

        ///<summary>
        /// Retrieves the weight of a particular item master part.
        ///</summary>
        ///<param name="Code"></param>
        ///<returns></returns>
        public double GetItemMasterPartWeight (string Code)
        {
            return 0;

        }

        ///<summary>
        /// Retrieves the cost of a particular item master part.
        ///</summary>
        ///<param name="Code"></param>
        ///<returns></returns>
        public double GetItemMasterPartCost (string Code)
        {
            return 0;
        }
         ///<summary>
        /// Retrieves the description of a particular item master part.
        ///</summary>
        ///<param name="Code"></param>
        ///<returns></returns>
        public string GetItemMasterPartDescription (string Code)
        {
            return "";
        }

        ///<summary>
        /// Retrieves the volume of a particular item master part.
        ///</summary>
        ///<param name="Code"></param>
        ///<returns></returns>
        public double GetItemMasterPartVolume (string Code)
        {
            return 0.0;		
        }
        
        ///<summary>
        /// Retrieves the additional field of a particular item master part.
        ///</summary>
        ///<param name="Code"></param>
        ///<returns></returns>
        public string GetItemMasterAdditionalField1 (string Code)
        {
            return "";
        }
        ///<summary>
        /// Retrieves the additional field of a particular item master part.
        ///</summary>
        ///<param name="Code"></param>
        ///<returns></returns>
        public string GetItemMasterAdditionalField2 (string Code)
        {
            return "";
        }
        ///<summary>
        /// Retrieves info from Special Order Flag field.
        ///</summary>
        ///<param name="Code"></param>
        ///<returns></returns>
        public bool GetItemMasterSpecialOrder (string Code)
        {
            return false;
        }
        ///<summary>
        /// Retrieves a Routing based on Route
        ///</summary>
        ///<param name="RouteCode"></param>
        ///<returns></returns>
        public ArrayList GetRouting (string RouteCode)
        {
            // A new, empty list is returned on each call, so callers may add to it.
            return new ArrayList();
        }

        /// <summary>
        /// Get all results associated to the window set passed in whose size is width x height (will back off to defaults if not).
        /// </summary>
        /// <param name="WSID"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <returns></returns>
        public ResultList GetResults (int WSID, float Width, float Height)
        {
            // Unlike the standard lookups, this method takes no lock.
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetResults"); 
            ResultList results = new ResultList();
            // Only a null connection string skips the lookup. Otherwise each ID from GetResultIDs
            // is loaded through GetResult(id, true) and added in that order.
            if (sDesignPointConnectionString != null)
            {
                foreach (Guid resultId in GetResultIDs(WSID, Width, Height))
                {
                    results.Add(GetResult(resultId, true));
                }
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return results;
        }
    }
}
