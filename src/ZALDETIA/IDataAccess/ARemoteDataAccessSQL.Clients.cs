// The server data layer's calls for clients, contacts, security, versions, projects and the
// add-ons' look-ups, in the style of RemoteDataAccessSQL's pieces: one connection a call (or the
// caller's), text commands with every value as a parameter, rows read into the callers' types.
// Tables named by RemoteDataAccessSQL's own SQL keep its names (Clients, UsersToClients,
// Machines, PayTerms, SalesRep, ClientsToSalesRep, ClientNoteTypes, Applications, Versions,
// Configurators, BrandVersions, PricingProfileAssociations, Users, Quotes); the others are named
// after the records they hold and the procedure parameters that write them (ClientContacts after
// UpdateClientContact, Projects after UpdateProjectName, BusinessSegments after
// AddEditBusinessSegments).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.IDataAccess
{
    public abstract partial class ARemoteDataAccessSQL
    {
        #region Clients
        /// <summary>The client's row of Clients; null when none is stored under the ID.</summary>
        public virtual ClientData GetClientData(Guid ClientID)
        {
            // Each call opens its own connection through GetSqlConnection, and the using blocks
            // dispose the connection and the command whether the read succeeds or throws. Later
            // methods follow the same pattern unless they take the caller's connection.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT * FROM Clients WHERE ClientID = @ClientID", CommandType.Text))
            {
                // The ID always travels as a parameter and is never spliced into the SQL text.
                // This holds for every value in this file.
                command.Parameters.AddWithValue("@ClientID", ClientID);
                // SELECT * hands ReadClientData every column of the row, so a column added to
                // Clients reaches ClientData once a property of the same name exists.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Only the first row is read. If the table ever held two rows with the same
                    // ClientID, the later ones would be ignored.
                    return reader.Read() ? ReadClientData(reader) : null;
                }
            }
        }

        /// <summary>
        /// A Clients row as ClientData: each column fills the property of its name (any case),
        /// ExtraField1..ExtraField25 fill ExtraFields[0..24]; NULL columns and columns without a
        /// property leave the defaults (-1 for the unset markups and taxes).
        /// </summary>
        protected static ClientData ReadClientData(IDataRecord Record)
        {
            // The new ClientData supplies every default. The loop below only overwrites a property
            // when its column holds a non-NULL value, so the constructor's values (-1 for unset
            // markups and taxes) are what a NULL column leaves behind.
            ClientData client = new ClientData();
            // Columns are matched to properties by name, not by position, so the column order of
            // Clients does not matter.
            for (int i = 0; i < Record.FieldCount; i++)
            {
                // A NULL column is skipped rather than written. This keeps the default and avoids
                // converting DBNull, which Convert.ChangeType and new Guid would reject.
                if (Record.IsDBNull(i))
                    continue;
                // GetName gives the column name as the reader reports it. The matching below
                // ignores case, so "clientname" and "ClientName" reach the same property.
                string name = Record.GetName(i);
                object value = Record.GetValue(i);
                int extraField;
                // "ExtraField" is ten characters long, so Substring(10) is the numeric suffix. For
                // example, "ExtraField3" parses to 3. NumberStyles.None rejects signs, spaces and
                // separators, so "ExtraField+3" does not parse and falls through to the property
                // lookup below.
                if (name.StartsWith("ExtraField", StringComparison.OrdinalIgnoreCase) && int.TryParse(name.Substring(10), NumberStyles.None, CultureInfo.InvariantCulture, out extraField))
                {
                    // The suffix is 1-based, while ExtraFields is 0-based. "ExtraField3" therefore
                    // lands in ExtraFields[2], and "ExtraField0" or a suffix beyond the array's
                    // length is dropped.
                    if (extraField >= 1 && extraField <= client.ExtraFields.Length)
                        client.ExtraFields[extraField - 1] = Convert.ToString(value, CultureInfo.InvariantCulture);
                    // A column that parsed as an extra field never reaches the property lookup,
                    // even when its number was out of range.
                    continue;
                }
                // IgnoreCase lets column names differ in case from property names. Only public
                // instance properties qualify.
                PropertyInfo property = typeof(ClientData).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                // Columns without a writable property are skipped. So are array properties, which
                // are filled only through the extra-field branch above.
                if (property == null || !property.CanWrite || property.PropertyType.IsArray)
                    continue;
                // A Guid needs its own path because Convert.ChangeType cannot produce a Guid. A
                // uniqueidentifier column already arrives as Guid, while a textual column is
                // parsed with new Guid, which throws on a malformed string. Every other type is
                // converted to the property's type, or to the underlying type of a Nullable<T>: an
                // int column bound for an int? property is converted to int and then stored in it.
                if (property.PropertyType == typeof(Guid))
                    property.SetValue(client, value is Guid ? value : new Guid(value.ToString()), null);
                else
                    property.SetValue(client, Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType, CultureInfo.InvariantCulture), null);
            }
            // A Clients row with no usable columns still answers a ClientData holding only
            // defaults, never null.
            return client;
        }

        /// <summary>The machine's name (Machines.MachineName); empty when the machine is unknown.</summary>
        public virtual string GetMachineName(Guid MachineID)
        {
            // GetName answers an empty string, not null, for an unknown ID.
            return GetName("SELECT MachineName FROM Machines WHERE MachineID = @ID", MachineID);
        }

        /// <summary>The two-step company's name; empty when the company is unknown.</summary>
        public virtual string GetTwoStepCompanyName(Guid CompanyID)
        {
            // Shares GetName with GetMachineName. The command text must name its parameter @ID,
            // because GetName binds only that one.
            return GetName("SELECT Name FROM TwoStepCompanies WHERE TwoStepCompanyID = @ID", CompanyID);
        }

        private string GetName(string CommandText, Guid ID)
        {
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, CommandText, CommandType.Text))
            {
                // The ID is bound under the one name both callers' SQL uses.
                command.Parameters.AddWithValue("@ID", ID);
                // ExecuteScalar answers null when no row matches and DBNull when the row's column
                // is NULL. Both cases collapse to string.Empty below.
                object value = command.ExecuteScalar();
                return value == null || value == DBNull.Value ? string.Empty : value.ToString();
            }
        }

        /// <summary>The clients (ID and name) a user works for; a manufacturer's user works for every client.</summary>
        public virtual NameGUIDList GetAllClientsForUser2(Guid UserID, bool IsManufacturer)
        {
            // Always includes inactive clients. Only GetClientsForUser itself lets a caller leave
            // them out.
            return GetClientsForUser(UserID, IsManufacturer, true);
        }

        /// <summary>
        /// The clients (ID and name, by name) of the user's UsersToClients rows, or every client for
        /// a manufacturer; a Status other than 0 marks an inactive client, left out unless asked for.
        /// </summary>
        public virtual NameGUIDList GetClientsForUser(Guid UserID, bool Manufacturer, bool IncludeInactive)
        {
            // Starts empty. A user with no client links, or a query that matches nothing, answers
            // an empty list rather than null.
            NameGUIDList oList = new NameGUIDList();
            // DISTINCT keeps a client once even when several UsersToClients rows link the same
            // user to it.
            string commandText = "SELECT DISTINCT Clients.ClientID, Clients.ClientName FROM Clients ";
            // Only non-manufacturers are limited by the join. A manufacturer's query has no join,
            // so @UserID goes unused there, but it is still bound below.
            if (!Manufacturer)
                commandText += "INNER JOIN UsersToClients ON Clients.ClientID = UsersToClients.ClientID AND UsersToClients.UserID = @UserID ";
            // A NULL Status counts as active, like 0. With IncludeInactive true, the first test
            // passes for every row and the Status tests no longer matter.
            commandText += "WHERE (@IncludeInactive = 1 OR Clients.Status IS NULL OR Clients.Status = 0) ORDER BY Clients.ClientName";
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, commandText, CommandType.Text))
            {
                command.Parameters.AddWithValue("@UserID", UserID);
                // A bool parameter goes to the server as a bit, so true compares equal to 1 in the
                // WHERE clause.
                command.Parameters.AddWithValue("@IncludeInactive", IncludeInactive);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Rows with a NULL ID or NULL name are skipped. GetGuid and GetString
                        // would throw on them.
                        if (!reader.IsDBNull(0) && !reader.IsDBNull(1))
                            oList.Add(new NameGUID { ID = reader.GetGuid(0), Name = reader.GetString(1) });
                    }
                }
            }
            return oList;
        }

        /// <summary>How many notes of the type the client has (ClientNotes by their ClientNoteTypes row).</summary>
        public virtual int ClientNoteCount(Guid ClientID, ClientNoteTypes NoteType)
        {
            // COUNT(*) always answers a row, so the scalar is never null. A client with no such
            // notes counts 0.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT COUNT(*) FROM ClientNotes INNER JOIN ClientNoteTypes ON ClientNotes.NoteTypeID = ClientNoteTypes.ID WHERE ClientNotes.ClientID = @ClientID AND ClientNoteTypes.NoteType = @NoteType", CommandType.Text))
            {
                // A note whose NoteTypeID has no ClientNoteTypes row is not counted, because of
                // the inner join.
                command.Parameters.AddWithValue("@ClientID", ClientID);
                // The enum is sent as its integer value, which is what ClientNoteTypes.NoteType is
                // compared against.
                command.Parameters.AddWithValue("@NoteType", (int)NoteType);
                // Convert.ToInt32 turns the scalar's numeric type into int with the invariant
                // culture.
                return Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The texts of the client's notes of a type, oldest first.</summary>
        public virtual List<string> GetClientNotes(Guid ClientID, ClientNoteTypes NoteType)
        {
            // An empty list, not null, when the client has no notes of the type.
            List<string> notes = new List<string>();
            // Uses the same join and filter as ClientNoteCount, so the count and the list agree.
            // The order is by CreatedDate, oldest first.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT ClientNotes.Note FROM ClientNotes INNER JOIN ClientNoteTypes ON ClientNotes.NoteTypeID = ClientNoteTypes.ID WHERE ClientNotes.ClientID = @ClientID AND ClientNoteTypes.NoteType = @NoteType ORDER BY ClientNotes.CreatedDate", CommandType.Text))
            {
                // The same two parameters as ClientNoteCount: the client's ID and the note type as
                // an integer.
                command.Parameters.AddWithValue("@ClientID", ClientID);
                command.Parameters.AddWithValue("@NoteType", (int)NoteType);
                // The reader and its command are disposed before the connection, in the reverse of
                // the order the using statements opened them.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Notes with a NULL text are dropped from the list, even though
                        // ClientNoteCount still counts their rows.
                        if (!reader.IsDBNull(0))
                            notes.Add(reader.GetString(0));
                    }
                }
            }
            return notes;
        }

        /// <summary>The contacts of a client (ForClient) or of a ship address, as UpdateClientContact stores them.</summary>
        protected virtual ClientContactList GetClientContacts(Guid ClientID, bool ForClient)
        {
            // The list starts empty and stays empty when the client or ship address has no
            // contacts.
            ClientContactList contacts = new ClientContactList();
            // ForClient splits the table into client contacts and ship-address contacts under the
            // same ClientID. Ordering by ID keeps the contacts in the order they were stored.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT ID, Name, Role, Fax, Phone, MobilePhone, Email, SendAck FROM ClientContacts WHERE ClientID = @ClientID AND ForClient = @ForClient ORDER BY ID", CommandType.Text))
            {
                // Which ID this is depends on ForClient: the client's own ID, or the ID the
                // ship-address contacts are stored under.
                command.Parameters.AddWithValue("@ClientID", ClientID);
                // A bool parameter, sent as a bit to match the ForClient column.
                command.Parameters.AddWithValue("@ForClient", ForClient);
                // Each row becomes one ClientContact, built field by field below.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Rows are read in the ID order the query gives.
                    while (reader.Read())
                    {
                        // The ID column is read with GetInt32 and must be a non-NULL int. The "as
                        // string" casts turn a NULL text column into null. SendAck is false when
                        // NULL and otherwise converted to bool.
                        contacts.Add(new ClientContact
                        {
                            ClientContactID = reader.GetInt32(0),
                            Name = reader["Name"] as string,
                            Role = reader["Role"] as string,
                            Fax = reader["Fax"] as string,
                            Phone = reader["Phone"] as string,
                            MobilePhone = reader["MobilePhone"] as string,
                            Email = reader["Email"] as string,
                            SendOrderAckToThisFax = reader["SendAck"] != DBNull.Value && Convert.ToBoolean(reader["SendAck"], CultureInfo.InvariantCulture)
                        });
                    }
                }
            }
            // The contacts come back in the order of their IDs.
            return contacts;
        }
        #endregion

        #region Contacts (clsContacts, part 013, for manufacturer users)
        /// <summary>
        /// A single list shared by the INSERT, the SELECT in GetContact, and the parameter loop in
        /// AddContact. Its order must match the values array in AddContact, and each name doubles
        /// as a column name and a parameter name.
        /// </summary>
        private const string CONTACT_COLUMNS = "IntegrationID, Name, Addr1, Addr2, City, State, Zip, County, Country, Phone, MobilePhone, Fax, Email, CustomerInfo";

        /// <summary>
        /// Stores the contact under its ClientID (insert or update) for the user and stamps
        /// LastUpdated with the server's time, which GetContactLastUpdated then answers.
        /// </summary>
        public virtual void AddContact(ClientsStruct oCD, Guid userID)
        {
            // An upsert keyed on ClientID: the row's existence chooses UPDATE or INSERT.
            // LastUpdated takes GETDATE(), the server's clock, never the caller's.
            const string sql = @"IF EXISTS (SELECT 1 FROM Contacts WHERE ClientID = @ClientID)
                                    UPDATE Contacts SET UserID = @UserID, IntegrationID = @IntegrationID, Name = @Name, Addr1 = @Addr1, Addr2 = @Addr2,
                                        City = @City, State = @State, Zip = @Zip, County = @County, Country = @Country, Phone = @Phone,
                                        MobilePhone = @MobilePhone, Fax = @Fax, Email = @Email, CustomerInfo = @CustomerInfo, LastUpdated = GETDATE()
                                    WHERE ClientID = @ClientID
                                 ELSE
                                    INSERT INTO Contacts (ClientID, UserID, " + CONTACT_COLUMNS + @", LastUpdated)
                                    VALUES (@ClientID, @UserID, @IntegrationID, @Name, @Addr1, @Addr2, @City, @State, @Zip, @County, @Country, @Phone,
                                        @MobilePhone, @Fax, @Email, @CustomerInfo, GETDATE())";
            // The whole upsert runs as one batch through a single ExecuteNonQuery on this
            // connection.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, sql, CommandType.Text))
            {
                // ClientID and UserID are bound on their own because they are not in
                // CONTACT_COLUMNS.
                command.Parameters.AddWithValue("@ClientID", oCD.ClientID);
                // The row's UserID is overwritten on every save, so it always holds the user who
                // saved the contact last.
                command.Parameters.AddWithValue("@UserID", userID);
                // The values must sit in the same order as CONTACT_COLUMNS. Swapping two entries
                // here would store each field in the other's column without any error.
                object[] values = { oCD.IntegrationID, oCD.Name, oCD.Addr1, oCD.Addr2, oCD.City, oCD.State, oCD.Zip, oCD.County, oCD.Country, oCD.Phone, oCD.MobilePhone, oCD.Fax, oCD.Email, oCD.CustomerInfo };
                // Splitting on ", " gives the fourteen column names in order, for example
                // "IntegrationID" first and "CustomerInfo" last.
                string[] columns = CONTACT_COLUMNS.Split(new[] { ", " }, StringSplitOptions.None);
                // The loop runs over the columns' count, so values must hold at least as many
                // entries.
                for (int i = 0; i < columns.Length; i++)
                {
                    // AddWithValue with a null value leaves the parameter without a value, and
                    // SqlClient then reports it as not supplied. That is why each null field is
                    // sent as DBNull.Value, which stores NULL.
                    command.Parameters.AddWithValue("@" + columns[i], values[i] ?? DBNull.Value);
                }
                // The row count is not checked. Either branch of the upsert writes exactly one
                // row.
                command.ExecuteNonQuery();
            }
        }

        /// <summary>When the server last stored the contact; DateTime.MinValue when it holds none.</summary>
        public virtual DateTime GetContactLastUpdated(Guid ClientID)
        {
            // Reads only the stamp that AddContact writes, without loading the contact.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT LastUpdated FROM Contacts WHERE ClientID = @ClientID", CommandType.Text))
            {
                // The client ID is the contact's key, as in AddContact.
                command.Parameters.AddWithValue("@ClientID", ClientID);
                // Null for no row and DBNull for a NULL stamp. Both answer DateTime.MinValue,
                // which is earlier than any stored date.
                object value = command.ExecuteScalar();
                // A stored stamp converts straight to DateTime with the invariant culture.
                return value == null || value == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The stored contact with its LastUpdated as LastServerUpdate (what the next save compares);
        /// only the ID is set when the server holds none.
        /// </summary>
        public virtual ClientsStruct GetContact(Guid ClientID)
        {
            // The ID is set before the read, so the caller gets a struct carrying the asked-for ID
            // even when no row exists.
            ClientsStruct contact = new ClientsStruct { ClientID = ClientID };
            // Reads the same column list AddContact writes, plus the LastUpdated stamp.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT " + CONTACT_COLUMNS + ", LastUpdated FROM Contacts WHERE ClientID = @ClientID", CommandType.Text))
            {
                // Looks the contact up by the client ID it was stored under.
                command.Parameters.AddWithValue("@ClientID", ClientID);
                // At most one row is expected, because AddContact keeps a single row for each
                // ClientID.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // With no row, every text field keeps the struct's default and
                    // LastServerUpdate is never set.
                    if (reader.Read())
                    {
                        // This helper turns a NULL column into an empty string, so the loaded text
                        // fields are never null.
                        Func<string, string> s = column => reader[column] as string ?? string.Empty;
                        // The IntegrationID is read back as text, NULL becoming empty.
                        contact.IntegrationID = s("IntegrationID");
                        // Each field is read through the helper under its CONTACT_COLUMNS name.
                        contact.Name = s("Name"); contact.Addr1 = s("Addr1"); contact.Addr2 = s("Addr2");
                        // The city, state and zip columns, each empty when NULL.
                        contact.City = s("City"); contact.State = s("State"); contact.Zip = s("Zip");
                        // The county, country and phone columns, read the same way.
                        contact.County = s("County"); contact.Country = s("Country"); contact.Phone = s("Phone");
                        // The mobile phone, fax and email columns, read the same way.
                        contact.MobilePhone = s("MobilePhone"); contact.Fax = s("Fax"); contact.Email = s("Email");
                        // The last of the CONTACT_COLUMNS fields.
                        contact.CustomerInfo = s("CustomerInfo");
                        // A NULL stamp reads as DateTime.MinValue, the same value
                        // GetContactLastUpdated gives for a missing row.
                        contact.LastServerUpdate = reader["LastUpdated"] == DBNull.Value ? DateTime.MinValue : (DateTime)reader["LastUpdated"];
                    }
                }
            }
            // Either the loaded contact or the ID-only struct.
            return contact;
        }

        /// <summary>
        /// Deletes the contact stored under the client ID. A missing row is not an error: nothing
        /// is deleted and nothing is reported.
        /// </summary>
        public virtual void DeleteContact(Guid ClientID)
        {
            // A connection of its own, as with the other single-statement calls.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "DELETE FROM Contacts WHERE ClientID = @ClientID", CommandType.Text))
            {
                // The client ID is the only key the delete uses.
                command.Parameters.AddWithValue("@ClientID", ClientID);
                // The count of deleted rows is discarded.
                command.ExecuteNonQuery();
            }
        }
        #endregion

        #region Quote payments, machines and locks
        /// <summary>
        /// Saves a payment (cash deposit) of the quote: a PaymentID of 0 is a new row, whose identity
        /// is answered; any other ID updates its row and is answered as it is.
        /// </summary>
        public virtual int SaveQuotePayment(Guid QuoteID, QuotePayment Payment)
        {
            // The SET list and the column list below must name the same columns, and each column's
            // parameter carries its name. Only one of the two is used, depending on PaymentID.
            const string set = "QuoteID = @QuoteID, ClientID = @ClientID, Amount = @Amount, Description = @Description, PaymentDate = @PaymentDate, PaymentType = @PaymentType, " +
                "PaymentStatus = @PaymentStatus, VoidStatus = @VoidStatus, ErrorMessage = @ErrorMessage, PaymentXMLData = @PaymentXMLData, IsRefund = @IsRefund, HasRefund = @HasRefund, " +
                "RefundDate = @RefundDate, RefundXMLData = @RefundXMLData, RefundedPaymentID = @RefundedPaymentID, RefundedPaymentQuoteID = @RefundedPaymentQuoteID, " +
                "AmountRemainingForRefund = @AmountRemainingForRefund, CreditCardNumber = @CreditCardNumber, CreditCardExpirationDate = @CreditCardExpirationDate, " +
                "NameOnCard = @NameOnCard, CreditCardStreetAddress = @CreditCardStreetAddress, CreditCardZipCode = @CreditCardZipCode";
            // This list feeds the INSERT twice: once as the column list, and once, after the
            // Replace, as the parameter list.
            const string columns = "QuoteID, ClientID, Amount, Description, PaymentDate, PaymentType, PaymentStatus, VoidStatus, ErrorMessage, PaymentXMLData, IsRefund, HasRefund, " +
                "RefundDate, RefundXMLData, RefundedPaymentID, RefundedPaymentQuoteID, AmountRemainingForRefund, CreditCardNumber, CreditCardExpirationDate, NameOnCard, " +
                "CreditCardStreetAddress, CreditCardZipCode";
            // Replace turns "QuoteID, ClientID, ..." into "QuoteID, @ClientID, ...", and the
            // leading "@" supplies the first one, giving "@QuoteID, @ClientID, ...". The INSERT
            // answers SCOPE_IDENTITY() as int, the ID created in this batch. The UPDATE answers
            // @PaymentID itself, whether or not a row matched.
            string sql = Payment.PaymentID == 0
                ? "INSERT INTO QuotePayments (" + columns + ") VALUES (@" + columns.Replace(", ", ", @") + "); SELECT CAST(SCOPE_IDENTITY() AS int)"
                : "UPDATE QuotePayments SET " + set + " WHERE PaymentID = @PaymentID; SELECT @PaymentID";
            // One command does both the write and the read of the answered ID.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, sql, CommandType.Text))
            {
                // A short alias for the parameter collection.
                SqlParameterCollection p = command.Parameters;
                // Bound in both cases. The INSERT's text never refers to @PaymentID, and the
                // server ignores the unused parameter.
                p.AddWithValue("@PaymentID", Payment.PaymentID);
                // The payment is stored under the QuoteID argument, not under any quote ID the
                // payment object may carry.
                p.AddWithValue("@QuoteID", QuoteID);
                // The client comes from the payment object.
                p.AddWithValue("@ClientID", Payment.ClientID);
                // The amount, stored as given.
                p.AddWithValue("@Amount", Payment.Amount);
                // Optional text fields are sent as DBNull when null, for the same reason as in
                // AddContact.
                p.AddWithValue("@Description", (object)Payment.Description ?? DBNull.Value);
                // The payment date passes through GetValidSQLDateTime before it is bound.
                p.AddWithValue("@PaymentDate", GetValidSQLDateTime(Payment.Date));
                // The enums are stored as their integer values.
                p.AddWithValue("@PaymentType", (int)Payment.PaymentType);
                // The payment status, as an integer.
                p.AddWithValue("@PaymentStatus", (int)Payment.PaymentStatus);
                // The void status, as an integer.
                p.AddWithValue("@VoidStatus", (int)Payment.VoidStatus);
                // The error message, NULL when there is none.
                p.AddWithValue("@ErrorMessage", (object)Payment.ErrorMessage ?? DBNull.Value);
                // The payment's XML data, NULL when there is none.
                p.AddWithValue("@PaymentXMLData", (object)Payment.PaymentXMLData ?? DBNull.Value);
                // The two refund flags, sent as bits.
                p.AddWithValue("@IsRefund", Payment.IsRefund);
                p.AddWithValue("@HasRefund", Payment.HasRefund);
                // DateTime.MinValue means "no refund date" and is stored as NULL. Any other date
                // goes through GetValidSQLDateTime.
                p.AddWithValue("@RefundDate", Payment.RefundDate == DateTime.MinValue ? (object)DBNull.Value : GetValidSQLDateTime(Payment.RefundDate));
                // The refund's XML data, NULL when there is none.
                p.AddWithValue("@RefundXMLData", (object)Payment.RefundXMLData ?? DBNull.Value);
                // The refunded payment's ID and quote are stored as given, without a null check.
                p.AddWithValue("@RefundedPaymentID", Payment.RefundedPaymentID);
                p.AddWithValue("@RefundedPaymentQuoteID", Payment.RefundedPaymentQuoteID);
                // The amount left for refund, stored as given.
                p.AddWithValue("@AmountRemainingForRefund", Payment.AmountRemainingForRefund);
                // The card fields are optional text, each NULL when not set.
                p.AddWithValue("@CreditCardNumber", (object)Payment.CreditCardNumber ?? DBNull.Value);
                // The card's expiration date, NULL when not set.
                p.AddWithValue("@CreditCardExpirationDate", (object)Payment.CreditCardExpirationDate ?? DBNull.Value);
                // The name on the card, NULL when not set.
                p.AddWithValue("@NameOnCard", (object)Payment.NameOnCard ?? DBNull.Value);
                // The card's street address, NULL when not set.
                p.AddWithValue("@CreditCardStreetAddress", (object)Payment.CreditCardStreetAddress ?? DBNull.Value);
                // The card's zip code, NULL when not set.
                p.AddWithValue("@CreditCardZipCode", (object)Payment.CreditCardZipCode ?? DBNull.Value);
                // The scalar is the new identity after an insert, or the same PaymentID after an
                // update. A caller holding a payment with PaymentID 0 should take this value as
                // the payment's ID from then on.
                return Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Records that the quote, as last modified, is held by the user on the machine (one row a quote, user and machine).</summary>
        public virtual void AddQuoteToUserAndMachine(Guid quoteID, DateTime quoteLastModified, Guid machineID, Guid userID)
        {
            // An upsert on the triple (QuoteID, UserID, MachineID): an existing row only gets its
            // QuoteLastModified moved, and otherwise a row is inserted. This keeps at most one row
            // for each quote, user and machine through this call.
            const string sql = @"IF EXISTS (SELECT 1 FROM QuotesToUsersAndMachines WHERE QuoteID = @QuoteID AND UserID = @UserID AND MachineID = @MachineID)
                                    UPDATE QuotesToUsersAndMachines SET QuoteLastModified = @QuoteLastModified WHERE QuoteID = @QuoteID AND UserID = @UserID AND MachineID = @MachineID
                                 ELSE
                                    INSERT INTO QuotesToUsersAndMachines (QuoteID, UserID, MachineID, QuoteLastModified) VALUES (@QuoteID, @UserID, @MachineID, @QuoteLastModified)";
            // One batch on a connection of its own.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, sql, CommandType.Text))
            {
                // The three keys of the row.
                command.Parameters.AddWithValue("@QuoteID", quoteID);
                // The user half of the key.
                command.Parameters.AddWithValue("@UserID", userID);
                // The machine half of the key.
                command.Parameters.AddWithValue("@MachineID", machineID);
                // The stored modification time passes through GetValidSQLDateTime first.
                command.Parameters.AddWithValue("@QuoteLastModified", GetValidSQLDateTime(quoteLastModified));
                // The row count is not returned. Either branch writes one row.
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Locks the quote for the user alone (Guid.Empty for the server's own processing): true when
        /// the quote was free or already locked by the same user, false when another holds it.
        /// </summary>
        public virtual bool LockQuoteExclusive(Guid QuoteID, Guid UserID)
        {
            // UPDLOCK with HOLDLOCK keeps a key-range lock on the quote's QuoteLocks rows until
            // the transaction ends. Two concurrent callers therefore cannot both see the quote as
            // free and both insert. Example: user A holds the quote. B's call finds a row with a
            // UserID other than B's and answers 0. A's own repeat call finds none, refreshes
            // LockReason and LockedDate on the existing row, and answers 1.
            const string sql = @"IF EXISTS (SELECT 1 FROM QuoteLocks WITH (UPDLOCK, HOLDLOCK) WHERE QuoteID = @QuoteID AND UserID <> @UserID)
                                    SELECT 0
                                 ELSE
                                 BEGIN
                                    IF EXISTS (SELECT 1 FROM QuoteLocks WHERE QuoteID = @QuoteID)
                                        UPDATE QuoteLocks SET LockReason = @LockReason, LockedDate = GETDATE() WHERE QuoteID = @QuoteID
                                    ELSE
                                        INSERT INTO QuoteLocks (QuoteID, UserID, LockReason, LockedDate) VALUES (@QuoteID, @UserID, @LockReason, GETDATE())
                                    SELECT 1
                                 END";
            // BeginTransaction needs an open connection, so this method relies on GetSqlConnection
            // handing one back already open.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlTransaction transaction = connection.BeginTransaction())
            using (SqlCommand command = CreateCommand(connection, sql, CommandType.Text))
            {
                // SqlClient refuses to run a command on a connection with a pending local
                // transaction unless the command is enlisted in that transaction.
                command.Transaction = transaction;
                // The quote being locked, and the user taking the lock.
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                command.Parameters.AddWithValue("@UserID", UserID);
                // Every lock taken here records the reason LockedByUser, as its integer value.
                command.Parameters.AddWithValue("@LockReason", (int)LockReason.LockedByUser);
                // The batch answers 1 or 0 from its SELECT, and 1 means this user now holds the
                // lock.
                bool locked = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture) == 1;
                // The commit releases the locks. It runs even when the answer is false, because
                // nothing was written in that case.
                transaction.Commit();
                // The result is read before the commit, so it reflects the state the lock check
                // saw.
                return locked;
            }
        }

        /// <summary>Releases the user's lock on the quote; false when the user held none.</summary>
        public virtual bool UnlockQuote(Guid QuoteID, Guid UserID)
        {
            // Only a row belonging to this user is deleted, so another user's lock on the quote is
            // never released here.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "DELETE FROM QuoteLocks WHERE QuoteID = @QuoteID AND UserID = @UserID", CommandType.Text))
            {
                // The lock is released only when both the quote and the user match.
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                command.Parameters.AddWithValue("@UserID", UserID);
                // ExecuteNonQuery answers the number of deleted rows, so 0 means the user held no
                // lock.
                return command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>Sets the quote's error status and message (status 0 with no message clears the error).</summary>
        public virtual void UpdateQuoteErrorStatusAndMessage(Guid QuoteID, int Status, string Message)
        {
            // Writes both columns together. There is no check that the quote exists, so an unknown
            // QuoteID changes nothing.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "UPDATE Quotes SET ErrorStatus = @ErrorStatus, ErrorMessage = @ErrorMessage WHERE QuoteID = @QuoteID", CommandType.Text))
            {
                // The quote whose error columns are written.
                command.Parameters.AddWithValue("@QuoteID", QuoteID);
                // The status is stored as given.
                command.Parameters.AddWithValue("@ErrorStatus", Status);
                // A null message stores NULL.
                command.Parameters.AddWithValue("@ErrorMessage", (object)Message ?? DBNull.Value);
                // The row count is discarded.
                command.ExecuteNonQuery();
            }
        }
        #endregion

        #region Security
        /// <summary>The user's own rights: each UsersToSecuritySettings row under its setting's name.</summary>
        protected virtual string GetUserSecurityXML(SqlConnection Connection, Guid UserID)
        {
            // Runs on the caller's connection, which ReadSecurityXML does not dispose. A user with
            // no rows gives an empty Security element.
            return ReadSecurityXML(Connection, "SELECT SecuritySettings.Name, UsersToSecuritySettings.UserValue FROM UsersToSecuritySettings INNER JOIN SecuritySettings ON UsersToSecuritySettings.SecuritySettingID = SecuritySettings.SecuritySettingID WHERE UsersToSecuritySettings.UserID = @ID", UserID);
        }

        /// <summary>The rights of the user's groups; a setting the groups give differently takes the highest value.</summary>
        protected virtual string GetGroupSecurityXML(SqlConnection Connection, Guid UserID)
        {
            // GROUP BY the setting name makes each name appear once, and MAX picks the highest
            // value among the user's groups. Example: groups giving 1 and 3 for one setting yield
            // 3.
            return ReadSecurityXML(Connection, "SELECT SecuritySettings.Name, MAX(GroupsToSecuritySettings.GroupValue) FROM GroupsToSecuritySettings INNER JOIN SecuritySettings ON GroupsToSecuritySettings.SecuritySettingID = SecuritySettings.SecuritySettingID INNER JOIN UsersToGroups ON GroupsToSecuritySettings.GroupID = UsersToGroups.GroupID WHERE UsersToGroups.UserID = @ID GROUP BY SecuritySettings.Name", UserID);
        }

        /// <summary>The client's restrictions: each ClientsToSecuritySettings row under its setting's name.</summary>
        protected virtual string GetClientSecurityXML(Guid ClientID, SqlConnection Connection)
        {
            // Runs on the caller's connection, like the user and group reads.
            return ReadSecurityXML(Connection, "SELECT SecuritySettings.Name, ClientsToSecuritySettings.ClientValue FROM ClientsToSecuritySettings INNER JOIN SecuritySettings ON ClientsToSecuritySettings.SecuritySettingID = SecuritySettings.SecuritySettingID WHERE ClientsToSecuritySettings.ClientID = @ID", ClientID);
        }

        private string ReadSecurityXML(SqlConnection Connection, string CommandText, Guid ID)
        {
            // The command is created on the connection the caller passed in.
            using (SqlCommand command = CreateCommand(Connection, CommandText, CommandType.Text))
            {
                // All three queries name their key @ID.
                command.Parameters.AddWithValue("@ID", ID);
                // The reader is disposed once the XML is built.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // BuildSecurityXML consumes the reader until no rows are left.
                    return BuildSecurityXML(reader);
                }
            }
        }

        /// <summary>
        /// The rights document XMLMerger and ValidateSecurity read, from rows of (setting name,
        /// value): &lt;Security&gt;&lt;Name&gt;value&lt;/Name&gt;&lt;/Security&gt;. A name read twice keeps its
        /// last value; rows without a name are left out.
        /// </summary>
        protected static string BuildSecurityXML(IDataReader Reader)
        {
            // An empty root is kept. No rows give an empty Security element.
            XElement security = new XElement("Security");
            // Every row is read in the order the query returns.
            while (Reader.Read())
            {
                // A row with a NULL setting name cannot become an element and is skipped.
                if (Reader.IsDBNull(0))
                    continue;
                // SetElementValue replaces an existing child of the same name, so a name read
                // twice keeps the later value. Example: ("Setting1", 1) then ("Setting1", 3)
                // yields a single Setting1 element holding 3. A NULL value becomes an empty
                // string, which keeps an empty element, where a null would have removed it. A name
                // that is not a valid XML name makes XElement throw.
                security.SetElementValue(Reader.GetString(0), Reader.IsDBNull(1) ? string.Empty : Convert.ToString(Reader.GetValue(1), CultureInfo.InvariantCulture));
            }
            // Written without indentation or line breaks, as one line of XML.
            return security.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The applications users and groups are given (Applications: ID and name).</summary>
        protected virtual ApplicationsList GetApplications()
        {
            // The list starts empty and stays empty when the table has no rows.
            ApplicationsList applications = new ApplicationsList();
            // Reads the whole table, with no filter.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT ApplicationID, ApplicationName FROM Applications", CommandType.Text))
            using (SqlDataReader reader = command.ExecuteReader())
            {
                // Each row becomes one Applications entry.
                while (reader.Read())
                {
                    // The ID must be non-NULL for GetGuid. A NULL name becomes an empty string.
                    applications.Add(new Applications { ApplicationID = reader.GetGuid(0), ApplicationName = reader.IsDBNull(1) ? string.Empty : reader.GetString(1) });
                }
            }
            // Rows come back in whatever order the server reads them, since the query has no ORDER
            // BY.
            return applications;
        }

        /// <summary>Stamps Users.LastUpdated of the users the pricing profile reaches: its own users and the users of its clients.</summary>
        protected virtual void UpdateUserLastServerUpdateForPricingPofile(SqlConnection Connection, int ProfileID)
        {
            // Reaches users in two ways: directly, through associations of the user type, and
            // indirectly, through UsersToClients for associations of the client type. A user
            // reached both ways is still updated once, because the WHERE clause tests each Users
            // row a single time.
            const string sql = @"UPDATE Users SET LastUpdated = GETDATE()
                                 WHERE UserID IN (SELECT AssociationID FROM PricingProfileAssociations WHERE ProfileID = @ProfileID AND AssociationType = @UserType)
                                    OR UserID IN (SELECT UsersToClients.UserID FROM UsersToClients INNER JOIN PricingProfileAssociations
                                                  ON UsersToClients.ClientID = PricingProfileAssociations.AssociationID
                                                  WHERE PricingProfileAssociations.ProfileID = @ProfileID AND PricingProfileAssociations.AssociationType = @ClientType)";
            // Runs on the caller's connection, so it can join the caller's pending work on that
            // connection.
            using (SqlCommand command = CreateCommand(Connection, sql, CommandType.Text))
            {
                // The profile whose users are stamped.
                command.Parameters.AddWithValue("@ProfileID", ProfileID);
                // Association types 0 (user) and 1 (client) decide which of the two subqueries an
                // association row feeds.
                command.Parameters.AddWithValue("@UserType", 0);
                // The client association type, as the second subquery filters it.
                command.Parameters.AddWithValue("@ClientType", 1);
                // The number of stamped users is not returned.
                command.ExecuteNonQuery();
            }
        }
        #endregion

        #region Versions
        /// <summary>The PK version's XML (Versions.PKVersionXML) of the configurator type; empty when none is stored.</summary>
        protected virtual string GetPKVersionXML(int ConfiguratorType, int PKVersion)
        {
            // WITH (NOLOCK) reads the rows without waiting on other transactions' locks, so the
            // read can see data those transactions have not committed.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT Versions.PKVersionXML FROM Versions WITH (NOLOCK) INNER JOIN Configurators ON Configurators.ConfiguratorID = Versions.ConfiguratorID WHERE Configurators.ConfiguratorType = @ConfiguratorType AND Versions.PKVersion = @PKVersion", CommandType.Text))
            {
                // The configurator is chosen by its type through the join, not by its ID.
                command.Parameters.AddWithValue("@ConfiguratorType", ConfiguratorType);
                // The PK version number to look up.
                command.Parameters.AddWithValue("@PKVersion", PKVersion);
                // Null when no row matches, DBNull when the column is NULL.
                object value = command.ExecuteScalar();
                // Both missing cases answer an empty string.
                return value == null || value == DBNull.Value ? string.Empty : value.ToString();
            }
        }

        /// <summary>The PK version of each brand (BrandVersions.BrandPKVersion, the highest one) in the configurator's PK version, by brand ID.</summary>
        protected virtual Dictionary<int, int> GetBrandPKVersions(int ConfiguratorType, int PKVersion)
        {
            // Keys are brand IDs, and values are that brand's highest BrandPKVersion.
            Dictionary<int, int> versions = new Dictionary<int, int>();
            // GROUP BY BrandID with MAX gives one row for each brand, so the dictionary never
            // meets a duplicate key.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT BrandID, MAX(BrandPKVersion) FROM BrandVersions WITH (NOLOCK) WHERE ConfiguratorType = @ConfiguratorType AND PKVersion = @PKVersion GROUP BY BrandID", CommandType.Text))
            {
                // The configurator type and PK version filter BrandVersions directly.
                command.Parameters.AddWithValue("@ConfiguratorType", ConfiguratorType);
                // The PK version the brand versions belong to.
                command.Parameters.AddWithValue("@PKVersion", PKVersion);
                // Each row is a brand ID and its highest version.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // One dictionary entry for each row read.
                    while (reader.Read())
                    {
                        // The indexer assigns rather than adds, so a repeated key would overwrite
                        // instead of throwing.
                        versions[Convert.ToInt32(reader[0], CultureInfo.InvariantCulture)] = Convert.ToInt32(reader[1], CultureInfo.InvariantCulture);
                    }
                }
            }
            // An empty dictionary when the configurator's PK version has no brand rows.
            return versions;
        }
        #endregion

        #region Projects
        /// <summary>The project's name and opportunity; an empty project when none is stored under the ID.</summary>
        protected virtual ProjectData LoadProject(int ProjectID)
        {
            // The returned project keeps its defaults when no row matches.
            ProjectData project = new ProjectData();
            // A connection of its own for this single read.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT ProjectName, OpportunityID FROM Projects WHERE ProjectID = @ProjectID", CommandType.Text))
            {
                // The project is looked up by its integer ID.
                command.Parameters.AddWithValue("@ProjectID", ProjectID);
                // At most the first row is used.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // No row leaves the empty project.
                    if (reader.Read())
                    {
                        // A NULL name or opportunity is set as null.
                        project.ProjectName = reader["ProjectName"] as string;
                        // The opportunity ID is read as text.
                        project.OpportunityID = reader["OpportunityID"] as string;
                    }
                }
            }
            // Either the loaded project or the empty one.
            return project;
        }

        /// <summary>
        /// The ID of the project a quote belongs to: by its opportunity when project data is kept
        /// for opportunities and the quote has one, else by name; -1 when there is none.
        /// </summary>
        protected virtual int GetProjectID(string ProjectName, string OpportunityID, bool ProjectLevelDataForOpportunities)
        {
            // Shares its lookup rule with AddOrSaveProject through CreateProjectIDCommand, so both
            // find the same project for the same name and opportunity.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateProjectIDCommand(connection, ProjectName, OpportunityID, ProjectLevelDataForOpportunities))
            {
                // Null when no project matches.
                object value = command.ExecuteScalar();
                // -1 marks "no project", which AddOrSaveProject also treats as the signal to
                // insert.
                return value == null || value == DBNull.Value ? -1 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Builds the lookup command without running it. The caller owns and disposes the returned
        /// command.
        /// </summary>
        private SqlCommand CreateProjectIDCommand(SqlConnection Connection, string ProjectName, string OpportunityID, bool ByOpportunity)
        {
            // Lookup by opportunity needs both the setting and a non-empty OpportunityID.
            // Otherwise it falls back to the project name, even when the setting is on.
            ByOpportunity = ByOpportunity && !string.IsNullOrEmpty(OpportunityID);
            // TOP 1 with ORDER BY ProjectID picks the lowest ID when several projects share the
            // key.
            SqlCommand command = CreateCommand(Connection, ByOpportunity
                ? "SELECT TOP 1 ProjectID FROM Projects WHERE OpportunityID = @Key ORDER BY ProjectID"
                : "SELECT TOP 1 ProjectID FROM Projects WHERE ProjectName = @Key ORDER BY ProjectID", CommandType.Text);
            // A null key is sent as DBNull. Under SQL Server's default ANSI_NULLS, "= NULL"
            // matches nothing, so the lookup answers no row and the caller gets -1.
            command.Parameters.AddWithValue("@Key", (object)(ByOpportunity ? OpportunityID : ProjectName) ?? DBNull.Value);
            // The command is returned unexecuted, with its one parameter bound.
            return command;
        }

        /// <summary>
        /// Adds the project, or saves the one stored under its key (see GetProjectID), with its hash
        /// and the last server update; answers its ID and whether a row was written.
        /// </summary>
        protected virtual bool AddOrSaveProject(ProjectData Project, out int ProjectID, DateTime LastServerUpdate, SqlConnection Connection)
        {
            // The lookup mode comes from the application configuration here, rather than from a
            // parameter as in GetProjectID. It is off when no configuration is set.
            bool byOpportunity = m_oAppConfig != null && m_oAppConfig.ProjectLevelDataForOpportunities;
            // Runs on the caller's connection.
            using (SqlCommand find = CreateProjectIDCommand(Connection, Project.ProjectName, Project.OpportunityID, byOpportunity))
            {
                // Null when no project matches the key.
                object value = find.ExecuteScalar();
                // -1 when the key finds no project. Example: a new name with no opportunity gives
                // -1, and the insert branch below is taken.
                ProjectID = value == null || value == DBNull.Value ? -1 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            // A negative ProjectID inserts and answers the new identity. Otherwise the found row
            // is updated and its own ID is answered.
            string sql = ProjectID < 0
                ? "INSERT INTO Projects (ProjectName, OpportunityID, HashCode, LastServerUpdate) VALUES (@ProjectName, @OpportunityID, @HashCode, @LastServerUpdate); SELECT CAST(SCOPE_IDENTITY() AS int)"
                : "UPDATE Projects SET ProjectName = @ProjectName, OpportunityID = @OpportunityID, HashCode = @HashCode, LastServerUpdate = @LastServerUpdate WHERE ProjectID = @ProjectID; SELECT @ProjectID";
            // The same connection the lookup ran on.
            using (SqlCommand command = CreateCommand(Connection, sql, CommandType.Text))
            {
                // Bound in both cases and only used by the UPDATE.
                command.Parameters.AddWithValue("@ProjectID", ProjectID);
                // A null name or opportunity is stored as NULL.
                command.Parameters.AddWithValue("@ProjectName", (object)Project.ProjectName ?? DBNull.Value);
                // The opportunity ID, NULL when not set.
                command.Parameters.AddWithValue("@OpportunityID", (object)Project.OpportunityID ?? DBNull.Value);
                // The project's GetHashCode result is what gets stored as HashCode.
                command.Parameters.AddWithValue("@HashCode", Project.GetHashCode());
                // The given last server update passes through GetValidSQLDateTime.
                command.Parameters.AddWithValue("@LastServerUpdate", GetValidSQLDateTime(LastServerUpdate));
                // Either the new identity or the ID that was found.
                object id = command.ExecuteScalar();
                // No answered ID counts as "no row written", and ProjectID then keeps its
                // looked-up value.
                if (id == null || id == DBNull.Value)
                    return false;
                // ProjectID is reassigned from what the batch answered.
                ProjectID = Convert.ToInt32(id, CultureInfo.InvariantCulture);
                // True: a row was inserted or updated.
                return true;
            }
        }
        #endregion

        #region Look-ups of the customer add-ons (PriroTor 038, PeldaRo 041)
        /// <summary>The reason codes of the kinds asked for (a code of any asked kind), active ones unless IncludeInactive.</summary>
        public virtual List<ReasonCode> GetReasonCodes(bool TouchTime, bool Credit, bool Return, bool Cancel, bool Discount, bool IncludeInactive)
        {
            // A code qualifies when any requested kind flag matches one of its own flags, so
            // passing every flag as false returns no codes. [Return] is bracketed because RETURN
            // is a reserved word in T-SQL.
            const string sql = @"SELECT ID, Code FROM ReasonCodes
                                 WHERE ((@TouchTime = 1 AND TouchTime = 1) OR (@Credit = 1 AND Credit = 1) OR (@Return = 1 AND [Return] = 1)
                                        OR (@Cancel = 1 AND Cancel = 1) OR (@Discount = 1 AND Discount = 1))
                                   AND (@IncludeInactive = 1 OR Active = 1)
                                 ORDER BY Code";
            // An empty list when nothing qualifies.
            List<ReasonCode> codes = new List<ReasonCode>();
            // A connection of its own for this single read.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, sql, CommandType.Text))
            {
                // Each bool goes to the server as a bit and is compared with 1.
                command.Parameters.AddWithValue("@TouchTime", TouchTime);
                // Asks for credit codes.
                command.Parameters.AddWithValue("@Credit", Credit);
                // Asks for return codes.
                command.Parameters.AddWithValue("@Return", Return);
                // Asks for cancel codes.
                command.Parameters.AddWithValue("@Cancel", Cancel);
                // Asks for discount codes.
                command.Parameters.AddWithValue("@Discount", Discount);
                // With IncludeInactive true, the Active test is bypassed.
                command.Parameters.AddWithValue("@IncludeInactive", IncludeInactive);
                // Rows come sorted by Code.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Each row becomes one ReasonCode.
                    while (reader.Read())
                    {
                        // The ID is converted to int. A NULL Code becomes null.
                        codes.Add(new ReasonCode { ID = Convert.ToInt32(reader[0], CultureInfo.InvariantCulture), Code = reader[1] as string });
                    }
                }
            }
            // The list, in Code order.
            return codes;
        }

        /// <summary>The pay term of the code, with the columns SavePayTerm writes; null for an unknown code.</summary>
        public virtual PayTerms GetPayTermByCode(string PayTermsCode)
        {
            // SELECT * reads every PayTerms column. Only the ones named in the initializer below
            // are used.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT PayTerms.* FROM PayTerms WHERE PayTermsCode = @PayTermsCode", CommandType.Text))
            {
                // A null code is sent as DBNull, which matches no row under "=", so the method
                // answers null.
                command.Parameters.AddWithValue("@PayTermsCode", (object)PayTermsCode ?? DBNull.Value);
                // Only the first matching row is used.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // An unknown code answers null rather than an empty PayTerms.
                    if (!reader.Read())
                        return null;
                    // PayTermsID is cast directly and must be a non-NULL uniqueidentifier. NULL
                    // text columns become empty strings, a NULL AlwaysVisible becomes false, and
                    // NULL numbers become 0.
                    return new PayTerms
                    {
                        PayTermsID = (Guid)reader["PayTermsID"],
                        PayTermsCode = reader["PayTermsCode"] as string ?? string.Empty,
                        AlwaysVisible = reader["AlwaysVisible"] != DBNull.Value && Convert.ToBoolean(reader["AlwaysVisible"], CultureInfo.InvariantCulture),
                        Abbrev = reader["Abbrev"] as string ?? string.Empty,
                        Terms = reader["Terms"] as string ?? string.Empty,
                        Notes = reader["Notes"] as string ?? string.Empty,
                        DiscountPct = reader["DiscountPct"] == DBNull.Value ? 0 : Convert.ToDouble(reader["DiscountPct"], CultureInfo.InvariantCulture),
                        DiscountDay = reader["DiscountDay"] == DBNull.Value ? 0 : Convert.ToInt32(reader["DiscountDay"], CultureInfo.InvariantCulture),
                        InvoiceDay = reader["InvoiceDay"] == DBNull.Value ? 0 : Convert.ToInt32(reader["InvoiceDay"], CultureInfo.InvariantCulture)
                    };
                }
            }
        }

        /// <summary>The business segments with the code (every segment for a null code), as AddEditBusinessSegments stores them.</summary>
        public virtual BusinessSegmentList GetBusinessSegments(string Code)
        {
            // Empty when no segment matches.
            BusinessSegmentList segments = new BusinessSegmentList();
            // With a NULL @Code, the first test is true for every row, so all segments come back.
            // Otherwise only exact code matches do.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT ID, Name, Code, IsDefault, SecuritySetting FROM BusinessSegments WHERE @Code IS NULL OR Code = @Code ORDER BY ID", CommandType.Text))
            {
                // A null code is sent as DBNull, which is what makes "@Code IS NULL" true.
                command.Parameters.AddWithValue("@Code", (object)Code ?? DBNull.Value);
                // Rows come sorted by ID.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Each row becomes one BusinessSegment.
                    while (reader.Read())
                    {
                        // A NULL IsDefault reads as false. A NULL SecuritySetting reads as
                        // Guid.Empty. NULL names or codes become null.
                        segments.Add(new BusinessSegment
                        {
                            ID = Convert.ToInt32(reader["ID"], CultureInfo.InvariantCulture),
                            Name = reader["Name"] as string,
                            Code = reader["Code"] as string,
                            IsDefault = reader["IsDefault"] != DBNull.Value && Convert.ToBoolean(reader["IsDefault"], CultureInfo.InvariantCulture),
                            SecuritySetting = reader["SecuritySetting"] == DBNull.Value ? Guid.Empty : (Guid)reader["SecuritySetting"]
                        });
                    }
                }
            }
            // The segments, in ID order.
            return segments;
        }

        /// <summary>The client's sales people (SalesRep through ClientsToSalesRep), by name.</summary>
        public virtual SalesRepList GetSalesPeople(Guid ClientID)
        {
            // Empty when the client has no sales people linked.
            SalesRepList salesReps = new SalesRepList();
            // The inner join returns only sales people linked to the client through
            // ClientsToSalesRep. A person linked twice would appear twice, since there is no
            // DISTINCT.
            using (SqlConnection connection = GetSqlConnection())
            using (SqlCommand command = CreateCommand(connection, "SELECT SalesRep.SalesRepID, SalesRep.Name FROM SalesRep INNER JOIN ClientsToSalesRep ON SalesRep.SalesRepID = ClientsToSalesRep.SalesRepID WHERE ClientsToSalesRep.ClientID = @ClientID ORDER BY SalesRep.Name", CommandType.Text))
            {
                // The client whose sales people are listed.
                command.Parameters.AddWithValue("@ClientID", ClientID);
                // Rows come sorted by name.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Each row becomes one SalesRep.
                    while (reader.Read())
                    {
                        // The ID must be non-NULL for GetGuid. A NULL name becomes an empty
                        // string.
                        salesReps.Add(new SalesRep { SalesRepID = reader.GetGuid(0), Name = reader.IsDBNull(1) ? string.Empty : reader.GetString(1) });
                    }
                }
            }
            // The list, in name order.
            return salesReps;
        }
        #endregion
    }
}
