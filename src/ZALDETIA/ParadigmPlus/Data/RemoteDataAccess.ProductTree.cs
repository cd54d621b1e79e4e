/*
 * Serves the attribute, pricing and product-tree lookups of RemoteDataAccess. Most public methods
 * take m_sLocker, open a connection from GetSQLConnection and hand the work to DataAccessStatic,
 * along with the instance's shared state: schema version, caches, translator, product filters and
 * alternate descriptions. Several lookups run inside DataAccessStatic.RunCachedLookup with a key
 * built by joining a tag, the arguments and often the effective date's ticks with "\0||\0". In
 * that case the lock and the query sit inside the delegate. The tree builders first build the full
 * tree, then trim it to the tree IDs reached by an inclusions query, and then optionally attach
 * window sets to each node.
 */
using ZALDETIA.CommonLibrary;
using RaptorDB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Transactions;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DataAccessUnitTests")]
namespace ZALDETIA.ParadigmPlus.Data
{
	public partial class RemoteDataAccess : IAppDataAccess, IDataAccess, System.ICloneable, System.IDisposable
	{
		#region Lookup Methods

		/// <summary>
		/// Looks up an atribute value in the Attributes cascading the Attribute values
		/// if the attribute is not found using the Three, Two, One or Zero attributes set.
		/// </summary>
		/// <param name="Attr1">The first attribute being cascaded down.</param>
		/// <param name="Attr2">The second attribute being cascaded down.</param>
		/// <param name="Attr3">The third attribute being cascaded down.</param>
		/// <param name="Group">The group idenitifer that we are lookin for.</param>
		/// <returns>The value that was found with the combination of the attributes.</returns>
		private string LookupAttributeImplementation(string Attr1, string Attr2, string Attr3, string Group)
		{
			// Initialisation runs before m_bUseRaptorDB and m_oAttributeTableThreeAttrKey are
			// read, because the branch below depends on the state it leaves.
			InitRaptorDB(false);

			string value;
			// The RaptorDB path is taken only when the flag is set and the three-attribute-key
			// table is loaded. Otherwise the SQL path runs, even with the flag set.
			if (m_bUseRaptorDB && m_oAttributeTableThreeAttrKey != null)
			{
				lock (m_sLocker)
				{
					// Only the date part of the effective date is passed, so every call within the
					// same day gets the same cascade result.
					value = RaptorDataAccessStatic.LookupAttribute(m_oAttributeTableThreeAttrKey, m_eRaptorAttributeSchemaVersion, Attr1, Attr2, Attr3, Group, EffectiveOrCurrentDate.Date);
				}
			}
			else
			{
				int groupID;
				// Starts as empty so a Group that does not parse as an int skips the database. For
				// example, " 12 " trims and parses to 12, while "A1" leaves value "" to be
				// translated.
				value = "";

				if (int.TryParse(Group.Trim(), out groupID))
				{
					using (var connection = GetSQLConnection())
					{
						value = DataAccessStatic.LookupAttributesImplementation(connection, null, CurrentSchemaVersion, Attr1, Attr2, Attr3, groupID, EffectiveOrCurrentDate.Date, m_oCache, m_oCacheSettings);
					}
				}
				// Translation is applied only on the SQL branch, so RaptorDB results are returned
				// untranslated. The key joins Group and the raw value: Group "12" with value "RED"
				// gives "12_RED".
				value = TranslateMessage(value, String.Format("{0}_{1}", Group, value), TranslationTables.GroupAttributeValue, "AttrValueTranslation");
			}
			return value;
		}



		/// <summary>
		/// Results are kept per group in m_QuestionFilteringLookupTable for the life of this
		/// instance, with no expiry here. Later calls for the same group return the same list
		/// object.
		/// </summary>
		[Obsolete("Use LookupQAFilteringTable to get the table data in rows instead of columns")]
		public List<List<string>> LookupFilteringTable(int GroupID)
		{
			lock (m_sLocker)
			{
				if (m_QuestionFilteringLookupTable == null)
				{
					// The dictionary is created lazily under the lock, so concurrent first calls
					// cannot create two dictionaries.
					m_QuestionFilteringLookupTable = new Dictionary<int, List<List<string>>>();
				}

				List<List<string>> value = null;

				// The check runs inside the lock, so two threads that both ask for a group query it once.
				if (!m_QuestionFilteringLookupTable.TryGetValue(GroupID, out value))
				{
					using (var connection = GetSQLConnection())
					{
						value = DataAccessStatic.LookupQAFilteringTableLegacy(connection, GroupID, m_eCurrentSchemaVersion, m_oCache, m_oCacheSettings);
						m_QuestionFilteringLookupTable.Add(GroupID, value);
					}
				}
				return value;
			}
		}

