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
    /// <summary>Business logic of the add-line form: product tree images, mulling and stacking.</summary>
    public class AddFormBusinessLogic
    {
        public AddFormBusinessLogic(MultiBrandDataAccess AllDataAccess, ConfiguratorAppObject AppObject, bool p2)
        {
            this.AllDataAccess = AllDataAccess;
            this.ConfiguratorAppObject = AppObject;
        }
        public MultiBrandDataAccess AllDataAccess { get; set; }
        public ConfiguratorAppObject ConfiguratorAppObject { get; set; }
    }
}
