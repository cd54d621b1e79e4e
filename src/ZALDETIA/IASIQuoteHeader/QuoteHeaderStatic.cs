// Missing type written from its callers (the quote header custom control, part 036).
using System.Windows.Forms;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.User;

namespace ZALDETIA.IASIQuoteHeader
{
    /// <summary>
    /// Applies a quote header field's settings to the controls that show it.
    /// </summary>
    public static class QuoteHeaderStatic
    {
        /// <summary>
        /// A field is shown when its settings make it visible, to dealer users only when it is
        /// visible to all users.
        /// </summary>
        public static bool GetControlVisibility(BaseQuoteHeaderField Field, DealerClientType ClientType, StandardQuoteHeaderFieldVisibilityOptions Options, clsUser User, ChildQuoteTypes ChildType)
        {
            return Field != null && Field.Visible && (Field.VisibleToAllUsers || (User != null && User.Manufacturer));
        }

        /// <summary>
        /// Disables the control of a read-only field (for dealer users also of a field read-only to
        /// them), unless the user holds the field's override edit security.
        /// </summary>
        public static void SetFieldEnabled(BaseQuoteHeaderField Field, object Quote, object Header, bool IsLoading, bool IsManufacturer,
            object Panel, object Label, Control Control, object SecondControl, clsUser User)
        {
            if (Field == null || Control == null)
            {
                return;
            }
            bool readOnly = Field.ReadOnly || (!IsManufacturer && Field.ReadOnlyExternal);
            if (readOnly && !string.IsNullOrEmpty(Field.OverrideEditSecurity) && User != null && User.ValidateSecurity(Field.OverrideEditSecurity))
            {
                readOnly = false;
            }
            Control.Enabled = !readOnly;
        }

        /// <summary>Shows the field's name on its label.</summary>
        public static void SetFieldDisplay(BaseQuoteHeaderField Field, Label Label, Control Control, object ToolTip)
        {
            if (Field != null && Label != null && !string.IsNullOrEmpty(Field.Name))
            {
                Label.Text = Field.Name;
            }
        }
    }
}
