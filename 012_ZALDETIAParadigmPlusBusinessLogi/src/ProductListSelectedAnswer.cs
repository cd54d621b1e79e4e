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
    /// <summary>A question and answer picked in a product list.</summary>
    public class ProductListSelectedAnswer
    {

        public string QuestionBackendName { get; set; }
        public string AnswerBackendName { get; set; }
    }
}
