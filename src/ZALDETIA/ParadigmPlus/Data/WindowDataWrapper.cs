// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Window data.</summary>
    [Serializable]
    public class WindowDataWrapper : PKDataWrapper
    {
        /// <summary>
        /// Dimensions is a DimensionList, whose Merge adds only entries not already present by
        /// measurement kind and backend name.
        /// </summary>
        public DimensionList Dimensions { get; set; }
        /// <summary>
        /// Questions is grouped here (QuestionGroupList), while WindowSetDataWrapper holds a flat
        /// QuestionList.
        /// </summary>
        public QuestionGroupList Questions { get; set; }
        public WindowObjectTypes ObjectType { get; set; }
        public int WrapID { get; set; }
        public SystemSettingList SystemSettings { get; set; }
        /// <summary>
        /// Each detached answer keeps the IDs of its question and question group beside the answer.
        /// </summary>
        public DetachedAnswerList DetachedAnswers { get; set; }
        public WrappingQAGroup WrappingQAGroup { get; set; }
    }
}
