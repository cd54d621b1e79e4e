using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CustomUIFramework;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Hooks a customer's customisation assembly overrides to change what the program does at set
    /// points. Each hook's default lets the program go on unchanged: a Before/After hook returns
    /// true (go on), a custom hook reports that it did nothing.
    /// </summary>
    public abstract partial class AProgrammingPoints
    {
        /// <summary>The customer's UI framework (custom regions on the program's forms); none by default.</summary>
        public virtual ABootstrapper GetCustomUIFrameworkInstance()
        {
            return null;
        }

        /// <summary>Whether a progress dialog shows while a quote opens; not by default.</summary>
        public virtual bool EnableQuoteOpenProgressDialog(BaseProgrammingPointInfo Info)
        {
            return false;
        }

        public virtual bool BeforeNewQuote(NewQuoteInfo Info)
        {
            return true;
        }

        /// <summary>False discards the new quote.</summary>
        public virtual bool AfterNewQuote(NewQuoteInfo Info)
        {
            return true;
        }

        public virtual bool BeforeCreateNewQuoteForm(BeforeCreateNewQuoteFormParameter Parameter)
        {
            return true;
        }

        /// <summary>True skips the new quote form; it shows by default.</summary>
        public virtual bool CanSkipNewQuoteForm()
        {
            return false;
        }

        /// <summary>True when the customer's own client search ran (its result is in Search).</summary>
        public virtual bool CustomClientSearch(CustomClientSearch Search)
        {
            return false;
        }

        public virtual bool BeforeQuotePreferences(clsQuotation Quote, clsApplicationObject AppObject)
        {
            return true;
        }

        public virtual bool AfterQuotePreferences(clsQuotation Quote, clsApplicationObject AppObject)
        {
            return true;
        }

        /// <summary>Lets the customer supply a contact (sets Loaded); nothing by default.</summary>
        public virtual void CustomLoadContact(CustomLoadContactParam Parameter)
        {
        }
    }
}
