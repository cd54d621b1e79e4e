// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System.Collections.Generic;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after the notes of a line were saved, with the runtime settings of the note tabs.</summary>
    public class AfterLineItemNoteSaveParameters : BaseLineItemProgrammingPointParams
    {
        public AfterLineItemNoteSaveParameters(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster lim, clsLineItem li, List<NoteRuntimeInformation> noteRuntimeInformations)
            : base(appObject, quote, lim, li)
        {
            NoteRuntimeInformations = noteRuntimeInformations;
        }

        public List<NoteRuntimeInformation> NoteRuntimeInformations { get; private set; }
    }
}