		public string[][] LookupQAFilteringTable(int groupId)
		{
			// The key holds only the tag and group ID, with no effective date. For group 7 it is
			// "FullAttributeRecordsStringArray\0||\07". A cached entry therefore serves any
			// effective date until the Attribute cache type's time-to-live lapses.
			return DataAccessStatic.RunCachedLookup(m_oCache, m_oCacheSettings, DataAccessCacheTimeToLiveSettings.CacheTypes.Attribute, string.Join("\0||\0", "FullAttributeRecordsStringArray", groupId), () =>
            {
                lock (m_sLocker)
                {
                    using (var connection = GetSQLConnection())
                    {
                        return DataAccessStatic.LookupQAFilteringTable(connection, groupId, m_eCurrentSchemaVersion, m_oCache, m_oCacheSettings);
                    }
                }
            });
		}

		public IReadOnlyList<FullAttributeRecord> GetAttributeRecords(int groupId)
		{
			// The key includes the ticks of the effective date's date part, so each day gets its
			// own entry. The query itself receives the full EffectiveOrCurrentDate.
			return DataAccessStatic.RunCachedLookup
				(
					this.m_oCache,
					this.m_oCacheSettings,
					DataAccessCacheTimeToLiveSettings.CacheTypes.General,
					string.Join("\0||\0", "FullAttributeRecords", groupId, EffectiveOrCurrentDate.Date.Ticks),
					delegate
					{
						lock (m_sLocker)
						{
							using (var connection = this.GetSQLConnection())
							{
								return DataAccessStatic.GetAttributeRecords
									(
										connection,
										groupId,
										this.EffectiveOrCurrentDate,
										this.m_eCurrentSchemaVersion,
										this.m_oCache,
										m_oCacheSettings
									);
							}
						}
					}
				);
		}

		/// <summary>
		/// The key adds attr1 between the group and the date ticks. string.Join writes a null attr1
		/// as an empty string, so null and "" share one cache entry.
		/// </summary>
		public IReadOnlyList<FullAttributeRecord> LookupAttributesByAttr1(int groupId, string attr1)
		{
			return DataAccessStatic.RunCachedLookup
				(
					this.m_oCache,
					this.m_oCacheSettings,
					DataAccessCacheTimeToLiveSettings.CacheTypes.General,
					string.Join("\0||\0", "LookupAttributesByAttr1", groupId, attr1, EffectiveOrCurrentDate.Date.Ticks),
					delegate
					{
						lock (m_sLocker)
						{
							using (var connection = GetSQLConnection())
							{
								return DataAccessStatic.LookupAttributesByAttr1
									(
										connection,
										groupId,
										attr1,
										EffectiveOrCurrentDate,
										this.m_eCurrentSchemaVersion,
										this.m_oCache,
										m_oCacheSettings
									);
							}
						}
					}
				);
		}

		/// <summary>
		/// A new HashSet is built from the returned IDs on every call, so duplicate IDs collapse
		/// and the caller gets its own set.
		/// </summary>
		public HashSet<int> GetClientGroupingIds()
		{
			lock (m_sLocker)
			{
				using (SqlConnection connection = GetSQLConnection())
				{
					return new HashSet<int>(DataAccessStatic.GetClientGroupingIds(connection, null, oClientInfo, m_eCurrentSchemaVersion, m_oCache, m_oCacheSettings));
				}
			}
		}

		/// <summary>
		/// The key has no tag and starts with PriceCode, joining all six arguments and the date
		/// ticks under the DynamicPricing time-to-live. A null and an empty bizSegment produce the
		/// same key.
		/// </summary>
		public float LookupPricingAttr(string PriceCode, string PriceGroup, string Attr1, string Attr2, int priceBook, string bizSegment)
		{
			return DataAccessStatic.RunCachedLookup
				(
					this.m_oCache,
					this.m_oCacheSettings,
					DataAccessCacheTimeToLiveSettings.CacheTypes.DynamicPricing,
					string.Join("\0||\0", PriceCode, PriceGroup, Attr1, Attr2, priceBook, bizSegment, EffectiveOrCurrentDate.Date.Ticks),
					delegate
					{
						lock (m_sLocker)
						{
							using (var connection = GetSQLConnection())
							{
								return DataAccessStatic.LookupPricingAttr
									(
											connection,
											true,
											null,
											m_eCurrentSchemaVersion,
											PriceCode,
											PriceGroup,
											Attr1,
											Attr2,
											priceBook,
											bizSegment,
											EffectiveOrCurrentDate,
											this.m_oCache,
											m_oCacheSettings
									);
							}
						}
					}
				);
		}

