/*
 * Tests for the dealer integration model. A quote written by GetSerialization and read by
 * LoadSerialization into a fresh object must keep its fields, its nested line items and payments,
 * and its custom fields. The byte properties ending in Native hold zip archives, and their
 * matching properties unpack them. The Zip helper builds those archives in memory, so each test
 * controls how many entries there are and what they contain.
 */
using System;
using System.IO;
using System.Text;
using Ionic.Zip;
using Xunit;
using ZALDETIA.DealerIntegration.Framework;

namespace ParadigmPlus.Tests
{
    public class DealerIntegrationTests
    {
        /// <summary>
        /// Builds an in-memory zip with one entry per tuple, in argument order. The archive is
        /// saved to the stream before ToArray is called, so the returned bytes are a complete zip
        /// file.
        /// </summary>
        private static byte[] Zip(params (string name, byte[] data)[] entries)
        {
            using (var zip = new ZipFile())
            using (var ms = new MemoryStream())
            {
                foreach (var e in entries) zip.AddEntry(e.name, e.data);
                zip.Save(ms);
                return ms.ToArray();
            }
        }

        [Fact]
        public void StandardQuote_XmlRoundTrip_KeepsLinesPaymentsAndCustomFields()
        {
            var quote = new StandardQuote { QuoteID = Guid.NewGuid(), QuoteNumber = "Q-17", CreationDate = new DateTime(2020, 3, 4, 17, 30, 0), TotalSalesTax = 12.5 };
            quote.QuoteCustomFields = new AdditionalFieldList { new AdditionalField { FieldName = "Color", Value = "Red" } };
            quote.QuotePayments.Add(new StandardQuotePayment { Amount = 100f, Description = "Deposit" });
            var master = new StandardLineItemMaster { LineNumber = 3, Quantity = 2 };
            master.LineItems.Add(new StandardLineItem());
            quote.LineItemMasters.Add(master);

            var copy = new StandardQuote();
            // Loading into a fresh instance instead of the original shows that every value comes
            // from the serialized text alone.
            copy.LoadSerialization(quote.GetSerialization());

            Assert.Equal(quote.QuoteID, copy.QuoteID);
            Assert.Equal("Q-17", copy.QuoteNumber);
            // The round trip keeps only the date part of CreationDate, so the 17:30 time of day
            // set above is expected to be gone on the copy.
            Assert.Equal(new DateTime(2020, 3, 4), copy.CreationDate);
            Assert.Equal(12.5, copy.TotalSalesTax);
            Assert.Equal("Red", Assert.Single(copy.QuoteCustomFields).Value);
            Assert.Equal("Deposit", Assert.Single(copy.QuotePayments).Description);
            Assert.Equal(3, Assert.Single(copy.LineItemMasters).LineNumber);
            Assert.Single(copy.LineItemMasters[0].LineItems);
        }

        [Fact]
        public void CompressedData_UnzipsSingleEntryAndStripsUtf8Bom()
        {
            var xml = "<Config>é</Config>";
            var bom = new byte[] { 0xEF, 0xBB, 0xBF };
            // The buffer is sized for the three prefix bytes plus the UTF-8 length of the text.
            // That length is one more than the character count, because é takes two bytes in
            // UTF-8.
            var withBom = new byte[bom.Length + Encoding.UTF8.GetByteCount(xml)];
            bom.CopyTo(withBom, 0);
            Encoding.UTF8.GetBytes(xml).CopyTo(withBom, 3);
            var master = new StandardLineItemMaster
            {
                UnitConfigurationNative = Zip(("config.xml", withBom)),
                SerializedDrawingPrimesNative = Zip(("primes.bin", new byte[] { 1, 2, 3 }))
            };

            // Decoding must drop the three prefix bytes and read the rest as UTF-8, so the result
            // equals the original string exactly.
            Assert.Equal(xml, master.UnitConfigXML);
            // The unpacked primes stream must be positioned at its start, so the first ReadByte
            // returns the first stored byte, 1.
            Assert.Equal(3, master.SerializedDrawingPrimes.Length);
            Assert.Equal(1, master.SerializedDrawingPrimes.ReadByte());
        }

        [Fact]
        public void LineItemDrawingPrimes_StreamIsReadFromItsStart()
        {
            var item = new StandardLineItem { SerializedDrawingPrimesNative = Zip(("primes.bin", new byte[] { 1, 2, 3 })) };
            Assert.Equal(1, item.SerializedDrawingPrimes.ReadByte());
        }

        [Fact]
        public void CompressedData_WithTwoEntries_IsRefused()
        {
            var item = new StandardLineItem { ExtraDataNative = Zip(("a", new byte[] { 1 }), ("b", new byte[] { 2 })) };
            // An archive with more than one entry throws when the decoded property is read, so the
            // failure appears on access and not when the bytes are assigned.
            Assert.Throws<BadReadException>(() => item.ExtraDataXML);
        }

        [Fact]
        public void AdditionalField_XmlValue_RoundTripsAsMarkup()
        {
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml("<Opt><A>1</A></Opt>");
            var quote = new StandardQuote();
            // A field marked IsXML holds an element, and after the round trip it must come back as
            // markup that can still be queried, not as escaped text.
            quote.AdditionalFields.Add(new AdditionalField { FieldName = "Opt", IsXML = true, XMLValue = doc.DocumentElement });

            var copy = new StandardQuote();
            copy.LoadSerialization(quote.GetSerialization());

            var field = Assert.Single(copy.AdditionalFields);
            Assert.True(field.IsXML);
            Assert.Equal("1", field.XMLValue.SelectSingleNode("//A").InnerText);
        }
    }
}
