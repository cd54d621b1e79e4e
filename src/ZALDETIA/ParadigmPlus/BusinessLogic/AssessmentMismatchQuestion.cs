// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>A question, dimension or window set where an assessed unit differs from the configured one.</summary>
    public class AssessmentMismatchQuestion
    {
        public enum AssessmentMismatchTypes
        {
            WindowSet,
            Question,
            Dimension
        }
        public AssessmentMismatchQuestion(AssessmentMismatchTypes MismatchType, Guid ID, string BackendName)
        {
            this.MismatchType = MismatchType;
            this.ID = ID;
            this.BackendName = BackendName;
        }
        public AssessmentMismatchTypes MismatchType { get; set; }
        public Guid ID { get; set; }
        public string BackendName { get; set; }
    }
}
