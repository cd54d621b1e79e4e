/*
 * Stores and reads contacts in the Clients table of the local SQLite database. Writes go through
 * ContactValues, whose array lines up with CONTACT_FIELDS, so AddClient and EditClient bind the
 * fields as @p3 onward after ClientID, IntegrationID and Synced. Reads go through ReadContacts,
 * which selects the same fields after ClientID, IntegrationID and LastServerUpdate and reads them
 * at columns 3 to 16. Preferences travel as one XML column: ContactValues writes it, or NULL, and
 * ReadContactPreferences rebuilds the fields from it. GetAllContactsForServerSync returns rows
 * with Synced 0, and SetContactAsSycned sets Synced to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.LocalDataAccess
{
    /// <summary>
    /// Contacts (clients) in the local database. A contact is kept with its own address; the
    /// shipping fields of a contact being entered become its address when it is saved
    /// (ClientsStruct.ShippingToContact). A contact with preferences keeps them as the quote
    /// preferences XML (clsQuotation.GeneratePreferencesXML) in its Preferences column.
    /// </summary>
    public partial class clsDataAccess
    {
        /// <summary>
        /// The order here is a contract: ContactValues must return values in the same order, and
        /// ReadContacts reads Name at column 3 through Preferences at column 16, so adding a field
        /// means changing all three and the parameter list in AddClient.
        /// </summary>
        private static readonly string[] CONTACT_FIELDS = { "Name", "Addr1", "Addr2", "City", "State", "Zip", "County", "Country", "Phone", "MobilePhone", "Fax", "Email", "CustomerInfo", "Preferences" };

        /// <summary>
        /// Returns the 14 values in CONTACT_FIELDS order; the last is NULL when HavePreferences is
        /// false, so a contact saved without preferences is read back with HavePreferences still
        /// false.
        /// </summary>
        private static object[] ContactValues(ClientsStruct c)
        {
            return new object[] { c.Name, c.Addr1, c.Addr2, c.City, c.State, c.Zip, c.County, c.Country, c.Phone, c.MobilePhone, c.Fax, c.Email, c.CustomerInfo,
                !c.HavePreferences ? null : clsQuotation.GeneratePreferencesXML(c.ConfiguratorPreferences, c.MarginAmtPreference, c.MarginPctPreference, c.Tax1Preference, c.Tax2Preference,
                    c.FreightPctPreference, c.FreightAmtPreference, c.LaborAmtPreference, c.LaborPctPreference, c.FreightTaxablePreference, c.LaborTaxablePreference,
                    c.DisclaimerPreference, 0, 0, null, null, 0, 0, null, c.MarkupType) };
        }

        /// <summary>Sets the contact's preferences from the XML that ContactValues stores.</summary>
        private static void ReadContactPreferences(ref ClientsStruct c, string Xml)
        {
            // Every element read below must be present: the float, double and bool casts and
            // Enum.Parse throw on a missing one, while a missing Disclaimer just gives null.
            // MarkupType must hold a MarkupTypes member name.
            XElement x = XElement.Parse(Xml);
            c.MarginAmtPreference = (float)x.Element("MarkupAmt"); c.MarginPctPreference = (float)x.Element("MarkupPct");
            c.Tax1Preference = (double)x.Element("Tax1"); c.Tax2Preference = (double)x.Element("Tax2");
            c.FreightPctPreference = (float)x.Element("FreightPct"); c.FreightAmtPreference = (float)x.Element("FreightAmt");
            c.LaborAmtPreference = (float)x.Element("LaborAmt"); c.LaborPctPreference = (float)x.Element("LaborPct");
            c.FreightTaxablePreference = (bool)x.Element("FreightTaxable"); c.LaborTaxablePreference = (bool)x.Element("LaborTaxable");
            c.DisclaimerPreference = (string)x.Element("Disclaimer");
            c.MarkupType = (MarkupTypes)Enum.Parse(typeof(MarkupTypes), (string)x.Element("MarkupType"));
            c.ConfiguratorPreferences = new clsPreferencesList();
            // Each Preference element becomes one clsPreferences built from its attributes, in
            // document order; the BrandID attribute must hold an integer.
            c.ConfiguratorPreferences.AddRange(x.Element("ConfiguratorPreferences").Elements("Preference").Select(p => new clsPreferences { GroupName = (string)p.Attribute("Group"),
                HeaderName = (string)p.Attribute("Header"), Name = (string)p.Attribute("Name"), AnswerName = (string)p.Attribute("Answer"), AnswerValue = (string)p.Attribute("Value"), BrandID = (int)p.Attribute("BrandID") }));
            c.HavePreferences = true;
        }

        /// <summary>The client's customer list price code flag; for an empty ID, whether any client has it.</summary>
        public bool UseCustomerListPriceCodes(Guid ClientID)
        {
            // ExecuteScalar gives null when no row matches, so any non-null result means a flagged
            // client; LIMIT 1 stops at the first one found.
            return ClientID == Guid.Empty
                ? ExecuteScalar("SELECT 1 FROM Clients WHERE UseCustomerListPriceCodes = 1 LIMIT 1") != null
                : ExecuteScalar("SELECT 1 FROM Clients WHERE ClientID = @p0 AND UseCustomerListPriceCodes = 1", ClientID) != null;
        }

        public bool HaveContactName(string Name)
        {
            return GetContactID(Name) != Guid.Empty;
        }

        /// <summary>The ID of the contact with that name (any case); empty when none.</summary>
        public Guid GetContactID(string Name)
        {
            // COLLATE NOCASE folds ASCII letters only, so "smith" finds "Smith"; with duplicate
            // names one row's ID is returned. A null name is searched as empty text, and the ID is
            // read back as text because CreateCommand binds Guids as strings.
            object o = ExecuteScalar("SELECT ClientID FROM Clients WHERE Name = @p0 COLLATE NOCASE LIMIT 1", Name ?? string.Empty);
            return o == null ? Guid.Empty : new Guid((string)o);
        }

        public List<Guid> GetContactIDListFromIntegration(string IntegrationID)
        {
            List<Guid> oList = new List<Guid>();
            foreach (ClientsStruct c in ReadContacts("WHERE IntegrationID = @p0", IntegrationID))
            {
                oList.Add(c.ClientID);
            }
            return oList;
        }

        /// <summary>The user's clients (ID and name) by name: the local database holds the clients of its one user.</summary>
        public ZALDETIA.CommonLibrary.NameValue.NameGUIDList GetAllClientsForUser2(Guid UserID, bool IsManufacturer)
        {
            ZALDETIA.CommonLibrary.NameValue.NameGUIDList oList = new ZALDETIA.CommonLibrary.NameValue.NameGUIDList();
            foreach (ClientsStruct c in ReadContacts("ORDER BY Name"))
            {
                oList.Add(new ZALDETIA.CommonLibrary.NameValue.NameGUID { ID = c.ClientID, Name = c.Name });
            }
            return oList;
        }

        /// <summary>Contacts changed locally since the last sync with the server.</summary>
        public ArrayList GetAllContactsForServerSync()
        {
            return new ArrayList(ReadContacts("WHERE Synced = 0"));
        }

        public void UpdateContactLastServerUpdate(Guid ClientID, DateTime LastServerUpdate)
        {
            // Stored in the round-trip "o" format, which ReadContacts parses back with
            // RoundtripKind so the DateTime keeps its Kind.
            ExecuteNonQuery("UPDATE Clients SET LastServerUpdate = @p1 WHERE ClientID = @p0", ClientID, LastServerUpdate.ToString("o", CultureInfo.InvariantCulture));
        }

        public void SetContactAsSycned(Guid ClientID)
        {
            // The contact drops out of GetAllContactsForServerSync until AddClient or EditClient
            // writes Synced as 0 again.
            ExecuteNonQuery("UPDATE Clients SET Synced = 1 WHERE ClientID = @p0", ClientID);
        }

        /// <summary>
        /// Adds the contact under ClientID (a new ID when empty) and sets the ID on the contact.
        /// Synced tells that the server already holds it.
        /// </summary>
        public void AddClient(ref ClientsStruct Client, bool UseSharedDatabase, string SharedDatabaseLocation, bool Synced, Guid ClientID, object Options, string EncryptionKey)
        {
            // The ID is set on the caller's struct before the insert, so the caller sees it even
            // for a new contact.
            Client.ClientID = ClientID == Guid.Empty ? Guid.NewGuid() : ClientID;
            List<object> values = new List<object> { Client.ClientID, Client.IntegrationID, Synced ? 1 : 0 };
            values.AddRange(ContactValues(Client));
            // @p0 to @p2 are ClientID, IntegrationID and Synced, and @p3 to @p16 are the 14
            // contact fields. OR REPLACE makes adding an ID that already exists overwrite that row
            // instead of failing, when ClientID is unique in the table.
            ExecuteNonQuery("INSERT OR REPLACE INTO Clients (ClientID, IntegrationID, Synced, " + string.Join(", ", CONTACT_FIELDS) + ") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16)", values.ToArray());
        }

        /// <summary>Stores the changed contact.</summary>
        public void EditClient(ref ClientsStruct Client, bool UseSharedDatabase, string SharedDatabaseLocation, bool Synced, object Options, string EncryptionKey)
        {
            List<object> values = new List<object> { Client.ClientID, Client.IntegrationID, Synced ? 1 : 0 };
            values.AddRange(ContactValues(Client));
            // Builds ", Name = @p3, Addr1 = @p4 ... , Preferences = @p16": each field's parameter
            // number is its index plus 3, so it follows @p0 to @p2.
            string sSet = string.Empty;
            for (int i = 0; i < CONTACT_FIELDS.Length; i++)
            {
                sSet += ", " + CONTACT_FIELDS[i] + " = @p" + (i + 3);
            }
            // No row changes when the ID is not stored, and the row count from ExecuteNonQuery is
            // not returned.
            ExecuteNonQuery("UPDATE Clients SET IntegrationID = @p1, Synced = @p2" + sSet + " WHERE ClientID = @p0", values.ToArray());
        }

        public void DeleteClient(Guid ClientID, bool UseSharedDatabase, string SharedDatabaseLocation)
        {
            ExecuteNonQuery("DELETE FROM Clients WHERE ClientID = @p0", ClientID);
        }

        /// <summary>Fills the contact whose ClientID is set; false when it is not stored.</summary>
        public bool GetClientInfo(ref ClientsStruct Client)
        {
            List<ClientsStruct> oList = ReadContacts("WHERE ClientID = @p0", Client.ClientID);
            if (oList.Count == 0)
            {
                return false;
            }
            // Replaces the whole struct, so fields the caller set before the call are overwritten;
            // on no match Client stays untouched.
            Client = oList[0];
            return true;
        }

        /// <summary>Contacts whose name, city or phone contains the text, by name.</summary>
        public List<ClientsStruct> FindContacts(string Text)
        {
            // "ann" becomes "%ann%". A % or _ in Text acts as a LIKE wildcard, and an empty or
            // null Text matches every row with a non-null name, city or phone. SQLite's LIKE
            // ignores ASCII case.
            string sLike = "%" + (Text ?? string.Empty) + "%";
            return ReadContacts("WHERE Name LIKE @p0 OR City LIKE @p0 OR Phone LIKE @p0 ORDER BY Name", sLike);
        }

        /// <summary>
        /// Where is appended as it stands, so values must go in as parameters; callers pass a
        /// filter, an ORDER BY, or both.
        /// </summary>
        private List<ClientsStruct> ReadContacts(string Where, params object[] values)
        {
            List<ClientsStruct> oList = new List<ClientsStruct>();
            // The lock is held for the whole read, so this read and ExecuteScalar and
            // ExecuteNonQuery run one at a time; each call opens its own connection and closes it
            // when the using blocks end.
            lock (m_oLockObject)
            {
                using (DbConnection conn = GetDBConnection())
                using (DbCommand cmd = CreateCommand(conn, "SELECT ClientID, IntegrationID, LastServerUpdate, " + string.Join(", ", CONTACT_FIELDS) + " FROM Clients " + Where, values))
                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        // NULL text columns come back as empty strings, so these fields are never
                        // null.
                        Func<int, string> s = i => r.IsDBNull(i) ? string.Empty : r.GetString(i);
                        ClientsStruct c = new ClientsStruct();
                        c.ClientID = new Guid(r.GetString(0));
                        c.IntegrationID = s(1);
                        // A contact with no stored LastServerUpdate gets DateTime.MinValue.
                        c.LastServerUpdate = r.IsDBNull(2) ? DateTime.MinValue : DateTime.Parse(r.GetString(2), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                        c.Name = s(3); c.Addr1 = s(4); c.Addr2 = s(5); c.City = s(6); c.State = s(7); c.Zip = s(8);
                        c.County = s(9); c.Country = s(10); c.Phone = s(11); c.MobilePhone = s(12); c.Fax = s(13); c.Email = s(14); c.CustomerInfo = s(15);
                        // The parser runs only for a non-NULL Preferences column; otherwise
                        // HavePreferences stays false as in the new struct.
                        if (!r.IsDBNull(16)) ReadContactPreferences(ref c, r.GetString(16));
                        oList.Add(c);
                    }
                }
            }
            return oList;
        }
    }
}
