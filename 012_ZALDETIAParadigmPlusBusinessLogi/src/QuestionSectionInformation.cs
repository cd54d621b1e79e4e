// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>A section of questions shown to the user.</summary>
    public class QuestionSectionInformation
    {

        public List<QuestionInformation> SubQuestions { get; set; }
        public string SectionName { get; set; }
        public QuestionSectionType SectionType { get; set; }
        public object UniqueIdentifier { get; set; }
        public bool ExpandedByDefault { get; set; }
        public int GroupOrder { get; set; }
    }
}
