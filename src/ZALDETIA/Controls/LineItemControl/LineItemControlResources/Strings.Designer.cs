// Strongly typed access to the line-item control's strings (LineItemControlResources/Strings.resx).
namespace ZALDETIA.Controls.LineItemControl.LineItemControlResources
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("ZALDETIA.Controls.LineItemControl.LineItemControlResources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Assessment
        {
            get
            {
                return ResourceManager.GetString("Assessment", resourceCulture);
            }
        }

        internal static string Clickheretomodifiyservicelineinformation
        {
            get
            {
                return ResourceManager.GetString("Clickheretomodifiyservicelineinformation", resourceCulture);
            }
        }

        internal static string CommentRoom
        {
            get
            {
                return ResourceManager.GetString("CommentRoom", resourceCulture);
            }
        }

        internal static string Cost
        {
            get
            {
                return ResourceManager.GetString("Cost", resourceCulture);
            }
        }

        internal static string CustomPrice
        {
            get
            {
                return ResourceManager.GetString("CustomPrice", resourceCulture);
            }
        }

        internal static string Customer
        {
            get
            {
                return ResourceManager.GetString("Customer", resourceCulture);
            }
        }

        internal static string Dealer
        {
            get
            {
                return ResourceManager.GetString("Dealer", resourceCulture);
            }
        }

        internal static string Description
        {
            get
            {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        internal static string Extended
        {
            get
            {
                return ResourceManager.GetString("Extended", resourceCulture);
            }
        }

        internal static string ExtendedPrice
        {
            get
            {
                return ResourceManager.GetString("ExtendedPrice", resourceCulture);
            }
        }

        internal static string ExtendedWarrantyToolTip
        {
            get
            {
                return ResourceManager.GetString("ExtendedWarrantyToolTip", resourceCulture);
            }
        }

        internal static string Icons
        {
            get
            {
                return ResourceManager.GetString("Icons", resourceCulture);
            }
        }

        internal static string Image
        {
            get
            {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }

        internal static string InvalidInputNumbersIsTooBIG
        {
            get
            {
                return ResourceManager.GetString("InvalidInputNumbersIsTooBIG", resourceCulture);
            }
        }

        internal static string LT
        {
            get
            {
                return ResourceManager.GetString("LT", resourceCulture);
            }
        }

        internal static string LeadTime
        {
            get
            {
                return ResourceManager.GetString("LeadTime", resourceCulture);
            }
        }

        internal static string LineNumber
        {
            get
            {
                return ResourceManager.GetString("LineNumber", resourceCulture);
            }
        }

        internal static string LineNumberValidation
        {
            get
            {
                return ResourceManager.GetString("LineNumberValidation", resourceCulture);
            }
        }

        internal static string List
        {
            get
            {
                return ResourceManager.GetString("List", resourceCulture);
            }
        }

        internal static string ListPrice
        {
            get
            {
                return ResourceManager.GetString("ListPrice", resourceCulture);
            }
        }

        internal static string Manufacturer
        {
            get
            {
                return ResourceManager.GetString("Manufacturer", resourceCulture);
            }
        }

        internal static string ManufacturingstatusBackOrdered
        {
            get
            {
                return ResourceManager.GetString("ManufacturingstatusBackOrdered", resourceCulture);
            }
        }

        internal static string ManufacturingstatusCanceled
        {
            get
            {
                return ResourceManager.GetString("ManufacturingstatusCanceled", resourceCulture);
            }
        }

        internal static string ManufacturingstatusInProduction
        {
            get
            {
                return ResourceManager.GetString("ManufacturingstatusInProduction", resourceCulture);
            }
        }

        internal static string ManufacturingstatusInvoiced
        {
            get
            {
                return ResourceManager.GetString("ManufacturingstatusInvoiced", resourceCulture);
            }
        }

        internal static string ManufacturingstatusManufactured
        {
            get
            {
                return ResourceManager.GetString("ManufacturingstatusManufactured", resourceCulture);
            }
        }

        internal static string ManufacturingstatusScheduled
        {
            get
            {
                return ResourceManager.GetString("ManufacturingstatusScheduled", resourceCulture);
            }
        }

        internal static string ManufacturingstatusShipped
        {
            get
            {
                return ResourceManager.GetString("ManufacturingstatusShipped", resourceCulture);
            }
        }

        internal static string ManufacturingstatusUnknown
        {
            get
            {
                return ResourceManager.GetString("ManufacturingstatusUnknown", resourceCulture);
            }
        }

        internal static string ManufacturingstatusWaitingforparts
        {
            get
            {
                return ResourceManager.GetString("ManufacturingstatusWaitingforparts", resourceCulture);
            }
        }

        internal static string MaybedownloadedviatoolsPKManagement
        {
            get
            {
                return ResourceManager.GetString("MaybedownloadedviatoolsPKManagement", resourceCulture);
            }
        }

        internal static string Message
        {
            get
            {
                return ResourceManager.GetString("Message", resourceCulture);
            }
        }

        internal static string PKNumber
        {
            get
            {
                return ResourceManager.GetString("PKNumber", resourceCulture);
            }
        }

        internal static string Price
        {
            get
            {
                return ResourceManager.GetString("Price", resourceCulture);
            }
        }

        internal static string Promotion
        {
            get
            {
                return ResourceManager.GetString("Promotion", resourceCulture);
            }
        }

        internal static string Qty
        {
            get
            {
                return ResourceManager.GetString("Qty", resourceCulture);
            }
        }

        internal static string Quantity
        {
            get
            {
                return ResourceManager.GetString("Quantity", resourceCulture);
            }
        }

        internal static string Reject
        {
            get
            {
                return ResourceManager.GetString("Reject", resourceCulture);
            }
        }

        internal static string Remake
        {
            get
            {
                return ResourceManager.GetString("Remake", resourceCulture);
            }
        }

        internal static string SKUIdentifier
        {
            get
            {
                return ResourceManager.GetString("SKUIdentifier", resourceCulture);
            }
        }

        internal static string SeeChildLine
        {
            get
            {
                return ResourceManager.GetString("SeeChildLine", resourceCulture);
            }
        }

        internal static string TheNumberYouHaveEnteredIsTooLargePleaseEnterAValueLessThan
        {
            get
            {
                return ResourceManager.GetString("TheNumberYouHaveEnteredIsTooLargePleaseEnterAValueLessThan", resourceCulture);
            }
        }

        internal static string ThislineconfigurationhaserrorsPleaseeditthelineandfixaccordingly
        {
            get
            {
                return ResourceManager.GetString("ThislineconfigurationhaserrorsPleaseeditthelineandfixaccordingly", resourceCulture);
            }
        }

        internal static string Thislinecontainsattachmentsclickheretoviewtheattachments
        {
            get
            {
                return ResourceManager.GetString("Thislinecontainsattachmentsclickheretoviewtheattachments", resourceCulture);
            }
        }

        internal static string Thislinedoesnotcontainattachmentsclickheretoaddattachments
        {
            get
            {
                return ResourceManager.GetString("Thislinedoesnotcontainattachmentsclickheretoaddattachments", resourceCulture);
            }
        }

        internal static string Thislinehasanoverriddenspecialorderdrawing
        {
            get
            {
                return ResourceManager.GetString("Thislinehasanoverriddenspecialorderdrawing", resourceCulture);
            }
        }

        internal static string Thislinehasassociatednotesclickheretoviewthem
        {
            get
            {
                return ResourceManager.GetString("Thislinehasassociatednotesclickheretoviewthem", resourceCulture);
            }
        }

        internal static string Thislinehasassociatedvalueaddedlinesclickheretoedit
        {
            get
            {
                return ResourceManager.GetString("Thislinehasassociatedvalueaddedlinesclickheretoedit", resourceCulture);
            }
        }

        internal static string Thislinehasbeenintegrated
        {
            get
            {
                return ResourceManager.GetString("Thislinehasbeenintegrated", resourceCulture);
            }
        }

        internal static string Thislinehasbeenpricelocked
        {
            get
            {
                return ResourceManager.GetString("Thislinehasbeenpricelocked", resourceCulture);
            }
        }

        internal static string Thislinehasnoassociatednotesclickheretoadd
        {
            get
            {
                return ResourceManager.GetString("Thislinehasnoassociatednotesclickheretoadd", resourceCulture);
            }
        }

        internal static string Thislinehasnoassociatedvalueaddedlinesclickheretoaddsome
        {
            get
            {
                return ResourceManager.GetString("Thislinehasnoassociatedvalueaddedlinesclickheretoaddsome", resourceCulture);
            }
        }

        internal static string Thislinehasnotbeenintegrated
        {
            get
            {
                return ResourceManager.GetString("Thislinehasnotbeenintegrated", resourceCulture);
            }
        }

        internal static string Thislinehasnotbeenpricelocked
        {
            get
            {
                return ResourceManager.GetString("Thislinehasnotbeenpricelocked", resourceCulture);
            }
        }

        internal static string Thislineisbackordered
        {
            get
            {
                return ResourceManager.GetString("Thislineisbackordered", resourceCulture);
            }
        }

        internal static string Thislineisbackorderedwithsource
        {
            get
            {
                return ResourceManager.GetString("Thislineisbackorderedwithsource", resourceCulture);
            }
        }

        internal static string Thislineisbranchedassembled
        {
            get
            {
                return ResourceManager.GetString("Thislineisbranchedassembled", resourceCulture);
            }
        }

        internal static string Thislineisbranchfinished
        {
            get
            {
                return ResourceManager.GetString("Thislineisbranchfinished", resourceCulture);
            }
        }

        internal static string Thislineismanufactureassembled
        {
            get
            {
                return ResourceManager.GetString("Thislineismanufactureassembled", resourceCulture);
            }
        }

        internal static string Thislineisnotbackordered
        {
            get
            {
                return ResourceManager.GetString("Thislineisnotbackordered", resourceCulture);
            }
        }

        internal static string Thislineisprefinished
        {
            get
            {
                return ResourceManager.GetString("Thislineisprefinished", resourceCulture);
            }
        }

        internal static string Thislineitemcurrentlyhashelditemsclickheretoviewandeditthoseitems
        {
            get
            {
                return ResourceManager.GetString("Thislineitemcurrentlyhashelditemsclickheretoviewandeditthoseitems", resourceCulture);
            }
        }

        internal static string Thislineitemcurrentlyhasinstallationchargesclickheretoviewandeditthosecharges
        {
            get
            {
                return ResourceManager.GetString("Thislineitemcurrentlyhasinstallationchargesclickheretoviewandeditthosecharges", resourceCulture);
            }
        }

        internal static string Thislineitemcurrentlyhasnohelditemsclickheretoaddhelditems
        {
            get
            {
                return ResourceManager.GetString("Thislineitemcurrentlyhasnohelditemsclickheretoaddhelditems", resourceCulture);
            }
        }

        internal static string Thislineitemcurrentlyhasnoinstallationchargesclickheretoaddinstallationcharges
        {
            get
            {
                return ResourceManager.GetString("Thislineitemcurrentlyhasnoinstallationchargesclickheretoaddinstallationcharges", resourceCulture);
            }
        }

        internal static string ThislineitemismissingthePKversionitwasconfiguredwithandcannotbeeditedThePK
        {
            get
            {
                return ResourceManager.GetString("ThislineitemismissingthePKversionitwasconfiguredwithandcannotbeeditedThePK", resourceCulture);
            }
        }

        internal static string ThislinesconfigurationhaswarningsYoumayeditthelinetoviewmoredetails
        {
            get
            {
                return ResourceManager.GetString("ThislinesconfigurationhaswarningsYoumayeditthelinetoviewmoredetails", resourceCulture);
            }
        }

        internal static string ThislinesconfigurationhaswarningsthatpreventcertificationPleaseeditthelineandfixaccordingly
        {
            get
            {
                return ResourceManager.GetString("ThislinesconfigurationhaswarningsthatpreventcertificationPleaseeditthelineandfixaccordingly", resourceCulture);
            }
        }

        internal static string ThislinesconfigurationhaswarningsthatpreventorderingPleaseeditthelineandfixaccordingly
        {
            get
            {
                return ResourceManager.GetString("ThislinesconfigurationhaswarningsthatpreventorderingPleaseeditthelineandfixaccordingly", resourceCulture);
            }
        }

        internal static string Total
        {
            get
            {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }

        internal static string TwoStep
        {
            get
            {
                return ResourceManager.GetString("TwoStep", resourceCulture);
            }
        }

        internal static string UnitPrice
        {
            get
            {
                return ResourceManager.GetString("UnitPrice", resourceCulture);
            }
        }

        internal static string Warning
        {
            get
            {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
    }
}
