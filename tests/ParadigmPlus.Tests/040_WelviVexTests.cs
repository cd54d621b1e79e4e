/*
 * Checks the XML header fragment that the WelviVex invoice creator produces. The test prepares an
 * application folder whose settings name WelviVex as the invoice creator and inserts a user
 * straight into the local SQLite database. It then lets BaseInvoiceCreator.Create build the
 * creator from the configured value. After SetupInvoiceCreator runs on a quote whose creator is
 * that user, HeadFieldXML must match an exact string, so element order and the way empty elements
 * are spelled both matter.
 */
using System;
using System.Data.SQLite;
using System.IO;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class WelviVexTests
    {
        [Fact]
        public void InvoiceHeaderXmlNamesRepCreatorAndBranch()
        {
            string appPath = Path.Combine(Path.GetTempPath(), "welvivex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(appPath);
            // the local database is made from the schema the program ships beside it
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(WelviVexTests).Assembly.Location), "LocalDatabase.sql"), Path.Combine(appPath, "LocalDatabase.sql"));
            // the settings name the customer's invoice creator
            File.WriteAllText(Path.Combine(appPath, clsApplicationObject.SETTINGS_FILE_NAME), "<configuration><appSettings><add key=\"InvoiceCreator\" value=\"" +
                typeof(WelviVex).Assembly.Location + "|ZALDETIA.ParadigmPlus.WelviVex\" /></appSettings></configuration>");
            clsApplicationObject appObject = new clsApplicationObject(appPath);
            Guid creatorID = Guid.NewGuid();
            // The connection uses the database path from the application object just built, so the
            // inserted user is in the database that configuration names.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + appObject.AppConfig.LocalBrabeRenDatabase))
            {
                connection.Open();
                using (SQLiteCommand insert = new SQLiteCommand("INSERT INTO Users (UserID, UserName, Salt, HashedPassword) VALUES (@ID, 'maria', x'00', x'00')", connection))
                {
                    insert.Parameters.AddWithValue("@ID", creatorID.ToString());
                    insert.ExecuteNonQuery();
                }
            }
            PersonalInfoTag pit = new PersonalInfoTag();
            // gUserID ties the quote to the inserted user, and the QuoteCreator block is expected
            // to carry that user's name, maria.
            pit.gUserID = creatorID;
            clsQuotation quote = new clsQuotation(pit);
            quote.QuoteHeader = new clsQuoteHeader();

            WelviVex creator = Assert.IsType<WelviVex>(ZALDETIA.WebServicesCommon.BaseInvoiceCreator.Create(appObject.AppConfig.InvoiceCreator, appObject.AppConfig, appObject));
            // The shipping branch is set before SetupInvoiceCreator, whose output includes it;
            // State appears in the XML as Province, and unset fields appear as self-closing
            // elements.
            creator.ShippingBranchObject = new ShippingBranch { Name = "North", City = "Halifax", State = "NS" };
            creator.SetupInvoiceCreator(quote, appObject.User, appObject.DataAccess);

            // No sales rep is set, so every SalesRep field is empty, while QuoteCreator fills only
            // UserName from the Users row.
            Assert.Equal("<SalesRep><UserName></UserName><FullName></FullName><Email></Email><UserPhone></UserPhone><UserCellPhone></UserCellPhone><UserFax></UserFax></SalesRep>" +
                "<QuoteCreator><UserName>maria</UserName><FullName></FullName><Email></Email><UserPhone></UserPhone><UserCellPhone></UserCellPhone><UserFax></UserFax></QuoteCreator>" +
                "<ShippingBranch><Name>North</Name><Address1 /><Address2 /><City>Halifax</City><Province>NS</Province><Zip /><Phone /></ShippingBranch>", creator.HeadFieldXML);
        }
    }
}
