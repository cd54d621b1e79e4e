using System;
using System.Collections;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.BaseQuoteHeaderCustomControl
{
    /// <summary>
    /// A customer's panel of extra quote header fields. The program's quote header creates the
    /// control its settings name (see Create), hands it the quote and the application object, and
    /// calls it on header and line item changes; the control answers through the events below.
    /// </summary>
    public abstract class ABaseQuoteHeaderCustomControl : UserControl
    {
        protected clsQuotation m_oQuote;
        protected clsApplicationObject m_oAppObject;
        /// <summary>The quote header control that holds this panel.</summary>
        protected object m_ParentQuoteHeader;

        /// <summary>A field of the panel changed (the control that changed).</summary>
        public event EventHandler<ControlEventArgs> FieldValueChanged;
        /// <summary>The quote changed and must be saved.</summary>
        public event EventHandler QuoteSetDirty;
        /// <summary>The quote's pricing must be recalculated (true: with its setup charges).</summary>
        public event EventHandler<QuoteUpdatePricingEventArgs> QuoteUpdatePricing;
        /// <summary>The quote's line items must be shown again.</summary>
        public event EventHandler<RefreshLineItemsEventArgs> RefreshLineItems;

        public virtual clsQuotation Quote
        {
            set { m_oQuote = value; }
        }

        public virtual clsApplicationObject appObject
        {
            set { m_oAppObject = value; }
        }

        public object ParentQuoteHeader
        {
            get { return m_ParentQuoteHeader; }
            set { m_ParentQuoteHeader = value; }
        }

        /// <summary>The panel's part of the quote header XML.</summary>
        public abstract string QuoteHeaderXML { get; }

        public abstract QuoteHeaderErrorList Errors { get; }

        public abstract void UpdateQuoteHeader(IBaseQuoteHeaderCustomControlParams param);

        public abstract void ReFreshQuoteHeader(IBaseQuoteHeaderCustomControlParams param);

        public virtual void ValidateControl() { }

        public virtual bool ValidateSave(ArrayList LineItemMaster) { return true; }

        public virtual bool ValidateSubmit(ArrayList LineItemMaster) { return true; }

        public virtual bool AfterQuoteHeaderFieldValueChange(AfterQuoteHeaderFieldValueChangeParam oParam) { return true; }

        public virtual void LineItemAdded(Guid LineItemMasterID) { }

        public virtual void LineItemDeleted(Guid LineItemMasterID) { }

        public virtual void LineItemEdited(Guid LineItemMasterID) { }

        protected void OnFieldValueChanged(Control changedControl)
        {
            FieldValueChanged?.Invoke(this, new ControlEventArgs(changedControl));
        }

        protected void OnQuoteSetDirty()
        {
            QuoteSetDirty?.Invoke(this, EventArgs.Empty);
        }

        protected void OnQuoteUpdatePricing(bool includeSetupCharges)
        {
            QuoteUpdatePricing?.Invoke(this, new QuoteUpdatePricingEventArgs(includeSetupCharges));
        }

        protected void OnRefreshLineItems(clsQuotation quote, bool reloadAll)
        {
            RefreshLineItems?.Invoke(this, new RefreshLineItemsEventArgs(quote, reloadAll));
        }

        /// <summary>
        /// Creates the control a setting names as "assembly file|type name" (the assembly file
        /// taken from the program's folder when not rooted); null when nothing is named.
        /// </summary>
        public static ABaseQuoteHeaderCustomControl Create(string setting, string appPath)
        {
            if (string.IsNullOrEmpty(setting))
            {
                return null;
            }
            string[] parts = setting.Split('|');
            string file = System.IO.Path.IsPathRooted(parts[0]) ? parts[0] : System.IO.Path.Combine(appPath, parts[0]);
            System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(file);
            return (ABaseQuoteHeaderCustomControl)Activator.CreateInstance(assembly.GetType(parts[1], true));
        }
    }

    public class QuoteUpdatePricingEventArgs : EventArgs
    {
        public QuoteUpdatePricingEventArgs(bool includeSetupCharges) { IncludeSetupCharges = includeSetupCharges; }
        public bool IncludeSetupCharges { get; private set; }
    }

    public class RefreshLineItemsEventArgs : EventArgs
    {
        public RefreshLineItemsEventArgs(clsQuotation quote, bool reloadAll) { Quote = quote; ReloadAll = reloadAll; }
        public clsQuotation Quote { get; private set; }
        public bool ReloadAll { get; private set; }
    }
}
