// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A wrapping library of a PK.</summary>
    public abstract class AVSAWrapping : ITrackQuestionChanges2
    {
        /// <summary>
        /// These are the question groups of the wrapping, which the library fills in its
        /// InitDatabaseObjects.
        /// </summary>
        public QuestionGroupList QuestionGroups { get; set; }
        /// <summary>
        /// This and ParadigmPlusAppConfig (below) are separate auto-properties, and setting one
        /// leaves the other unchanged.
        /// </summary>
        public ParadigmPlusAppConfig ParadigmPlusAppConfigTyped { get; set; }
        public int WrapID { get; set; }
        public abstract void InitDatabaseObjects();
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        public bool RemoteMode { get; set; }
        public object DebugMode { get; set; }
        public ZALDETIA.ParadigmPlus.Data.IDataAccess DataAccess { get; set; }
        public object ConfigNameValues { get; set; }
        public string UserSecurityXML { get; set; }
        public ZALDETIA.User.clsUser UserObject { get; set; }
        public object clientInfo { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object PropertyBag { get; set; }
        public object LibraryObject { get; set; }
        /// <summary>
        /// There are three abstract overloads, one per kind of value: a number, text, or an Answer.
        /// The library's wrapping must implement all three.
        /// </summary>
        public abstract void TrackQuestionChange(Question Question, float Value, AnsweredBy AnsweredBy);
        public abstract void TrackQuestionChange(Question Question, string Value, AnsweredBy AnsweredBy);
        public abstract void TrackQuestionChange(Question Question, Answer Answer, AnsweredBy AnsweredBy);
        /// <summary>
        /// Clone takes the data access as object, while the DataAccess property is typed
        /// IDataAccess.
        /// </summary>
        public abstract AVSAWrapping Clone(object DataAccess);
        /// <summary>
        /// WindowSets has no initializer, so it is null until the library assigns it.
        /// </summary>
        public List<AWindowset> WindowSets { get; set; }
    }
}
