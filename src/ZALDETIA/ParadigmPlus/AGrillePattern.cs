// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A grille pattern of a PK library.</summary>
    public abstract class AGrillePattern
    {
        public object Moniker { get; set; }
        /// <summary>
        /// GPI is the grille pattern's number, kept as a plain int.
        /// </summary>
        public int GPI { get; set; }
        public string DisplayName { get; set; }
        public int Order { get; set; }
        public string BackendName { get; set; }
        public bool IsStandardGrillePattern { get; set; }
        /// <summary>
        /// ParentGrillePatternID is a non-nullable int, so an unset value reads as 0 and not as
        /// null.
        /// </summary>
        public int ParentGrillePatternID { get; set; }
        public string HelpImage { get; set; }
        public string HelpDescription { get; set; }
        public bool? ActiveProductGroup { get; set; }
        public ZALDETIA.CommonLibrary.ProductGroups.FilteringTypes FilterType { get; set; }
        public QuestionList Questions { get; set; }
        public bool Visible { get; set; }
        /// <summary>
        /// ParadigmPlusAppConfigTyped and ParadigmPlusAppConfig are independent auto-properties,
        /// and assigning one does not fill in the other.
        /// </summary>
        public ParadigmPlusAppConfig ParadigmPlusAppConfigTyped { get; set; }
        public ZALDETIA.ParadigmPlus.Data.IDataAccess DataAccess { get; set; }
        public AVSALibrary LibraryObject { get; set; }
        public object DebugMode { get; set; }
        public object RemoteMode { get; set; }
        public object ConfigNameValues { get; set; }
        public string UserSecurityXML { get; set; }
        public ZALDETIA.User.clsUser UserObject { get; set; }
        public object clientInfo { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object PropertyBag { get; set; }
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        /// <summary>
        /// The PK library's pattern implements this. WID is typed as object, so the subclass
        /// defines what it accepts.
        /// </summary>
        public abstract void InitDatabaseObjects(object WID);
        public abstract object Clone();
        /// <summary>
        /// ApplyLayout is abstract, and the base pattern has no layout logic of its own.
        /// </summary>
        public abstract void ApplyLayout();
        /// <summary>
        /// This overload returns the typed pattern bound to the given data access. The
        /// parameterless Clone returns object.
        /// </summary>
        public abstract AGrillePattern Clone(ZALDETIA.ParadigmPlus.Data.IDataAccess DataAccess);
    }
}
