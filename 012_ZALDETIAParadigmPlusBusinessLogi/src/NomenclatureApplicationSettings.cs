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
    /// <summary>Settings of a nomenclature applied to a window set.</summary>
    public class NomenclatureApplicationSettings
    {

        public QAPair MappedAnswers { get; set; }
        public object MappedQuestionIDs { get; set; }
        public static bool GRILLE_TYPE_QUESTION_ID { get; set; }
        public static int GRILLE_PATTERN_QUESTION_ID { get; set; }
        public int GrillesGroupOrder { get; set; }
        public object MaxMappedGroupOrders { get; set; }
        public object MaxMappedQuestionOrders { get; set; }
        public static int GRILLES_GROUP_ID { get; set; }
    }
}
