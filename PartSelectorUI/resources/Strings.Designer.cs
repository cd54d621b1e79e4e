namespace PartSelectorUI.resources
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
                    resourceMan = new global::System.Resources.ResourceManager("PartSelectorUI.resources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CutLength
        {
            get
            {
                return ResourceManager.GetString("CutLength", resourceCulture);
            }
        }

        internal static string PartNumberAbbr
        {
            get
            {
                return ResourceManager.GetString("PartNumberAbbr", resourceCulture);
            }
        }

        internal static string Description
        {
            get
            {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        internal static string Price
        {
            get
            {
                return ResourceManager.GetString("Price", resourceCulture);
            }
        }

        internal static string QuantityAbbr
        {
            get
            {
                return ResourceManager.GetString("QuantityAbbr", resourceCulture);
            }
        }

        internal static string Accept
        {
            get
            {
                return ResourceManager.GetString("Accept", resourceCulture);
            }
        }

        internal static string Cancel
        {
            get
            {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        internal static string PartNumber
        {
            get
            {
                return ResourceManager.GetString("PartNumber", resourceCulture);
            }
        }

        internal static string Search
        {
            get
            {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }

        internal static string NoImageDisplay
        {
            get
            {
                return ResourceManager.GetString("NoImageDisplay", resourceCulture);
            }
        }

        internal static string Brand
        {
            get
            {
                return ResourceManager.GetString("Brand", resourceCulture);
            }
        }

        internal static string Catalog
        {
            get
            {
                return ResourceManager.GetString("Catalog", resourceCulture);
            }
        }

        internal static string UnitOfMeasure
        {
            get
            {
                return ResourceManager.GetString("UnitOfMeasure", resourceCulture);
            }
        }

        internal static string LeadTime
        {
            get
            {
                return ResourceManager.GetString("LeadTime", resourceCulture);
            }
        }

        internal static string AvailableDate
        {
            get
            {
                return ResourceManager.GetString("AvailableDate", resourceCulture);
            }
        }

        internal static string EndMfgDate
        {
            get
            {
                return ResourceManager.GetString("EndMfgDate", resourceCulture);
            }
        }

        internal static string ObsoleteDate
        {
            get
            {
                return ResourceManager.GetString("ObsoleteDate", resourceCulture);
            }
        }

        internal static string Quantity
        {
            get
            {
                return ResourceManager.GetString("Quantity", resourceCulture);
            }
        }
    }
}