		/// <summary>
		/// Defaults bizSegment to string.Empty and forwards to the six-argument overload.
		/// </summary>
		public float LookupPricingAttr(string PriceCode, string PriceGroup, string Attr1, string Attr2, int priceBook)
		{
			return LookupPricingAttr(PriceCode, PriceGroup, Attr1, Attr2, priceBook, string.Empty);
		}

		/// <summary>
		/// Defaults priceBook to 0. Through the chain, this overload caches under the same key as a
		/// call with priceBook 0 and an empty bizSegment.
		/// </summary>
		public float LookupPricingAttr(string PriceCode, string PriceGroup, string Attr1, string Attr2)
		{
			return LookupPricingAttr(PriceCode, PriceGroup, Attr1, Attr2, 0);
		}

		/// <summary>
		/// Unlike most methods here, this one runs without taking m_sLocker.
		/// </summary>
		public AttributesTableFormat GetAttributeTableFormat(AttributesTableType attributesTableType, int groupId)
		{
			using (SqlConnection connection = GetSQLConnection())
			{
				return DataAccessStatic.GetAttributeTableFormat(connection, attributesTableType, groupId, CurrentSchemaVersion, m_oCache, m_oCacheSettings);
			}
		}
		#endregion

		#region Product Tree stuff

		/// <summary>
		/// Wraps GetWindowSetImages in an ArrayList for callers that use the untyped collection.
		/// </summary>
		public ArrayList GetWindowSets(int TreeID)
		{
			return GetWindowSetImages(TreeID).ToArrayList();
		}

		public WindowSetImagesList GetWindowSetImages(int TreeID)
		{
			lock (m_sLocker)
			{
				using (SqlConnection connection = GetSQLConnection())
				{
					// Passes null as the inclusions query, where the other overloads pass one from
					// GetInclusionsQuery. m_FilteredWindowSetsCache is passed by ref, so the
					// callee can replace this instance's cache field.
					return DataAccessStatic.GetWindowSetImages(TreeID, null, true, sSecurityXML, null, connection, m_oAppConfig, UsedProductGroupObjectFilterTypes, m_oProductGroupHelper,
						ProductGroups, oClientInfo, m_sBizSegmentCode, m_iCurrentBrandID, m_oWSAltDescriptions, m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion,
						ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
				}
			}
		}

		/// <summary>
		/// Returns "" when no row matches. When a row exists, a non-null alternate description for
		/// the ID replaces the database value.
		/// </summary>
		public string GetWindowSetFullName(int WindowSetID)
		{
			lock (m_sLocker)
			{
				string returnValue = "";
				using (SqlConnection connection = GetSQLConnection())
				{
					// Schema 4400 and later uses the GetWindowSetName stored procedure. Older
					// schemas select Name directly. Both paths read the same column below.
					using (SqlCommand comObj = (m_eCurrentSchemaVersion >= DBSchemaVersions.Version4400) ? new SqlCommand("GetWindowSetName", connection) : new SqlCommand("select Name from windowsets  with (NOLOCK) where windowsetID = @WindowsetID", connection))
					{
						if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version4400)
						{
							comObj.CommandType = CommandType.StoredProcedure;
							SqlParameter windowSetIdParameter = new SqlParameter("@WindowSetID", System.Data.SqlDbType.Int);
							windowSetIdParameter.Value = WindowSetID;
							comObj.Parameters.Add(windowSetIdParameter);
						}
						else
						{
							comObj.CommandType = System.Data.CommandType.Text;
							// The older path passes the ID as a string through AddWithValue, while
							// the stored-procedure path uses a typed Int parameter.
							comObj.Parameters.AddWithValue("@WindowsetID", WindowSetID.ToString());
						}
						// CloseConnection closes the connection when the reader closes. The using
						// on the connection disposes it as well.
						using (SqlDataReader reader = comObj.ExecuteReader(System.Data.CommandBehavior.CloseConnection))
						{
							if (reader.Read() == true)
							{
								//check for alt description
								if (m_oWSAltDescriptions[WindowSetID] != null)
								{
									returnValue = (string)m_oWSAltDescriptions[WindowSetID];
								}
								else
								{
									// Reads the NAME column, which the text query returns as Name.
									// SqlDataReader falls back to a case-insensitive match on
									// column names.
									returnValue = (string)reader["NAME"];
								}
							}
						}
					}
				}
				return returnValue;
			}
		}

