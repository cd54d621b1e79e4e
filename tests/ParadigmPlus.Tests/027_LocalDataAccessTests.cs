/*
 * Runs clsDataAccess against a SQLite file that each test instance creates in its own temporary
 * folder. The constructor first writes the tables and seed rows through raw SQL, then initializes
 * the data access on that file and sets the user. Execute and Scalar open their own connections,
 * so they can set up or inspect rows apart from clsDataAccess. xUnit makes a new instance for each
 * test, so each test gets a fresh database, and Dispose removes it afterwards.
 */
using System;
using System.Data.SQLite;
using System.IO;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.LocalDataAccess;
using Xunit;

namespace ParadigmPlus.Tests
{
    /// <summary>
    /// Part 027's jobs (quote preferences, discount codes, favorites) on a local SQLite database
    /// made by the test.
    /// </summary>
    public class LocalDataAccessTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps test instances from sharing a database.
        /// </summary>
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "local_" + Guid.NewGuid().ToString("N"));
        private readonly string m_sFile;
        private readonly clsDataAccess m_oData;
        private readonly Guid m_gUser = Guid.NewGuid();
        private readonly Guid m_gQuote = Guid.NewGuid();

        public LocalDataAccessTests()
        {
            Directory.CreateDirectory(m_sFolder);
            m_sFile = Path.Combine(m_sFolder, "local.db3");
            // The seed gives the quote three preferences (MarkupPct, Tax1, LaborTaxable) and gives
            // the user one preference row, CPCMarkupAmt 40; the other tables start empty.
            Execute(
                "CREATE TABLE QuotePreferences (QuoteID TEXT, Name TEXT, QuestionAnswerValue TEXT);",
                "INSERT INTO QuotePreferences VALUES ('" + m_gQuote + "', 'MarkupPct', '12.5');",
                "INSERT INTO QuotePreferences VALUES ('" + m_gQuote + "', 'Tax1', '7.25');",
                "INSERT INTO QuotePreferences VALUES ('" + m_gQuote + "', 'LaborTaxable', 'True');",
                "CREATE TABLE Preferences (UserID TEXT, Name TEXT, QuestionAnswerName TEXT, QuestionAnswerValue TEXT, GroupName TEXT, HeaderName TEXT, BrandID INTEGER, BackendGroupName TEXT);",
                "INSERT INTO Preferences (UserID, Name, QuestionAnswerValue) VALUES ('" + m_gUser + "', 'CPCMarkupAmt', '40');",
                "CREATE TABLE UsersToDiscountCodes (UserID TEXT, DiscountCodeID TEXT, Percentage REAL);",
                "CREATE TABLE Clients (ClientID TEXT, ClientName TEXT);",
                "CREATE TABLE Favorites (FavoriteID INTEGER, UserID TEXT, ClientID TEXT, BrandID INTEGER, Name TEXT, Description TEXT, LastUpdated TEXT, UnitConfigHashCode TEXT, UnitConfigHashCheckDigit INTEGER, UnitDrawingHashCode TEXT, UnitDrawingHashCheckDigit INTEGER);");
            m_oData = new clsDataAccess(default(ClientTaxCodeLocations), m_sFolder, default(BrandFilterType), null);
            // UserID is set after Initialize and ties saved discount codes and the user's
            // preference row to m_gUser.
            m_oData.Initialize(m_sFile, null);
            m_oData.UserID = m_gUser;
        }

        private void Execute(params string[] Statements)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + m_sFile))
            {
                conn.Open();
                foreach (string sql in Statements)
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        private object Scalar(string Sql)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + m_sFile))
            using (SQLiteCommand cmd = new SQLiteCommand(Sql, conn))
            {
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            m_oData.Dispose();
            // Pooled connections are cleared before the folder is deleted, so that no open handle
            // to the database file remains.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(m_sFolder, true);
        }

        [Fact]
        public void QuotePreferencesAreReadForTheQuoteAndUser()
        {
            // marginAmt and tax2 start non-zero to show which outputs the call overwrites:
            // marginAmt comes back as 0, while tax2, with no Tax2 row, keeps its 3.
            float marginAmt = 5, marginPct = 5, freightPct = 0, freightAmt = 0, laborAmt = 0, laborPct = 0, cpcAmt = 0, cpcPct = 0;
            double tax1 = 0, tax2 = 3;
            bool freightTaxable = false, laborTaxable = false;
            MarkupTypes markupType = default(MarkupTypes);

            m_oData.GetQuotePreferences(ref marginAmt, ref marginPct, ref tax1, ref tax2, ref freightPct, ref freightAmt, ref laborAmt, ref laborPct,
                ref freightTaxable, ref laborTaxable, m_gQuote, ref cpcAmt, ref cpcPct, ref markupType);

            Assert.Equal(0f, marginAmt);
            Assert.Equal(12.5f, marginPct);
            Assert.Equal(7.25, tax1);
            Assert.Equal(3, tax2);
            Assert.True(laborTaxable);
            // cpcAmt 40 comes from the user's Preferences row, not from the quote's rows.
            Assert.Equal(40f, cpcAmt);
        }

        [Fact]
        public void DiscountCodesReplaceTheUsersCodes()
        {
            DiscountCodeList codes = new DiscountCodeList();
            codes.Add(new DiscountCode { ID = Guid.NewGuid(), Percent = 10 });
            codes.Add(new DiscountCode { ID = Guid.NewGuid(), Percent = 15 });
            m_oData.SaveUserDiscountCodes(codes, DiscountCodesContext.Discount);
            codes.RemoveAt(0);
            // Saving again with only the 15 percent code replaces the earlier pair instead of
            // adding to it.
            m_oData.SaveUserDiscountCodes(codes, DiscountCodesContext.Discount);

            // SQLite returns COUNT as a 64-bit integer and a REAL column as a double, hence 1L and
            // 15.0.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM UsersToDiscountCodes WHERE UserID = '" + m_gUser + "'"));
            Assert.Equal(15.0, Scalar("SELECT Percentage FROM UsersToDiscountCodes"));
        }

        [Fact]
        public void FavoritesAreSavedReadAndDeleted()
        {
            Favorite favorite = new Favorite { FavoriteID = 4, UserID = m_gUser, ClientID = Guid.NewGuid(), BrandID = 1, Name = "Bay 60", LastUpdatedDate = new DateTime(2026, 1, 2) };

            m_oData.SaveFavorite(favorite);
            Favorite loaded = m_oData.GetUserFavorite(4, false);

            Assert.Equal("Bay 60", loaded.Name);
            Assert.Equal(favorite.ClientID, loaded.ClientID);
            // The name is not unique while the user has a favorite with it, and becomes unique
            // again once that favorite is deleted.
            Assert.False(m_oData.IsFavoriteNameUnique(m_gUser, "Bay 60"));
            Assert.Equal(1, m_oData.GetUserFavoriteCount(m_gUser));
            Assert.True(m_oData.DeleteFavorite(4, m_gUser));
            Assert.True(m_oData.IsFavoriteNameUnique(m_gUser, "Bay 60"));
        }

        [Fact]
        public void FavoriteFilesNeedBothTheUnitAndItsDrawing()
        {
            Favorite favorite = new Favorite { FavoriteID = 9, LineItemMaster = new clsLineItemMaster() };
            favorite.LineItemMaster.UnitConfigurationNative = Zip.ZipData("<Unit/>");

            m_oData.SaveFavoriteFile(favorite);
            // With only the zipped unit configuration saved, the files do not count as existing;
            // adding the drawing bytes and saving again makes them exist.
            bool bConfigOnly = m_oData.IsFavoriteFilesExist(9);
            favorite.LineItemMaster.SerializedDrawingPrimesNative = new byte[] { 1, 2, 3 };
            m_oData.SaveFavoriteFile(favorite);

            Assert.False(bConfigOnly);
            Assert.True(m_oData.IsFavoriteFilesExist(9));
        }
    }
}
