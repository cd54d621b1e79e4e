// Missing type of the configurator engine (part 011), written from its caller: what customer code is
// handed when the configurator translates the descriptions of a quote line.
using System;
using System.Globalization;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    public class ConfiguratorTranslateLineItemDescriptionSettings : BaseLineItemMasterProgrammingPointParams
    {
        public ConfiguratorTranslateLineItemDescriptionSettings(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster lim)
            : base(appObject, quote, lim)
        {
        }

        public CultureInfo TranslationCulture { get; set; }
        /// <summary>The message shown when the customer code stops the translation.</summary>
        public string ErrorMessage { get; set; }
        public IntPtr ParentWindowHandle { get; set; }
        public Guid ClientID { get; set; }
    }
}
