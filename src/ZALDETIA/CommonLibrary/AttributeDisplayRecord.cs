// Missing type of the attribute display (read by 034's attribute display form), written from its callers.
namespace ZALDETIA.CommonLibrary
{
    /// <summary>One answered question of a unit as the attribute display shows it.</summary>
    public class AttributeDisplayRecord
    {
        /// <summary>The question's name.</summary>
        public string DisplayName { get; set; }

        /// <summary>The answer given; "-1" stands for no answer.</summary>
        public string AnswerName { get; set; }

        /// <summary>The column the answer goes to, when it is not the question's name.</summary>
        public string ColumnHeaderName { get; set; }

        /// <summary>Whether the answer is the preferred one; null when no preference covers the question.</summary>
        public bool? MatchesPreference { get; set; }

        /// <summary>The column the answer is shown in.</summary>
        public string ColumnName
        {
            get { return string.IsNullOrEmpty(ColumnHeaderName) ? DisplayName : ColumnHeaderName; }
        }
    }
}
