using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Cancels or uncancels the given lines of a quote. Returns false when some lines failed (they
    /// are in ErrorLines); the lines that changed are in RefreshLines.
    /// </summary>
    public delegate bool ProcessCancelLinesFunction(Guid QuotationID, CanceledStatus Status, List<clsLineItemMaster> Lines,
        out List<clsLineItemMaster> RefreshLines, out List<clsLineItemMaster> ErrorLines);
}
