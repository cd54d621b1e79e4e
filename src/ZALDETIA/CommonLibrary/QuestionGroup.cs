// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A group of configurator questions.</summary>
    [Serializable]
    public class QuestionGroup : IInfoLinkEntity
    {
        public Guid ID { get; set; }
        public QuestionList Questions { get; set; }
        public int GroupOrder { get; set; }
        public string Name { get; set; }
        public string BackendName { get; set; }
        public ExpandedState CurrentState { get; set; }
        public string InfoLinkURL { get; set; }
        public string InfoLinkIconURL { get; set; }
        public string InfoLinkToolTipMessage { get; set; }

        public QuestionGroup()
        {
        }

        /// <summary>A group with the name and an empty question list.</summary>
        public QuestionGroup(string Name)
        {
            this.Name = Name;
            Questions = new QuestionList();
        }
    }
}
