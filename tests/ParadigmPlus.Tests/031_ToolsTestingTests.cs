using System;
using System.IO;
using Xunit;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Tools.Testing;

namespace ParadigmPlus.Tests
{
    /// <summary>The load-test wrapper (031) on a program folder with the local database.</summary>
    public class ToolsTestingTests : IDisposable
    {
        private readonly LocalUpdateServer m_oServer = new LocalUpdateServer();
        private readonly ParadigmLoadTestingWrapper m_oWrapper;

        public ToolsTestingTests()
        {
            string sFolder = m_oServer.NewProgramFolder();
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(ToolsTestingTests).Assembly.Location));
            File.Copy(Path.Combine(dir.FullName, "LocalDatabase.sql"), Path.Combine(sFolder, "LocalDatabase.sql"));
            m_oWrapper = new ParadigmLoadTestingWrapper(sFolder, false);
        }

        public void Dispose()
        {
            m_oServer.Dispose();
        }

        [Fact]
        public void AQuoteIsSavedLoadedCopiedAndFoundByNumberInTheLocalDatabase()
        {
            Assert.True(m_oWrapper.AuthenticateUser("demo", "demo"), m_oWrapper.LastErrorMessage);
            clsQuotation oQuote = new clsQuotation { QuotationID = Guid.NewGuid(), ProjectName = "Load", QuotationName = "Test" };

            Assert.True(m_oWrapper.SaveQuote(oQuote, false), m_oWrapper.LastErrorMessage);
            clsQuotation oLoaded = m_oWrapper.LoadQuote(oQuote.QuotationID);
            Assert.Equal("Load", oLoaded.ProjectName);
            Assert.Equal(oQuote.QuotationID, m_oWrapper.LoadQuote(oLoaded.QuoteNumber).QuotationID);

            clsQuotation oCopy = m_oWrapper.CopyQuote(oLoaded);
            Assert.NotEqual(oQuote.QuotationID, oCopy.QuotationID);
            Assert.True(m_oWrapper.SaveQuote(oCopy, false), m_oWrapper.LastErrorMessage);
            clsQuotation oCopyLoaded = m_oWrapper.LoadQuote(m_oWrapper.LoadQuote(oCopy.QuotationID).QuoteNumber);
            Assert.Equal(oCopy.QuotationID, oCopyLoaded.QuotationID);
            Assert.NotEqual(oLoaded.QuoteNumber, oCopyLoaded.QuoteNumber);
        }

        [Fact]
        public void NothingIsLoadedBeforeTheUserIsAuthenticated()
        {
            Assert.Null(m_oWrapper.LoadQuote("1"));
            Assert.Equal("Quote cannot be loaded until the user has been authenticated.", m_oWrapper.LastErrorMessage);
        }

        [Fact]
        public void AnUnknownQuoteNumberIsReported()
        {
            Assert.True(m_oWrapper.AuthenticateUser("demo", "demo"), m_oWrapper.LastErrorMessage);
            Assert.Null(m_oWrapper.LoadQuote("999"));
            Assert.Equal("Quote ID could not be found.", m_oWrapper.LastErrorMessage);
        }

        [Fact]
        public void AnOrderWithoutTheServerFailsAfterTheLocalSave()
        {
            Assert.True(m_oWrapper.AuthenticateUser("demo", "demo"), m_oWrapper.LastErrorMessage);
            clsQuotation oQuote = new clsQuotation { QuotationID = Guid.NewGuid(), ProjectName = "Order" };

            Assert.False(m_oWrapper.OrderQuote(oQuote));
            Assert.Contains("General error ordering quote", m_oWrapper.LastErrorMessage);
            Assert.Contains("Quote Expiration Date", oQuote.XMLCertificate);
            Assert.Equal("Order", m_oWrapper.LoadQuote(oQuote.QuotationID).ProjectName);
        }

        [Fact]
        public void TheAutoloaderTestSignsInToTheUpdateServerAndReadsItsManifest()
        {
            Assert.True(m_oWrapper.AutoloaderTesting("demo", "demo", false));
            Assert.Equal(string.Empty, m_oWrapper.LastErrorMessage);

            Assert.True(m_oWrapper.AutoloaderTesting("demo", "wrong", false));
            Assert.Equal("Authentication Failed:", m_oWrapper.LastErrorMessage);
        }
    }
}
