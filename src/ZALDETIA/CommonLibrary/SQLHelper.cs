using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;

using ZALDETIA.CommonLibrary.QuoteDataManager;

namespace ZALDETIA.CommonLibrary
{
    // The goal is to have all this code replace the code in the ModuleTools folder.
    public class SQLHelper
    {
		/// <summary>
		/// User-facing wildcards, translated to the SQL LIKE forms _ and %.
		/// </summary>
		public const string SingleCharacterWildcard = "?";
		public const string MultipleCharacterWildcard = "*";

		/// <summary>
		/// Order matters: existing [, % and _ are bracketed before ? and * become _ and %, so
		/// only the user's wildcards act as wildcards. A "]" needs no escape, since every "[" is
		/// bracketed and so no range is ever open.
		/// </summary>
		public static string MakeSQLSafeWithWildcards(string SqlString)
		{
			StringBuilder sb = new StringBuilder(SqlString);
			// Escape the string characters that may close a string in the SQL call.
			StringBuilder sanitized = sb.Replace(@"'", @"''")
			// Prevent termination of command line and commenting on the end
			// of the line to imply termination.
				.Replace(@";", @"")
				.Replace(@"--", @"")
				// Preventing stored procedure calls with parameters.
				.Replace(@"/", @"")
				.Replace(@"\", @"")
				.Replace(Environment.NewLine, @"")
				// There are database wildcard characters that need to be escaped just in case.
				.Replace(@"[", @"[[]")
				.Replace(@"%", @"[%]")
				.Replace(@"_", @"[_]")
				// This is the ZALDETIA supplied query wildcard replacement for SQL wildcard.
				.Replace(SingleCharacterWildcard, @"_")
				.Replace(MultipleCharacterWildcard, @"%"
				);
			
			return sanitized.ToString();
		}


        /// <summary>
        /// updated and worked over to make SQL safe but distinct from makesafeliteral method which stops expanding wildcards
        ///        on multiple * input
        /// built to handle full syntax for SQL combinations, and to make done only the double quotes needed
        /// </summary>
        /// <param name="inputstring"></param>
        /// <returns></returns>
        public static string MakeSQLStatementSafeNoQuotes(string inputstring)
        {
            string outputstring = inputstring;

			// Escape the string characters that may close a string in the SQL call.
            outputstring = outputstring.Replace("'", "");

            // Prevent termination of command line and commenting on the end
            // of the line to imply termination.
            outputstring = outputstring.Replace(";", "");
            // Replace runs once per pair, so "---" leaves one "-".
            outputstring = outputstring.Replace("--", "");

            // Preventing stored procedure calls with parameters.
            outputstring = outputstring.Replace("/", "");
            outputstring = outputstring.Replace(@"\", "");

            //Remove carriage returns so that strings aren't broken
            outputstring = outputstring.Replace(Environment.NewLine, "");

			return outputstring;
        }
        //B21139 - Error when entering certain text with a single quote in "Others Lines" notes section
        // MakeSQLStatementSafeQuotesAllowed -
        //  Similar to MakeSQLStatementSafeNoQuotes - Initial code copied from MakeSQLStatementSafeNoQuotes
        // The primary function is to make the single quote usable in the text when the parameter statement is created.
        // As per B21139, This method only performs back tick doubling - no other modifications
        public static string MakeSQLStatementSafeQuotesAllowed(string inputstring)
        {
            string outputstring = inputstring;
            if (outputstring != null)
            {
                // Escape the string characters that may close a string in the SQL call.
                outputstring = outputstring.Replace("'", "''");
            }    
            return outputstring;
        }

		// This method goes with the Quote_Column_Selection_Combo_Drop
		// When it is used, it needs to be in conjunction with the LIKE Syntax, rather than the = syntax of SQL
		// The method is designed to replace the query wildcard (*) with the SQL Wildard (%) for the strings.
		// Because a larger filter may be placed on the display after initial translation (in the program itself) on the SQL
		// Translation we need to assume leading and ending wildcards (ie: %Value%=CFalue) Since the clsQuotation items are within
		// the DataSet itself however, it is the responsibility of the developer to attempt to perform the WILDCARD
		public static string MakeSQLStatementForWildCardSearch(string inputstring)
		{
			// Only maps the wildcards; existing % and _ are not escaped, so they act as wildcards
			// too.
			return inputstring.Replace(MultipleCharacterWildcard, @"%" ).Replace(SingleCharacterWildcard, @"_");
		}


		// The problem here is that inside LIKE clauses, the standard SQL tokens have different meaning
		// namely brackets represent a range of charaters that the next token is supposed to fit into
		// So what we really need is a function that does a generic MakeStringsafeforSQL, coupled with a 
		// conditional LikeClause treatment.
		public static string MakeStringLiteralSafeForSQLLikeClause(string Input)
		{
			// The purpose of this routine is to prepare a user input string for use in a LIKE clause in Standard SQL
			// Triggers are the single inverted comma (like quote) the left Square Bracket, and the percent and underscore wild carats.
			//http://www.databasejournal.com/features/mssql/article.php/1494861
			//Best Practices for OSIRIS are Ticks are doubled, but the approach to solving the LIKE ? and * wild carat correction
			// Does not appear to be specifically set - rather Like languages are wrapped in square brackets
			return Input.Replace("'", "''").Replace("[","[[]").Replace("%","[%]").Replace("_","[_]");
		
		}

	
	
		public static string MakeSQLStatementForWCSearchWithSQLWCSupport(string Input)
		{
			//Prepare Search Strings for both Standard Embedded SQL, Driver Compliance, and Translation in Like
			//Statements.
			return Input.Replace("'", "''").Replace("[","[[]").Replace("%","[%]").Replace("_","[_]").Replace("*","%").Replace("?","_");
		}


		public static bool NeedsLikeClause(string inputstring)
		{
			// Can also be done in TSQL or SQL as REPLACE(inputstring,'*','%') != inputstring
			// however its overkill for opportunity

			bool retval = ((inputstring.IndexOf(MultipleCharacterWildcard) > -1) 
				|| (inputstring.IndexOf('%') > -1 ) 
				|| (inputstring.IndexOf(SingleCharacterWildcard) > -1 ) 
				|| (inputstring.IndexOf('_') > -1));

			return retval;

		}


		public static string MakeSQLStatementForFullTextWildCardSearch(string inputstring, string column)
		{
			string resultStringToUse = string.Empty;

			// split string into pieces and insert!
			if (!  string.IsNullOrEmpty(inputstring))
			{
				// Splitting on single spaces yields empty tokens for repeated spaces, which the
				// check below skips.
				foreach (string stringtoken in inputstring.Split(' '))
				{
					string safeToken = MakeSQLStatementSafeQuotesAllowed(stringtoken);
					if (! string.IsNullOrEmpty(safeToken))
					{
						// may be a better way to do this, but this is pretty quick. however,
						// order matters. you _NEED_ the search mutlti-token all wrapped in () 
						// or the functionality will not fair well (for instance serach this or that gets the who list.
						safeToken = MakeSQLStatementForWildCardSearch(safeToken);
						if (! string.IsNullOrEmpty(resultStringToUse))
							resultStringToUse += " AND ";
						// Each word must match as the whole value, at the start, at the end or in
						// the middle between spaces; the words are joined with AND, so every word
						// must appear.
						resultStringToUse += "(" + column + " LIKE '" + safeToken + "' OR "
							+ column + " LIKE '" + safeToken + " %' OR "
							+ column + " LIKE '% " + safeToken + "' OR "
							+ column + " LIKE '% " + safeToken + " %')";
					}
				}
			}

			return resultStringToUse;
		}
  

		public static DateTime GetMinSmallDateTime()
		{
			// Lower bound of SQL Server smalldatetime.
			return new DateTime(1900, 1, 1);
		}
		public static DateTime GetMaxSmallDateTime()
		{
			// Upper bound of smalldatetime, which stores minutes only, so the seconds are zero.
			return new DateTime(2079, 6, 6, 23, 59, 0);
		}

        /// <summary>
        /// Positive bound of the SQL Server smallmoney type.
        /// </summary>
        public const decimal SMALL_MONEY_MAX_VALUE = 214748.3647M;

        #region database update query helper functions
        /// <summary>
        /// Wraps the supplied query text in an SQL Function statement checking the information_schema for the column in question
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static string GetDoesColumnExistQueryText(string tableName, string columnName)
        {
            System.Text.StringBuilder returnString = new System.Text.StringBuilder();
            // A null or empty table or column name gives an empty string, not a partial clause.
            if (tableName != null && tableName.Length > 0 &&
                columnName != null && columnName.Length > 0)
            {
                returnString.Append("IF EXISTS(SELECT 1 FROM information_schema.columns ");
                returnString.Append("WHERE table_name = '");
                returnString.Append(MakeSQLStatementSafeQuotesAllowed(tableName));
                returnString.Append("' AND column_name = '");
                returnString.Append(MakeSQLStatementSafeQuotesAllowed(columnName));
                returnString.Append("')");
            }
            return returnString.ToString();
        }
        /// <summary>
        /// Builds a clause that checks direct against the information schema
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns>String in form SELECT 1 FROM information_schema.....</returns>
        public static string GetDoesColumnExistQueryTextDirect(string tableName, string columnName)
        {
            System.Text.StringBuilder returnString = new System.Text.StringBuilder ();
            if (tableName != null && tableName.Length > 0 &&
                columnName != null && columnName.Length > 0)
            {
                returnString.Append("SELECT 1 FROM information_schema.columns ");
                returnString.Append("WHERE table_name = '");
                returnString.Append(MakeSQLStatementSafeQuotesAllowed(tableName));
                returnString.Append("' AND column_name = '");
                returnString.Append(MakeSQLStatementSafeQuotesAllowed(columnName));
                returnString.Append("'");
            }
            return returnString.ToString();
        }

        public static string BuildDynamicSQLQuery(string mainQuery, string ifExistsClause, string endClause, string tableNameToCheck, string columnNameToCheck)
        {
            System.Text.StringBuilder returnString = new System.Text.StringBuilder();
            // Each fragment is embedded in an N'' literal, so its quotes are doubled here to
            // survive as text inside @Cmd; the built command must stay within 4000 characters or
            // it is cut.
            returnString.Append("DECLARE @Cmd NVARCHAR(4000) SET @Cmd = N'");
            returnString.Append((SQLHelper.MakeSQLStatementSafeQuotesAllowed(mainQuery)));
            returnString.Append("' ");
            if (ifExistsClause != null && ifExistsClause.Length > 0)
            {
                // The column check is built only when ifExistsClause is given, so the table and
                // column names are ignored otherwise.
                returnString.Append(SQLHelper.GetDoesColumnExistQueryText(tableNameToCheck, columnNameToCheck));
                returnString.Append(" BEGIN SET @Cmd = @Cmd + N'");
                returnString.Append((SQLHelper.MakeSQLStatementSafeQuotesAllowed(ifExistsClause)));
                returnString.Append("' END ");
            }
            if (endClause != null && endClause.Length > 0)
            {
                // The end clause is always added, with no condition before its BEGIN block.
                returnString.Append(" BEGIN SET @Cmd = @Cmd + N'");
                returnString.Append((SQLHelper.MakeSQLStatementSafeQuotesAllowed(endClause)));
                returnString.Append("' END ");
            }
            returnString.Append("EXEC SP_EXECUTESQL @Cmd");
            return returnString.ToString();
        }
        #endregion
        /// <summary>
        /// The name match is case-insensitive and finds the first "name=" anywhere, so "Source"
        /// also matches inside "Data Source=". Returns "UNKNOWN" when the name is absent, and the
        /// rest of the string when no ";" follows.
        /// </summary>
        public static string GetConnectionStringField(string connString, string FieldName)
        {
            string ReturnValue = "UNKNOWN";
            if (connString != null)
            {
                int startPos = connString.IndexOf(FieldName + "=", StringComparison.OrdinalIgnoreCase);
                if (startPos >= 0)
                {
                    startPos += FieldName.Length + 1;
                    int endPos = connString.IndexOf(";", startPos, StringComparison.OrdinalIgnoreCase);
                    if (endPos >= startPos)
                    {
                        ReturnValue = connString.Substring(startPos, endPos - startPos);
                    }
                    else
                    {
                        //cant find the ending ; so return all
                        ReturnValue = connString.Substring(startPos);
                    }
                }
            }
            return ReturnValue;
        }

        /// <summary>
        /// Builds the T-SQL IN statement based on a string list.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string BuildInStatement(List<string> values)
        {
            // Null or empty lists give an empty string, so the caller must not append the result
            // to "WHERE x" as it stands.
            if (values == null || values.Count.Equals(0))
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();

            // Build the first value
            sb.Append("IN ('" + MakeSQLStatementSafeQuotesAllowed(values[0]));

            // Build the subsequent values if there are any
            for (int i = 1; i < values.Count; i++)
            {
                sb.Append("', '" + MakeSQLStatementSafeQuotesAllowed(values[i]));
            }

            sb.Append("')");

            return sb.ToString();
        }
        
        /// <summary>
        /// An empty sequence gives "IN ('')" here, unlike the other overloads, which give an empty
        /// string.
        /// </summary>
        public static string BuildInStatement(IEnumerable<Guid> values)
        {
            if (values == null)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();

            foreach (Guid value in values)
            {
                sb.Append((sb.Length.Equals(0) ? "'" : "', '") + value.ToString());
            }
            sb.Append("'");

            return "IN (" + sb.ToString() + ")";

        }

        /// <summary>
        /// Builds the T-SQL IN statement based on an integer list.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string BuildInStatement(List<int> values)
        {
            if (values == null || values.Count.Equals(0))
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();

            // Build the first value
            sb.Append("IN (" + values[0].ToString());

            // Build the subsequent values if there are any
            for (int i = 1; i < values.Count; i++)
            {
                sb.Append(", " + values[i].ToString());
            }

            sb.Append(")");

            return sb.ToString();
        }
        
        /// <summary>
        /// Determines whether the specified data reader contains a column by attempting to find
        /// the column name in the result set.
        /// </summary>
        /// <param name="dataReader">The data reader.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>
        /// 	<c>true</c> if the specified data reader contains column; otherwise, <c>false</c>.
        /// </returns>
        public static bool ContainsColumn(IDataReader dataReader, string columnName)
        {
            try
            {
                // The reader throws IndexOutOfRangeException for an unknown column, which is
                // turned into false here.
                return (dataReader.GetOrdinal(columnName) >= 0);
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }
        /// <summary>
        /// Return a connection-specific Guid string that we can pass to
        /// an inline SQL statement. Avoids conversions on the SQL side.
        /// </summary>
        /// <param name="providerType"></param>
        /// <param name="Guid"></param>
        /// <returns></returns>
        public static string GetGuidSyntax(DataProviderType providerType, Guid Guid)
        {
            switch (providerType)
            {
                case DataProviderType.SqlServer:
                    // Uses the ODBC GUID escape form for SQL Server; unlisted providers get null.
                    return "{guid '" + Guid.ToString() + "'}";
                case DataProviderType.Sqlite:
                case DataProviderType.SqlServerCe:
                case DataProviderType.MsftAccess:
                case DataProviderType.ODBC:
                    return "'" + Guid.ToString() + "'";
            }
            return null;
        }
    }
}