		/// <summary>
		/// Gets the abbreviated window-set name, the one that appears in the tree navigator
		/// under each product image.
		/// </summary>
		/// <param name="WindowSetID">Window-set' identifier.</param>
		/// <returns>Window-set's abbreviated name.</returns>
		public string GetWindowSetName(int WindowSetID)
		{
			lock (m_sLocker)
			{
				SqlCommand comObj;
				String sqlStatement;
				string returnValue = "";

				using (SqlConnection connection = GetSQLConnection())
				{
					if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version4400)
					{
						// Uses the same stored procedure as GetWindowSetFullName. This method
						// reads DISPNAME from its result, while the other reads NAME.
						comObj = new SqlCommand("GetWindowSetName", connection);
						comObj.CommandType = CommandType.StoredProcedure;
						SqlParameter windowSetIdParameter = new SqlParameter("@WindowSetID", System.Data.SqlDbType.Int);
						windowSetIdParameter.Value = WindowSetID;

						comObj.Parameters.Add(windowSetIdParameter);
					}
					else
					{
						sqlStatement = "select DISPNAME, Name from windowsets  with (NOLOCK) where windowsetID = @WindowsetID";
						comObj = new SqlCommand(sqlStatement, connection);
						comObj.CommandType = CommandType.Text;
						comObj.Parameters.AddWithValue("@WindowsetID", WindowSetID);
					}

					using (SqlDataReader reader = comObj.ExecuteReader(System.Data.CommandBehavior.CloseConnection))
					{
						if (reader.Read() == true)
						{
							//check for alt description
							if (m_oWSAltDescriptions[WindowSetID] != null)
							{
								returnValue = (string)m_oWSAltDescriptions[WindowSetID];
							}
							else
							{
								// The older text query selects both DISPNAME and Name, but only
								// DISPNAME is used.
								returnValue = (string)reader["DISPNAME"];
							}
						}
					}
				}
				return returnValue;
			}
		}

		public ArrayList GetWindowSets(int TreeID, int WSID)
		{
			// ArrayList wrapper over the WSID-restricted overload.
			return GetWindowSetImages(TreeID, WSID).ToArrayList();
		}

