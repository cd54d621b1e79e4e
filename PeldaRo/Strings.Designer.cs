namespace PeldaRo
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PeldaRo.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ADiscountWasNotFoundForLineItem
        {
            get
            {
                return ResourceManager.GetString("ADiscountWasNotFoundForLineItem", resourceCulture);
            }
        }

        internal static string AUOMIsRequired
        {
            get
            {
                return ResourceManager.GetString("AUOMIsRequired", resourceCulture);
            }
        }

        internal static string CreateCustomWebServiceFailed
        {
            get
            {
                return ResourceManager.GetString("CreateCustomWebServiceFailed", resourceCulture);
            }
        }

        internal static string CurrentAnswer
        {
            get
            {
                return ResourceManager.GetString("CurrentAnswer", resourceCulture);
            }
        }

        internal static string CurrentQty
        {
            get
            {
                return ResourceManager.GetString("CurrentQty", resourceCulture);
            }
        }

        internal static string CurrentUOM
        {
            get
            {
                return ResourceManager.GetString("CurrentUOM", resourceCulture);
            }
        }

        internal static string DealerPrice
        {
            get
            {
                return ResourceManager.GetString("DealerPrice", resourceCulture);
            }
        }

        internal static string DefaultUOM
        {
            get
            {
                return ResourceManager.GetString("DefaultUOM", resourceCulture);
            }
        }

        internal static string Description
        {
            get
            {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        internal static string DuplicateSKU
        {
            get
            {
                return ResourceManager.GetString("DuplicateSKU", resourceCulture);
            }
        }

        internal static string Edit
        {
            get
            {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }

        internal static string EditButtonText
        {
            get
            {
                return ResourceManager.GetString("EditButtonText", resourceCulture);
            }
        }

        internal static string EditLine
        {
            get
            {
                return ResourceManager.GetString("EditLine", resourceCulture);
            }
        }

        internal static string HandlesSetupChargeDescription
        {
            get
            {
                return ResourceManager.GetString("HandlesSetupChargeDescription", resourceCulture);
            }
        }

        internal static string InvalidClientState
        {
            get
            {
                return ResourceManager.GetString("InvalidClientState", resourceCulture);
            }
        }

        internal static string InvalidOrderIncrementWarningMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidOrderIncrementWarningMessage", resourceCulture);
            }
        }

        internal static string InvalidSKU
        {
            get
            {
                return ResourceManager.GetString("InvalidSKU", resourceCulture);
            }
        }

        internal static string LeadTimeWebAPIUnavailable
        {
            get
            {
                return ResourceManager.GetString("LeadTimeWebAPIUnavailable", resourceCulture);
            }
        }

        internal static string LineItemWillNotBeProcessed
        {
            get
            {
                return ResourceManager.GetString("LineItemWillNotBeProcessed", resourceCulture);
            }
        }

        internal static string NewLine
        {
            get
            {
                return ResourceManager.GetString("NewLine", resourceCulture);
            }
        }

        internal static string NoValidRecordToExport
        {
            get
            {
                return ResourceManager.GetString("NoValidRecordToExport", resourceCulture);
            }
        }

        internal static string OrderIncrement
        {
            get
            {
                return ResourceManager.GetString("OrderIncrement", resourceCulture);
            }
        }

        internal static string OrderValidation
        {
            get
            {
                return ResourceManager.GetString("OrderValidation", resourceCulture);
            }
        }

        internal static string PackagedScreenSetupChargeDescription
        {
            get
            {
                return ResourceManager.GetString("PackagedScreenSetupChargeDescription", resourceCulture);
            }
        }

        internal static string PackagedScreenSetupChargeName
        {
            get
            {
                return ResourceManager.GetString("PackagedScreenSetupChargeName", resourceCulture);
            }
        }

        internal static string PKOutOfDate
        {
            get
            {
                return ResourceManager.GetString("PKOutOfDate", resourceCulture);
            }
        }

        internal static string PreferenceAnswer
        {
            get
            {
                return ResourceManager.GetString("PreferenceAnswer", resourceCulture);
            }
        }

        internal static string PreferenceQuestion
        {
            get
            {
                return ResourceManager.GetString("PreferenceQuestion", resourceCulture);
            }
        }

        internal static string Preferences
        {
            get
            {
                return ResourceManager.GetString("Preferences", resourceCulture);
            }
        }

        internal static string Qty
        {
            get
            {
                return ResourceManager.GetString("Qty", resourceCulture);
            }
        }

        internal static string QuoteExpirationMessage
        {
            get
            {
                return ResourceManager.GetString("QuoteExpirationMessage", resourceCulture);
            }
        }

        internal static string Returns
        {
            get
            {
                return ResourceManager.GetString("Returns", resourceCulture);
            }
        }

        internal static string SKU
        {
            get
            {
                return ResourceManager.GetString("SKU", resourceCulture);
            }
        }

        internal static string SKUDoesNotExist
        {
            get
            {
                return ResourceManager.GetString("SKUDoesNotExist", resourceCulture);
            }
        }

        internal static string Special
        {
            get
            {
                return ResourceManager.GetString("Special", resourceCulture);
            }
        }

        internal static string UnableToCreateANewLine
        {
            get
            {
                return ResourceManager.GetString("UnableToCreateANewLine", resourceCulture);
            }
        }

        internal static string UnableToCreateAReturn
        {
            get
            {
                return ResourceManager.GetString("UnableToCreateAReturn", resourceCulture);
            }
        }

        internal static string UnableToEditLine
        {
            get
            {
                return ResourceManager.GetString("UnableToEditLine", resourceCulture);
            }
        }

        internal static string UnitOfMeasure
        {
            get
            {
                return ResourceManager.GetString("UnitOfMeasure", resourceCulture);
            }
        }

        internal static string UOM
        {
            get
            {
                return ResourceManager.GetString("UOM", resourceCulture);
            }
        }

        internal static string Warning
        {
            get
            {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }

        internal static string WouldYouLikeToOrderWithoutACashDeposit
        {
            get
            {
                return ResourceManager.GetString("WouldYouLikeToOrderWithoutACashDeposit", resourceCulture);
            }
        }

        internal static string YouMustEnterACashDeposit
        {
            get
            {
                return ResourceManager.GetString("YouMustEnterACashDeposit", resourceCulture);
            }
        }

        internal static string YouMustSelectOneOrMoreSKURowsBeforeDeleting
        {
            get
            {
                return ResourceManager.GetString("YouMustSelectOneOrMoreSKURowsBeforeDeleting", resourceCulture);
            }
        }
    }
}
