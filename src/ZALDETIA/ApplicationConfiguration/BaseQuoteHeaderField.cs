// Missing type written from its callers (the quote header custom control, part 036).
namespace ZALDETIA.ApplicationConfiguration
{
    /// <summary>
    /// The settings of one quote header field: its label, order, visibility and editability.
    /// </summary>
    public class BaseQuoteHeaderField
    {
        public BaseQuoteHeaderField(string internalName, int order)
        {
            InternalName = internalName;
            Order = order;
            Visible = true;
            OverrideEditSecurity = string.Empty;
        }

        /// <summary>A copy of another field's settings.</summary>
        public BaseQuoteHeaderField(BaseQuoteHeaderField baseConfig)
        {
            InternalName = baseConfig.InternalName;
            Order = baseConfig.Order;
            Name = baseConfig.Name;
            Visible = baseConfig.Visible;
            VisibleToAllUsers = baseConfig.VisibleToAllUsers;
            ReadOnly = baseConfig.ReadOnly;
            ReadOnlyExternal = baseConfig.ReadOnlyExternal;
            OverrideEditSecurity = baseConfig.OverrideEditSecurity;
            RequiredOnSave = baseConfig.RequiredOnSave;
        }

        public string InternalName { get; private set; }
        public int Order { get; set; }
        /// <summary>The label shown beside the field.</summary>
        public string Name { get; set; }
        public bool Visible { get; set; }
        /// <summary>Shown to dealer users too, not only to the manufacturer's.</summary>
        public bool VisibleToAllUsers { get; set; }
        public bool ReadOnly { get; set; }
        /// <summary>Read-only for dealer users.</summary>
        public bool ReadOnlyExternal { get; set; }
        /// <summary>A security that lets its holder edit a read-only field; empty for none.</summary>
        public string OverrideEditSecurity { get; set; }
        public bool RequiredOnSave { get; set; }
    

        #region Used by the update to the latest PK (part 022)
        /// <summary>The user may enter his own value (a custom discount).</summary>
        public bool AllowCustom { get; set; }

        /// <summary>The field's value is a multiplier (else a percentage).</summary>
        public bool Multiplier { get; set; }
        #endregion
    }
}
