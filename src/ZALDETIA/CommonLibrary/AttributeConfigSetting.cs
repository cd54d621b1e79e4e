// Missing type of the attribute display (read by 034's attribute display form), written from its callers.
namespace ZALDETIA.CommonLibrary
{
    /// <summary>How one column of the attribute display is shown (saved per user).</summary>
    public class AttributeConfigSetting
    {
        public AttributeConfigSetting()
        {
            Order = -1;
        }

        /// <summary>The column's header text.</summary>
        public string Name { get; set; }

        /// <summary>Whether the column is shown.</summary>
        public bool Enabled { get; set; }

        /// <summary>The column's position; -1 when none was saved.</summary>
        public int Order { get; set; }

        /// <summary>Whether the column takes part in the consistency check.</summary>
        public bool CheckConsistency { get; set; }

        /// <summary>Whether the consistency tick was locked when the setting was saved.</summary>
        public bool ConsistnecyCheckEnabled { get; set; }

        /// <summary>The column's width; 0 when none was saved.</summary>
        public int ColumnWidth { get; set; }
    }
}
