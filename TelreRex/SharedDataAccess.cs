/*
 * Turns rows from an already-executed DbDataReader into the program's collections and records, one
 * method per result shape. Each method creates its output object first, so the out value is never
 * null, then reads through the reader. A column that holds DBNull is skipped and leaves the
 * matching property at its default. The quote method groups many rows under one parent; the search
 * method makes one result per row; the touch-time method reads at most one row. Every method
 * returns true; the flag is never changed.
 */
using ZALDETIA.CommonLibrary;
using ZALDETIA.LocalDataAccess;
using AlviLin;
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace TelreRex
{
    public static class SharedDataAccess
    {
        #region QuoteReleaseInformation

        /// <summary>
        /// Builds one QuoteReleaseInformation per run of rows that share a QuoteID, with one line
        /// item per row under it. A new parent is started only when the QuoteID differs from the
        /// row before it. So rows must arrive sorted or grouped by QuoteID, or the same quote will
        /// be added to the collection more than once.
        /// </summary>
        public static bool FillQuoteReleaseInformationCollection(DbDataReader reader, out QuoteReleaseInformationCollection returnCollection)
        {
            returnCollection = new QuoteReleaseInformationCollection();
            bool returnvalue = true;

            Guid currentQuoteID;
            QuoteReleaseInformation information = null;
            while (reader.Read())
            {
                // A row with a null QuoteID is skipped entirely, line item included.
                if (reader["QuoteID"] != DBNull.Value)
                {
                    currentQuoteID = new Guid(reader["QuoteID"].ToString());
                    // information is null only on the first row that has a QuoteID, so this also
                    // creates the first parent.
                    if (information == null || information.QuoteID != currentQuoteID)
                    {
                        information = new QuoteReleaseInformation();
                        information.QuoteID = currentQuoteID;
                        if (reader["QuoteNumber"] != DBNull.Value) { information.QuoteNumber = reader["QuoteNumber"].ToString(); }
                        if (reader["QuoteName"] != DBNull.Value) { information.QuoteName = reader["QuoteName"].ToString(); }

                        // The parent is added as soon as it is created. A quote whose line items
                        // are all filtered out below still appears, with an empty LineItems list.
                        returnCollection.Add(information);
                    }

                    LineItemReleaseInformation liInformation = new LineItemReleaseInformation();
                    if (reader["OriginalQuantity"] != DBNull.Value)
                    {
                        liInformation.TotalQuantity = Convert.ToInt32(reader["OriginalQuantity"]);
                        if (reader["UsedQuantity"] != DBNull.Value)
                        {
                            // For example, OriginalQuantity 10 and UsedQuantity 4 give
                            // TotalQuantity 10 and AvailableQuantity 6. A null UsedQuantity counts
                            // as nothing used.
                            liInformation.AvailableQuantity = liInformation.TotalQuantity - Convert.ToInt32(reader["UsedQuantity"]);
                        }
                        else { liInformation.AvailableQuantity = liInformation.TotalQuantity; }
                    }
                    if (reader["LineNumber"] != DBNull.Value)
                    {
                        liInformation.Number = reader["LineNumber"].ToString();
                        // LineNumber 3 with LineItemNumber 2 gives "3-2". A LineItemNumber with a
                        // null LineNumber is ignored.
                        if (reader["LineItemNumber"] != DBNull.Value)
                        { liInformation.Number = String.Format("{0}-{1}", reader["LineNumber"].ToString(), reader["LineItemNumber"].ToString()); }
                    }
                    // LineOneDescription takes priority; Description is used only when it is null.
                    if (reader["LineOneDescription"] != DBNull.Value) { liInformation.Description = reader["LineOneDescription"].ToString(); }
                    else if (reader["Description"] != DBNull.Value) { liInformation.Description = reader["Description"].ToString(); }
                    if (reader["LineItemMasterID"] != DBNull.Value) { liInformation.LineItemMasterID = new Guid(reader["LineItemMasterID"].ToString()); }
                    if (reader["LineItemID"] != DBNull.Value) { liInformation.LineItemID = new Guid(reader["LineItemID"].ToString()); }

                    // The release quantity starts out as everything still available; with a null
                    // OriginalQuantity this stays at the default
                    // AvailableQuantity.
                    liInformation.ReleaseQuantity = liInformation.AvailableQuantity;

                    // Line items with nothing left to release (zero or negative available) are
                    // dropped. This includes rows whose OriginalQuantity was null, if the default
                    // is zero.
                    if (liInformation.AvailableQuantity > 0)
                    {
                        information.LineItems.Add(liInformation);
                    }
                }
            }

            return returnvalue;
        }
        #endregion

        #region DelayedReleaseSearchResults

        /// <summary>
        /// Makes one DelayedReleaseSearchResult per row, in reader order, with no grouping or
        /// filtering.
        /// </summary>
        public static bool FillDelayedReleaseSearchResultsCollection(DbDataReader reader, DelayedReleaseSearchParameters parametersUsed, out DelayedReleaseSearchResultCollection searchResults)
        {
            bool returnvalue = true;

            searchResults = new DelayedReleaseSearchResultCollection();

            byte[] notes;
            while (reader.Read())
            {
                DelayedReleaseSearchResult result = new DelayedReleaseSearchResult();
                if (reader["QuoteID"] != DBNull.Value) { result.QuoteID = new Guid(reader["QuoteID"].ToString()); }
                if (reader["QuoteNumber"] != DBNull.Value) { result.QuoteNumber = reader["QuoteNumber"].ToString(); }
                if (reader["ProjectName"] != DBNull.Value) { result.ProjectName = reader["ProjectName"].ToString(); }
                if (reader["QuoteName"] != DBNull.Value) { result.QuoteName = reader["QuoteName"].ToString(); }
                if (reader["ClientName"] != DBNull.Value) { result.ClientName = reader["ClientName"].ToString(); }
                if (reader["Address1"] != DBNull.Value) { result.SoldToAddress1 = reader["Address1"].ToString(); }
                if (reader["Address2"] != DBNull.Value) { result.SoldToAddress2 = reader["Address2"].ToString(); }
                if (reader["City"] != DBNull.Value) { result.SoldToCity = reader["City"].ToString(); }
                if (reader["State"] != DBNull.Value) { result.SoldToState = reader["State"].ToString(); }
                if (reader["PostalCode"] != DBNull.Value) { result.SoldToPostalCode = reader["PostalCode"].ToString(); }
                if (reader["JIAddress1"] != DBNull.Value) { result.JobInfoAddress1 = reader["JIAddress1"].ToString(); }
                if (reader["JIAddress2"] != DBNull.Value) { result.JobInfoAddress2 = reader["JIAddress2"].ToString(); }
                if (reader["JICity"] != DBNull.Value) { result.JobInfoCity = reader["JICity"].ToString(); }
                if (reader["JIState"] != DBNull.Value) { result.JobInfoState = reader["JIState"].ToString(); }
                if (reader["JIPostalCode"] != DBNull.Value) { result.JobInfoPostalCode = reader["JIPostalCode"].ToString(); }
                if (reader["Note"] != DBNull.Value) 
                { 
                    // Note is read as a byte array. An empty array is skipped, so QuoteNotes keeps
                    // its default.
                    notes = (byte[])reader["Note"];
                    if (notes.Length != 0)
                    {
                        // The bytes are unzipped first; only the unzipped value is passed to
                        // NotesHelper with the argument 1.
                        result.QuoteNotes = Zip.UnZipData(notes);
                        result.QuoteNotes = NotesHelper.GetTextFromNotesField(result.QuoteNotes, 1);
                    }
                }

                // Called after all columns, including both address sets, have been copied onto the
                // result, so it works on the filled-in record.
                result.SetAddress(parametersUsed);

                searchResults.Add(result);
            }

            return returnvalue;
        }

        #endregion

        #region TouchTimeInformation
        /// <summary>
        /// Reads only the first row; any further rows are left unread. With no rows, the caller
        /// gets a default TouchTimeInformation and still receives true.
        /// </summary>
        public static bool FillTouchTimeInformation(DbDataReader reader, out TouchTimeInformation returnInfo)
        {
            bool returnvalue = true;
            returnInfo = new TouchTimeInformation();

            if (reader.Read())
            {
                if (reader["Code"] != DBNull.Value) { returnInfo.Code = reader["Code"].ToString(); }
                // The ID columns and Time are converted with Convert.ToInt32, so each must hold a
                // value that converts to an int.
                if (reader["TouchTimeProblemID"] != DBNull.Value) { returnInfo.ProblemID = Convert.ToInt32(reader["TouchTimeProblemID"]); }
                if (reader["TouchTimeComponentID"] != DBNull.Value) { returnInfo.ComponentID = Convert.ToInt32(reader["TouchTimeComponentID"]); }
                if (reader["TouchTimeServiceID"] != DBNull.Value) { returnInfo.ServiceID = Convert.ToInt32(reader["TouchTimeServiceID"]); }
                if (reader["TouchTimeID"] != DBNull.Value) { returnInfo.TouchTimeID = Convert.ToInt32(reader["TouchTimeID"]); }
                if (reader["Time"] != DBNull.Value) { returnInfo.TouchTime = Convert.ToInt32(reader["Time"]); }
            }

            return returnvalue;
        }
        #endregion
    }
}
