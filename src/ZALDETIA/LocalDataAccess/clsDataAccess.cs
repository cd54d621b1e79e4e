/*
 * Reads and writes quote and user pricing settings, user discount codes, user preferences and
 * saved favorites in a local SQL Server CE or SQLite database, and keeps each favorite's binary
 * payloads as files on disk. Every database method takes m_oLockObject so calls run one at a time,
 * gets a connection from GetDBConnection, and builds commands through DBFactory for the provider
 * in m_eBraberenDBType. Discount codes and preferences are saved by deleting all of the user's
 * rows and then re-adding every item through a data adapter. A favorite's metadata lives in the
 * Favorites table and its configuration and drawing bytes in a directory named after its ID under
 * msSavePath plus FAVORITEDIRECTORY. SaveFavorite writes the row before the files, DeleteFavorite
 * removes the row before the directory, and the read methods turn each row into a Favorite through
 * GetFavorite, which can load the files. The three date getters for quote metadata always throw
 * NotSupportedException.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Configuration;
using System.Text;
using System.Globalization;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary;

using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;


namespace ZALDETIA.LocalDataAccess
{
    public partial class clsDataAccess : ZALDETIA.IDataAccess.IDataAccess
    {
        #region Public Methods

        #region SQL Server CE

        #region Discount Code Methods

        /// <summary>
        /// Fills the ref parameters by running thirteen single-value queries one after another on
        /// one connection, each reading QuestionAnswerValue from the first matching row. Eleven
        /// values come from QuotePreferences for QuoteID; the two CPC values come from the user's
        /// Preferences rows instead. Only MarginAmt and MarginPct are reset here. Every other
        /// output keeps the caller's value when its row is missing, its text won't parse or it is
        /// null, so callers must set defaults before calling.
        /// </summary>
        public void GetQuotePreferences(ref float MarginAmt, ref float MarginPct, ref double Tax1, ref double Tax2, ref float FreightPct, ref float FreightAmt, ref float LaborAmt, ref float LaborPct, ref bool FrieghtTaxable, ref bool LaborTaxable, Guid QuoteID, ref float CPCMarginAmt, ref float CPCMarginPct, ref ZALDETIA.CommonLibrary.Quotation.MarkupTypes markupTypeFromDealerpoint)
        {
            lock (m_oLockObject)
            {
                string strSQL;
                DbDataReader drReader;
                DbConnection conn = GetDBConnection();
                // Resetting these two means a quote with no MarkupAmt or MarkupPct row returns 0
                // instead of the caller's value.
                MarginAmt = 0;
                MarginPct = 0;
                // GetGuidSyntax formats QuoteID the way the current provider expects. The Name
                // literal must match the stored preference name exactly.
                strSQL = "select QuestionAnswerValue from QuotePreferences where Name = 'MarkupAmt' and QuoteID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, QuoteID);
                DbCommand cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                // Each reader is closed before the next command runs, so only one reader is ever
                // open on the shared connection.
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        // Parsing uses the invariant culture, so "12.5" gives 12.5 whatever the
                        // machine's locale. Text such as "abc", or a null value (GetString throws
                        // on it), is caught and leaves MarginAmt at 0.
                        MarginAmt = float.Parse(drReader.GetString(0), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }
                }

                // Closing here frees the connection for the next query in the sequence.
                drReader.Close();

                strSQL = "select QuestionAnswerValue from QuotePreferences where Name = 'MarkupPct' and QuoteID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, QuoteID);
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        MarginPct = float.Parse(drReader.GetString(0), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }

                }

                drReader.Close();

                // Unlike the quote values, the CPC markups are user-level settings. They are keyed
                // by gUserID written as a quoted string, not by QuoteID.
                strSQL = "select QuestionAnswerValue from Preferences where Name = 'CPCMarkupAmt' and UserID = '" + gUserID.ToString() + "'";
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        // CPCMarginAmt is not reset beforehand, so with no row or unparsable text
                        // it keeps whatever the caller passed in.
                        CPCMarginAmt = float.Parse(drReader.GetString(0), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }

                }

                drReader.Close();

                strSQL = "select QuestionAnswerValue from Preferences where Name = 'CPCMarkupPct' and UserID = '" + gUserID.ToString() + "'";
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        CPCMarginPct = float.Parse(drReader.GetString(0), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }

                }

                drReader.Close();

                strSQL = "select QuestionAnswerValue from QuotePreferences where Name = 'Tax1' and QuoteID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, QuoteID);
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        // Tax values are parsed as double, unlike the float margin, freight and
                        // labor values.
                        Tax1 = double.Parse(drReader.GetString(0), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }
                }
                drReader.Close();

                strSQL = "select QuestionAnswerValue from QuotePreferences where Name = 'Tax2' and QuoteID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, QuoteID);
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        Tax2 = double.Parse(drReader.GetString(0), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }

                }
                drReader.Close();

                strSQL = "select QuestionAnswerValue from QuotePreferences where Name = 'FreightPct' and QuoteID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, QuoteID);
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        // Freight percent and amount are read separately. Either one can be
                        // present without the other, and a missing one keeps the caller's value.
                        FreightPct = float.Parse(drReader.GetString(0), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }
                }
                drReader.Close();

                strSQL = "select QuestionAnswerValue from QuotePreferences where Name = 'FreightAmt' and QuoteID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, QuoteID);
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        FreightAmt = float.Parse(drReader.GetString(0), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }

                }
                drReader.Close();

                strSQL = "select QuestionAnswerValue from QuotePreferences where Name = 'LaborAmt' and QuoteID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, QuoteID);
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        // Labor amount and percent follow the same rule: a missing or invalid row
                        // leaves the caller's value in place.
                        LaborAmt = float.Parse(drReader.GetString(0), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }
                }
                drReader.Close();

                strSQL = "select QuestionAnswerValue from QuotePreferences where Name = 'LaborPct' and QuoteID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, QuoteID);
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        LaborPct = float.Parse(drReader.GetString(0), CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }

                }
                drReader.Close();

                strSQL = "select QuestionAnswerValue from QuotePreferences where Name = 'LaborTaxable' and QuoteID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, QuoteID);
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        // Convert.ToBoolean is applied to the raw column value. A stored string
                        // converts only when it reads "True" or "False" (any case). Text such as
                        // "1" throws, and the exception is swallowed, so LaborTaxable stays
                        // unchanged.
                        LaborTaxable = Convert.ToBoolean(drReader[0]);
                    }
                    catch
                    {
                    }
                }
                drReader.Close();

                // The lookup uses this exact Name string, so it matches only rows saved under the
                // same spelling.
                strSQL = "select QuestionAnswerValue from QuotePreferences where Name = 'FrieghtTaxable' and QuoteID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, QuoteID);
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    try
                    {
                        // The same conversion rule as LaborTaxable applies: text other than "True"
                        // or "False" leaves FrieghtTaxable unchanged.
                        FrieghtTaxable = Convert.ToBoolean(drReader[0]);
                    }
                    catch
                    {
                    }

                }

                drReader.Close();




                strSQL = "select QuestionAnswerValue from QuotePreferences where Name = 'MarkupTypeFromDealerPoint' and QuoteID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, QuoteID);
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                drReader = cmd.ExecuteReader();
                if (drReader.Read()) // See if we have records in the table
                {
                    int i;
                    // TryParse avoids an exception here. A null or non-integer value leaves
                    // markupTypeFromDealerpoint unchanged.
                    if (!drReader.IsDBNull(0) && int.TryParse(drReader[0].ToString(), out i))
                    {
                        // The integer is cast straight to MarkupTypes with no range check. For
                        // example, a stored "2" becomes (MarkupTypes)2.
                        markupTypeFromDealerpoint = (ZALDETIA.CommonLibrary.Quotation.MarkupTypes)i;
                    }

                }

                drReader.Close();

                // The connection is released only after all thirteen queries have run.
                CloseDBConnection(conn);
            }
        }

        /// <summary>
        /// Returns true when at least one client linked to the user through UsersToClients has
        /// UseCustomerListPriceCodes set to 1. For manufacturers it returns false before touching
        /// the database.
        /// </summary>
        public bool UseCustomerListPriceCodesForUser(Guid UserID, bool Manufacturer)
        {
            if (Manufacturer) return false;
            bool RetVal = false;

            //We always want to lock around db access code just in case they 
            //are accessing a millmaster from the webservice.
            lock (m_oLockObject)
            {
                DbConnection conn = GetDBConnection();
                string strSQL = null;

                // The two providers need different row-limit syntax. Any other provider leaves strSQL
                // null.
                switch (m_eBraberenDBType)
                {
                    case DataProviderType.SqlServerCE:
                        strSQL = "SELECT TOP 1 1 FROM (UsersToClients INNER JOIN Users ON Users.UserID = UsersToClients.UserID) INNER JOIN Clients ON Clients.ClientID = UsersToClients.ClientID WHERE Users.UserID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, UserID) + " AND Clients.UseCustomerListPriceCodes IS NOT NULL AND Clients.UseCustomerListPriceCodes = 1"; break;
                    case DataProviderType.SQLite:
                        strSQL = "SELECT 1 FROM (UsersToClients INNER JOIN Users ON Users.UserID = UsersToClients.UserID) INNER JOIN Clients ON Clients.ClientID = UsersToClients.ClientID WHERE Users.UserID = " + SQLHelper.GetGuidSyntax(m_eBraberenDBType, UserID) + " AND Clients.UseCustomerListPriceCodes IS NOT NULL AND Clients.UseCustomerListPriceCodes = 1 LIMIT 1"; break;
                }

                // The provider-specific statement chosen above is run against the locked
                // connection.
                DbCommand cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;


                DbDataReader dr = cmd.ExecuteReader();
                // Both statements return at most one row, so reading one row is enough to answer
                // yes.
                if (dr.Read())
                {
                    RetVal = true;
                };
                dr.Close();

                CloseDBConnection(conn);

            }

            return RetVal;
        }

        /// <summary>
        /// Replaces all of the current user's discount codes with the given list. The Cust context
        /// writes to UsersToCustomerListPriceCodes; every other context value writes to
        /// UsersToDiscountCodes. Rows are keyed by the instance's UserID, not by a parameter. An
        /// empty list leaves the user with no rows in the chosen table.
        /// </summary>
        public void SaveUserDiscountCodes(CommonLibrary.NameValue.DiscountCodeList alDiscountCodes, DiscountCodesContext DiscountCodesContext)
        {
            lock (m_oLockObject)
            {
                string TableName = (DiscountCodesContext == DiscountCodesContext.Cust)? "UsersToCustomerListPriceCodes" : "UsersToDiscountCodes";

                // The user's rows are deleted first, so the rows added afterwards are the only
                // ones left for that user.
                string strSQL = "delete from " + TableName + " where UserID = '" + UserID + "'";

                DbConnection conn = GetDBConnection();

                DbCommand cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;

                cmd.ExecuteNonQuery();

                //Add the new codes
                strSQL = "select * from " + TableName + " where UserID = '" + UserID + "'";
                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                // The adapter wraps the select command. BuildCommand is given the same provider
                // type before Fill and Update run.
                using (DbDataAdapter adp = DBFactory.GetDataAdapter(m_eBraberenDBType, cmd))
                {
                    DBFactory.BuildCommand(m_eBraberenDBType, adp);
                    DataSet ds = new DataSet();
                    // After the delete, Fill loads zero rows. It still creates the table's columns
                    // in the DataSet, which NewRow below relies on.
                    adp.Fill(ds, TableName);

                    foreach (ZALDETIA.CommonLibrary.NameValue.DiscountCode DC in alDiscountCodes)
                    {
                        // Each code becomes a new row holding the user ID, the code's ID and its
                        // percentage.
                        DataRow dr = ds.Tables[TableName].NewRow();
                        dr["UserID"] = UserID;
                        dr["DiscountCodeID"] = DC.ID;
                        dr["Percentage"] = DC.Percent;


                        ds.Tables[TableName].Rows.Add(dr);
                        // Update runs inside the loop, so each code is written as soon as it is
                        // added. Rows already saved are accepted and are not sent again on the
                        // next call. Duplicate codes in the list are inserted as separate rows.
                        adp.Update(ds, TableName);
                    }
                }
                CloseDBConnection(conn);
            }
        }

        #endregion

        #region Save / Get Preferences Methods

        /// <summary>
        /// Replaces all of the current user's Preferences rows with the given list, using the same
        /// delete, empty Fill and per-row Update sequence as SaveUserDiscountCodes.
        /// </summary>
        public void SavePreferences(clsPreferencesList alPrefs)
        {
            lock (m_oLockObject)
            {
                //UseMultiGroup code - this will remove logic that is in the Questions and Preference classes
                //That changes the preference list.  It has to have it removed because we do not want to actually
                //save the translation.  It introduces a new Preference name (AdderID) that didn't previously exist
                //in the database.  This causes problems with importing and other things and shouldn't be saved in the
                //Database.
                if (QuotingPreferences.CheckForTranslation)
                {
                    // Only the local parameter is reassigned. The caller's list object is not
                    // replaced, and the translated list is what gets written.
                    alPrefs = QuotingPreferences.TranslatePreferenceList(alPrefs, false);
                }

                // Every preference for UserID is removed before the new set is written, so
                // preferences left out of the list are lost.
                string strSQL = "delete from Preferences where UserID = '" + UserID + "'";

                DbConnection conn = GetDBConnection();

                DbCommand cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                cmd.ExecuteNonQuery();

                //Add the new Preferences
                strSQL = "select * from Preferences where UserID = '" + UserID + "'";

                cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn);
                cmd.CommandType = CommandType.Text;
                using (DbDataAdapter adp = DBFactory.GetDataAdapter(m_eBraberenDBType, cmd))
                {
                    DBFactory.BuildCommand(m_eBraberenDBType, adp);
                    DataSet ds = new DataSet();
                    // Fill returns no rows after the delete. It is used for the Preferences column
                    // layout that the new rows are built against.
                    adp.Fill(ds, "Preferences");

                    foreach (ZALDETIA.CommonLibrary.Preferences.clsPreferences Pref in alPrefs)
                    {
                        DataRow dr = ds.Tables["Preferences"].NewRow();
                        dr["UserID"] = UserID;
                        dr["Name"] = Pref.Name;
                        dr["QuestionAnswerName"] = Pref.AnswerName;
                        dr["QuestionAnswerValue"] = Pref.AnswerValue;
                        dr["GroupName"] = Pref.GroupName;
                        dr["HeaderName"] = Pref.HeaderName;
                        // BrandID and BackendGroupName are stored with each preference row as well
                        // as the group and header names.
                        dr["BrandID"] = Pref.BrandID;
                        dr["BackendGroupName"] = Pref.BackendGroupName;

                        ds.Tables["Preferences"].Rows.Add(dr);
                        // Each preference is written right after it is added, one insert per loop
                        // pass.
                        adp.Update(ds, "Preferences");
                    }
                }
                CloseDBConnection(conn);
            }
        }

        #endregion

        #region Favorites

        /// <summary>
        /// Returns true only when both the configuration file and the drawing file exist. For ID 42
        /// the code checks msSavePath + FAVORITEDIRECTORY + "42\UnitConfig-42" and the matching
        /// "UnitDrawing-42"; neither name has an extension. The ID is appended directly to
        /// FAVORITEDIRECTORY with no separator added here.
        /// </summary>
        public bool IsFavoriteFilesExist(int favoriteID)
        {
            bool ISExist = false;
            string fileDirPath = msSavePath + FAVORITEDIRECTORY + favoriteID;
            string normalConfig = fileDirPath + "\\UnitConfig-" + favoriteID;
            string drawing = fileDirPath + "\\UnitDrawing-" + favoriteID;
            if (File.Exists(normalConfig) && File.Exists(drawing))
            {
                ISExist = true;
            }
            return ISExist;
        }

        /// <summary>
        /// Recursively deletes the favorite's whole directory when it exists. It returns true
        /// whether or not the directory was there; IO errors propagate to the caller.
        /// </summary>
        private bool DeleleteFavoriteFile(int favoriteID)
        {
            string dicPath = msSavePath + FAVORITEDIRECTORY + favoriteID;

            if (System.IO.Directory.Exists(dicPath))
            {
                System.IO.Directory.Delete(dicPath, true);
            }
            return true;
        }

        /// <summary>
        /// Writes a favorite's configuration and drawing bytes into its own directory, creating the
        /// base and per-favorite directories as needed. It does nothing when LineItemMaster is
        /// null. It takes no lock itself; SaveFavorite calls it inside its lock.
        /// </summary>
        public void SaveFavoriteFile(ZALDETIA.CommonLibrary.Favorite favorite)
        {
            //Only if Line Item Master is not Null
            if (favorite.LineItemMaster != null)
            {
                //determine drive directory, file directory,if the directory doest exist, 
                string drivePath = msSavePath + FAVORITEDIRECTORY;
                string fileDirPath = drivePath + favorite.FavoriteID;
                string normalConfig = fileDirPath + "\\UnitConfig-" + favorite.FavoriteID;
                string drawing = fileDirPath + "\\UnitDrawing-" + favorite.FavoriteID;
                
                //Create the Needed Directories
                if (!Directory.Exists(drivePath))
                {
                    // Creating the parent first lets the per-favorite directory below be created
                    // inside it.
                    Directory.CreateDirectory(drivePath);
                }
                if (!Directory.Exists(fileDirPath))
                {
                    Directory.CreateDirectory(fileDirPath);
                }


                //Save the Unit Configuration
                byte[] unitConfig = null;
                // A null configuration payload skips this step, so any configuration file already
                // on disk stays as it was.
                if (favorite.LineItemMaster.UnitConfigurationNative != null)
                {
                    unitConfig = favorite.LineItemMaster.UnitConfigurationNative;
                    if (File.Exists(normalConfig))
                    {
                        // The old file is removed first so the new bytes fully replace it.
                        File.Delete(normalConfig);
                    }
                    SaveFile(normalConfig, unitConfig);
                }

                //Save the File Drawing
                byte[] drawingByte = null;
                // The drawing works the same way: it is written only when bytes are present, and
                // the old file is deleted first.
                if (favorite.LineItemMaster.SerializedDrawingPrimesNative != null)
                {
                    drawingByte = favorite.LineItemMaster.SerializedDrawingPrimesNative;
                    if (File.Exists(drawing))
                    {
                        File.Delete(drawing);
                    }
                    SaveFile(drawing, drawingByte);

                }
            }
        }

        /// <summary>
        /// Fills favorite.LineItemMaster from the files in the favorite's directory, loading only
        /// the parts the flags ask for. A missing file is skipped without error.
        /// </summary>
        private void LoadFavoriteFile(ZALDETIA.CommonLibrary.Favorite favorite, bool LoadUnitConfiguration, bool LoadUnitDrawing)
        {
            bool isMain;
            string drivePath = msSavePath +  FAVORITEDIRECTORY + favorite.FavoriteID;
            // The drawing file name is FAVORITEDRAWING followed by the ID. GetMainDrawingFromFile
            // is given the directory and this name separately.
            string drawingIDPath = FAVORITEDRAWING + favorite.FavoriteID;
            string unitconfigurationFilePath = drivePath + "\\UnitConfig-" + favorite.FavoriteID;
            string tempFileName = string.Empty;
            byte[] bTemp = null;
            bool lbCancelled;

            //Only if Line Item Master is not Null
            if (favorite.LineItemMaster == null)
            {
                // A favorite read from the database has no line item yet. A new one is created
                // with the favorite's brand and a quantity of 1 so the loaded data has a place to
                // go.
                favorite.LineItemMaster = new clsLineItemMaster();
                favorite.LineItemMaster.BrandID = favorite.BrandID;
                favorite.LineItemMaster.Quantity = 1;
            }

            // Both checks must pass: the drawing file must exist and the caller must have asked
            // for the drawing.
            if (File.Exists(drivePath + "\\" + drawingIDPath) && LoadUnitDrawing)
            {
                favorite.LineItemMaster.SerializedDrawingPrimesNative = GetMainDrawingFromFile(drivePath, drawingIDPath, true, out isMain);
            }

            if (File.Exists(unitconfigurationFilePath) && LoadUnitConfiguration)
            {
                // Loads the configuration file into LineItemMaster in the non-schema-compliant
                // format. bTemp returns the file's bytes, which are kept below as the native
                // configuration.
                UnitConfigurationHelper.LoadUnitConfigurationFromFile(unitconfigurationFilePath, favorite.LineItemMaster,DesiredUnitConfigurationFormat.NonSchemaCompliant, out tempFileName, out bTemp, true, out lbCancelled, m_oAppConfig.EnablePOFunctionality);
                favorite.LineItemMaster.UnitConfigurationNative = bTemp;
            }

        }


        /// <summary>
        /// Inserts a new Favorites row, or updates the existing row when the user chose to
        /// overwrite. It then writes the favorite's files, all under the lock. It returns true
        /// whenever no exception is thrown.
        /// </summary>
        public bool SaveFavorite(ZALDETIA.CommonLibrary.Favorite favorite)
        {
            bool ilUpdate = false;
           
            lock (m_oLockObject)
            {
                string strSQL = "INSERT INTO Favorites(FavoriteID, UserID, ClientID, BrandID, Name, Description, LastUpdated, UnitConfigHashCode, UnitConfigHashCheckDigit, UnitDrawingHashCode, UnitDrawingHashCheckDigit) VALUES (@FavoriteID, @UserID, @ClientID, @BrandID, @Name, @Description, @LastUpdated, @UnitConfigHashCode, @UnitConfigHashCheckDigit, @UnitDrawingHashCode, @UnitDrawingHashCheckDigit)";
                //Update sql string, if favorite's file data is updated or overwriting an exsiting one
                if (favorite.UserAction == FavoriteActions.AddOverwriteFile || favorite.UserAction == FavoriteActions.ImportOverwrite)
                {
                    // The AddOverwriteFile and ImportOverwrite actions target an existing
                    // FavoriteID, so the UPDATE keyed on that ID is used instead of the INSERT.
                    ilUpdate = true;
                    strSQL = "UPDATE Favorites SET UserID = @UserID, ClientID = @ClientID, BrandID = @BrandID, Name = @Name, Description = @Description, LastUpdated = @LastUpdated, UnitConfigHashCode = @UnitConfigHashCode, UnitConfigHashCheckDigit = @UnitConfigHashCheckDigit, UnitDrawingHashCode = @UnitDrawingHashCode, UnitDrawingHashCheckDigit = @UnitDrawingHashCheckDigit WHERE FavoriteID = @FavoriteID ";
                }

                using (DbConnection conn = GetDBConnection())
                {
                    using (DbCommand cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn))
                    {
                        // FavoriteID is added first for the insert and last for the update. This
                        // keeps the parameter order the same as the placeholder order in each
                        // statement.
                        if (!ilUpdate)
                        {
                            cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@FavoriteID", favorite.FavoriteID));
                        }
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@UserID", favorite.UserID));
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@ClientID", favorite.ClientID));
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@BrandID", favorite.BrandID));
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@Name", favorite.Name));
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@Description", favorite.Description));
                        // Formatting to "yyyy-MM-dd HH:mm:ss" and parsing back drops fractional
                        // seconds. For example, 10:15:30.789 is stored as 10:15:30. The result has
                        // an unspecified DateTimeKind.
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@LastUpdated", DateTime.ParseExact(favorite.LastUpdatedDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)));
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@UnitConfigHashCode", favorite.UnitConfigHashCode));
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@UnitConfigHashCheckDigit", favorite.UnitConfigHashCheckDigit));
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@UnitDrawingHashCode", favorite.UnitDrawingHashCode));
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@UnitDrawingHashCheckDigit", favorite.UnitDrawingHashCheckDigit));
                        
                        if (ilUpdate)
                        {
                            cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@FavoriteID", favorite.FavoriteID));
                        }
                        // The row is written before the files, so if file writing throws, the
                        // database row is already saved.
                        cmd.ExecuteNonQuery();
                    }
                }

                //Save favorite File
                SaveFavoriteFile(favorite);
            }

            return true;
        }

        /// <summary>
        /// Returns the favorite with the given ID. If no row matches, it returns a new empty
        /// Favorite rather than null. LoadUnitConfiguration controls both the configuration and the
        /// drawing load.
        /// </summary>
        public ZALDETIA.CommonLibrary.Favorite GetUserFavorite(int favoriteID, bool LoadUnitConfiguration)
        {
            ZALDETIA.CommonLibrary.Favorite favorite = new ZALDETIA.CommonLibrary.Favorite();
            lock (m_oLockObject)
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.AppendLine("SELECT C.ClientName, F.FavoriteID, F.UserID, F.ClientID, F.BrandID, F.Name, F.Description, F.LastUpdated, F.UnitConfigHashCode, F.UnitConfigHashCheckDigit, F.UnitDrawingHashCode, F.UnitDrawingHashCheckDigit FROM Favorites F ");
                strSQL.AppendLine("LEFT JOIN Clients C ON F.ClientID = C.ClientID WHERE F.FavoriteID = @favoriteID ORDER BY F.Name");

                using (DbConnection conn = GetDBConnection())
                {
                    using (DbCommand cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL.ToString(), conn))
                    {
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@favoriteID", favoriteID));

                        using (DbDataReader oReader = cmd.ExecuteReader())
                        {
                            // FavoriteID selects at most one row in practice. If several matched,
                            // the last one read would win.
                            while (oReader.Read())
                            {
                                favorite = GetFavorite(oReader, LoadUnitConfiguration, LoadUnitConfiguration);
                            }
                        }
                    }
                }
            }
            return favorite;
        }

        /// <summary>
        /// Builds a Favorite from the current reader row. Nullable columns default to an empty
        /// string or 0. Required columns go through ToString before parsing, so a null there
        /// throws; for example, new Guid("") raises a FormatException.
        /// </summary>
        private ZALDETIA.CommonLibrary.Favorite GetFavorite(DbDataReader oReader, bool LoadUnitConfiguration, bool LoadUnitDrawing)
        {
            ZALDETIA.CommonLibrary.Favorite favorite = new ZALDETIA.CommonLibrary.Favorite();

            // ClientName comes from a LEFT JOIN and is null when the favorite's client is not in
            // Clients. That case becomes an empty string.
            favorite.ClientName = oReader["ClientName"] != System.DBNull.Value ? oReader["ClientName"].ToString() : string.Empty;
            favorite.FavoriteID = Convert.ToInt32(oReader["FavoriteID"].ToString());
            favorite.UserID = new Guid(oReader["UserID"].ToString());
            favorite.ClientID = new Guid(oReader["ClientID"].ToString());
            favorite.BrandID = int.Parse(oReader["BrandID"].ToString());
            favorite.Name = oReader["Name"].ToString();
            favorite.Description = oReader["Description"] != System.DBNull.Value ? oReader["Description"].ToString() : string.Empty;
            // LastUpdated is converted from its string form, so Convert.ToDateTime reads it using
            // the current culture.
            favorite.LastUpdatedDate = Convert.ToDateTime(oReader["LastUpdated"].ToString());
            favorite.UnitConfigHashCode = oReader["UnitConfigHashCode"] != System.DBNull.Value ? oReader["UnitConfigHashCode"].ToString() : string.Empty;
            favorite.UnitConfigHashCheckDigit = oReader["UnitConfigHashCheckDigit"] != System.DBNull.Value ? Convert.ToInt32(oReader["UnitConfigHashCheckDigit"]) : 0;
            favorite.UnitDrawingHashCode = oReader["UnitDrawingHashCode"] != System.DBNull.Value ? oReader["UnitDrawingHashCode"].ToString() : string.Empty;
            favorite.UnitDrawingHashCheckDigit = oReader["UnitDrawingHashCheckDigit"] != System.DBNull.Value ? Convert.ToInt32(oReader["UnitDrawingHashCheckDigit"]) : 0;

            // The files are read only when at least one part is requested, which keeps list
            // queries cheap.
            if (LoadUnitConfiguration || LoadUnitDrawing)
            {
                LoadFavoriteFile(favorite, LoadUnitConfiguration, LoadUnitDrawing);
            }

            return favorite;
        }

        /// <summary>
        /// Returns all of a user's favorites ordered by name. With either load flag set, each
        /// favorite also reads its files from disk.
        /// </summary>
        public ZALDETIA.CommonLibrary.Favorites GetAllUserFavorites(Guid userID, bool LoadUnitConfiguration, bool LoadUnitDrawing)
        {
            ZALDETIA.CommonLibrary.Favorites favorites = new ZALDETIA.CommonLibrary.Favorites();
            lock (m_oLockObject)
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.AppendLine("SELECT C.ClientName, F.FavoriteID, F.UserID, F.ClientID, F.BrandID, F.Name, F.Description, F.LastUpdated, F.UnitConfigHashCode, F.UnitConfigHashCheckDigit, F.UnitDrawingHashCode, F.UnitDrawingHashCheckDigit FROM Favorites F ");
                strSQL.AppendLine("LEFT JOIN Clients C ON F.ClientID = C.ClientID WHERE F.USERID = @userID ORDER BY F.Name");

                using (DbConnection conn = GetDBConnection())
                {
                    using (DbCommand cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL.ToString(), conn))
                    {
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@UserID", userID));

                        using (DbDataReader oReader = cmd.ExecuteReader())
                        {
                            while (oReader.Read())
                            {
                                Favorite favorite = GetFavorite(oReader, LoadUnitConfiguration, LoadUnitDrawing);
                                favorites.Add(favorite);
                            }
                        }
                    }
                }
            }

            return favorites;
        }

        /// <summary>
        /// Counts the user's favorites with a single COUNT query.
        /// </summary>
        public int GetUserFavoriteCount(Guid userID)
        {
            int favoriteCount = 0;
            lock (m_oLockObject)
            {
                string strSQL = "SELECT Count(*) AS FavoritesCount FROM Favorites WHERE UserID = @UserID ";

                using (DbConnection conn = GetDBConnection())
                {
                    using (DbCommand cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn))
                    {
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@UserID", userID));

                        using (DbDataReader oReader = cmd.ExecuteReader())
                        {
                            // COUNT returns exactly one row, so the loop runs once.
                            while (oReader.Read())
                            {
                                // SQLite returns COUNT as a 64-bit integer, so the value is converted.
                                favoriteCount = Convert.ToInt32(oReader["FavoritesCount"]);
                            }
                        }
                    }
                }
            }
            return favoriteCount;
        }

        /// <summary>
        /// Deletes the Favorites row for the ID, then the favorite's directory. The result comes
        /// from DeleleteFavoriteFile, which returns true once the directory is gone or was already
        /// missing.
        /// </summary>
        public bool DeleteFavorite(int favoriteID, Guid userID)
        {
            bool success = false;
            lock (m_oLockObject)
            {
                string strSQL = "DELETE FROM Favorites WHERE FavoriteID = @FavoriteID ";

                using (DbConnection conn = GetDBConnection())
                {
                    using (DbCommand cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn))
                    {
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@FavoriteID", favoriteID));
                        cmd.ExecuteNonQuery();
                    }
                }
                success = DeleleteFavoriteFile(favoriteID);
            }
            return success;
        }

        /// <summary>
        /// Returns true when the user has no favorite with this exact name. For example, one
        /// existing row with that name gives a count of 1 and a result of false.
        /// </summary>
        public bool IsFavoriteNameUnique(Guid userID, string favoriteName)
        {
            bool rtn = false;
            lock (m_oLockObject)
            {
                string strSQL = "SELECT COUNT(*) FROM Favorites WHERE Name = @FavoriteName AND UserID = @UserID";

                using (DbConnection conn = GetDBConnection())
                {
                    using (DbCommand cmd = DBFactory.GetCommand(m_eBraberenDBType, strSQL, conn))
                    {
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@FavoriteName", favoriteName));
                        cmd.Parameters.Add(DBFactory.GetParameter(m_eBraberenDBType, "@UserID", userID));
                        int CountRecord = Convert.ToInt32(cmd.ExecuteScalar());

                        if (CountRecord <= 0)
                        {
                            rtn = true;
                        }
                    }
                }
            }
            return rtn;
        }

        #endregion

        #region WebPrice EPO Specific Quote Meta Data

        /// <summary>
        /// This data access has no ship, requested or order dates, so these three getters always
        /// throw NotSupportedException.
        /// </summary>
        public DateTime GetShipDate(Guid QuoteID)
        {
            throw new NotSupportedException();
        }

        public DateTime GetDateRequested(Guid QuoteID)
        {
            throw new NotSupportedException();
        }

        public DateTime GetOrderDate(Guid QuoteID)
        {
            throw new NotSupportedException();
        }

        #endregion

        #endregion // End SQL CE Methods

        #endregion
    }
}
