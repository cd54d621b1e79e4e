using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// An assessment column whose selection carries notes onto a line item.
    /// </summary>
    public class AssessmentTQColumn
    {
        public Guid ColumnID { get; set; }
        public string Header { get; set; }
        public AssessmentTQSpecialColumnType SpecialColumnType { get; set; }
    }
}
