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
    /// <summary>Result of a nomenclature PK test.</summary>
    public class NomenclaturePKTestResultData
    {

        public List<string> Questions { get; set; }
        public List<string> NomenclatureAnswers { get; set; }
        public List<string> NomenclatureAnswerVersion { get; set; }
    }
}
