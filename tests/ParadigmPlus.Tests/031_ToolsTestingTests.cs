using System;
using System.IO;
using Xunit;
using ZALDETIA.Tools.Testing;

namespace ParadigmPlus.Tests
{
    /// <summary>The load-test wrapper (031) on a program folder with the local database.</summary>
    public class ToolsTestingTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own server and program
        /// folder. Both are released in Dispose.
        /// </summary>
        private readonly LocalUpdateServer m_oServer = new LocalUpdateServer();
        private readonly ParadigmLoadTestingWrapper m_oWrapper;

        public ToolsTestingTests()
        {
            string sFolder = m_oServer.NewProgramFolder();
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(ToolsTestingTests).Assembly.Location));
            // The wrapper needs the local database schema in its folder before it is constructed.
            File.Copy(Path.Combine(dir.FullName, "LocalDatabase.sql"), Path.Combine(sFolder, "LocalDatabase.sql"));
            m_oWrapper = new ParadigmLoadTestingWrapper(sFolder, false);
        }

        public void Dispose()
        {
            m_oServer.Dispose();
        }

        [Fact]
        public void WithoutTheServerTheSignInIsRefusedAndNothingIsLoaded()
        {
            // The wrapper signs in online only (LocalMode false); the sign-in stand-in never answers.
            Assert.False(m_oWrapper.AuthenticateUser("demo", "demo"));
            Assert.Equal("Authentication failed: UnsuccessfulNetworkLogin", m_oWrapper.LastErrorMessage);
            // Once sign-in has failed, LoadQuote returns null and replaces the error message.
            Assert.Null(m_oWrapper.LoadQuote("1"));
            Assert.Equal("Quote cannot be loaded until the user has been authenticated.", m_oWrapper.LastErrorMessage);
        }

        [Fact]
        public void TheAutoloaderTestSignsInToTheUpdateServerAndReadsItsManifest()
        {
            Assert.True(m_oWrapper.AutoloaderTesting("demo", "demo", false));
            Assert.Equal(string.Empty, m_oWrapper.LastErrorMessage);

            // A wrong password still returns true. The failure shows only in LastErrorMessage.
            Assert.True(m_oWrapper.AutoloaderTesting("demo", "wrong", false));
            Assert.Equal("Authentication Failed:", m_oWrapper.LastErrorMessage);
        }
    }
}
