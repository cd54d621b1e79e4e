using System;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// One export target (e.g. the QuickBooks panel) that the export window hosts: its kind and
    /// name, a refresh of its data, and the quote events it may export on.
    /// </summary>
    public interface IExportManager
    {
        ExportObjectType ObjectType { get; set; }

        string DisplayName { get; set; }

        /// <summary>Reloads what the export target shows.</summary>
        void ReFreshData();

        /// <summary>A quote was certified.</summary>
        void QuoteCertified(Guid QuoteID);

        /// <summary>A quote's order was acknowledged.</summary>
        void QuoteOrderAck(Guid QuoteID);
    }
}