		public WindowSetImagesList GetWindowSetImages(int TreeID, int WSID)
		{
			lock (m_sLocker)
			{
				// The query lists the window sets that WSID includes in the standard Inclusions
				// table, and limits the images to those.
				string sqlString = GetInclusionsQuery(WSID);

				using (SqlConnection connection = GetSQLConnection())
				{
					return DataAccessStatic.GetWindowSetImages(TreeID, sqlString, true, sSecurityXML, null, connection, m_oAppConfig, UsedProductGroupObjectFilterTypes, m_oProductGroupHelper,
						ProductGroups, oClientInfo, m_sBizSegmentCode, m_iCurrentBrandID, m_oWSAltDescriptions, m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion,
						ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
				}
			}
		}

		public WindowSetImagesList GetWindowSetImages(int TreeID, int WSID, CustomLocation location, bool Opp)
		{
			lock (m_sLocker)
			{
				// The custom-inclusions query depends on location and on Opp, which selects the
				// direction of the inclusion link.
				string sqlString = GetInclusionsQuery(WSID, location, Opp);

				using (SqlConnection connection = GetSQLConnection())
				{
					return DataAccessStatic.GetWindowSetImages(TreeID, sqlString, true, sSecurityXML, null, connection, m_oAppConfig, UsedProductGroupObjectFilterTypes, m_oProductGroupHelper,
						ProductGroups, oClientInfo, m_sBizSegmentCode, m_iCurrentBrandID, m_oWSAltDescriptions, m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion,
						ref m_FilteredWindowSetsCache,CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
				}
			}
		}

		/// <summary>
		/// Runs without m_sLocker. A null or empty Filters gives a null query, the same as the
		/// unrestricted overload.
		/// </summary>
		public WindowSetImagesList GetWindowSetImages(int TreeID, StackingInclusionFilterList Filters)
		{
			using (SqlConnection connection = GetSQLConnection())
			{
				return DataAccessStatic.GetWindowSetImages(TreeID, GetInclusionsQuery(Filters), true, sSecurityXML, null, connection, m_oAppConfig, UsedProductGroupObjectFilterTypes, m_oProductGroupHelper,
					ProductGroups, oClientInfo, m_sBizSegmentCode, m_iCurrentBrandID, m_oWSAltDescriptions, m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion,
					ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
			}
		}

		/// <summary>
		/// Loads marketing text for a tree node. Translation happens here.
		/// </summary>
		/// <param name="nodeID">Node's Identifier, a WSID or TreeID whichever approprite.</param>
		/// <param name="nodeType">Node type and identifies the correct translation method.</param>
		/// <param name="orderByQuery">The order by clause to sort the results by. This can change depending if viewing products in budget</param>
		/// <returns></returns>
		public List<string> LoadMarketingTextForNode(int nodeID, InTreeTypes nodeType, string orderByQuery)
		{
			lock (m_sLocker)
			{
				List<string> marketingText = new List<string>();

				using (SqlConnection connection = GetSQLConnection())
				{
					// Whether marketing text is loaded at all depends on
					// m_oAppConfig.EnableMarketingText, which is passed on to the static loader.
					// The list created above is simply replaced.
					marketingText = DataAccessStatic.LoadMarketingTextForTreeNode(nodeID, nodeType, connection, m_eCurrentSchemaVersion, orderByQuery, m_oAppConfig.EnableMarketingText, m_bEnableTranslator, m_oTranslator);
				}
				return marketingText;
			}
		}

		public ArrayList BuildProductTree(bool LoadWindowsetsIntoTree, int TokenID)
		{
			return BuildProductTreeList(LoadWindowsetsIntoTree, TokenID).ToArrayList();
		}

		/// <summary>
		/// The other tree overloads end up here. Lookups that restrict by inclusions call it with
		/// LoadWindowsetsIntoTree false and add window sets themselves.
		/// </summary>
		public TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, bool PruneTreeNodesWithoutWindowsets, List<int> RestrictToWindowSetIDs)
		{
			lock (m_sLocker)
			{
				using (SqlConnection connection = GetSQLConnection())
				{
					return DataAccessStatic.BuildProductTreeList(LoadWindowsetsIntoTree, TokenID, PruneTreeNodesWithoutWindowsets,
								sSecurityXML, connection, null, m_eCurrentSchemaVersion, m_oAppConfig, UsedProductGroupObjectFilterTypes, m_oProductGroupHelper, this.ProductGroups,
								oClientInfo, m_sBizSegmentCode, m_iCurrentBrandID, m_oTreeNodeAltDescriptions, m_oWSAltDescriptions, m_bEnableTranslator, m_oTranslator, RestrictToWindowSetIDs,
								ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, true, m_oCache, m_oCacheSettings);
				}
			}
		}

		public TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, bool PruneTreeNodesWithoutWindowsets)
		{
			// Forwards with no window-set restriction.
			return BuildProductTreeList(LoadWindowsetsIntoTree, TokenID, PruneTreeNodesWithoutWindowsets, null);
		}

		public TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID)
		{
			// Forwards with no pruning and no window-set restriction.
			return BuildProductTreeList(LoadWindowsetsIntoTree, TokenID, false, null);
		}

		public ArrayList BuildProductTree(int WSID, bool LoadWindowsetsIntoTree, int TokenID)
		{
			return BuildProductTreeList(WSID, LoadWindowsetsIntoTree, TokenID).ToArrayList();
		}

