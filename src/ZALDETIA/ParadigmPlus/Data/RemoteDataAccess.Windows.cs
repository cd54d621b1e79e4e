/*
 * Builds window, parametric, grille pattern and grille app objects from the database and hands
 * them to callers, checking caches before building anything. Window and parametric lookups try the
 * shared product cache from GetPKDataCache first, then a per-instance cache, and only then query
 * by schema version and store the result in one cache or the other. Concrete objects come from
 * moClassFactory, keyed by object kind, id, moniker and brand, or are plain built-in types when
 * m_NoPkDLLs is set. Cache hits are returned as clones refilled from this instance, and most
 * loaders hold m_sLocker while they work.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;

namespace ZALDETIA.ParadigmPlus.Data {
	public partial class RemoteDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable {

		#region Window
		/// <summary>
		/// Returns a bare Window when PK DLLs are turned off; otherwise the factory resolves the
		/// class from the moniker and the current brand, with the WID as the id.
		/// </summary>
		public object GetWindowClass(int WID, string monikeranddll) {
			if (this.m_NoPkDLLs) {
				return new Window();
			} else {
				return moClassFactory.GetObject("window", WID.ToString(), monikeranddll, m_iCurrentBrandID);
			}
		}//end method

		#endregion

		#region Parametric

		public object GetParametric(string Class) {
			// The lookup and all inserts into the shared and local parametric caches happen under
			// m_sLocker, so two threads cannot both miss and then both try to add the same class.
			lock (m_sLocker)
			{
				AParametric oParametric = null;
				PKCachedData oPKCache = this.GetPKDataCache();

				// Shared-cache hit path; it is skipped while the shared cache itself is being
				// built, so a build always reads from the database.
				if (this.CreatingPKCache == false && oPKCache != null && Class != null && oPKCache.ParametricCacheClass.ContainsKey(Class)) {
					// The cached entry stays as a template; each call gets its own clone, which is
					// then filled from this instance's properties.
					oParametric = oPKCache.ParametricCacheClass[Class].Clone(this.GetLibraryClass());
					DataAccessStatic.FillParametricProperties(oParametric, this);
						DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.AParametric, Class, true, oParametric,
							m_oAppConfig, this.CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
				} else {
					// The local cache is keyed by the class string's hash code, the same key that
					// AddData uses further down.
					oParametric = (AParametric) oParametricCache.GetData(Class.GetHashCode());

					if (oParametric == null) {

						// Schema v4.0 and later resolve the moniker through a stored procedure;
						// older schemas query the parametrics table directly.
						if (m_eCurrentSchemaVersion >= DBSchemaVersions.v4_0) {

							string sMoniker = "";

							string sSQL = "dbo.GetMonikerForParametric";
							using (SqlConnection sqlConnection = this.GetSQLConnection()) {
								using (SqlCommand sqlCommand = new SqlCommand(sSQL, sqlConnection)) {
									sqlCommand.CommandType = CommandType.StoredProcedure;
									sqlCommand.Parameters.AddWithValue("@Class", Class);
									using (SqlDataReader reader = sqlCommand.ExecuteReader()) {
										// Only the first row is read, and no row leaves sMoniker
										// empty.
										if (reader.Read()) {
											sMoniker = Convert.ToString(reader["Moniker"]);
										}
									}
								}
							}

							// An empty moniker builds nothing, so the method returns null for an
							// unknown class.
							if (!String.IsNullOrEmpty(sMoniker)) {
								oParametric = (AParametric)this.GetParametricClass(Class, sMoniker);
								oParametric.Class = Class;
								oParametric.Moniker = sMoniker;
								DataAccessStatic.FillParametricProperties(oParametric, this);
								// The local cache receives a clone, so later changes to the
								// returned object do not reach the cached copy.
								oParametricCache.AddData(oParametric.Clone(), Class.GetHashCode());
								if (this.CreatingPKCache == false && oPKCache != null) {
									if (this.CreatingPKCache == false) {
										DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.AParametric, Class, false, oParametric, m_oAppConfig, 
											this.CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
									}
									// The ContainsKey guard keeps a class already present in the
									// shared cache from being added a second time.
									if (oPKCache.ParametricCacheClass.ContainsKey(Class) == false) {
										oPKCache.ParametricCacheClass.Add(Class, (AParametric) oParametric.Clone());
										DataAccessStatic.LogPKCacheClassAdd(PKDLLTypes.AParametric, Class, oParametric, m_oAppConfig, 
											m_iCurrentBrandID);
									}
								}
							}

						} else {		//pre-v4.0

							string sSQL = "select Moniker from parametrics with (NOLOCK) " +
								" where class = @Class";

							using (SqlConnection sqlConnection = this.GetSQLConnection())
							using (SqlCommand sqlCommand = new SqlCommand(sSQL, sqlConnection))
							using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand)) {
								sqlCommand.Parameters.AddWithValue("@Class", Class);
								DataSet oDataSet = new DataSet();

								sqlDataAdapter.Fill(oDataSet, "Window");

								// No matching row leaves oParametric null. This pre-v4.0 branch
								// adds only to the shared cache and never to the local
								// oParametricCache.
								if (oDataSet.Tables[0].Rows.Count > 0) {

									oParametric = (AParametric)this.GetParametricClass(Class, (string)oDataSet.Tables[0].Rows[0]["Moniker"]);
									oParametric.Class = Class;
									oParametric.Moniker = (string)oDataSet.Tables[0].Rows[0]["Moniker"];
									DataAccessStatic.FillParametricProperties(oParametric, this);

									if (this.CreatingPKCache == false && oPKCache != null) {
										DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.AParametric, Class, false, oParametric, m_oAppConfig, 
											this.CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
										oPKCache.ParametricCacheClass.Add(Class, (AParametric) oParametric.Clone());
										DataAccessStatic.LogPKCacheClassAdd(PKDLLTypes.AParametric, Class, oParametric, m_oAppConfig, 
											m_iCurrentBrandID);
									}
								}
							}

						}//end if

					} else {
						// Local cache hit: as with the shared cache, the caller gets a fresh clone
						// bound to this instance's library class.
						oParametric = oParametric.Clone(this.GetLibraryClass());
						DataAccessStatic.FillParametricProperties(oParametric, this);
					}
				}
				return oParametric;
			}
		}//end method

		//subclassed parametric dll u/u
		public object GetParametricClass(string Class, string monikeranddll) {
			// Uses the factory kind "parametric" with the class name as the id, unlike the window
			// and grille builders, which use numeric ids.
			object oParametricClass;
			if (this.m_NoPkDLLs) {
				oParametricClass = new Parametric();
			} else {
				oParametricClass = moClassFactory.GetObject("parametric", Class, monikeranddll, m_iCurrentBrandID);
			}
			return oParametricClass;
		}//end method

		#endregion

		public void FillWindowTemplateCombo(WindowTemplateCombo wtc) {
			// The Loaded check happens before locking, so a combo that is already filled returns
			// without taking m_sLocker or opening a connection.
			if (!wtc.Loaded) {	//if combo is not yet loaded....
				lock (m_sLocker)
				{
					using (SqlConnection _oConnection = this.GetSQLConnection()) {
						DataAccessStatic.FillWindowTemplateCombo(wtc, _oConnection, true);
					}
				}
			}
		}

		//IMPORTANT - THIS METHOD WILL NOT WORK AS EXPECTED IN A DOTNET REMOTING CONTEXT - 
		//PLEASE SEE THE LDA FOR APPROPRIATE USAGE
		public object GetWindow(int WID) {
			lock (m_sLocker)
			{
				// do we need product group stuff for this window...
				bool bUsePGDates = (m_oAppConfig != null && m_oAppConfig.UseProductGroupDates);
				ProductGroupKey oKey = bUsePGDates ? new ProductGroupKey() : null;
				AWindow oWindow = null;
				PKCachedData oPKCache = this.GetPKDataCache();
				// A shared product-cache hit returns a clone of the cached window, and stamps the
				// cache entry with the current MRU number so the least-recently-used eviction keeps
				// it.
				if (this.CreatingPKCache == false && oPKCache != null && oPKCache.WindowCacheClass.ContainsKey(WID)) {
					oWindow = oPKCache.WindowCacheClass[WID].Window.Clone(false, this);
					if (this.CreatingPKCache == false) {
						oPKCache.WindowCacheClass[WID].MRUNumber = m_oPKDataCache.CurrentWindowMRUNumber;
						DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.AWindow, WID.ToString(), true, oWindow, m_oAppConfig, this.CreatingPKCache,
							m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions, oPKCache.WindowCacheClass[WID].MRUNumber);
						// Counts a shared-cache hit; WindowMisses below counts the matching
						// misses.
						m_oPKDataCache.WindowHits++;
					}
				} else if (oPKCache != null && oCache == null) {	// hack to deal with odd situation in ldas using pkdatacache
					oCache = new ZALDETIACache();
				}

				// On a shared-cache hit, product groups are reloaded on every call from this
				// instance's workstation set, client, segment, brand and filter rules instead of
				// being taken from the cached copy.
				if (oWindow != null) {
					DataAccessStatic.FillWindowProperties(oWindow, this);
					DataAccessStatic.LoadWindowProductGroups(oWindow, m_iWSID, bUsePGDates, oKey, this.UsedProductGroupObjectFilterTypes,
						m_oProductGroupHelper, this.ProductGroups, m_gClientID, m_sBizSegmentCode, this.CurrentBrandID, this.CentralizedProductFilterRules);
				} else {
					// Without a shared-cache hit, the code falls back to the local cache keyed by
					// WID; the oCache creation above keeps this call from running on a null cache.
					oWindow = (AWindow)oCache.GetData(WID);
				}

				// A miss in both caches builds the window from scratch over a single connection
				// that every loader below reuses.
				if (oWindow == null) {
					using (SqlConnection _oConnection = this.GetSQLConnection()) {

						if (ePKDataMethod == PKDataMethods.DB) {

							if (m_eCurrentSchemaVersion >= DBSchemaVersions.v4_0) {
								SqlCommand oCommand = new SqlCommand("dbo.GetMonikerAndWrapForWindow", _oConnection);
								oCommand.CommandType = CommandType.StoredProcedure;

								oCommand.Parameters.AddWithValue("@WindowID", WID);

								// The reader is closed explicitly before the connection runs more
								// commands, because ADO.NET allows only one open reader per
								// connection unless multiple active result sets are enabled.
								SqlDataReader reader = oCommand.ExecuteReader();

								String sMoniker;
								Object oWrapIDObj;
								Object oObjectTypeIDObj;
								if (reader.Read()) {

									sMoniker = Convert.ToString(reader["Moniker"]);
									oWrapIDObj = reader["WrapID"];
									oObjectTypeIDObj = reader["ObjectTypeID"];
								} else {
									// A WID without a window record throws instead of returning
									// null.
									throw new ApplicationException("No window record exists for WID " + WID.ToString());
								}

								reader.Close();

								oWindow = (AWindow)this.GetWindowClass(WID, sMoniker);
								oWindow.Moniker = sMoniker;
								oWindow.WID = WID;
								// Each freshly built window gets a new Guid; clones of cached
								// windows rely on Clone for their identity.
								oWindow.ID = Guid.NewGuid();

								DataAccessStatic.FillWindowProperties(oWindow, this);

								// A DBNull WrapID or ObjectTypeID leaves the window's default
								// value in place.
								if (oWrapIDObj != System.DBNull.Value) {
									oWindow.WrapID = (int)oWrapIDObj;
								}
								if (oObjectTypeIDObj != System.DBNull.Value) {
									oWindow.ObjectType = (WindowObjectTypes)Convert.ToInt32(oObjectTypeIDObj);
								}

							} else {	//pre-v4.0

								string sSQL = "select Moniker, WrapID";
								// ObjectTypeID is requested, and read back below, only on v2.0 and
								// later schemas.
								if (m_eCurrentSchemaVersion >= DBSchemaVersions.v2_0) {
									sSQL += ", ObjectTypeID";
								}
								sSQL += " from windows with (NOLOCK) " +
									" where windowid = " + WID.ToString();

								SqlCommand _oCommand = new SqlCommand(sSQL, _oConnection);
								_oCommand.CommandType = CommandType.Text;
								SqlDataAdapter _oAdapter = new SqlDataAdapter(_oCommand);
								DataSet _oDataSet = new DataSet();

								_oAdapter.Fill(_oDataSet, "Window");

								if (_oDataSet.Tables[0].Rows.Count < 1) {
									throw new ApplicationException("No window record exists for WID " + WID.ToString());
								}
								DataRow _drw = _oDataSet.Tables[0].Rows[0];
								string sMoniker = (string)_drw["Moniker"];

								oWindow = (AWindow)this.GetWindowClass(WID, sMoniker);
								oWindow.Moniker = sMoniker;
								oWindow.WID = WID;
								oWindow.ID = Guid.NewGuid();

								DataAccessStatic.FillWindowProperties(oWindow, this);

								Object oWrapIDObj = _drw["WrapID"];
								if (oWrapIDObj != System.DBNull.Value) {
									oWindow.WrapID = (int)oWrapIDObj;
								}
								if (m_eCurrentSchemaVersion >= DBSchemaVersions.v2_0) {
									// oWrapIDObj is reused here to hold the object type value.
									oWrapIDObj = _drw["ObjectTypeID"];
									if (oWrapIDObj != System.DBNull.Value) {
										oWindow.ObjectType = (WindowObjectTypes)Convert.ToInt32(oWrapIDObj);
									}
								}
							}

							// The database path loads the dimension group, wrapping QA group,
							// questions, dimensions and system settings over the same open
							// connection.
							oWindow.DimensionGroup = GetWindowDimensionGroup(_oConnection);

							oWindow.WrappingQAGroup = GetWrappingQAGroup(_oConnection);

							DataAccessStatic.LoadWindowQuestions(oWindow, _oConnection, this.m_eCurrentSchemaVersion, this.m_bEnableTranslator, 
								this.m_oTranslator, true, m_oAppConfig);

							// Add the dimensioning of the primary windows here.
							oWindow.Dimensions = GetWindowDimensions(oWindow.WID, m_iWSID, _oConnection);

							oWindow.SystemSettings = GetWindowSystemSettings(WID, _oConnection);

						} else if (ePKDataMethod == PKDataMethods.XML) {

							// No DB method so fill with minimum info
							String sMoniker = "com.asicode://paradigmplus//Window//" + WID.ToString();

							// In XML mode the moniker is a fixed prefix followed by the WID (for
							// example, WID 12 ends in "//12"); the questions come from generated
							// QA data instead of the database.
							oWindow = (AWindow)this.GetWindowClass(WID, sMoniker);
							oWindow.Moniker = sMoniker;
							oWindow.WID = WID;
							oWindow.ID = Guid.NewGuid();

							DataAccessStatic.FillWindowProperties(oWindow, this);

							oWindow.DimensionGroup = GetWindowDimensionGroup(_oConnection);

							oWindow.WrappingQAGroup = GetWrappingQAGroup(_oConnection);

							DataAccessStatic.LoadWindowPKGeneratedQA(oWindow, m_oAppConfig);

						} else {
							// Any data method other than DB or XML is treated as a configuration
							// error.
							throw new Exception("ERROR - no DB method? " + ePKDataMethod.ToString());
						}

						// Only subunit windows can have a null standards list
						if (!oWindow.IsSubUnit) {
							StandardList standards;
							// The detailed standards lookup needs all four of series, product
							// type, shape and base product type to be positive; if any is zero or
							// negative, standards are looked up by WID alone.
							if (oWindow.SeriesID > 0 && oWindow.ProductTypeID > 0 && oWindow.ShapeID > 0 && oWindow.BaseProductTypeID > 0) {
								standards = (StandardList)GetAllWindowStandards(WID, oWindow.SeriesID, oWindow.ProductTypeID, oWindow.ShapeID, oWindow.BaseProductTypeID, oWindow.ProductConfigurationID, _oConnection);
							} else {
								standards = ( StandardList ) GetAllWindowStandards(WID, _oConnection);
							}
							// Standards are attached when StandardsCouldBeNull is already non-null
							// or when at least one standard was found.
							if (oWindow.StandardsCouldBeNull != null || standards.Count > 0) {	//don't attach a new standards list when there are no standards
								oWindow.Standards = standards;
							}
						}
						// Passing m_oCachedGrilleGroup by ref lets the helper reuse or store the
						// full grille question group across window loads.
						oWindow.GrilleQuestionGroup = DataAccessStaticPublic.GetGrilleQuestionGroupFull(_oConnection, true, m_eCurrentSchemaVersion, m_bEnableTranslator, m_oTranslator, ref m_oCachedGrilleGroup);
						oWindow.AllGrilleApps = DataAccessStatic.GetWindowGrilleApps(WID, m_iWSID, bUsePGDates,
							oKey, m_oAppConfig, m_eCurrentSchemaVersion, this.UsedProductGroupObjectFilterTypes, m_oPKDataCache, this,
							_oConnection, m_bEnableTranslator, m_oTranslator, true, cnvList, sSecurityXML, oClientInfo, ppl, m_ahPropertyBag,
							m_oProductGroupHelper, m_gClientID, m_sBizSegmentCode, ePKDataMethod, 
							null, this.CentralizedProductFilterRules
							);
						oWindow.AllGrillePatterns = DataAccessStatic.GetWindowGrillePatterns(WID, m_iWSID, bUsePGDates,
							oKey, m_oAppConfig, m_eCurrentSchemaVersion, true, this, this.UsedProductGroupObjectFilterTypes, m_oPKDataCache,
							_oConnection, m_bEnableTranslator, m_oTranslator, cnvList, sSecurityXML, oClientInfo, ppl, m_ahPropertyBag, m_oProductGroupHelper,
							this.ProductGroups, m_gClientID, m_sBizSegmentCode, ePKDataMethod, 
							null, this.CentralizedProductFilterRules);
						// InitializeWindow runs only after the grille apps and patterns are
						// attached.
						oWindow.InitializeWindow();

						// Product groups and question-change tracking apply only to objects of
						// type Window, not to other window object types.
						if (oWindow.ObjectType == WindowObjectTypes.Window) {
							DataAccessStatic.LoadWindowProductGroups(oWindow, m_iWSID, bUsePGDates,
								oKey, this.UsedProductGroupObjectFilterTypes, m_oProductGroupHelper, this.ProductGroups, m_gClientID, m_sBizSegmentCode, this.CurrentBrandID, this.CentralizedProductFilterRules);
							oWindow.TrackQuestionChange();
						}
						// The local cache is used when there is no shared cache or when the
						// configuration excludes windows from it; m_oAppConfig is dereferenced
						// here without a null check.
						if (oPKCache == null || this.m_oAppConfig.PKCacheExclusion.Contains(PKDLLTypes.AWindow)) { //oPKCache is null or window is on exclusion
							oCache.AddData(oWindow.Clone(), WID);
						} else if (this.CreatingPKCache == false && m_oAppConfig != null && oPKCache != null && m_oPKDataCache.PKCacheUsedExclusions.Contains(PKDLLTypes.AWindow) == false) { //window base
							DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.AWindow, WID.ToString(), false, oWindow, m_oAppConfig, this.CreatingPKCache, 
								this.m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
							// A WindowLimit of zero or less turns off shared-cache inserts,
							// although the miss is still counted.
							if (this.m_oPKDataCache.WindowLimit > 0) {
								int iMRUNumber = m_oPKDataCache.CurrentWindowMRUNumber;
								oPKCache.WindowCacheClass.Add(WID, new WindowCacheInfo((AWindow)oWindow.Clone(), System.Reflection.Assembly.GetAssembly(oWindow.GetType()),
									iMRUNumber, WID, m_iCurrentBrandID));
								DataAccessStatic.LogPKCacheClassAdd(PKDLLTypes.AWindow, WID.ToString(), oWindow, m_oAppConfig, 
									m_iCurrentBrandID, iMRUNumber);
								m_oPKDataCache.AllCachedWindows.Add(oPKCache.WindowCacheClass[WID]); //adds windows 'late', so they are not at the end
								// Eviction runs right after the insert, so the cache can go over
								// WindowLimit only until this call returns.
								m_oPKDataCache.EvictLeastRecentlyUsedWindows();
							}
							m_oPKDataCache.WindowMisses++;
						}
					}//closes connection block
				}else{
					// Local cache hit: the caller gets a clone refilled from this instance.
					oWindow = oWindow.Clone(false, this);
					DataAccessStatic.FillWindowProperties(oWindow, this);
				}// end of if( oWindow == null )

				// InitializeWindowAfterLoad runs on every path, whether the window came from a
				// cache or was just built.
				oWindow.InitializeWindowAfterLoad();
				return oWindow;
			}// end of method
		}//end method

		/// <summary>
		/// Delegates to GetWindow(WID). The window set is attached only when
		/// SetParentWindowsetOnLoad is on, and a non-AWindowset argument then fails at the cast.
		/// </summary>
		public object GetWindow(int WID, object windowSet) {
			AWindow oWindow = (AWindow)GetWindow(WID);
			if (m_oAppConfig != null && this.m_oAppConfig.SetParentWindowsetOnLoad) {
				oWindow.ParentWindowset = (AWindowset)windowSet;
			}
			return oWindow;
		}//end method


		public object GetWindow(int WID, object windowSet, WindowTemplateCombo templates) {
			// GetWindow(WID) is called while this lock is held; C# lock is re-entrant on the same
			// thread, so the nested lock on m_sLocker does not deadlock.
			lock (m_sLocker)
			{
				if (templates == null) {
					return GetWindow(WID, windowSet);
				}

				// The cache key combines the WID with the combo's hash code; for example, WID 42
				// and hash 1234 give "42 1234", so each template combo gets its own cached window.
				string sKey = WID.ToString() + " " + templates.GetHashCode();

				AWindow oWindow = m_TemplatedWindowCache.GetData(sKey);
				if (oWindow == null) {	//window not yet cached
										// do we need product group stuff for this window...
					bool bUsePGDates = (m_oAppConfig != null && m_oAppConfig.UseProductGroupDates);
					ProductGroupKey oKey = bUsePGDates ? new ProductGroupKey() : null;
					oWindow = (AWindow)GetWindow(WID);
					// Templates are applied before product groups are loaded, so the product
					// groups see the templated values.
					oWindow.LoadFromTemplates(templates);
					DataAccessStatic.LoadWindowProductGroups(oWindow, m_iWSID, bUsePGDates,
							oKey, this.UsedProductGroupObjectFilterTypes, m_oProductGroupHelper, this.ProductGroups, m_gClientID, m_sBizSegmentCode, this.CurrentBrandID, 
									this.CentralizedProductFilterRules);
					// The templated window itself goes into the cache and the caller gets a clone,
					// matching the shared and local window caches.
					m_TemplatedWindowCache.AddData(oWindow, sKey);
					oWindow = (AWindow)oWindow.Clone();
					DataAccessStatic.FillWindowProperties(oWindow, this);
				} else {
					oWindow = oWindow.Clone(false, this);
					DataAccessStatic.FillWindowProperties(oWindow, this);
				}

				if (m_oAppConfig != null && this.m_oAppConfig.SetParentWindowsetOnLoad) {
					oWindow.ParentWindowset = (AWindowset)windowSet;
				}
				return oWindow;
			}
		}//end method
		#region Grille Pattern
		public object GetGrillePattern(int GPI) {
			// Passes -1 for WID and WSID when the pattern is requested without a window or window
			// set.
			return GetGrillePattern(GPI, -1, -1);
		}

		public object GetGrillePattern(int GPI, int WID, int WSID) {
			lock (m_sLocker)
			{
				// The OnDemandConnection is built from sDataBaseLocation and is disposed when the
				// helper returns.
				using (OnDemandConnection cn = new OnDemandConnection(this.sDataBaseLocation)) {
					return DataAccessStatic.GetGrillePattern(GPI, WID, WSID, m_oAppConfig,
						this.UsedProductGroupObjectFilterTypes, this, m_oPKDataCache, m_eCurrentSchemaVersion, true, cn, m_bEnableTranslator, m_oTranslator,
							cnvList, this.sSecurityXML, this.oClientInfo, this.ppl, this.m_ahPropertyBag, this.m_oProductGroupHelper,
						this.ProductGroups, this.m_gClientID, this.m_sBizSegmentCode, ePKDataMethod, 
						null, this.CentralizedProductFilterRules
						);
				}
			}
		}//end method

		/// <summary>
		/// Unlike GetGrillePattern, this method does not take m_sLocker; it opens its own SQL
		/// connection for the single call.
		/// </summary>
		public QuestionList GetGrillePatternQuestions(int GPI, int WID, int WSID) {
			bool bUsePGDates = (m_oAppConfig != null && m_oAppConfig.UseProductGroupDates);
			ProductGroupKey oKey = bUsePGDates ? new ProductGroupKey() : null;

			using (SqlConnection _oConnection = this.GetSQLConnection()) {
				return DataAccessStatic.GetGrillePatternQuestions(GPI, WID, WSID, bUsePGDates,
					oKey, _oConnection, true, this.UsedProductGroupObjectFilterTypes, m_bEnableTranslator, this.m_oTranslator, this.m_oProductGroupHelper,
					this.ProductGroups, this.m_gClientID, this.m_sBizSegmentCode, this.m_eCurrentSchemaVersion,
					null);
			}
		}//end method

		//subclassed grillepattern dll u/u
		public object GetGrillePatternClass(int GPI, string monikeranddll) {
			// Creates a plain clsGrillePattern when PK DLLs are off; otherwise the factory
			// resolves the class with the kind "grillepattern" and the GPI as the id.
			object oGrillePatternClass;
			if (m_NoPkDLLs) {
				oGrillePatternClass = new clsGrillePattern();
			} else {
				oGrillePatternClass = moClassFactory.GetObject("grillepattern", GPI.ToString(), monikeranddll, m_iCurrentBrandID);
			}
			return oGrillePatternClass;
		}//end method

		#endregion

		#region Grille App
		public object GetGrilleApp(int GAI, int WID, int WSID) {
			lock (m_sLocker)
			{
				using (OnDemandConnection cn = new OnDemandConnection(this.sDataBaseLocation)) {
					// Locks, then passes the full configuration, cache and security context to the
					// shared grille-app loader over an OnDemandConnection.
					return DataAccessStatic.GetGrilleApp(GAI,
							WID, WSID,
							m_oAppConfig,
							this.UsedProductGroupObjectFilterTypes,
							m_oPKDataCache,
							this,
							m_eCurrentSchemaVersion,
							cn,
							m_bEnableTranslator,
							m_oTranslator,
							m_oProductGroupHelper,
							this.m_gClientID,
							this.m_sBizSegmentCode,
							this.ePKDataMethod,
							true,
							this.cnvList,
							this.sSecurityXML,
							this.oClientInfo,
							this.ppl,
							this.m_ahPropertyBag,
							null, this.CentralizedProductFilterRules
							);
				}

			}
		}//end method

		public object GetGrilleApp(int GAI) {
			// Passes -1 for WID and WSID when the app is requested without a window or window set.
			return GetGrilleApp(GAI, -1, -1);
		}//end method

		/// <summary>
		/// Marking the method Obsolete with error set to true turns any call into a compile error.
		/// </summary>
		[Obsolete("This has never worked correctly, or not worked correctly in recent history", true)]
		public void GetGrillePatternToQuestionEntry(int GPI, QuestionList alQuestions) {
		}//end method

		[Obsolete("This has never worked correctly, or not worked correctly in recent history", true)]
		public void GetGrilleAppToQuestionEntry(int GAI, QuestionList alQuestions) {
		}//end method

		public QuestionList GetGrilleAppQuestions(int GAI, int WID, int WSID) {
			bool bUsePGDates = (m_oAppConfig != null && m_oAppConfig.UseProductGroupDates);
			ProductGroupKey oKey = bUsePGDates ? new ProductGroupKey() : null;

			using (SqlConnection _oConnection = this.GetSQLConnection()) {

				// The trailing arguments pass no extra lists and FilteringTypes.NONE to the
				// questions loader.
				return DataAccessStatic.GetGrilleAppQuestions(GAI, WID, WSID, bUsePGDates, oKey, _oConnection,
									this.UsedProductGroupObjectFilterTypes, this.m_oProductGroupHelper, this.m_gClientID, this.m_sBizSegmentCode, this.ProductGroups,
									this.m_eCurrentSchemaVersion, this.m_bEnableTranslator, this.m_oTranslator,
									true, null, null, FilteringTypes.NONE);
			}
		}//end method

		//subclassed grilleapp dll u/u
		public object GetGrilleAppClass(int GAI, string monikeranddll) {
			// Creates a plain clsGrilleApp when PK DLLs are off; otherwise the factory resolves
			// the class with the kind "grilleapp" and the GAI as the id.
			object oGrilleAppClass = null;
			if (m_NoPkDLLs) {
				oGrilleAppClass = new clsGrilleApp();
			} else {
				oGrilleAppClass = moClassFactory.GetObject("grilleapp", GAI.ToString(), monikeranddll, m_iCurrentBrandID);
			}
			return oGrilleAppClass;
		}//end method
		#endregion

		#region WindowSet

		public object GetWindowSet(int WSID) {
			// Delegates to the two-argument overload, passing false.
			return GetWindowSet(WSID, false);
		}//end method

		#endregion

	}//end class
}//end namespace
