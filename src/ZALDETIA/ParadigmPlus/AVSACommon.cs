// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Common objects of a PK library.</summary>
    public abstract class AVSACommon
    {
        public string GroupName { get; set; }
        /// <summary>The unit is made as a custom process (set when an empty window group is finished as custom).</summary>
        public bool CustomProcess { get; set; }
        public bool UserSelectedCustomProcess { get; set; }
        /// <summary>The kind of unit the PK library's common part describes.</summary>
        public string UnitType { get; set; }
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        public bool RemoteMode { get; set; }
        public object DebugMode { get; set; }
        public object DataAccess { get; set; }
        public object ConfigNameValues { get; set; }
        public string UserSecurityXML { get; set; }
        public ZALDETIA.User.clsUser UserObject { get; set; }
        public object clientInfo { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object PropertyBag { get; set; }
        public object LibraryObject { get; set; }
        public object MarkupDate { get; set; }
        public object CommentRoomField { get; set; }
        public bool CommentRoomFieldEdited { get; set; }
        public object WrappingQuestionGroups { get; set; }
        public System.Collections.ArrayList LimitationErrors { get; set; }

        /// <summary>PK library logic: the text that marks the mull in drawings.</summary>
        public abstract string GetVisualIndicator();
    }
}
