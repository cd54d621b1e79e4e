/*
 * Answers catalogue lookups for a brand and converts line item masters between their serialized
 * text and object forms. Each Get…ForBrand method finds the brand in m_lBrands, opens a connection
 * with that brand's own connection string, runs one fixed query and turns each row into a name/ID
 * entry. When the brand is not found, it returns an empty list instead of throwing. The string
 * overloads deserialize a clsLineItemMaster, delegate to the object overload, and write the result
 * back through the ref parameter. GenerateBoneyardMatchingHashCode serializes one converted window
 * group once per matching level loaded by a stored procedure, then hashes each serialization.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ABTesting;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.StockUnits;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.WebCommon.Encryption;
using ZALDETIA.WindowAndDoorConfiguratorInterface;

namespace ZALDETIA.ParadigmPlus
{
    // the catalogue data access (a namespace ZALDETIA.IDataAccess holds the quote database's)
    using IDataAccess = ZALDETIA.ParadigmPlus.Data.IDataAccess;
	/// <summary>
	/// Exposes methods of the lower level classes.
	/// </summary>
	public partial class WindowAndDoorConfigurator : MarshalByRefObject, IABTestConsumer, IABTestConsumerInAppDomain, IConfigurator, IWindowAndDoorConfigurator, IConfiguratorNoDomain
	{
		#region IWindowAndDoorConfigurator Members

		/// <summary>
		/// Returns the distinct layout questions attached to at least one window set. Each entry's
		/// name and value are both set to the combined display label.
		/// </summary>
		public NameGuidValueList GetWindowsetQuestionsForBrand(int BrandID)
		{
			NameGuidValueList lWindowsetQuestions = new NameGuidValueList();

			Brand oBrand = m_lBrands.Find(BrandID);

			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();

					// The inner joins drop questions that have no WindowSetsToLayoutQuestions row
					// pointing at an existing window set. DISTINCT collapses a question linked to
					// several window sets into one row.
					using (SqlCommand oCmd = new SqlCommand("SELECT DISTINCT LQ.QuestionID, LQ.DisplayName, LQ.BackendName " +
                    "FROM LayoutQuestions LQ WITH (NOLOCK) " +
					" INNER JOIN WindowSetsToLayoutQuestions WSQ WITH (NOLOCK) ON LQ.QuestionID = WSQ.QuestionID " +
					" INNER JOIN WindowSets WS WITH (NOLOCK) ON WSQ.WindowSetID = WS.WindowSetID "
					, oConn))
					{
						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								// The direct cast needs a uniqueidentifier column; a DBNull value
								// would throw InvalidCastException here.
								Guid QuestionID = (Guid)DR["QuestionID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();

								// The comparison is ordinal and case sensitive. Example:
								// DisplayName "White" and BackendName "WHT" give "White (WHT)",
								// while equal names leave the label unchanged.
								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								// The label fills both the name and the value slot, so callers
								// cannot recover the raw display name from the entry.
								lWindowsetQuestions.Add(new NameGuidValue(QuestionID, DisplayName, DisplayName));
							}
						}
					}
				}
			}

			return lWindowsetQuestions;
		}

		/// <summary>
		/// Returns the answers linked to one layout question, labelled the same way as the
		/// questions. An unknown question ID yields an empty list.
		/// </summary>
		public NameGuidValueList GetWindowsetAnswersForBrand(Guid QuestionID, int BrandID)
		{
			NameGuidValueList lWindowsetAnswers = new NameGuidValueList();

			Brand oBrand = m_lBrands.Find(BrandID);

			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();

					using (SqlCommand oCmd = new SqlCommand("SELECT DISTINCT LA.AnswerID, LA.DisplayName, LA.BackendName " +
                    "FROM LayoutAnswers LA WITH (NOLOCK) " +
					" INNER JOIN LayoutQuestionsToAnswers LQA WITH (NOLOCK) ON LA.AnswerID = LQA.AnswerID " +
					" INNER JOIN LayoutQuestions LQ WITH (NOLOCK) ON LQA.QuestionID = LQ.QuestionID " +
					" WHERE LQ.QuestionID = @QID"
					, oConn))
					{
						// A Guid argument makes AddWithValue send a uniqueidentifier parameter,
						// which matches the QuestionID join.
						oCmd.Parameters.AddWithValue("@QID", QuestionID);

						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								Guid AnswerID = (Guid)DR["AnswerID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();

								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								lWindowsetAnswers.Add(new NameGuidValue(AnswerID, DisplayName, DisplayName));
							}
						}
					}
				}
			}

			return lWindowsetAnswers;
		}

		/// <summary>
		/// Same pattern as the window set questions, but reads grille application questions that
		/// are tied to an existing GrilleApp row through GrilleAppToQuestion.
		/// </summary>
		public NameGuidValueList GetGrilleAppQuestionsForBrand(int BrandID)
		{
			NameGuidValueList lWindowsetQuestions = new NameGuidValueList();

			Brand oBrand = m_lBrands.Find(BrandID);

			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();

					using (SqlCommand oCmd = new SqlCommand("SELECT DISTINCT GAQ.QuestionID, GAQ.DisplayName, GAQ.BackendName " +
						" FROM GrilleAppQuestion GAQ WITH (NOLOCK) " +
						" INNER JOIN GrilleAppToQuestion GATQ WITH (NOLOCK) ON GAQ.QuestionID = GATQ.QuestionID " +
                        " INNER JOIN GrilleApp GA WITH (NOLOCK) ON GATQ.GAI = GA.GAI"
					, oConn))
					{
						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								Guid QuestionID = (Guid)DR["QuestionID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();

								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								lWindowsetQuestions.Add(new NameGuidValue(QuestionID, DisplayName, DisplayName));
							}
						}
					}
				}
			}

			return lWindowsetQuestions;
		}

		/// <summary>
		/// Returns the answers mapped to one grille application question, with the same combined
		/// display label.
		/// </summary>
		public NameGuidValueList GetGrilleAppAnswersForBrand(Guid QuestionID, int BrandID)
		{
			NameGuidValueList lWindowsetAnswers = new NameGuidValueList();

			Brand oBrand = m_lBrands.Find(BrandID);

			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();

					using (SqlCommand oCmd = new SqlCommand("SELECT DISTINCT GAA.AnswerID, GAA.DisplayName, GAA.BackendName " +
						" FROM GrilleAppAnswer GAA WITH (NOLOCK) " +
						" INNER JOIN GrilleAppQuestionToAnswer GAQA WITH (NOLOCK) ON GAA.AnswerID = GAQA.AnswerID " +
						" INNER JOIN GrilleAppQuestion GAQ WITH (NOLOCK) ON GAQA.QuestionID = GAq.QuestionID " +
						" WHERE GAQ.QuestionID = @QID "
					, oConn))
					{
						oCmd.Parameters.AddWithValue("@QID", QuestionID);

						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								Guid AnswerID = (Guid)DR["AnswerID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();

								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								lWindowsetAnswers.Add(new NameGuidValue(AnswerID, DisplayName, DisplayName));
							}
						}
					}
				}
			}

			return lWindowsetAnswers;
		}

		/// <summary>
		/// Lists every GrilleApp row as an integer ID and plain display name. No DISTINCT is
		/// applied and no backend name is appended.
		/// </summary>
		public NameIDList GetGrilleAppsForBrand(int BrandID)
		{
			NameIDList oRetVal = new NameIDList();

			Brand oBrand = m_lBrands.Find(BrandID);
			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();
					// With no WHERE or ORDER BY clause, the list holds every row in the order the
					// server returns them.
					using (SqlCommand oCmd = new SqlCommand("SELECT GAI, DisplayName FROM GrilleApp  WITH (NOLOCK) ", oConn))
					{
						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								int id = (int)DR["GAI"];
								string sName = DR["DisplayName"].ToString();

								NameID oNameID = new NameID { ID = id, Name = sName };

								oRetVal.Add(oNameID);
							}
						}
					}
				}
			}
			return oRetVal;
		}

		/// <summary>
		/// Lists grille patterns by integer ID. The name is DisplayName alone, so unlike most
		/// methods here the backend name is never appended.
		/// </summary>
		public NameIDList GetGrillePatternsForBrand(int BrandID)
		{
			NameIDList oRetVal = new NameIDList();

			Brand oBrand = m_lBrands.Find(BrandID);
			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();
					using (SqlCommand oCmd = new SqlCommand("SELECT GPI, DisplayName, BackendName FROM GrillePattern WITH (NOLOCK) ",
					oConn))
					{
						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								int id = (int)DR["GPI"];
								string sName = DR["DisplayName"].ToString();

								NameID oNameID = new NameID { ID = id, Name = sName };

								oRetVal.Add(oNameID);
							}
						}
					}
				}
			}

			return oRetVal;
		}

		/// <summary>
		/// Returns mulls for a single orientation code with integer IDs. Passing an orientation
		/// that no row has gives an empty list.
		/// </summary>
		public NameIDList GetMullsForBrand(int BrandID, int Orientation)
		{
			NameIDList lMulls = new NameIDList();

			Brand oBrand = m_lBrands.Find(BrandID);

			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();

					using (SqlCommand oCmd = new SqlCommand("SELECT MullID, DisplayName, BackendName FROM Mulls WITH (NOLOCK) " +
						"WHERE Orientation = @Orientation"
					, oConn))
					{
						oCmd.Parameters.AddWithValue("@Orientation", Orientation);

						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								int MullID = (int)DR["MullID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();

								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								lMulls.Add(new NameID() { ID = MullID, Name = DisplayName });
							}
						}
					}
				}
			}

			return lMulls;
		}

		/// <summary>
		/// Unlike the other Guid lists, the value slot carries the row's MullOrientation text
		/// rather than the label. Example: a row with label "Center (CTR)" and orientation "V"
		/// gives name "Center (CTR)" and value "V".
		/// </summary>
		public NameGuidValueList GetMullValuesForBrand(int BrandID)
		{
			NameGuidValueList lMullValues = new NameGuidValueList();

			Brand oBrand = m_lBrands.Find(BrandID);

			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();

					using (SqlCommand oCmd = new SqlCommand("SELECT MullID, DisplayName, BackendName, MullOrientation FROM MullValues WITH (NOLOCK) ",
					oConn))
					{
						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								Guid MullID = (Guid)DR["MullID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();
								// ToString turns a DBNull orientation into an empty string instead
								// of throwing.
								string Orientation = DR["MullOrientation"].ToString();

								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								lMullValues.Add(new NameGuidValue(MullID, DisplayName, Orientation));
							}
						}
					}
				}
			}

			return lMullValues;
		}

		/// <summary>
		/// Built from the MullTypes enum rather than the database, so it needs no brand. Each entry
		/// pairs the enum's integer value with its member name.
		/// </summary>
		public NameIDList GetMullTypes()
		{
			NameIDList lMullTypes = new NameIDList();

			foreach (MullTypes enumMullType in Enum.GetValues(typeof(MullTypes)))
			{
				lMullTypes.Add(new NameID() { ID = (int)enumMullType, Name = enumMullType.ToString() });
			}

			return lMullTypes;
		}

		/// <summary>
		/// Returns distinct mull questions used by at least one mull, keyed by integer IDs instead
		/// of Guids.
		/// </summary>
		public NameIDList GetMullExtensibleQuestionsForBrand(int BrandID)
		{
			NameIDList lExtensibleQuestions = new NameIDList();

			Brand oBrand = m_lBrands.Find(BrandID);

			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();

					using (SqlCommand oCmd = new SqlCommand(" SELECT DISTINCT MQ.QuestionID, MQ.DisplayName, MQ.BackendName FROM MullQuestions MQ WITH (NOLOCK) " +
					" INNER JOIN MullsToMullQuestions MMQ WITH (NOLOCK) ON MQ.QuestionID = MMQ.QuestionID "
					, oConn))
					{
						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								// Here the cast is to int, so these question IDs must be an
								// integer column, unlike the Guid-keyed layout questions.
								int QuestionID = (int)DR["QuestionID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();

								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								lExtensibleQuestions.Add(new NameID() { ID = QuestionID, Name = DisplayName });
							}
						}
					}
				}
			}

			return lExtensibleQuestions;
		}

		/// <summary>
		/// Returns the answers linked to one mull question, keyed and labelled like
		/// GetMullExtensibleQuestionsForBrand.
		/// </summary>
		public NameIDList GetMullExtensibleAnswersForBrand(int QuestionID, int BrandID)
		{
			NameIDList oRetVal = new NameIDList();

			Brand oBrand = m_lBrands.Find(BrandID);
			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();
					using (SqlCommand oCmd = new SqlCommand("SELECT DISTINCT MA.AnswerID, MA.DisplayName, MA.BackendName " +
						"FROM MullAnswers MA WITH (NOLOCK) " +
						" INNER JOIN MullQuestionsToMullAnswers MQMA WITH (NOLOCK) ON MA.AnswerID = MQMA.AnswerID " +
						" INNER JOIN MullQuestions MQ WITH (NOLOCK) ON MQMA.QuestionID = MQ.QuestionID " +
						" WHERE MQ.QuestionID = @QID "
					, oConn))
					{
						oCmd.Parameters.AddWithValue("@QID", QuestionID);

						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								int AnswerID = (int)DR["AnswerID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();

								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								oRetVal.Add(new NameID() { ID = AnswerID, Name = DisplayName });
							}
						}
					}
				}
			}

			return oRetVal;
		}

		/// <summary>
		/// Lists every window dimension, with no join and no filter, using the combined display
		/// label.
		/// </summary>
		public NameGuidValueList GetWindowDimensionsForBrand(int BrandID)
		{
			NameGuidValueList l = new NameGuidValueList();

			Brand oBrand = m_lBrands.Find(BrandID);
			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();

					using (SqlCommand oCmd = new SqlCommand("SELECT DimensionID, DisplayName, BackendName " +
					"FROM dbo.WindowDimensions WITH (NOLOCK) "
					, oConn))
					{
						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								Guid id = (Guid)DR["DimensionID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();

								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								l.Add(new NameGuidValue(id, DisplayName, DisplayName));
							}
						}
					}
				}
			}

			return l;
		}

		/// <summary>
		/// Returns the answers mapped to one window dimension through
		/// WindowDimensionsToDimensionAnswers.
		/// </summary>
		public NameGuidValueList GetWindowDimensionAnswersForBrand(Guid WindowDimensionID, int BrandID)
		{
			NameGuidValueList l = new NameGuidValueList();

			Brand oBrand = m_lBrands.Find(BrandID);
			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();

					// The CASE falls back to BackendName when DisplayName is NULL or empty, so the
					// later equality check keeps the label as the backend name alone. Example:
					// NULL display and backend "Width" give the label "Width", not "Width
					// (Width)".
					using (SqlCommand oCmd = new SqlCommand("SELECT DISTINCT WDA.AnswerID, WDA.AnswerOrder, " +
						"CASE WHEN ISNULL(WDA.DisplayName, '') = '' THEN WDA.BackendName " +
						" ELSE WDA.DisplayName END AS DisplayName, WDA.BackendName FROM WindowDimensionAnswers WDA WITH (NOLOCK) " +
						"INNER JOIN WindowDimensionsToDimensionAnswers WDTDA ON WDA.AnswerID = WDTDA.AnswerID " +
						"WHERE WDTDA.DimensionID = @WDID "
					, oConn))
					{
						oCmd.Parameters.AddWithValue("@WDID", WindowDimensionID);

						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								Guid id = (Guid)DR["AnswerID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();

								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								l.Add(new NameGuidValue(id, DisplayName, DisplayName));
							}
						}
					}
				}
			}

			return l;
		}

		/// <summary>
		/// Lists the distinct dimensions linked to at least one window set through
		/// WindowSetsToDimensions.
		/// </summary>
		public NameGuidValueList GetWindowsetDimensionsForBrand(int BrandID)
		{
			NameGuidValueList l = new NameGuidValueList();

			Brand oBrand = m_lBrands.Find(BrandID);
			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();

					using (SqlCommand oCmd = new SqlCommand("SELECT DISTINCT D.DimensionID, D.DisplayName, D.BackendName " +
				" FROM Dimensions D " +
				" INNER JOIN WindowSetsToDimensions WSD ON D.DimensionID = WSD.DimensionID "
					, oConn))
					{
						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								Guid id = (Guid)DR["DimensionID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();

								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								l.Add(new NameGuidValue(id, DisplayName, DisplayName));
							}
						}
					}
				}
			}

			return l;
		}

		/// <summary>
		/// Returns the answers linked to one window set dimension through
		/// DimensionsToDimensionAnswers.
		/// </summary>
		public NameGuidValueList GetWindowsetDimensionAnswersForBrand(Guid DimensionID, int BrandID)
		{
			NameGuidValueList l = new NameGuidValueList();

			Brand oBrand = m_lBrands.Find(BrandID);
			if (oBrand != null)
			{
				using (SqlConnection oConn = new SqlConnection(oBrand.SqlConnectionString))
				{
					oConn.Open();

					using (SqlCommand oCmd = new SqlCommand("SELECT DISTINCT DA.AnswerID, DA.DisplayName, DA.BackendName " +
				"FROM DimensionAnswers DA WITH (NOLOCK) " +
				"INNER JOIN DimensionsToDimensionAnswers DDA ON DA.AnswerID = DDA.AnswerID " +
				"WHERE DDA.DimensionID = @DID "
					, oConn))
					{
						oCmd.Parameters.AddWithValue("@DID", DimensionID);

						using (SqlDataReader DR = oCmd.ExecuteReader())
						{
							while (DR.Read())
							{
								Guid id = (Guid)DR["AnswerID"];
								string DisplayName = DR["DisplayName"].ToString();
								string BackendName = DR["BackendName"].ToString();

								if (DisplayName != BackendName)
								{
									DisplayName = DisplayName + " (" + BackendName + ")";
								}

								l.Add(new NameGuidValue(id, DisplayName, DisplayName));
							}
						}
					}
				}
			}

			return l;
		}
		#endregion

		/// <summary>
		/// Returns null without reading or changing lineItemMaster, so callers must handle a null
		/// list.
		/// </summary>
		public List<int> RemoveValueAddBranchList(ref string lineItemMaster)
		{
			return null;
		}



		/// <summary>
		/// Converts the unit configuration into a window group once. It then produces one hash
		/// entry for each row that LoadBoneyardMatchingLevels returns, and the result is the
		/// serialized list of those entries.
		/// </summary>
		public virtual string GenerateBoneyardMatchingHashCode(string sUnitConfig, int iPKVersion, bool IncludeInactive)
		{
			var oConvertor = GetConvertor();

			// UpdateTheWorld is set to true for this conversion. The data access object and screen
			// requirement come from this configurator's own fields.
			var convertWgParams = new ConvertLIMToWGParams
				{
					DataAccess = oDA,
					ScreensRequired = bScreensRequired,
					ParentConfiguratorType = this.ParentConfiguratorType,
					UpdateTheWorld = true
				};

			var oWindowGroup = oConvertor.ConvertConfigToWG(sUnitConfig, convertWgParams);

			// IncludeInactive is inverted into the procedure's ActiveOnly flag. Example: passing
			// false requests active levels only.
			var matchingLevelDataTable = LoadBoneyardMatchingLevels(true, !IncludeInactive);
			var boneyardConfigHashList = new BoneyardConfigHashList();

			foreach (DataRow row in matchingLevelDataTable.Rows)
			{
				var boneyardConfigHash =
					new BoneyardConfigHash
						{
							BoneyardMatchLevel = Convert.ToInt32(row["Level"]),
							BoneyardMatchLevelDisplayName = row["MatchingLevel"].ToString(),
						};

				// A NULL "Include Mulls?" cell leaves BoneyardMatchIncludeMulls at the default
				// that BoneyardConfigHash's constructor gives it. A non-null cell must render as
				// text that Convert.ToBoolean accepts, such as "True" or "False".
				if (row["Include Mulls?"] != DBNull.Value)
				{
					boneyardConfigHash.BoneyardMatchIncludeMulls = Convert.ToBoolean(row["Include Mulls?"].ToString());
				}

				boneyardConfigHash.BoneyardMatchingLevelID =
					Convert.ToInt32(row["BoneyardMatchingLevelID"].ToString());

				// The serialization depends on this row's match level and include-mulls flag. Each
				// level therefore hashes a different view of the same window group.
				boneyardConfigHash.BoneyardUnitConfiguration =
					oWindowGroup.GetSerialization(true, iPKVersion, true, true, true, boneyardConfigHash.BoneyardMatchLevel,
					boneyardConfigHash.BoneyardMatchIncludeMulls);

				// The checksum is only the serialization's character count. Example: a
				// 512-character configuration stores 512.
				boneyardConfigHash.BoneyardChecksum = boneyardConfigHash.BoneyardUnitConfiguration.Length;
				boneyardConfigHash.BoneyardHashCode =
					Hash.CalculateBoneyardHashCode(boneyardConfigHash.BoneyardUnitConfiguration);

				boneyardConfigHashList.Add(boneyardConfigHash);
			}

			// An empty matching-level table still returns the serialization of an empty list.
			return boneyardConfigHashList.GetSerialization();
		}

		/// <summary>
		/// Reads matching levels from the application's SQL Server connection rather than a brand's
		/// connection, using the LoadBoneyardMatchingLevels stored procedure with both flags passed
		/// as parameters.
		/// </summary>
		private DataTable LoadBoneyardMatchingLevels(bool ReturnData, bool ActiveOnly)
		{
			var oData = new DataTable();

			SqlConnection oConn = null;

			oConn = new SqlConnection(oDA.ParadigmPlusAppConfig.SqlSeverConnectionString);
			oConn.Open();

			var oCmd = new SqlCommand("LoadBoneyardMatchingLevels", oConn)
				{
					CommandType = CommandType.StoredProcedure
				};
			oCmd.Parameters.AddWithValue("@ReturnData", ReturnData);
			oCmd.Parameters.AddWithValue("@ActiveOnly", ActiveOnly);

			var oDataAdapter = new SqlDataAdapter(oCmd);
			// Fill on an already open connection leaves that connection open, which is why it is
			// closed explicitly afterwards.
			oDataAdapter.Fill(oData);

			if (null != oConn)
			{
				oConn.Close();
			}

			return oData;
		}

		/// <summary>
		/// Deserializes the string, runs the object overload, and writes the possibly replaced line
		/// item master back into sLIM.
		/// </summary>
		public bool NewLineItemMasterFromStockUnit(ref string sLIM)
		{
			var oLIM = new clsLineItemMaster();
			oLIM.LoadSerialization(sLIM);

			var bRet = NewLineItemMasterFromStockUnit(ref oLIM);
			
			// The object overload can replace oLIM through its ref parameter. Serialization is
			// skipped if that replacement is null, which leaves sLIM as it was passed in.
			if (null != oLIM)
			{
				sLIM = oLIM.GetSerialization();
			}

			return bRet;
		}

		/// <summary>
		/// Wraps the line item master in CallConfiguratorCopyParams and runs the copy update. It
		/// then hands back whichever instance the params object holds afterwards.
		/// </summary>
		public bool NewLineItemMasterFromStockUnit(ref clsLineItemMaster oLIM)
		{
			CallConfiguratorCopyParams CCCP = new CallConfiguratorCopyParams();
			CCCP.LineItemMaster = oLIM;

			bool bRet = UpdateLineItemMasterForCopy(CCCP);
			// UpdateLineItemMasterForCopy may swap in a different line item master. Reading it
			// back from CCCP is what makes that swap visible to the caller.
			oLIM = CCCP.LineItemMaster;

			return bRet;
		}

		/// <summary>
		/// This string overload calls the object overload of LoadNewLineItemMasterFromUnitConfig
		/// below.
		/// </summary>
		public bool LoadNewLineItemMasterFromUnitConfig(ref string sLIM)
		{
			var oLIM = new clsLineItemMaster();
			oLIM.LoadSerialization(sLIM);

			var bRet = LoadNewLineItemMasterFromUnitConfig(ref oLIM);

			if (null != oLIM)
			{
				sLIM = oLIM.GetSerialization();
			}

			return bRet;
		}

		/// <summary>
		/// Rebuilds the window group from the stored unit configuration and converts it into a line
		/// item master for a new line. It returns true whenever it finishes without an exception.
		/// </summary>
		public bool LoadNewLineItemMasterFromUnitConfig(ref clsLineItemMaster oLIM)
		{
			var oWinGroup = GetNewWindowGroup(oLIM);

            // Preferences are applied to lost answers only when a preference list is loaded and
            // the window group's application config enables ApplyPrefsToLostAnswersOnUpdate.
            // Otherwise the configuration loads without preferences.
            if ((m_lPreferences != null) && (oWinGroup.ParadigmPlusAppConfig.ApplyPrefsToLostAnswersOnUpdate))
            {
                oWinGroup.LoadSerialization(oLIM.UnitConfiguration, false, true, m_lPreferences);
            }
            else
            {
                oWinGroup.LoadSerialization(oLIM.UnitConfiguration, false, true);
            }

			// The new line always starts at quantity 1, whatever quantity the source configuration
			// held.
			oWinGroup.Quantity = 1f;

			// The converted result replaces the caller's oLIM reference, so the instance passed in
			// is not the one returned.
			oLIM = ConvertWGToLIMForNewLine(oLIM, oWinGroup);

			return true;
		}

		/// <summary>
		/// String overload of the stock unit update. It passes false for the object overload's
		/// fourth flag and serializes the hash codes, line item master and per-line price
		/// modifications into the out parameters.
		/// </summary>
		public bool UpdateStockUnitProductKnowledge(ref string lom, ref string Changes, bool IgnoreChangedPKData, out string HashCodes, out string [] OverridePriceModsPerLine )
		{
			var oLIM = new clsLineItemMaster();
			oLIM.LoadSerialization(lom);
			StockUnitHashCodeList oHC;
            clsNameValueVisibleList[] oOverridePriceModsPerLine;

			// The object overload may replace oLIM and fills oHC and oOverridePriceModsPerLine as
			// out values.
			var bRet = UpdateStockUnitProductKnowledge(ref oLIM, ref Changes, IgnoreChangedPKData, false, out oHC, out oOverridePriceModsPerLine );
			// The out strings are serialized only when a line item master comes back. Otherwise
			// HashCodes and OverridePriceModsPerLine are set to null while bRet is still returned.
			if (null != oLIM)
			{
				HashCodes = oHC.GetSerialization();

				lom = oLIM.GetSerialization();

                // The static GetSerialization turns the array of per-line lists into an array of
                // strings, one per line, with true as its flag.
                OverridePriceModsPerLine = clsNameValueVisibleList.GetSerialization(oOverridePriceModsPerLine, true);

				return bRet;
			}

			HashCodes = null;
            OverridePriceModsPerLine = null;

			return bRet;
		}
	}
}
