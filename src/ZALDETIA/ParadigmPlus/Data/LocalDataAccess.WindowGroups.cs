/*
 * Loads window-set mull settings, parametric objects, the base lead time and business-segment
 * codes from the product database, and builds window-group, common and mull window-group objects
 * wired to this data access. Reads go through DBFactory commands and adapters on pplusConn, and
 * each result is cached. Some lookups first check a brand-specific product cache (skipped while
 * CreatingPKCache), then a per-instance cache, and only then query the database. Cached objects
 * are cloned before they are handed out, so callers can change them without altering the cache.
 * Most public entry points take m_oLocker, and schema-version checks decide which optional columns
 * and loading steps apply.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Caching;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.User;
using Microsoft.Win32;
using RaptorDB;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Implements the IAppDataAccess interface provide support for the 
    /// local application. 
    /// </summary>
    public partial class LocalDataAccess : IAppDataAccess, IDataAccess, System.ICloneable, System.IDisposable
    {
        #region Interface - IAppDataAccess Public functions

        /// <summary>
        /// Builds the mull for one window set and orientation. It looks in the per-orientation
        /// cache keyed by WSID, and on a miss reads maximum, minimum and question type from
        /// windowsets, applies fixed defaults, loads answers and picks a starting value before
        /// caching it. Whatever is returned is a clone with a new MullID. When windowsets has no
        /// row for WSID the method returns null and caches nothing, so the next call queries again.
        /// </summary>
        private Mull GetWindowSetMullByOrientation(int WSID, MullOrientations Orientation)
        {
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWindowSetMullByOrientation");
                // Horizontal uses the horizontal cache; any other orientation value falls to the
                // vertical cache.
                ZALDETIACacheGeneric<int, Mull> oCache = Orientation == MullOrientations.Horizontal ? m_HMullCache : m_VMullCache;
                Mull oMull = oCache.GetData(WSID);

                if (oMull == null)
                {
                    // The column order maximum, minimum, type matters because the row is read by
                    // index 0, 1 and 2 below.
                    using (DbCommand oCMD = DBFactory.GetCommand(m_ProviderType, "select " + (Orientation == MullOrientations.Horizontal ? "MaximumHMull,MinimumHMull,HMullType" : "MaximumVMull,MinimumVMull,VMullType") + " from windowsets where windowsetID = " + WSID.ToString(), pplusConn))
                    {
                        oCMD.CommandType = CommandType.Text;
                        using (DbDataAdapter oDA = DBFactory.GetDataAdapter(m_ProviderType, oCMD))
                        {
                            DataSet oDS = new DataSet();
                            oDA.Fill(oDS);
                            // With no row, oMull stays null and the method skips straight to the
                            // clone check and returns null.
                            if (oDS.Tables != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                            {
                                DataRow oRow = oDS.Tables[0].Rows[0];
                                // With no app config, bLogged is false and a null ProductGroup is
                                // passed to LoadMullAnswers.
                                bool bLogged = m_oAppConfig != null ? m_oAppConfig.UseProductGroupDates : false;
                                ProductGroupKey ProductGroup = bLogged ? new ProductGroupKey() : null;
                                oMull = new Mull(Orientation);
                                oMull.MaxValue = (float)Convert.ToDouble(oRow[0]);
                                oMull.MinValue = (float)Convert.ToDouble(oRow[1]);
                                oMull.DisplayName = "Mull";
                                oMull.ConvertUOM = true;
                                oMull.Locked = false;
                                oMull.MullType = MullTypes.StaticValue;
                                oMull.MullTypeAnsweredBy = AnsweredBy.System;
                                // The stored integer is cast straight to the enum, so a number
                                // with no named member passes through unchanged and matches
                                // neither branch below.
                                oMull.QuestionType = (MullQuestionTypes)(Convert.ToInt32(oRow[2]));
                                oMull.WSID = WSID;
                                // Answers must be loaded before the question-type branch, because
                                // the combobox case reads Answers.
                                LoadMullAnswers(oMull, WSID, Orientation, bLogged, ProductGroup);

                                // A slider starts at its minimum: with MinValue 0.5 and MaxValue
                                // 3, Value becomes 0.5.
                                if (oMull.QuestionType == MullQuestionTypes.Slider)
                                {
                                    oMull.Value = oMull.MinValue;
                                }
                                else if (oMull.QuestionType == MullQuestionTypes.Combobox)
                                {
                                    // For a combobox the first answer, if any, becomes the current
                                    // answer and is marked as answered by the system.
                                    if (oMull.Answers.Count > 0)
                                    {
                                        oMull.CurrentAnswer = oMull.Answers[0];
                                        oMull.MullValueAnsweredBy = AnsweredBy.System;
                                    }
                                    // Only a vertical combobox derives Value from the first
                                    // answer. With no answers it switches to a static float when
                                    // ShowAlignedWithMull is set, and otherwise throws. A
                                    // horizontal combobox with no answers keeps Value as it was.
                                    if (Orientation == MullOrientations.Vertical)
                                    {
                                        if (oMull.Answers.Count > 0)
                                        {
                                            oMull.Value = oMull.CurrentAnswer.FloatValue;
                                        }
                                        else if (m_oAppConfig.ShowAlignedWithMull)
                                        {
                                            oMull.MullType = MullTypes.StaticFloat;
                                            oMull.MullTypeAnsweredBy = AnsweredBy.System;
                                        }
                                        else
                                        {
                                            // The exception leaves the method before AddData, so
                                            // nothing is cached and every later call for this
                                            // window set queries and throws again.
                                            throw new Exception("There are no available Mull Answers in this Windowset.");
                                        }
                                    }
                                }
                                // The cached instance holds the system-chosen starting answer;
                                // callers never receive this instance itself.
                                oCache.AddData(oMull, WSID);
                            }
                        }
                    }
                }
                // The clone applies to both cache hits and fresh loads, so two calls for the same
                // WSID return distinct objects with different MullIDs.
                if (oMull != null)
                {
                    // we want to clone it or setting the answer on the local DA object contaminates everything!!
                    oMull = (Mull)oMull.Clone();
                    // need to generate new unique objectid for each copy to help detect dup factory lines
                    oMull.MullID = Guid.NewGuid();
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return oMull;
            }
        }

        /// <summary>
        /// Returns an instance of the HMull class for a specified WindowSet.
        /// </summary>
        /// <param name="WSID">The WindowSet ID for the specified WindowSet.</param>
        /// <returns>Returns an instance of the HMull class.</returns>
        public Object GetWindowSetHMull(int WSID)
        {
            // Horizontal and vertical lookups share one loader; the result is typed object and may
            // be null.
            return GetWindowSetMullByOrientation(WSID, MullOrientations.Horizontal);
        }

        /// <summary>
        /// Returns an instance of the VMull class for a specified WindowSet.
        /// </summary>
        /// <param name="WSID">The WindowSet ID for the specified WindowSet.</param>
        /// <returns>Returns an instance of the VMull class.</returns>
        public Object GetWindowSetVMull(int WSID)
        {
            return GetWindowSetMullByOrientation(WSID, MullOrientations.Vertical);
        }

        /// <summary>
        /// Returns an instance of the parametric class for the specified Class.
        /// </summary>
        /// <param name="Class">The parametric class for the needed class.</param>
        /// <returns>Returns an instance of the parametric class.</returns>
        public Object GetParametric(string Class)
        {
            // Resolves a parametric in three tiers. First a clone from the brand's product cache,
            // when one exists, the class is in it and that cache is not being built. Then a clone
            // from the per-instance parametric cache. Finally a database lookup, whose result is
            // placed in both caches. Every tier except an unmatched database lookup returns an
            // instance filled with this data access's properties. No matching row returns null.
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetParametric");
                // Lookup in the cache.  See if there is an entry.  
                AParametric oPara = null;
                // The brand's product cache may be null; every use below checks for that.
                PKCachedData oCache = DataAccessStatic.GetPKDataCache(m_oPKDataCache, m_iCurrentBrandID);

                //IF THE PKCACHE OBJECT IS NULL AT THIS POINT, OR THE CLASS IS NOT FOUND IN THE PKCACHE OBJECT, 
                //WE CAN ASSUME THIS IS A DIRECT OBJECT LOAD REQUEST.
                if (!CreatingPKCache && oCache != null && Class != null && oCache.ParametricCacheClass.ContainsKey(Class))
                {
                    // Cloning with the current library object and then filling properties gives
                    // the caller an instance bound to this data access instead of the shared
                    // cached one.
                    oPara = oCache.ParametricCacheClass[Class].Clone(GetLibraryClass());
                    DataAccessStatic.FillParametricProperties(oPara, this);
                    DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.Parametric, Class, true, oPara,
                                           m_oAppConfig, CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
                }
                else
                {
                    // The per-instance cache is keyed by the hash code of the class name, not by
                    // the name itself.
                    oPara = (AParametric)oParametricCache.GetData(Class.GetHashCode());
                    if (oPara == null)
                    {
                        DataSet oDS;
                        // Single quotes are doubled so a class name such as ab'c becomes the
                        // literal 'ab''c' in the query.
                        string sCmdText = "select * from parametrics where Class = '" + Class.Replace("'", "''") + "'";
                        using (DbCommand oSelectCommand = DBFactory.GetCommand(m_ProviderType, sCmdText, pplusConn))
                        {
                            oSelectCommand.CommandType = CommandType.Text;
                            using (DbDataAdapter oSelectAdapter = DBFactory.GetDataAdapter(m_ProviderType, oSelectCommand))
                            {
                                oDS = new DataSet();
                                oSelectAdapter.Fill(oDS);
                                // Only the first matching row is used; with none, oPara stays null
                                // and nothing is cached.
                                if (oDS.Tables[0].Rows.Count > 0)
                                {
                                    // The moniker from the row selects which parametric type the
                                    // class factory creates for this brand.
                                    oPara = (AParametric)GetParametricClass(Class, (string)oDS.Tables[0].Rows[0]["Moniker"]);
                                    oPara.Class = Class;
                                    oPara.Moniker = (string)oDS.Tables[0].Rows[0]["Moniker"];
                                    DataAccessStatic.FillParametricProperties(oPara, this);
                                    // A clone is stored, so later changes the caller makes to the
                                    // returned object do not reach the cache.
                                    oParametricCache.AddData(oPara.Clone(), Class.GetHashCode());
                                    // The miss is logged only when a product cache exists and is
                                    // not being built; the parametric is added to that cache even
                                    // while it is being built.
                                    if (oCache != null)
                                    {
                                        // Note: we don't log in the "LookupPKCachedParametric", so we can't
                                        // log a miss there, since it may not actually have been a miss!
                                        if (!CreatingPKCache)
                                        {
                                            DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.Parametric, Class, false, oPara,
                                                                   m_oAppConfig, CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
                                        }

                                        // The class is added only when absent; once added, later
                                        // calls outside cache creation take the product-cache
                                        // branch.
                                        if (!oCache.ParametricCacheClass.ContainsKey(Class))
                                        {
                                            oCache.ParametricCacheClass.Add(Class, (AParametric)oPara.Clone());
                                            DataAccessStatic.LogPKCacheClassAdd(PKDLLTypes.Parametric, Class, oPara, m_oAppConfig, m_iCurrentBrandID, -1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A per-instance cache hit is cloned and filled like a product-cache hit,
                        // but no hit or miss is logged.
                        oPara = oPara.Clone(GetLibraryClass());
                        DataAccessStatic.FillParametricProperties(oPara, this);
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return oPara;
            }
        }

        /// <summary>
        /// The class factory resolves the object by the kind "parametric", the class name, the
        /// moniker string and the current brand.
        /// </summary>
        public Object GetParametricClass(string Class, string monikeranddll)
        {
            return moClassFactory.GetObject("parametric", Class, monikeranddll, m_iCurrentBrandID);
        }

        [Obsolete]
        public void DeleteStandard(Guid StandardID)
        {
            throw new System.NotImplementedException();
        }

        [Obsolete]
        public Guid AddGroup(Guid GroupID, string Name)
        {
            throw new System.NotImplementedException();
        }

        [Obsolete]
        public void DeleteGroup(Guid GroupID)
        {
            throw new System.NotImplementedException();
        }

        [Obsolete]
        public ArrayList GetAllGroups()
        {
            return new ArrayList();
        }

        [Obsolete]
        public Guid AddStandard(Guid StandardID, string Name, float Height, float Width, string StandardSerialization, Guid GroupID)
        {
            throw new System.NotImplementedException();
        }

        [Obsolete]
        public ZALDETIAArrayList3 GetAllStandards(Guid GroupID)
        {
            return new StandardList();
        }

        [Obsolete]
        public string GetStandardSerialization(Guid StandardID)
        {
            return String.Empty;
        }

        [Obsolete]
        public System.Data.DataSet GetWindowSetStandards(int WindowSetID, int NumberWide)
        {
            return new System.Data.DataSet();
        }

        /// <summary>
        /// Returns the parametric lead time based on which parameterics are
        /// in the assembly.
        /// </summary>
        /// <returns>Returns an integer representing a lead time in day.</returns>
        public int GetBaseLeadTime()
        {
            // Reads the lead time from the common table and returns 0 when the table has no rows.
            // Only the first row is read. The column is selected as leadtime and read as LeadTime,
            // which DataRow resolves case-insensitively. A DBNull value throws from
            // Convert.ToInt32.
            int iLeadTime = 0;
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetBaseLeadTime");
                DataSet oDS;
                string sCmdText = "select leadtime from common";
                using (DbCommand oSelectCommand = DBFactory.GetCommand(m_ProviderType, sCmdText, pplusConn))
                {
                    oSelectCommand.CommandType = CommandType.Text;
                    using (DbDataAdapter oSelectAdapter = DBFactory.GetDataAdapter(m_ProviderType, oSelectCommand))
                    {
                        oDS = new DataSet();
                        oSelectAdapter.Fill(oDS);
                        if (oDS.Tables[0].Rows.Count > 0)
                        {
                            iLeadTime = Convert.ToInt32(oDS.Tables[0].Rows[0]["LeadTime"]);
                        }
                    }
                }
                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return iLeadTime;
            }
        }

        /// <summary>
        /// Returns an instance of the Common class.
        /// </summary>
        /// <returns>Returns an instance of the Common class.</returns>
        public object GetCommonClass()
        {
            // The factory call for the brand's common object runs under the same lock as the other
            // lookups.
            lock (m_oLocker)
            {
                return moClassFactory.GetObject("common", m_iCurrentBrandID);
            }
        }

        /// <summary>
        /// Returns an instance of the WindowGroup class.
        /// </summary>
        /// <returns>Returns an instance of the WindowGroup class.</returns>
        public object GetWindowGroup()
        {
            // Creates the brand's window group through the class factory and, for schema
            // VersionXII or later, loads its dimensions or generated question data according to
            // ePKDataMethod. Creation failure throws with the current PK version in the message.
            lock (m_oLocker)
            {
                // The as cast means a factory result of the wrong type also yields null and takes
                // the error path.
                AWindowGroup oWG = moClassFactory.GetObject("windowgroup", m_iCurrentBrandID, out System.Exception ExInfo) as AWindowGroup;
                if (oWG == null)
                {
                    string sErr = $"Error creating WindowGroup object with your current PK ({PKVersion.ToString()}).{Environment.NewLine}" +
                        $"HINT: You could try using PK management to delete and re-download this PK to fix it.";
                    // When the factory reported an exception it is kept as the inner exception;
                    // otherwise only the message is thrown.
                    if (ExInfo == null)
                    {
                        throw new Exception(sErr);
                    }
                    else
                    {
                        throw new Exception(sErr, ExInfo);
                    }
                }
                // are dimensions loaded on the original object?
                // if not then load them here so we can reuse the same object
                if ((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.VersionXII)
                {
                    // Tables loads dimensions from database tables, PKGenClass loads generated
                    // question data, and any other method throws. Schemas older than VersionXII
                    // return the object without this step.
                    if (ePKDataMethod == PKDataMethods.Tables)
                    {
                        LoadWindowGroupDimensions(oWG);
                    }
                    else if (ePKDataMethod == PKDataMethods.PKGenClass)
                    {
                        DataAccessStatic.LoadWindowGroupPKGeneratedQA(oWG);
                    }
                    else
                    {
                        throw new System.Exception("ERROR - no DB method? " + ePKDataMethod.ToString()); // yeah this really shouldn't happen! ha ha
                    }
                }

                return oWG;
            }
        }

        /// <summary>
        /// Returns the code for a business-segment ID, or an empty string when the schema predates
        /// Release313, no row matches, or an OleDbException occurs. Exceptions from other providers
        /// propagate. It takes no lock itself.
        /// </summary>
        private string GetBusinessSegmentCode(int bizSegmentID)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetBusinessSegmentCode");
            string Code = "";
            if ((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.Release313)
            {
                try
                {
                    string cmdSQL = "select Code from businesssegments where id = " + bizSegmentID;

                    using (DbCommand oSelectCommand = DBFactory.GetCommand(m_ProviderType, cmdSQL, pplusConn))
                    {
                        oSelectCommand.CommandType = CommandType.Text;
                        using (DbDataReader reader = oSelectCommand.ExecuteReader())
                        {
                            // Only the first row is read; a missing row leaves Code empty.
                            if (reader.Read())
                            {
                                Code = reader["Code"].ToString();
                            }
                        }
                    }
                }
                catch (OleDbException)
                {
                    // Ignore if specified column doesn't exist in current version PK. Still return an empty code
                }
            }

            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return Code;
        }

        /// <summary>
        /// Returns an instance of the WindowGroup class with the
        /// dataaccess and appconfig property set.
        /// </summary>
        /// <returns>Returns an instance of the WindowGroup class.</returns>
        public object GetWindowGroupStandardObject()
        {
            // GetWindowGroup takes and releases the lock; the property wiring below runs outside
            // it. The group receives this data access, config, quote, pricing version and library
            // object.
            AWindowGroup oWG = (AWindowGroup)GetWindowGroup();
            oWG.DataAccess = this;
            oWG.ParadigmPlusAppConfig = m_oAppConfig;
            oWG.DebugMode = debugmode;
            oWG.paradigmPerformanceList = ppl;
            oWG.PropertyBag = m_ahPropertyBag;
            oWG.MarkupDate = MarkupDate;
            oWG.LibraryObject = GetLibraryClass();
            oWG.PricingVersion = m_ePricingVersion;
            oWG.Quote = m_oQuote;
            // set the app context...
            oWG.WebContext = m_eWebContext;
            // Comment default and start-Y version are copied only when config exists.
            if (m_oAppConfig != null)
            {
                oWG.CommentRoomField = m_oAppConfig.CommentDefaultValue;
                oWG.CalculateStartYsVersion = m_oAppConfig.CalculateStartYsVersion;
            }
            // Discounts, promotions and warranties are assigned only when this data access holds
            // them, leaving the window group's current values otherwise.
            if (m_oAvailableDiscounts != null)
            {
                oWG.AvailableDiscountInfos = m_oAvailableDiscounts;
            }
            if (m_oAvailablePromotions != null)
            {
                oWG.AvailablePromotions = m_oAvailablePromotions;
            }
            if (m_oWarrantiesAvailable != null)
            {
                oWG.WarrantiesAvailable = m_oWarrantiesAvailable;
            }
            return oWG;
        }

        public object GetMullWindowGroupObject()
        {
            // A new instance on every call; GetMullWindowGroup casts it to AMullWindowGroup.
            return new MullWindowGroups();
        }

        /// <summary>
        /// Returns an instance of the Common class with the dataaccess,
        /// appconfig, and user property set.
        /// </summary>
        /// <returns>Returns an instance of the Common class.</returns>
        public object GetCommonObject()
        {
            // Builds the brand's common object and wires it to this data access, user, security
            // XML, client info and property bag. The comment field takes the config default and is
            // marked as not edited. Only GetCommonClass takes the lock.
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetCommonObject");
            AVSACommon oCommon = (AVSACommon)GetCommonClass();
            oCommon.ParadigmPlusAppConfig = m_oAppConfig;
            oCommon.RemoteMode = false;
            oCommon.DebugMode = debugmode;
            oCommon.DataAccess = this;
            oCommon.ConfigNameValues = cnvList;
            oCommon.UserSecurityXML = sSecurityXML;
            oCommon.UserObject = oUser;
            oCommon.clientInfo = oClientInfo;
            oCommon.paradigmPerformanceList = ppl;
            oCommon.PropertyBag = m_ahPropertyBag;
            oCommon.LibraryObject = GetLibraryClass();
            oCommon.MarkupDate = m_dtMarkupDate;
            if (m_oAppConfig != null)
            {
                oCommon.CommentRoomField = m_oAppConfig.CommentDefaultValue;
                oCommon.CommentRoomFieldEdited = false;
            }
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return oCommon;
        }

        /// <summary>
        /// Returns an instance of the WindowGroup class
        /// for the specified WrapID.
        /// </summary>
        /// <param name="WrapID">The WrapID for the specified WindowGroup.</param>
        /// <returns>Returns an initialized WindowGroup object.</returns>
        /// 
        public object GetMullWindowGroup(int WrapID, int WID, int WSID)
        {
            // Assembles a mull window group for a wrap in this order: create the object and its
            // common object, obtain the wrapping object from the product cache or the class
            // factory, copy settings onto it, load questions when it was not cached, share those
            // questions with the common object, then load product groups for the window set and
            // window. Each call gets a new ID.
            lock (m_oLocker)
            {
                DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetMullWindowGroup");
                bool bFoundInPKCache = false;
                AMullWindowGroup oMWG = (AMullWindowGroup)GetMullWindowGroupObject();
                oMWG.WrapID = WrapID;
                oMWG.DataAccess = this;
                oMWG.ConfigNameValues = cnvList;
                oMWG.UserObject = oUser;
                oMWG.UserSecurityXML = sSecurityXML;
                oMWG.WrapID = WrapID;
                oMWG.ID = Guid.NewGuid();
                // GetCommonObject reaches GetCommonClass, which locks m_oLocker again; C# lock is
                // re-entrant for the same thread, so this does not block.
                oMWG.CommonDLL = (AVSACommon)GetCommonObject();
                PKCachedData oCache = DataAccessStatic.GetPKDataCache(m_oPKDataCache, m_iCurrentBrandID);

                // A product-cache hit is cloned and bound to this data access, and is flagged so
                // question loading is skipped later.
                if (!CreatingPKCache && oCache != null && oCache.WrappingCacheClass.ContainsKey(WrapID))
                {
                    oMWG.WrappingDLL = oCache.WrappingCacheClass[WrapID].Clone(this);
                    bFoundInPKCache = true;
                    DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.Wrapping, WrapID.ToString(), true, oMWG.WrappingDLL,
                                       m_oAppConfig, CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
                }
                else
                {
                    oMWG.WrappingDLL = (AVSAWrapping)GetMullWindowGroupClass(WrapID);
                    if (oCache != null)
                    {
                        // A miss is logged only when a product cache exists.
                        DataAccessStatic.LogPKCacheHitOrMiss(PKDLLTypes.Wrapping, WrapID.ToString(), false, oMWG.WrappingDLL,
                                           m_oAppConfig, CreatingPKCache, m_iCurrentBrandID, m_oPKDataCache.PKCacheUsedExclusions);
                    }
                }

                // Settings are copied after both branches, so cloned and newly created wrapping
                // objects end up configured the same way.
                oMWG.WrappingDLL.ParadigmPlusAppConfig = m_oAppConfig;
                oMWG.WrappingDLL.RemoteMode = false;
                oMWG.WrappingDLL.DebugMode = debugmode;
                oMWG.WrappingDLL.DataAccess = oMWG.DataAccess;
                oMWG.WrappingDLL.ConfigNameValues = cnvList;
                oMWG.WrappingDLL.UserSecurityXML = sSecurityXML;
                oMWG.WrappingDLL.UserObject = oUser;
                oMWG.WrappingDLL.clientInfo = oClientInfo;
                oMWG.WrappingDLL.paradigmPerformanceList = ppl;
                oMWG.WrappingDLL.PropertyBag = m_ahPropertyBag;
                oMWG.WrappingDLL.WrapID = WrapID;
                // One library object is shared by the mull window group, its common object and its
                // wrapping object.
                oMWG.LibraryObject = GetLibraryClass();
                oMWG.CommonDLL.LibraryObject = oMWG.LibraryObject;
                oMWG.WrappingDLL.LibraryObject = oMWG.LibraryObject;
                // A wrapping object taken from the product cache keeps the question groups its
                // clone carries; questions are loaded only on the other path.
                if (!bFoundInPKCache)
                {
                    if (ePKDataMethod == PKDataMethods.Tables)
                    {
                        // Do ya just gotta have the caching in the OOB DAL too?
                        if (m_WrapQACache == null)
                        {
                            m_WrapQACache = new ZALDETIACacheGeneric<int, QuestionGroupList>();
                        }
                        // Wrap questions are cached per WrapID on this instance; an empty list
                        // from the query is cached too.
                        QuestionGroupList oQG = m_WrapQACache.GetData(WrapID);
                        if (oQG == null)
                        {
                            oQG = GetWrappingQuestions(WrapID);
                            m_WrapQACache.AddData(oQG, WrapID);
                        }

                        // The wrapping object gets a clone, so answering questions on it does not
                        // change the cached list.
                        oMWG.WrappingDLL.QuestionGroups = (QuestionGroupList)oQG.Clone();
                    }
                    else if (ePKDataMethod == PKDataMethods.PKGenClass)
                    {
                        DataAccessStatic.LoadWrappingPKGeneratedQA(oMWG.WrappingDLL, m_oAppConfig);
                    }
                    else
                    {
                        // Any data method other than Tables or PKGenClass stops here with an
                        // exception.
                        throw new System.Exception("ERROR - no DB method? " + ePKDataMethod.ToString()); // yeah this really shouldn't happen! ha ha
                    }
                }
                // The common object receives the same list reference, not a copy, so answers set
                // through either are seen by both. Product groups are then loaded using
                // product-group dates only when the config enables them, and never when there is
                // no config.
                oMWG.CommonDLL.WrappingQuestionGroups = oMWG.WrappingDLL.QuestionGroups;

                // Hey, man, let's commence dynamically loading our product groups...
                DataAccessStatic.LoadWrappingProductGroups(WSID, WID, oMWG.WrappingDLL, m_oAppConfig != null ? m_oAppConfig.UseProductGroupDates : false,
                    UsedProductGroupObjectFilterTypes, m_oProductGroupHelper, ProductGroups, m_gClientID, m_sBizSegmentCode, CentralizedProductFilterRules);

                DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
                return oMWG;
            }
        }

        /// <summary>
        /// Builds the question groups for a wrap. It joins groups, questions and the
        /// wrap-to-question mapping, filters by WrapID, and orders by group order, group ID and
        /// question order. Consecutive rows are folded into groups, each question's answers are
        /// loaded, and defaults are applied over the whole list. With no rows the list is empty.
        /// </summary>
        private QuestionGroupList GetWrappingQuestions(int WrapID)
        {
            DataAccessTraceHelper.AddDebugTrace(m_oAppConfig, m_cTracePrefix, "GetWrappingQuestions");
            string strCmdText;
            DataSet oQGDS;
            Question oQ;
            QuestionGroup oQG = null;
            QuestionGroupList QGL = null;

            QGL = new QuestionGroupList();
            strCmdText = "SELECT WrappingQuestions.*, WrappingQuestionGroups.groupname, WrappingQuestionGroups.backendname as groupbackendname, WrappingQuestionGroups.GroupOrder, DefaultAnswer ";
            // Optional columns are appended only for schemas that have them; the row reads below
            // use the same version checks.
            if ((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.Version2006) // explicit DefaultExpandedState column added in 2006.
            {
                strCmdText += ", WrappingQuestionGroups.DefaultExpandedState ";
            }
            // Info Links are in versions 2016 and newer
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version2016)
            {
                // Info-link columns for both groups and questions are added for 2016 and later
                // schemas.
                strCmdText += DataAccessStatic.AddInfoLinksSelect("WrappingQuestionGroups");
            }
            // Info Links are in versions 2016 and newer
            if (m_eCurrentSchemaVersion >= DBSchemaVersions.Version2016)
            {
                strCmdText += DataAccessStatic.AddInfoLinksSelect("WrappingQuestions");
            }
            // Groups join questions on GroupID, and questions join the mapping on QuestionID, so
            // only questions linked to this wrap are returned.
            strCmdText += "FROM (WrappingQuestionGroups INNER JOIN WrappingQuestions ON WrappingQuestionGroups.GroupID = WrappingQuestions.GroupID) INNER JOIN WrapToQuestions ON WrappingQuestions.QuestionID = WrapToQuestions.QuestionID ";
            strCmdText += "where WrapToQuestions.WrapID = " + WrapID.ToString();
            strCmdText += " order by GroupOrder,  WrappingQuestions.GroupID, QuestionOrder";
            using (DbCommand oQGDA = DBFactory.GetCommand(m_ProviderType, strCmdText, pplusConn))
            {
                oQGDA.CommandType = CommandType.Text;
                using (DbDataAdapter oQGDA_2 = DBFactory.GetDataAdapter(m_ProviderType, oQGDA))
                {
                    oQGDS = new DataSet();
                    oQGDA_2.Fill(oQGDS);
                    // With no rows the loop is skipped and an empty list still goes through
                    // SetDefaultAnswer.
                    if (oQGDS.Tables[0].Rows.Count > 0)
                    {
                        string sGroupName = "";
                        foreach (DataRow dr in oQGDS.Tables[0].Rows)
                        {
                            // A new group starts whenever GroupName differs from the previous row.
                            // Because rows are ordered by group order and group ID, a group's rows
                            // are adjacent: names A, A, B give group A with two questions and
                            // group B with one.
                            if (sGroupName != (string)dr["GroupName"])
                            {
                                // The finished group is added when the next begins; the last one
                                // is added after the loop.
                                if (oQG != null)
                                {
                                    QGL.Add(oQG);
                                }
                                oQG = new QuestionGroup();

                                oQG.BackendName = (string)dr["groupbackendname"];
                                if (!dr.IsNull("GroupOrder"))
                                {
                                    oQG.GroupOrder = Convert.ToInt32(dr["GroupOrder"]);
                                }
                                oQG.ID = new System.Guid(dr["GroupID"].ToString());
                                // The displayed name is translated by group ID, while sGroupName
                                // keeps the untranslated name for the change test.
                                oQG.Name = DataAccessStatic.Translate(dr["GroupName"].ToString(), TranslationTables.WrappingQuestionGroups,
                                    oQG.ID.ToString(), "GroupName", m_bEnableTranslator, m_oTranslator);
                                sGroupName = (string)dr["GroupName"];
                                if ((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.Version2006)
                                {
                                    // A null expanded state becomes state 0.
                                    oQG.CurrentState = (ExpandedState)(dr["DefaultExpandedState"] == System.DBNull.Value ? 0 : Convert.ToInt32(dr["DefaultExpandedState"]));
                                }

                                // 5.3
                                if ((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.Version2016)
                                    DataAccessStatic.AddInfoLinks("WrappingQuestionGroups", oQG, dr, TranslationTables.WrappingQuestionGroups,
                                        oQG.ID.ToString(), m_bEnableTranslator, m_oTranslator);
                            }
                            oQ = new Question();
                            // Flags stored as integers become true for any nonzero value, so 1 or
                            // 2 give true and 0 gives false.
                            oQ.CausesRedraw = Convert.ToBoolean(Convert.ToInt32(dr["CausesRedraw"]));
                            oQ.QuestionID = new System.Guid(dr["QuestionID"].ToString());
                            oQ.QuestionType = (QuestionTypes)Convert.ToInt32(dr["QuestionType"]);
                            oQ.UOMConversion = Convert.ToBoolean(Convert.ToInt32(dr["uomConversion"]));
                            oQ.DisplayName = DataAccessStatic.Translate(dr["DisplayName"].ToString(), TranslationTables.WrappingQuestions,
                                oQ.QuestionID.ToString(), "DisplayName", m_bEnableTranslator, m_oTranslator);
                            // The stored visibility sets both the current and default visibility.
                            bool bVis = Convert.ToBoolean(Convert.ToInt32(dr["Visible"]));
                            oQ.Visible = bVis;
                            oQ.DefaultVisible = bVis;
                            oQ.BackendName = (string)dr["BackendName"];
                            // Version-gated columns are read only when present in the schema and
                            // not null; otherwise the question keeps its defaults.
                            if ((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.Version2008 && !dr.IsNull("IncludeInAttributeDisplay"))
                            {
                                oQ.IncludeInAttributeDisplay = Convert.ToBoolean(dr["IncludeInAttributeDisplay"]);
                            }
                            if ((int)m_eCurrentSchemaVersion >= Convert.ToInt32(DBSchemaVersions.Version2012))
                            {
                                if (!dr.IsNull("ConsistencyCheck"))
                                {
                                    oQ.CheckConsistency = Convert.ToBoolean(dr["ConsistencyCheck"]);
                                }
                                if (!dr.IsNull("ConsistencyCheckLockedForExternal"))
                                {
                                    oQ.InconsistencyCheckLocked = Convert.ToBoolean(dr["ConsistencyCheckLockedForExternal"]);
                                }
                            }
                            if (!dr.IsNull("QuestionOrder"))
                            {
                                oQ.QuestionOrder = Convert.ToInt32(dr["QuestionOrder"]);
                            }
                            // ExcludeFromHash and UnansweredStopType are read inside empty
                            // catches, so a missing column or unconvertible value leaves the
                            // default and loading continues.
                            try
                            {
                                if (!dr.IsNull("ExcludeFromHash"))
                                {
                                    oQ.ExcludeFromHash = Convert.ToBoolean(Convert.ToInt32(dr["ExcludeFromHash"]));
                                }
                            }
                            catch { }
                            try
                            {
                                if (!dr.IsNull("UnansweredStopType"))
                                {
                                    oQ.UnansweredStopType = (StopTypeEnum)Convert.ToInt32(dr["UnansweredStopType"]);
                                }
                            }
                            catch { }
                            // 5.3
                            if ((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.Version2016)
                            {
                                if (!dr.IsNull("AllowDrawingPreview"))
                                {
                                    oQ.AllowDrawingPreview = Convert.ToBoolean(dr["AllowDrawingPreview"]);
                                }
                            }
                            // Every question starts with an unknown common-logic value.
                            oQ.CommonLogicValue = CommonLogicValues.Unknown;

                            // 5.3
                            if ((int)m_eCurrentSchemaVersion >= (int)DBSchemaVersions.Version2016)
                                DataAccessStatic.AddInfoLinks("WrappingQuestions", oQ, dr, TranslationTables.WrappingQuestions,
                                    oQ.QuestionID.ToString(), m_bEnableTranslator, m_oTranslator);
                            // Answers are queried once per question row, before the default answer
                            // is set.
                            LoadWrapAnswers(oQ, WrapID);
                            if (!dr.IsNull("DefaultAnswer"))
                            {
                                oQ.DefaultAnswer = (string)dr["DefaultAnswer"];
                            }
                            // Each row adds exactly one question to the current group.
                            oQG.Questions.Add(oQ);
                        }
                        // The last group always holds at least the question from its first row
                        // when any rows were read.
                        if (oQG != null && oQG.Questions.Count > 0)
                        {
                            QGL.Add(oQG);
                        }
                    }
                }
            }
            // Default answers are applied across all groups after every question and answer has
            // loaded.
            DataAccessStatic.SetDefaultAnswer(QGL, m_oAppConfig);
            DataAccessTraceHelper.EndDebugTrace(m_oAppConfig);
            return QGL;

        }

        #endregion
    }
}
