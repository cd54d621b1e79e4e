using System;
using System.Drawing;

namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// The scheduler's settings: its database, the client and configurator internal requisitions are
    /// quoted under, the ship date buffer and display settings.
    /// </summary>
    public class SchedulerConfiguration
    {
        public SchedulerConfiguration()
        {
            FENMEROConnectionString = "";
            CommandTimeOut = 30;
            AlternateRowColor = Color.WhiteSmoke;
        }

        /// <summary>The scheduler (FENMERO) database.</summary>
        public string FENMEROConnectionString { get; set; }

        /// <summary>Seconds a command may run.</summary>
        public int CommandTimeOut { get; set; }

        public Guid ClientID { get; set; }
        public Guid ConfiguratorID { get; set; }
        public Guid ConfiguratorVersion { get; set; }
        public int PKVersion { get; set; }

        /// <summary>Days between a plan's completion date and the ship date.</summary>
        public int ShipDateBufferDays { get; set; }

        public Color AlternateRowColor { get; set; }
        public bool PreventReleaseWithoutSpecialOrderPurchaseOrder { get; set; }
        /// <summary>True when the program folder is shared by terminal server sessions.</summary>
        public bool SharedAppFolderForTerminalServices { get; set; }
    }
}
