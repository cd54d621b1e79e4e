// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Questions where an assessed unit differs from the configured one.</summary>
    public class AssessmentMismatchQuestionList : List<AssessmentMismatchQuestion>
    {

    }
}
