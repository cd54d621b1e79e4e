/*
 * Reads nomenclature data through ADO.NET commands: it finds window sets that match question and
 * answer pairs for a version, picks the effective nomenclature versions, and resolves version IDs.
 * It also groups tree node answers and guided product selection mappings, works out a client's
 * grouping IDs, walks a window's question groups, and builds the path and connection for a local
 * SQLToAccess database. Most queries add NOLOCK hints only when `remote` is true; some methods
 * treat a null `providerType` as remote. Lookups by backend name first go through
 * GetNomenclatureVersionForBackendName, which uses GetEffectiveNomenclatureVersions with exact
 * date matching. Client grouping IDs are cached through RunCachedLookup under a key built from the
 * client's identifiers.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Data.OleDb;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.TerminalServer;
using System.Security.Cryptography.X509Certificates;
using ZALDETIA.ParadigmPlus.Data;
using SharedDatabasesForTerminalServices = ZALDETIA.ParadigmPlus.ParadigmPlusAppConfigSettings.SharedDatabasesForTerminalServicesOptions;

namespace ZALDETIA.ParadigmPlus.Data
{
	internal partial class DataAccessStatic
	{
		internal static NomenclatureSearchResultList RunNomenclatureSearch(
			IDbConnection connection,
			Boolean remote,

			DataProviderType? providerType,			

			int versionID,
			QAPairList questionCriteria,
			bool countOnly,
			out int matchCount,
			ClientInfo client,
			DBSchemaVersions dbSchema,
			ref HashSet<int> lFilteredWindowsCache,
			CentralizedProductFilterRuleSet crpfRules,
			Boolean EnableTranslator,
			Translator Translator,
			ZALDETIA.ParadigmPlus.Data.Cache.FENMEROObjectCache cache,
			DataAccessCacheTimeToLiveSettings cacheSettings)
		{
			// A null filter set is computed once and written back through the ref parameter, so
			// the caller can pass it to later searches. Window sets in this set are excluded from
			// both the count and the results.
			if (lFilteredWindowsCache == null)
			{
				lFilteredWindowsCache = GetFilteredWindowsets(connection, providerType, client, dbSchema, cache, cacheSettings, crpfRules, new int[0]);					
			}
			
			matchCount = 0;
			NomenclatureSearchResultList results = new NomenclatureSearchResultList();

			using (IDbCommand command = connection.CreateCommand())
			{
				DBFactory.AddParameterInt32(command, "@VID", versionID);

				// NOLOCK is a SQL Server table hint, so it is added only for remote connections
				// and left out for local ones.
				string withNolock = (remote ? " WITH (NOLOCK)" : string.Empty);
				
				string partitionKey = string.Empty;
				string orderPartitionKey = string.Empty;

				// A count-only search selects just the ID and skips ordering, because no names or
				// descriptions are read back.
				string partitionColumn = countOnly ? " ws.WindowSetID" : " ws.WindowSetID, ws.Name, vws.ProductDescription";
				string orderBy = countOnly ? string.Empty : " order by ws.Name";
				// Sizes the builder for the base SQL plus about 230 characters per criterion; with
				// 2 pairs this is 250 + 460 = 710 plus the column and order-by lengths.
				System.Text.StringBuilder sbSql = new StringBuilder(250 + questionCriteria.Count * 230 + partitionKey.Length + orderPartitionKey.Length + partitionColumn.Length + orderBy.Length);
				
				sbSql.Append("select").Append(partitionKey).Append(partitionColumn).Append(" from WindowSets ws").AppendLine(withNolock);
				sbSql.Append(" inner join NomenclatureVersionsToWindowSets vws").Append(withNolock).AppendLine(" on ws.WindowSetID = vws.WindowSetID");
				sbSql.Append(" where vws.VersionID = @VID");
				
				// Each pair adds its own "and ws.WindowSetID in (...)" subquery with its own alias
				// and parameters (naws0, @Q0, @A0, then naws1, @Q1, @A1, and so on), so a window
				// set must match every pair to be returned. With no pairs, every window set linked
				// to the version is returned.
				for (int i = 0; i < questionCriteria.Count; i++)
				{
					QAPair qa = questionCriteria[i];
					string si = i.ToString();
					string naws = "naws" + si;
					string q = "@Q" + si;
					string a = "@A" + si;
					DBFactory.AddParameterGuid(command, q, qa.QuestionID, providerType);
					DBFactory.AddParameterGuid(command, a, qa.AnswerID, providerType);
					
					sbSql.AppendLine();
					sbSql.Append(" and ws.WindowSetID in (");

					sbSql.Append("select ").Append(naws).Append(".WindowSetID");
					sbSql.Append(" from NomenclatureAnswersToWindowSets ").Append(naws).Append(withNolock);
					sbSql.Append(" where ").Append(naws).Append(".VersionID = @VID");
					sbSql.Append(" and ").Append(naws).Append(".NomenclatureQuestionID = ").Append(q);
					sbSql.Append(" and ").Append(naws).Append(".NomenclatureAnswerID = ").Append(a);

					sbSql.Append(')');
				}
				
				sbSql.AppendLine().Append(orderBy).Append(orderPartitionKey);

				command.CommandText = sbSql.ToString();
				using (IDataReader dr = command.ExecuteReader())
				{
					while (dr.Read())
					{
						// Column 0 is always the window set ID, whether or not the search is
						// count-only.
						int windowSetID = Convert.ToInt32(dr[0]);

						// matchCount counts only rows that pass the filter, so in count-only mode
						// it is the real result and the returned list stays empty.
						if (!lFilteredWindowsCache.Contains(windowSetID))
						{
							matchCount += 1;

							if (!countOnly)
							{
								// The name is translated with the window set ID as key, and the
								// description with "version_windowset" (for example "12_345" for
								// version 12 and window set 345). A null description stays null
								// and is not translated.
								results.Add(new NomenclatureSearchResult
								{
									WindowSetID = windowSetID,
									WindowSetName = Translate(dr.GetString(1), TranslationTables.Wtsname, windowSetID.ToString(), "Name", EnableTranslator, Translator),
									Description = !dr.IsDBNull(2) ? Translate(dr.GetString(2), TranslationTables.NomenclatureWindowSetMapping, string.Format("{0}_{1}", versionID, windowSetID), "ProductDescription", EnableTranslator, Translator) : null,
								});
							}
						}
					}
				}
			}
			return results;
		}
		private static NomenclatureVersion GetNomenclatureVersionForBackendName(IDbConnection connection, bool remote, DBSchemaVersions schemaVersion, NomenclatureVersion nomenclatureVersion)
		{
			// Passing true asks for versions effective on or before the given version's
			// EffectiveFrom. The first version with the same nomenclature backend name is
			// returned, or null if none matches.
			return GetEffectiveNomenclatureVersions(connection, remote, schemaVersion, nomenclatureVersion.EffectiveFrom, true).FirstOrDefault(o => o.NomenclatureBackendName == nomenclatureVersion.NomenclatureBackendName);
		}
		internal static int GetNomenclatureVersionID(System.Data.IDbConnection connection, bool remote, DBSchemaVersions schemaVersion, NomenclatureVersion nomenclatureVersion)
		{
			// Returns 0 when no effective version matches the backend name, or when that version
			// has no rows in NomenclatureAnswersToWindowSets.
			NomenclatureVersion mappingVersion = GetNomenclatureVersionForBackendName(connection, remote, schemaVersion, nomenclatureVersion);
			if (mappingVersion != null)
			{
				using (IDbCommand c = connection.CreateCommand())
				{
					DBFactory.AddParameterAnsiString(c, "@BackendName", mappingVersion.VersionBackendName, 50, false);					
					c.CommandText = (remote)
						? "SELECT nv.ID FROM NomenclatureVersions nv WITH (NOLOCK) WHERE BackendName = @BackendName AND EXISTS (SELECT 1 FROM NomenclatureAnswersToWindowSets naws WITH (NOLOCK) WHERE naws.VersionID = nv.ID)"
						: "SELECT nv.ID FROM NomenclatureVersions nv WHERE BackendName = @BackendName AND EXISTS (SELECT 1 FROM NomenclatureAnswersToWindowSets naws WHERE naws.VersionID = nv.ID)";
					
					// ExecuteScalar gives the first column of the first row; null or DBNull means
					// no version qualified.
					object val = c.ExecuteScalar();
					if (val != null && val != DBNull.Value)
					{
						return Convert.ToInt32(val);
					}
				}
			}
			return 0;
		}

		internal static bool DoesNomenclatureVersionsToWindowSetsContainWSID(IDbConnection connection, bool remote, int versionID, int wsid)
		{
			// True when at least one link row exists for this window set and version pair.
			bool result = false;
			using (IDbCommand c = connection.CreateCommand())
			{
				DBFactory.AddParameterInt32(c, "@WSID", wsid);
				DBFactory.AddParameterInt32(c, "@VersionID", versionID);				
				
				c.CommandText = (remote)
						? "SELECT 1 FROM NomenclatureVersionsToWindowSets WITH (NOLOCK) WHERE WindowSetID = @WSID AND VersionID = @VersionID"
						: "SELECT 1 FROM NomenclatureVersionsToWindowSets WHERE WindowSetID = @WSID AND VersionID = @VersionID";
				
				using (IDataReader dr = c.ExecuteReader())
				{
					if (dr.Read())
					{
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Collects the distinct backend names of every nomenclature that has a version linked to
		/// the window set. The list is empty when there are no links.
		/// </summary>
		internal static List<string> GetNomenclatureBackendNamesForWindowSet(System.Data.IDbConnection connection, bool remote, int wsid)
		{
			List<string> result = new List<string>();
			using (IDbCommand c = connection.CreateCommand())
			{
				DBFactory.AddParameterInt32(c, "@WSID", wsid);				

				c.CommandText = (remote)
						? "SELECT DISTINCT n.BackendName FROM NomenclatureVersions nv WITH (NOLOCK) INNER JOIN Nomenclatures n WITH (NOLOCK) on nv.NomenclatureID = n.ID WHERE nv.ID IN (SELECT nv2ws.VersionID FROM NomenclatureVersionsToWindowSets nv2ws WITH (NOLOCK) WHERE nv2ws.WindowSetID = @WSID)"
						: "SELECT DISTINCT n.BackendName FROM NomenclatureVersions nv INNER JOIN Nomenclatures n on nv.NomenclatureID = n.ID WHERE nv.ID IN (SELECT nv2ws.VersionID FROM NomenclatureVersionsToWindowSets nv2ws WHERE nv2ws.WindowSetID = @WSID)";

				using (IDataReader dr = c.ExecuteReader())
				{
					while (dr.Read())
					{
						result.Add(dr[0].ToString());
					}
				}
			}
			return result;

		}

		internal static NomenclatureVersionList GetEffectiveNomenclatureVersions(
			IDbConnection connection,
			Boolean remote,

			DBSchemaVersions schemaVersion,
			DateTime effectiveDate,
			bool matchingNomenclatureEffectiveFrom
			)	
		{
			NomenclatureVersionList versions = new NomenclatureVersionList();
			using (IDbCommand command = connection.CreateCommand())
			{
				// When the date does not have to match exactly, it is moved forward one day and
				// the comparison below becomes strict. For date D this admits versions effective
				// before D + 1, while exact matching admits versions effective on or before D.
				if (!matchingNomenclatureEffectiveFrom)
				{
					effectiveDate = effectiveDate.AddDays(1);
				}
				// The same @EffDt parameter serves both forms of the comparison chosen below.
				DBFactory.AddParameterDate(command, "@EffDt", effectiveDate);

				string withNolock = (remote ? " WITH (NOLOCK)" : string.Empty);

				System.Text.StringBuilder sb = new StringBuilder(527);
				sb.Append("select nv.BackendName, nv.DisplayName, ws.WindowSetID, ws.DISPNAME, n.ID, n.BackendName, nv.EffectiveFrom");
				// Optional columns are added only for schemas that have them. The reader below
				// uses the same schema checks to decide whether to read columns 7 and 8.
				if (HasNomenclatureRole(schemaVersion))
				{
					sb.Append(", n.NomenclatureRole");
				}
				if (schemaVersion >= DBSchemaVersions.Version89)
				{
					sb.Append(", n.RootNodeID ");
				}
				sb.AppendLine();

				sb.Append("from (Nomenclatures n").AppendLine(withNolock);
				sb.Append("inner join NomenclatureVersions nv").AppendLine(withNolock);
				sb.AppendLine("on n.ID = nv.NomenclatureID)");
				// The left join keeps nomenclatures without a window set; their WindowSetID and
				// display name columns come back null and are skipped when read.
				sb.Append("left join WindowSets ws").AppendLine(withNolock);
				sb.AppendLine("on n.WindowSetID = ws.WindowSetID");
				// The subquery keeps, for each nomenclature, only the versions whose EffectiveFrom
				// equals the latest qualifying date. If two versions share that date, both are
				// returned.
				sb.AppendLine("where nv.EffectiveFrom = (");
				sb.AppendLine("  select max(nv2.EffectiveFrom)");
				sb.Append("  from NomenclatureVersions nv2").AppendLine(withNolock);
				sb.AppendLine("  where nv2.NomenclatureID = nv.NomenclatureID");
				if (matchingNomenclatureEffectiveFrom)
				{
					sb.AppendLine("  and nv2.EffectiveFrom <= @EffDt");
				}
				else
				{
					sb.AppendLine("  and nv2.EffectiveFrom < @EffDt");
				}
				sb.AppendLine(")");
				
				command.CommandText = sb.ToString();
				using (IDataReader dataReader = command.ExecuteReader())
				{
					while (dataReader.Read())
					{
						NomenclatureVersion version = new NomenclatureVersion();
						// Ordinals follow the select list: 0 to 6 are fixed, and 7 and 8 hold the
						// optional role and root node columns.
						version.VersionBackendName = dataReader.GetString(0);
						version.VersionDisplayName = dataReader.GetString(1);
						if (!dataReader.IsDBNull(2))
						{
							version.WindowSetID = Convert.ToInt32(dataReader[2]);
						}
						if (!dataReader.IsDBNull(3))
						{
							version.WindowSetDisplayName = dataReader.GetString(3);
						}
						version.NomenclatureID = Convert.ToInt32(dataReader[4]);
						version.NomenclatureBackendName = dataReader.GetString(5);
						version.EffectiveFrom = Convert.ToDateTime(dataReader[6]);
						if (HasNomenclatureRole(schemaVersion) && !dataReader.IsDBNull(7))
						{
							version.Role = (ZALDETIA.ParadigmPlus.NomenclatureRoles)Convert.ToInt32(dataReader[7]);
						}
						if (schemaVersion >= DBSchemaVersions.Version89 && !dataReader.IsDBNull(8))
						{
							version.RootNodeID = Convert.ToInt32(dataReader[8]);
						}
						versions.Add(version);
					}
				}
			}
			return versions;
		}

		internal static Dictionary<int, NomenclatureTreeNodeAnswerGroups> GetTreeNodesToAnswerIDsForVersion(
			string backendName,

			IDbConnection connection,

			DataProviderType? providerType)
		{
			Dictionary<int, NomenclatureTreeNodeAnswerGroups> treeNodesToAnswerIDs = new Dictionary<int, NomenclatureTreeNodeAnswerGroups>();

			using (IDbCommand command = connection.CreateCommand())
			{
				// The ORDER BY on TreeNodeID then QuestionID is required: the loop below starts a
				// new group only when these values change, so rows arriving out of order would
				// split groups or hit a duplicate dictionary key.
				string sSQL = @"SELECT NTNTA.TreeNodeID, NQTA.QuestionID, NTNTA.AnswerID FROM ((NomenclatureTreeNodesToAnswers NTNTA INNER JOIN NomenclatureVersions NV ON NV.ID = NTNTA.VersionID) INNER JOIN Nomenclatures N ON N.ID = NV.NomenclatureID) INNER JOIN NomenclatureQuestionsToAnswers NQTA ON NQTA.AnswerID = NTNTA.AnswerID WHERE NV.BackendName = @BackendName AND NQTA.VersionID = NV.ID ORDER BY NTNTA.TreeNodeID, NQTA.QuestionID";

				command.CommandText = sSQL;

				IDbDataParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@BackendName";
				parameter.DbType = DbType.String;
				parameter.Value = backendName;
				command.Parameters.Add(parameter);

				using (IDataReader dr = command.ExecuteReader())
				{
					// The -1 and Guid.Empty start values make the first row always open a new tree
					// node and a new answer list.
					int lastTreeNodeID = -1;
					Guid lastQuestionID = Guid.Empty;
					NomenclatureTreeNodeAnswerGroups treeNodeAnswers = null;
					NomenclatureTreeNodeAnswers answers = null;

					while (dr.Read())
					{
						int treeNodeID = Convert.ToInt32(dr["TreeNodeID"]);
						// A new tree node gets its own group, and lastQuestionID is reset so the
						// same question under the new node starts a fresh list. For example, rows
						// (5,Q1,A1), (5,Q1,A2), (5,Q2,A3), (7,Q1,A4) give node 5 the lists [A1,A2]
						// and [A3], and node 7 the list [A4].
						if (lastTreeNodeID != treeNodeID)
						{
							lastTreeNodeID = treeNodeID;
							treeNodeAnswers = new NomenclatureTreeNodeAnswerGroups();
							treeNodesToAnswerIDs.Add(lastTreeNodeID, treeNodeAnswers);

							lastQuestionID = Guid.Empty;
						}

						// GUID columns are converted through DBFactory.GetGUID with the provider
						// type, because providers return them in different forms.
						Guid questionID = DBFactory.GetGUID(providerType, dr["QuestionID"]);
						if (questionID != lastQuestionID)
						{
							lastQuestionID = questionID;
							answers = new NomenclatureTreeNodeAnswers();
							treeNodeAnswers.Add(answers);
						}
						Guid answerID = DBFactory.GetGUID(providerType, dr["AnswerID"]);
						answers.Add(answerID);
					}
				}
			}

			return treeNodesToAnswerIDs;
		}

		internal static bool BrandContainsMappingToNomenclatureVersion(
			NomenclatureVersion nomenclatureVersion,
			IDbConnection connection,
			DBSchemaVersions schemaVersion,
			bool remote)
		{
			// Schemas before Version89 report no mapping at all, without querying.
			if (schemaVersion < DBSchemaVersions.Version89)
			{
				return false;
			}

			NomenclatureVersion version = GetNomenclatureVersionForBackendName(connection, remote, schemaVersion, nomenclatureVersion);

			if (version == null)
			{
				return false;
			}

			using (IDbCommand command = connection.CreateCommand())
			{
				// {0} and {1} take the row-limit syntax of each engine: SQLite uses a trailing
				// LIMIT 1, and any other connection gets TOP 1 after SELECT. Only the existence of
				// a row matters, not the selected columns.
				string strSql = @"SELECT {0} NATWS.NomenclatureAnswerID, NATWS.WindowSetID, WS.TreeID, STSF.SeriesFamilyID FROM (((NomenclatureAnswersToWindowSets  NATWS INNER JOIN NomenclatureVersions NV ON NV.ID = NATWS.VersionID) INNER JOIN WindowSets WS ON WS.WindowSetID = NATWS.WindowSetID) INNER JOIN Templates T ON WS.SeriesID = T.ID) INNER JOIN SeriesToSeriesFamily STSF ON T.ID = STSF.SeriesID WHERE T.Type = 1 AND NV.BackendName = @BackendName {1}";
				// The check is on the connection's concrete type, so any non-SQLite connection is
				// treated as SQL Server.
				if (connection is SQLiteConnection)
				{
					command.CommandText = string.Format(strSql, string.Empty, "LIMIT 1");
				}
				else //SQL Server
				{
					command.CommandText = string.Format(strSql, "TOP 1", string.Empty);
				}

				IDbDataParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@BackendName";
				parameter.DbType = DbType.String;
				// The query matches on the version backend name found by the effective-version
				// lookup, not on the name held in the argument.
				parameter.Value = version.VersionBackendName;
				command.Parameters.Add(parameter);

				using (IDataReader dr = command.ExecuteReader())
				{
					if (dr.Read())
					{
						return true;
					}										
				}
			}

			return false;
		}

		internal static List<GpsWindowSetMapping> GetGuidedProductSelectionMappingsForVersion(
			NomenclatureVersion nomenclatureVersion,

			IDbConnection connection,

			DataProviderType? providerType,

			DBSchemaVersions schemaVersion)
		{
			List<GpsWindowSetMapping> mappings = new List<GpsWindowSetMapping>();

			// Older schemas and unknown versions return an empty list rather than null, so callers
			// can always enumerate the result.
			if (schemaVersion < DBSchemaVersions.Version89)
			{
				return mappings;
			}

			// A null provider type is taken to mean a remote connection here, and it selects the
			// NOLOCK form of the version lookup.
			bool remote = (providerType == null);

			NomenclatureVersion version = GetNomenclatureVersionForBackendName(connection, remote, schemaVersion, nomenclatureVersion);
			if (version == null)
			{
				return mappings;
			}

			using (IDbCommand command = connection.CreateCommand())
			{
				// Rows are ordered by window set so that each window set's answers arrive together
				// and fill a single mapping.
				string strSql = @"SELECT NATWS.NomenclatureAnswerID, NATWS.WindowSetID, WS.TreeID, STSF.SeriesFamilyID FROM (((NomenclatureAnswersToWindowSets  NATWS INNER JOIN NomenclatureVersions NV ON NV.ID = NATWS.VersionID) INNER JOIN WindowSets WS ON WS.WindowSetID = NATWS.WindowSetID) INNER JOIN Templates T ON WS.SeriesID = T.ID) INNER JOIN SeriesToSeriesFamily STSF ON T.ID = STSF.SeriesID WHERE T.Type = 1 AND NV.BackendName = @BackendName ORDER BY NATWS.WindowSetID";

				command.CommandText = strSql;

				IDbDataParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@BackendName";
				parameter.DbType = DbType.String;
				parameter.Value = version.VersionBackendName;
				command.Parameters.Add(parameter);

				using (IDataReader dr = command.ExecuteReader())
				{
					int lastWindowSetID = Int32.MinValue;
					GpsWindowSetMapping lastMapping = null;

					while (dr.Read())
					{
						int windowSetID = Convert.ToInt32(dr["WindowSetID"]);

						// The first row of each window set supplies its tree ID and series family
						// ID. Later rows for the same window set only add answer IDs, and the
						// HashSet merges any duplicates.
						if (windowSetID != lastWindowSetID)
						{
							lastWindowSetID = windowSetID;
							lastMapping = new GpsWindowSetMapping();
							lastMapping.WindowSetID = windowSetID;
							lastMapping.BrandProductTreeNodeID = Convert.ToInt32(dr["TreeID"]); 
							lastMapping.SeriesFamilyID = Convert.ToInt32(dr["SeriesFamilyID"]);
							lastMapping.AnswerIDs = new HashSet<Guid>();
							mappings.Add(lastMapping);
						}
						lastMapping.AnswerIDs.Add(DBFactory.GetGUID(providerType, dr["NomenclatureAnswerID"]));
					}
				}
			}

			return mappings;
		}

		internal static bool IsClientInPKClientGrouping(
			IDbConnection connection,

			DataProviderType? providerType,

			int groupID,
			ClientInfo client,
			DBSchemaVersions schemaVersion,
			Data.Cache.FENMEROObjectCache cache,
			DataAccessCacheTimeToLiveSettings cacheSettings)
		{
			// Builds the full set of grouping IDs for the client (cached) and checks whether the
			// group is in it.
			return GetClientGroupingIds(connection, providerType, client, schemaVersion, cache, cacheSettings).Contains(groupID);
		}
		internal static HashSet<int> FilterPKClientGroupingsByClient(
			IDbConnection connection,

			DataProviderType? providerType,

			List<WindowSetFilter> lFilteredWindowsets,
			ClientInfo client,
			DBSchemaVersions DBSchemaVersion,
			Data.Cache.FENMEROObjectCache cache,
			DataAccessCacheTimeToLiveSettings cacheSettings)
		{
			// RemoveAll changes the caller's list in place: window set filters whose PKgroupID is
			// not among the client's groupings are removed. The IDs of the filters that remain are
			// returned.
			HashSet<int> lIncludedGroupings = GetClientGroupingIds(connection, providerType, client, DBSchemaVersion, cache, cacheSettings);

			lFilteredWindowsets.RemoveAll(ws => !lIncludedGroupings.Contains(ws.PKgroupID));

			return new HashSet<int>(lFilteredWindowsets.ConvertAll(ws => ws.WindowSetID));
		}

		internal static HashSet<int> GetClientGroupingIds(
			IDbConnection connection,

			DataProviderType? providerType,
			ClientInfo client,
			DBSchemaVersions schemaVersion,
			Data.Cache.FENMEROObjectCache cache,
			DataAccessCacheTimeToLiveSettings cacheSettings)
		{
			// A null client gets an empty set right away and is not cached.
			if (client == null)
			{
				return new HashSet<int>();
			}

			// The key combines the cache type with the client ID and both integration IDs, so
			// clients that differ in any of these get separate cache entries.
			string cacheKey = string.Join(KeySeparator, new string[]
			{
				nameof(DataAccessCacheTimeToLiveSettings.CacheTypes.PKClientGroupingIds),
				client.ClientID.ToString(),
				client.IntegrationID,
				client.IntegrationID2
			});

			// The implementation runs only when RunCachedLookup has no valid entry for this key
			// under the PKClientGroupingIds time-to-live setting.
			return RunCachedLookup(
				cache,
				cacheSettings,
				DataAccessCacheTimeToLiveSettings.CacheTypes.PKClientGroupingIds,
				cacheKey,
				() => GetClientGroupingIdsImplementation(connection, providerType, client, schemaVersion));
		}

		private static HashSet<int> GetClientGroupingIdsImplementation(
			IDbConnection connection,
			DataProviderType? providerType,
			ClientInfo client,
			DBSchemaVersions schemaVersion)
		{
			HashSet<int> clientGroupingIDs = new HashSet<int>();
			bool remote = (providerType == null);
			if (client != null)
			{
				string withNolock = (remote ? " with (NOLOCK)" : string.Empty);
				using (IDbCommand c = connection.CreateCommand())
				{
					string filterColumnPartition = string.Empty;
					
					// A row matches by client ID, or by IntegrationID together with a matching
					// IntegrationID2. When the client's IntegrationID2 is null, rows whose
					// IntegrationID2 is null or empty also match.
					c.CommandText = @"select PKClientGroupingID" + filterColumnPartition + @" from PKClientGroupingsToClients" + withNolock +
						" where (ClientID = @ClientID or (IntegrationID = @IntegrationID and (IntegrationID2 = @IntegrationID2 or ((IntegrationID2 is null or IntegrationID2 = '') and @IntegrationID2 is null))))";

					DBFactory.AddParameterGuid(c, "@ClientID", client.ClientID, providerType);
					// From Version102 the integration IDs are bound as Unicode strings; earlier
					// schemas bind them as ANSI strings. Both are limited to 50 characters, and
					// only IntegrationID2 may be null.
					if (schemaVersion >= DBSchemaVersions.Version102)
					{
						DBFactory.AddParameterUnicodeString(c, "@IntegrationID", client.IntegrationID, 50, false);
						DBFactory.AddParameterUnicodeString(c, "@IntegrationID2", client.IntegrationID2, 50, true);
					}
					else
					{
						DBFactory.AddParameterAnsiString(c, "@IntegrationID", client.IntegrationID, 50, false);
						DBFactory.AddParameterAnsiString(c, "@IntegrationID2", client.IntegrationID2, 50, true);
					}

					using (IDataReader dr = c.ExecuteReader())
					{
						while (dr.Read())
						{
							clientGroupingIDs.Add(dr.GetInt32(0));
						}
					}

					// Group-based matches are looked up only when the client has groupings. All
					// rows of the grouping table are read, and the match is done in memory through
					// client.Groupings.Contains.
					if (client.Groupings != null && client.Groupings.Count > 0)
					{
						c.CommandText = @"select ClientGroupingID, IntegrationID, IntegrationID2, PKClientGroupingID" + filterColumnPartition + @" from PKClientGroupingsToClientGroupings" + withNolock;
						// The command is reused, and the second query has no parameters, so the
						// ones from the first query are removed.
						c.Parameters.Clear();

						using (IDataReader dr = c.ExecuteReader())
						{
							while (dr.Read())
							{
								Guid clientGroupingId = DBFactory.GetGUID(providerType, dr[0]);
								string integrationID = dr.IsDBNull(1) ? null : dr.GetString(1);
								string integrationID2 = dr.IsDBNull(2) ? null : dr.GetString(2);

								if (client.Groupings.Contains(clientGroupingId, integrationID, integrationID2))
								{
									clientGroupingIDs.Add(dr.GetInt32(3));
								}
							}
						}
					}
				}
			}

			return clientGroupingIDs;
		}

		internal static List<Question> GetQuestionsFromWindowByQuestionAndGroupID(AWindow window, IEnumerable<QuestionToQuestionGroup> questionIds)
		{
			var oQuestions = new List<Question>();

			// Collects the matched Question objects. A question that cannot be found in the window
			// is left out.
			VisitQuestions(window, questionIds, (group, question, assignment) =>
			{
				oQuestions.Add(question);
			});
			
			return oQuestions;
		}

		internal static List<QuestionToQuestionGroup> GetQuestionsAssignedToWindow(AWindow window, IEnumerable<QuestionToQuestionGroup> allQuestions)
		{
			var oQuestionsAssignedToWindow = new List<QuestionToQuestionGroup>();

			// Collects the assignment records that resolve to a question in the window.
			// Assignments without a group ID get one filled in as a side effect of the visit.
			VisitQuestions(window, allQuestions, (group, question, assignment) =>
			{
				oQuestionsAssignedToWindow.Add(assignment);
			});

			return oQuestionsAssignedToWindow;
		}

		private static void VisitQuestions(AWindow window, IEnumerable<QuestionToQuestionGroup> allQuestions, Action<QuestionGroup, Question, QuestionToQuestionGroup> visitor)
		{
			foreach (var answerToQuestion in allQuestions)
			{
				// An assignment with a group ID is looked up only in that group; if the group or
				// the question is missing, it is skipped.
				if (answerToQuestion.QuestionGroupID != null)
				{
					var group = window.QuestionGroups[answerToQuestion.QuestionGroupID.Value];
					if (group == null) continue;

					var question = group.Questions[answerToQuestion.QuestionID];
					if (question == null) continue;

					visitor(group, question, answerToQuestion);
				}
				else
				{
					// Without a group ID, the first group in the window that contains the question
					// is used, and the loop stops there.
					foreach (QuestionGroup group in window.QuestionGroups)
					{
						var question = group.Questions[answerToQuestion.QuestionID];
						if (question == null) continue;

						// The found group ID is written back into the caller's assignment object,
						// so later visits of the same object take the direct lookup path.
						answerToQuestion.QuestionGroupID = group.ID;

						visitor(group, question, answerToQuestion);
						break;
					}
				}
			}
		}

		internal static void BuildProductFilterRulesHash(ref ZALDETIA.CommonLibrary.CentralizedProductFiltering.CentralizedProductFilterRuleSet cpfRuleSets, ref ProductGroupKey oProductGroupKey)
		{
			// The hash table is built only while it is empty, so repeated calls keep the rules
			// already built.
			if(cpfRuleSets.FilterRulesHash.Count == 0)
			{
				cpfRuleSets.BuildFilterRulesHashTable();
			}

			// Ensures the caller gets a usable key through the ref parameter.
			if (oProductGroupKey == null)
			{
				oProductGroupKey = new ProductGroupKey();
			}
		}

		#region Local SQLToAccess DB Connection

		/// <summary>
		/// Getting the local SQLToAccess database full path.
		/// </summary>
		/// <param name="sqlToAccessDbRelativePath">The SQLToAccess database relative path.</param>
		/// <param name="appConfig">The PP configuration manager</param>
		/// <param name="rootlocalDbPath">The full path of the PP LocalDatabasePath.</param>
		/// <returns>The local SQLToAccess database full path if the SQLToAccess DB relative path is not null, otherwise return null.</returns>
		/// <remarks>
		/// Only '.db3' SQLToAccess DBs are supported for the Terminal Services Job.
		/// </remarks>
		internal 
			static string GetLocalSqlToAccessDBFullPath(string sqlToAccessDbRelativePath, ParadigmPlusAppConfig appConfig, string rootlocalDbPath)
		{
			// The base folder is the local database path unless the shared terminal-services
			// folder applies.
			string localSqlToAccessDbPath; //Path for sqlToAccessDbPath
			string pathRoot = rootlocalDbPath;

			//Configured paths should refer to shared folder
			if (appConfig.UseSharedAppFolderForTerminalServices)
			{
				// The true base directory is used only when shared app folders are on, the
				// NomenclatureSQLToAccess flag is set, and the process is running in a terminal
				// session; all three must hold.
				if (appConfig.SharedDatabasesForTerminalServices.HasFlag(SharedDatabasesForTerminalServices.NomenclatureSQLToAccess)
										&& TerminalServer.IsTerminalSession())
				{
					pathRoot = TerminalServer.GetTrueBaseDirectory();
				}
			}

			sqlToAccessDbRelativePath = SQLToAccessHelper.UpdateFileNameAndExtensionForSqlToAccessRelativePath(sqlToAccessDbRelativePath, pathRoot);

			// Only .db3 (SQLite) files use the shared root. Any other file stays under the local
			// database path even when the shared folder applies.
			if (sqlToAccessDbRelativePath.EndsWith(".db3"))
			{
				localSqlToAccessDbPath = pathRoot;
			}
			else //Non-SQLite connection.
			{
				localSqlToAccessDbPath = rootlocalDbPath;
			}

			// Spaces and leading backslashes are removed because Path.Combine returns the second
			// path as it is when that path is rooted, which would drop the base folder.
			return Path.Combine(
				localSqlToAccessDbPath,
				sqlToAccessDbRelativePath.Trim().TrimStart(new char[] { '\\' }));
		}

		/// <summary>
		/// Returns the SQLToAccess DB connection.
		/// </summary>
		/// <param name="sqlToAccessDbRelativePath">The SQLToAccess database relative path.</param>
		/// <param name="sqlToAccessPasswordAccessKey">The SQLToAccess password and key pair</param>
		/// <param name="appConfig">The PP configuration manager</param>
		/// <param name="rootlocalDbPath">The full path of the PP LocalDatabasePath.</param>
		internal 
			static IDbConnection GetLocalSQLToAccessDBConnection(string sqlToAccessDbRelativePath, string sqlToAccessPasswordAccessKey, ParadigmPlusAppConfig appConfig, string rootlocalDbPath)
		{
			var dbFullPath = GetLocalSqlToAccessDBFullPath(sqlToAccessDbRelativePath, appConfig, rootlocalDbPath);
			// Splits the full path at the last occurrence of the relative path given by the
			// caller: the part before it becomes the root, and the rest is passed on as the
			// relative path.
			var indexOfStartOfRelPath = dbFullPath.LastIndexOf(sqlToAccessDbRelativePath);
			var relativeRootPath = dbFullPath.Substring(0, indexOfStartOfRelPath);

			return SQLToAccessHelper.GetSQLToAccessDBConnection(dbFullPath.Remove(0, indexOfStartOfRelPath), rootlocalDbPath, relativeRootPath, sqlToAccessPasswordAccessKey);					
		}

		#endregion
	}
}