		public TreeNodeList BuildProductTreeList(int WSID, bool LoadWindowsetsIntoTree, int TokenID)
		{
			lock (m_sLocker)
			{
				// Re-entering m_sLocker on the same thread is allowed because C# lock is
				// reentrant. The tree is built without window sets and without pruning, so
				// trimming and adding happen below.
				TreeNodeList returnTree = BuildProductTreeList(false, TokenID, false);
				string sqlString = GetInclusionsQuery(WSID);
				// AllWindowSets is false here. The resulting tree IDs decide which nodes survive
				// TrimTree.
				List<int> outTreeIDList = GetIncludedTreeIDs(sqlString, false);
				DataAccessStatic.TrimTree(returnTree, outTreeIDList);

				if (LoadWindowsetsIntoTree)
				{
					using (SqlConnection connection = GetSQLConnection())
					{
						// For each node, add the window sets.
						foreach (NormalTreeNode currentNode in returnTree)
						{
							DataAccessStatic.AddWindowSets(currentNode, sqlString, m_oAppConfig, UsedProductGroupObjectFilterTypes, m_iCurrentBrandID, m_oProductGroupHelper, ProductGroups, oClientInfo, m_sBizSegmentCode,
							sSecurityXML, null, connection, m_oWSAltDescriptions, m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion,
								ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
						}
					}
				}

				return returnTree;
			}
		}

		public ArrayList BuildProductTree(int WSID, bool LoadWindowsetsIntoTree, CustomLocation location, bool Opp, int TokenID)
		{
			return BuildProductTreeList(WSID, LoadWindowsetsIntoTree, location, Opp, TokenID).ToArrayList();
		}

		public TreeNodeList BuildProductTreeList(int WSID, bool LoadWindowsetsIntoTree, CustomLocation location, bool Opp, int TokenID)
		{
			lock (m_sLocker)
			{
				// Same sequence as the WSID overload, but the trimming query comes from
				// CustomInclusions filtered by location and direction.
				TreeNodeList returnTree = BuildProductTreeList(false, TokenID, false);

				string sqlString = GetInclusionsQuery(WSID, location, Opp);
				List<int> outTreeIDList = GetIncludedTreeIDs(sqlString, false);
				DataAccessStatic.TrimTree(returnTree, outTreeIDList);

				if (LoadWindowsetsIntoTree)
				{
					using (SqlConnection connection = GetSQLConnection())
					{
						// For each node, add the window sets.
						foreach (NormalTreeNode currentNode in returnTree)
						{
							DataAccessStatic.AddWindowSets(currentNode, sqlString, m_oAppConfig, UsedProductGroupObjectFilterTypes, m_iCurrentBrandID, m_oProductGroupHelper, ProductGroups, oClientInfo, m_sBizSegmentCode,
							sSecurityXML, null, connection, m_oWSAltDescriptions, m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion,
								ref m_FilteredWindowSetsCache, CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
						}
					}
				}
				return returnTree;
			}
		}

		public TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, StackingInclusionFilterList Filters)
		{
			return BuildProductTreeList(LoadWindowsetsIntoTree, TokenID, Filters, false);
		}

		public TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, StackingInclusionFilterList Filters, bool PruneTreeNodesWithoutWindowsets)
		{
			lock (m_sLocker)
			{
				TreeNodeList returnTree = BuildProductTreeList(false, TokenID, false);
				string sqlString = GetInclusionsQuery(Filters);

				// A null query, from null or empty Filters, skips trimming and keeps the whole
				// tree. AddWindowSets below then receives null as its query.
				if (!string.IsNullOrEmpty(sqlString))
				{
					List<int> outTreeIDList = GetIncludedTreeIDs(sqlString, false);
					DataAccessStatic.TrimTree(returnTree, outTreeIDList);
				}

				if (LoadWindowsetsIntoTree)
				{
					using (SqlConnection connection = GetSQLConnection())
					{
						// For each node, add the window sets.
						foreach (NormalTreeNode currentNode in returnTree)
						{
							DataAccessStatic.AddWindowSets(currentNode, sqlString, m_oAppConfig, UsedProductGroupObjectFilterTypes, m_iCurrentBrandID,
							m_oProductGroupHelper, ProductGroups, oClientInfo, m_sBizSegmentCode, sSecurityXML, null, connection,
							m_oWSAltDescriptions, m_bEnableTranslator, m_oTranslator, CurrentSchemaVersion, ref m_FilteredWindowSetsCache,
								CentralizedProductFilterRules, m_oCache, m_oCacheSettings);
						}
					}
				}
				// Pruning runs after window sets are attached, because it keeps only the nodes
				// that received window-set nodes.
				if (PruneTreeNodesWithoutWindowsets)
				{
					DataAccessStatic.TrimTreeNodesWithoutWindowSetNodes(returnTree);
				}
				return returnTree;
			}
		}

		public ArrayList BuildProductTree(int TokenID)
		{
			// Builds the full tree without window sets.
			return BuildProductTree(false, TokenID);
		}

		public ArrayList BuildProductTree(int WSID, int TokenID)
		{
			// Builds the tree trimmed to WSID's inclusions, without window sets.
			return BuildProductTree(WSID, false, TokenID);
		}

