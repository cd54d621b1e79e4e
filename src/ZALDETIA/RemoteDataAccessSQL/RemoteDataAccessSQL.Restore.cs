// The restoration procedure that RestoreQuoteFromArchive creates and runs, built with the piece's
// script helpers (AddArchiveTableHasDataVariable, AddArchiveTableHasDataHandling,
// AddArchiveTableDeletionStatement) from the tables the archive database holds.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.RemoteDataAccessSQL
{
    public partial class RemoteDataAccessSQL
    {
        private const string ARCHIVE_TABLE_PREFIX = "AArchiveNew";

        /// <summary>
        /// The script of a procedure (@ArchiveQuoteID, @QuoteID, @ErrorMessage, @ErrorLine,
        /// @ErrorNumber) that copies the quote's archived rows of each archived table into the live
        /// tables and then removes them from the archive, in one transaction; it returns 0, or -1
        /// with the error in the output parameters. The archived tables and their columns are read
        /// from the archive database (LiveDatabaseConnection is the connection RestoreQuoteFromArchive
        /// opens on the archive server) and the live database (DatabaseConnection).
        /// </summary>
        private string GenerateRestorationStoredProcedure(string StoredProcedureName, SqlConnection LiveDatabaseConnection, SqlConnection DatabaseConnection, string ArchiveDatabaseWithLinkedServer, string ArchiveServerName, bool IsMasterpointEnvironment, int? ThreadID, int? Spid)
        {
            // The database part of "[LinkedServer.]Database" is queried on the archive server itself.
            string sArchiveDatabase = ArchiveDatabaseWithLinkedServer.Substring(ArchiveDatabaseWithLinkedServer.LastIndexOf('.') + 1);
            List<TableToArchive> tables = new List<TableToArchive>();
            foreach (string sTableName in OrderTablesForRestoration(GetArchivedTableNames(LiveDatabaseConnection, sArchiveDatabase)))
            {
                TableToArchive table = BuildTableToArchive(sTableName,
                    GetRestorableColumns(DatabaseConnection, null, sTableName),
                    GetRestorableColumns(LiveDatabaseConnection, sArchiveDatabase, ARCHIVE_TABLE_PREFIX + sTableName));
                if (table != null)
                    tables.Add(table);
            }

            StringBuilder oSB = new StringBuilder();
            string sIndent = string.Empty;
            oSB.AppendLine("CREATE PROCEDURE " + StoredProcedureName);
            oSB.AppendLine("\t@ArchiveQuoteID bigint, @QuoteID uniqueidentifier, @ErrorMessage varchar(max) OUTPUT, @ErrorLine int OUTPUT, @ErrorNumber int OUTPUT");
            oSB.AppendLine("AS");
            oSB.AppendLine("BEGIN");
            IncreaseIndent(ref sIndent);
            oSB.AppendLine(sIndent + "-- Generated for the archive " + ArchiveDatabaseWithLinkedServer + (string.IsNullOrEmpty(ArchiveServerName) ? string.Empty : " on " + ArchiveServerName) +
                (IsMasterpointEnvironment ? ", Masterpoint environment" : string.Empty) + (ThreadID.HasValue ? ", thread " + ThreadID.Value : string.Empty) + (Spid.HasValue ? ", spid " + Spid.Value : string.Empty));
            oSB.AppendLine(sIndent + "SET NOCOUNT ON;");
            oSB.AppendLine(sIndent + "SET XACT_ABORT ON;");
            foreach (TableToArchive table in tables)
            {
                AddArchiveTableHasDataVariable(oSB, sIndent, table.TableName, ArchiveDatabaseWithLinkedServer);
            }
            oSB.AppendLine(sIndent + "BEGIN TRY");
            IncreaseIndent(ref sIndent);
            oSB.AppendLine(sIndent + "BEGIN TRANSACTION;");
            foreach (TableToArchive table in tables)
            {
                AddArchiveTableHasDataHandling(oSB, sIndent, table.TableName, DatabaseConnection, ArchiveDatabaseWithLinkedServer, table, false);
            }
            // Child rows leave the archive before their parents.
            for (int i = tables.Count - 1; i >= 0; i--)
            {
                oSB.AppendLine(sIndent + "IF @" + tables[i].TableName + "HasData = 1");
                IncreaseIndent(ref sIndent);
                AddArchiveTableDeletionStatement(oSB, sIndent, ArchiveDatabaseWithLinkedServer, tables[i].TableName);
                DecreaseIndent(ref sIndent);
            }
            oSB.AppendLine(sIndent + "COMMIT TRANSACTION;");
            oSB.AppendLine(sIndent + "RETURN 0;");
            DecreaseIndent(ref sIndent);
            oSB.AppendLine(sIndent + "END TRY");
            oSB.AppendLine(sIndent + "BEGIN CATCH");
            IncreaseIndent(ref sIndent);
            oSB.AppendLine(sIndent + "IF @@TRANCOUNT > 0 ROLLBACK TRANSACTION;");
            oSB.AppendLine(sIndent + "SELECT @ErrorMessage = ERROR_MESSAGE(), @ErrorLine = ERROR_LINE(), @ErrorNumber = ERROR_NUMBER();");
            oSB.AppendLine(sIndent + "RETURN -1;");
            DecreaseIndent(ref sIndent);
            oSB.AppendLine(sIndent + "END CATCH");
            DecreaseIndent(ref sIndent);
            oSB.AppendLine("END");
            return oSB.ToString();
        }

        /// <summary>The live names of the tables the archive database keeps (its AArchiveNew tables).</summary>
        private List<string> GetArchivedTableNames(SqlConnection ArchiveConnection, string ArchiveDatabase)
        {
            List<string> names = new List<string>();
            using (SqlCommand command = CreateCommand(ArchiveConnection, "SELECT SUBSTRING(name, LEN(@Prefix) + 1, 128) FROM [" + ArchiveDatabase + "].sys.tables WHERE name LIKE @Prefix + '%'", CommandType.Text))
            {
                command.Parameters.AddWithValue("@Prefix", ARCHIVE_TABLE_PREFIX);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        names.Add(reader.GetString(0));
                }
            }
            return names;
        }

        /// <summary>
        /// The columns of a table that an INSERT can write (no computed or rowversion columns),
        /// in their order, with whether each is the identity column.
        /// </summary>
        private List<KeyValuePair<string, bool>> GetRestorableColumns(SqlConnection Connection, string Database, string TableName)
        {
            string sPrefix = Database == null ? string.Empty : "[" + Database + "].";
            List<KeyValuePair<string, bool>> columns = new List<KeyValuePair<string, bool>>();
            using (SqlCommand command = CreateCommand(Connection, "SELECT c.name, c.is_identity FROM " + sPrefix + "sys.columns c INNER JOIN " + sPrefix + "sys.tables t ON t.object_id = c.object_id " +
                "INNER JOIN " + sPrefix + "sys.types ty ON ty.user_type_id = c.user_type_id WHERE t.name = @TableName AND c.is_computed = 0 AND ty.name NOT IN ('timestamp', 'rowversion') ORDER BY c.column_id", CommandType.Text))
            {
                command.Parameters.AddWithValue("@TableName", TableName);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        columns.Add(new KeyValuePair<string, bool>(reader.GetString(0), reader.GetBoolean(1)));
                }
            }
            return columns;
        }

        /// <summary>
        /// Quotes, then LineItemMaster, then LineItems (the price-mod tables read the restored
        /// LineItems), then the other tables by name.
        /// </summary>
        internal static List<string> OrderTablesForRestoration(IEnumerable<string> TableNames)
        {
            string[] first = { "Quotes", "LineItemMaster", "LineItems" };
            List<string> ordered = new List<string>(TableNames);
            ordered.Sort((a, b) =>
            {
                int ia = Array.FindIndex(first, f => string.Equals(f, a, StringComparison.OrdinalIgnoreCase));
                int ib = Array.FindIndex(first, f => string.Equals(f, b, StringComparison.OrdinalIgnoreCase));
                ia = ia < 0 ? first.Length : ia;
                ib = ib < 0 ? first.Length : ib;
                return ia != ib ? ia.CompareTo(ib) : string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
            });
            return ordered;
        }

        /// <summary>
        /// The live table with the columns that both it and its archive table hold (in the live
        /// order); null when they share none.
        /// </summary>
        internal static TableToArchive BuildTableToArchive(string TableName, List<KeyValuePair<string, bool>> LiveColumns, List<KeyValuePair<string, bool>> ArchiveColumns)
        {
            List<string> columns = new List<string>();
            bool hasIdentity = false;
            foreach (KeyValuePair<string, bool> column in LiveColumns)
            {
                if (ArchiveColumns.Exists(a => string.Equals(a.Key, column.Key, StringComparison.OrdinalIgnoreCase)))
                {
                    columns.Add(column.Key);
                    hasIdentity |= column.Value;
                }
            }
            if (columns.Count == 0)
                return null;
            return new TableToArchive { TableName = TableName, ColumnList = string.Join(",", columns), HasIdentityColumn = hasIdentity };
        }
    }
}
