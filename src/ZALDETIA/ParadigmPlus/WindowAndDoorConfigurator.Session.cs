// Missing piece of WindowAndDoorConfigurator (part 011), written from its other pieces: the settings and
// helpers of the configurator's start (InitializeNoDomain) and its error messages.
using System;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ConfiguratorAndEditor;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus
{
    public partial class WindowAndDoorConfigurator
    {
        // performance counters of the session (null unless the settings ask for them)
        private ParadigmPerformanceList ppl;

        /// <summary>The host runs the nomenclature PK test with this session.</summary>
        public bool RunNomenclaturePKTest { get; set; }

        /// <summary>What the host records about this configuring session (null: nothing).</summary>
        public ZALDETIA.CommonLibrary.PerformanceData.ConfigurationSessionPerformanceInfo ConfigurationSessionPerformanceData { get; set; }

        /// <summary>The program's settings: those of the application object handed in, else those beside the program.</summary>
        private void PrepareAppConfigCP()
        {
            if (m_oAppConfigCP == null)
            {
                m_oAppConfigCP = this.ApplicationObject != null && this.ApplicationObject.AppConfig != null
                    ? this.ApplicationObject.AppConfig
                    : new ZALDETIA.ApplicationConfiguration.clsApplicationConfiguration();
            }
        }

        public bool UseUXConfigurator()
        {
            return UseUXConfigurator(oDA.ParadigmPlusAppConfig);
        }

        /// <summary>Lines are configured in the UX configurator when the brand's settings say so.</summary>
        public bool UseUXConfigurator(ParadigmPlusAppConfig AppConfig)
        {
            return AppConfig != null && AppConfig.UseUXConfigurator;
        }

        /// <summary>The catalogue's ID of the token node named by the session's token (0: no token).</summary>
        private int TranslateToken(string Token, IAppDataAccess DataAccess)
        {
            return string.IsNullOrEmpty(Token) ? 0 : DataAccess.GetTokenNodeID(Token);
        }

        /// <summary>Message XML of one conversion message (the level is written as the common library names it).</summary>
        private string GenerateErrorXML(string Message, PKConversionErrorLevels ErrorLevel, string Detail)
        {
            PKConversionErrorLevelsCommonLibrary eLevel = (PKConversionErrorLevelsCommonLibrary)Enum.Parse(typeof(PKConversionErrorLevelsCommonLibrary), ErrorLevel.ToString());
            return ConfiguratorUtilities.GenerateErrorXml(Message, eLevel, Detail);
        }

        /// <summary>Message XML of an exception that stopped a conversion.</summary>
        private string GenerateFatalErrorXML(Exception Error)
        {
            return GenerateErrorXML(Error.Message, PKConversionErrorLevels.FatalError, Error.ToString());
        }
    }
}