		public ArrayList GetIncludes(int WSID)
		{
			ArrayList returnValue = new ArrayList();

			using (SqlConnection connection = GetSQLConnection())
			{
				SqlCommand selCommand = null;
				// Both branches take a single Int parameter named @WSID, so the parameter is added
				// once after the branch.
				if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version4400)
				{
					selCommand = new SqlCommand("GetWindowSetIncludes", connection);
					selCommand.CommandType = CommandType.StoredProcedure;
				}
				else
				{
					string inclusionsQuery = GetInclusionsQueryParametrizedByWSID();
					selCommand = new SqlCommand(inclusionsQuery, connection);
					selCommand.CommandType = CommandType.Text;
				}

				SqlParameter windowSetIdParameter = new SqlParameter("@WSID", System.Data.SqlDbType.Int);
				windowSetIdParameter.Value = WSID;
				selCommand.Parameters.Add(windowSetIdParameter);

				using (SqlDataReader dataReader = selCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection))
				{
					while (dataReader.Read())
					{
						// Values are added as the reader returns them, boxed objects, whereas the
						// other GetIncludes overloads read Int32 values.
						returnValue.Add(dataReader["WindowSetIncluded"]);
					}
				}
			}
			return returnValue;
		}

		public ArrayList GetIncludes(int WSID, CustomLocation location, bool Opp)
		{
			string sqlString;
			SqlDataReader dataReader;

			ArrayList returnValue = new ArrayList();

			// With Opp the query returns the window sets that include WSID. Without it, it returns
			// those WSID includes, in both cases for the given location or BOTH.
			sqlString = GetInclusionsQuery(WSID, location, Opp);

			using (SqlConnection connection = GetSQLConnection())
			{
				using (SqlCommand selCommand = new SqlCommand(sqlString, connection) { CommandType = System.Data.CommandType.Text })
				{
					dataReader = selCommand.ExecuteReader();

					while (dataReader.Read())
					{
						returnValue.Add(dataReader.GetInt32(0));
					}

					dataReader.Close();
				}
			}
			return returnValue;
		}

		public List<int> GetIncludes(StackingInclusionFilterList Filters)
		{
			var ids = new List<int>();
			var sqlString = GetInclusionsQuery(Filters);
			// An empty list is returned without opening a connection when there are no filters.
			if (string.IsNullOrEmpty(sqlString))
				return ids;

			using (SqlConnection connection = GetSQLConnection())
			{
				// The ID comes from column 0, which GetInclusionsQuery aliases WSID or leaves as a
				// single selected column.
				var dataReader = new SqlCommand(sqlString, connection).ExecuteReader();
				try
				{
					while (dataReader.Read())
					{
						ids.Add(dataReader.GetInt32(0));
					}
				}
				finally
				{
					dataReader.Close();
				}
			}

			return ids;
		}

		private string GetInclusionsQuery(int LowerWSID)
		{
			// The ID is written into the text, which is then used as a subquery by
			// GetIncludedTreeIDs and AddWindowSets.
			return "select WindowSetIncluded from Inclusions with (NOLOCK) where WindowSetID = " + LowerWSID.ToString();
		}

		private string GetInclusionsQueryParametrizedByWSID()
		{
			return "select WindowSetIncluded from Inclusions with (NOLOCK) where WindowSetID = @WSID";
		}

		private string GetInclusionsQuery(int WSID, CustomLocation location, bool Opp)
		{
			// The enum values are written as integers. For WSID 5 without Opp the text ends
			// "windowsetid = 5 and (location = <location as int> or location = <BOTH as int>)".
			if (Opp)
				return "select WindowSetID from CustomInclusions with (NOLOCK) where WindowSetIncluded = " + WSID.ToString() + " and (location = " + System.Convert.ToInt32(location).ToString() + " or location = " + System.Convert.ToInt32(CustomLocation.BOTH).ToString() + ")";
			else
				return "select WindowSetIncluded from CustomInclusions with (NOLOCK) where windowsetid = " + WSID.ToString() + " and (location = " + System.Convert.ToInt32(location).ToString() + " or location = " + System.Convert.ToInt32(CustomLocation.BOTH).ToString() + ")";
		}

		/// <summary>
		/// Returns an SQL fragment that can be used to generate a resultset of Window-set IDs
		/// that includes all window-sets marked as included according to a list of
		/// inclusion filters.
		/// </summary>
		/// <param name="Filters"></param>
		/// <returns>Returns a subquery to real all window-set IDs that are compatible -- that is they have a "yes" link to the
		/// Window Set ID in the stacking inclusion filter spec.</returns>
		private string GetInclusionsQuery(StackingInclusionFilterList Filters)
		{
			// A null or empty filter list gives null rather than an empty query. Callers that
			// build trees skip trimming on null, and GetIncludes(Filters) returns an empty
			// list.
			if (Filters == null || Filters.Count == 0)
				return null;

			// Each filter produces one query whose single column is aliased WSID, so the queries
			// can be joined on that column below.
			var queries = new List<string>(Filters.Count);
			foreach (StackingInclusionFilter filter in Filters)
			{
				string sql;
				// LEFT reads links where the existing window set is the including side. RIGHT
				// reverses the direction. Either side uses the standard table when
				// UseStandardInclusionsTable is set.
				if (filter.Side == MullingSides.LEFT)
				{
					if (filter.UseStandardInclusionsTable)
						sql = "select WindowSetIncluded as WSID from Inclusions where WindowSetID = " + filter.ExistingWSID.ToString();
					else
						sql = "select WindowSetIncluded as WSID from CustomInclusions where (location = " + Convert.ToInt32(CustomLocation.LEFT).ToString() + " or location = " + Convert.ToInt32(CustomLocation.BOTH).ToString() + ") and WindowSetID = " + filter.ExistingWSID.ToString();
				}
				else if (filter.Side == MullingSides.RIGHT)
				{
					if (filter.UseStandardInclusionsTable)
						sql = "select WindowSetID as WSID from Inclusions where WindowSetIncluded = " + filter.ExistingWSID.ToString();
					else
						sql = "select WindowSetID as WSID from CustomInclusions where (location = " + Convert.ToInt32(CustomLocation.LEFT).ToString() + " or location = " + Convert.ToInt32(CustomLocation.BOTH).ToString() + ") and WindowSetIncluded = " + filter.ExistingWSID.ToString();
				}
				else // BOTH SIDES
				{
					// In the both-sides case UseStandardInclusionsTable is not checked, and
					// CustomInclusions is always used.
					sql = "select WindowSetIncluded as WSID from CustomInclusions where (location = " + Convert.ToInt32(CustomLocation.RIGHT).ToString() + " or location = " + Convert.ToInt32(CustomLocation.BOTH).ToString() + ") and WindowSetID = " + filter.ExistingWSID.ToString();
				}
				queries.Add(sql);
			}

			if (queries.Count == 0)
				return null;

			// A single filter's query is returned as is, without the join wrapper.
			if (queries.Count == 1)
				return queries[0];

			// For filters q0, q1 and q2 the result is "SELECT t0.WSID FROM (((q0) AS t0 INNER JOIN
			// (q1) AS inc1 ON t0.WSID = inc1.WSID) INNER JOIN (q2) AS inc2 ON t0.WSID =
			// inc2.WSID)". Only IDs returned by every filter remain.
			string tableName = "t0";
			var fromArea = new StringBuilder("(" + queries[0] + ") AS " + tableName);

			//Each further filter query is inner joined on WSID
			for (int i = 1; i < queries.Count; i++)
			{
				// Each join adds one opening parenthesis at the front to match the closing one
				// appended after its ON clause, so the joins nest from left to right.
				fromArea.Insert(0, '(');
				string tempName = "inc" + Convert.ToString(i);
				fromArea.Append(" INNER JOIN (");
				fromArea.Append(queries[i]);
				fromArea.Append(") AS ");
				fromArea.Append(tempName);
				fromArea.Append(" ON ");
				fromArea.Append(tableName);
				fromArea.Append(".WSID = ");
				fromArea.Append(tempName);
				fromArea.Append(".WSID)");
			}

			return "SELECT " + tableName + ".WSID FROM " + fromArea.ToString();
		}

		public List<int> GetIncludedTreeIDs(string SelectIncludedWSIDs, bool AllWindowSets)
		{
			using (SqlConnection connection = GetSQLConnection())
			{
				// The connection is owned and disposed here, and the inclusions text is passed
				// through unchanged.
				return DataAccessStatic.GetIncludedTreeIDs(SelectIncludedWSIDs, AllWindowSets, null, connection);
			}
		}

		public object GetWindowSetClass(int WSID, string monikeranddll)
		{
			// When m_NoPkDLLs is set, a plain Windowset is returned without going through the
			// class factory, and WSID and monikeranddll are ignored.
			if (m_NoPkDLLs)
			{
				return new Windowset();
			}

			// The factory receives the "windowset" kind, the ID as a string, the moniker and the
			// current brand ID.
			return moClassFactory.GetObject("windowset", WSID.ToString(), monikeranddll, m_iCurrentBrandID);
		}

		#endregion //Product Tree stuff
	}
}
