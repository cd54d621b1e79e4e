// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>An answer to a configurator question.</summary>
    [Serializable]
    public class Answer : IInfoLinkEntity
    {
        public Guid ID { get; set; }
        public float FloatValue { get; set; }
        public string DisplayName { get; set; }
        public int Order { get; set; }
        public bool Visible { get; set; }
        public bool DefaultVisible { get; set; }
        public string BackendName { get; set; }
        public string HelpImage { get; set; }
        public string HelpDescription { get; set; }
        public string InfoLinkURL { get; set; }
        public string InfoLinkIconURL { get; set; }
        public string InfoLinkToolTipMessage { get; set; }
        public string HoverText { get; set; }
        public bool? ActiveProductGroup { get; set; }
        public ZALDETIA.CommonLibrary.ProductGroups.FilteringTypes FilterType { get; set; }
        public string StringValue { get; set; }
        public string CustomReportValue { get; set; }
        public int LeadTime { get; set; }
        public bool HasHelp { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>True for the blank (empty) answer.</summary>
        public bool IsBlankAnswer()
        {
            return ID == Guid.Empty && string.IsNullOrEmpty(BackendName);
        }

        /// <summary>True when DefaultAnswer names this answer (by backend or display name).</summary>
        public bool IsDefaultAnswer(string DefaultAnswer, QuestionTypes QuestionType)
        {
            if (string.IsNullOrEmpty(DefaultAnswer))
            {
                return false;
            }
            return string.Equals(DefaultAnswer, BackendName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(DefaultAnswer, DisplayName, StringComparison.OrdinalIgnoreCase);
        }

        public Answer()
        {
        }

        /// <summary>An answer shown with the name, visible or not, holding the number as its value.</summary>
        public Answer(string DisplayName, bool Visible, float FloatValue)
        {
            this.DisplayName = DisplayName;
            this.Visible = Visible;
            this.DefaultVisible = Visible;
            this.FloatValue = FloatValue;
        }
        public bool IntID { get; set; }
    }
}
