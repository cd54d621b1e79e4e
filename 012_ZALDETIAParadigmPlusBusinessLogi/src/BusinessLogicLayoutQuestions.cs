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
    /// <summary>Business logic of a window set's layout questions.</summary>
    public class BusinessLogicLayoutQuestions
    {
        public BusinessLogicLayoutQuestions(ConfiguratorAppObject AppObject, bool p1)
        {
            this.ConfiguratorAppObject = AppObject;
        }
        public ConfiguratorAppObject ConfiguratorAppObject { get; set; }
    }
}
