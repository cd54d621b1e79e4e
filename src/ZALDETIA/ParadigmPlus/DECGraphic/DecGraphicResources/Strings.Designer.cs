namespace ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources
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
                    resourceMan = new global::System.Resources.ResourceManager("ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string InstructionsAreRequired
        {
            get
            {
                return ResourceManager.GetString("InstructionsAreRequired", resourceCulture);
            }
        }

        internal static string InvalidCode
        {
            get
            {
                return ResourceManager.GetString("InvalidCode", resourceCulture);
            }
        }

        internal static string Close
        {
            get
            {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }

        internal static string CustomAlignment
        {
            get
            {
                return ResourceManager.GetString("CustomAlignment", resourceCulture);
            }
        }

        internal static string Finish
        {
            get
            {
                return ResourceManager.GetString("Finish", resourceCulture);
            }
        }

        internal static string QuickCode
        {
            get
            {
                return ResourceManager.GetString("QuickCode", resourceCulture);
            }
        }

        internal static string Error
        {
            get
            {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        internal static string ChangeMessageCopyQuestions
        {
            get
            {
                return ResourceManager.GetString("ChangeMessageCopyQuestions", resourceCulture);
            }
        }

        internal static string ChangeMessageLoseQuestions
        {
            get
            {
                return ResourceManager.GetString("ChangeMessageLoseQuestions", resourceCulture);
            }
        }

        internal static string DeleteUnit
        {
            get
            {
                return ResourceManager.GetString("DeleteUnit", resourceCulture);
            }
        }

        internal static string DisabledMullButtonMessage
        {
            get
            {
                return ResourceManager.GetString("DisabledMullButtonMessage", resourceCulture);
            }
        }

        internal static string GrilleCopyMirrorFailure
        {
            get
            {
                return ResourceManager.GetString("GrilleCopyMirrorFailure", resourceCulture);
            }
        }

        internal static string Invalid
        {
            get
            {
                return ResourceManager.GetString("Invalid", resourceCulture);
            }
        }

        internal static string NoAdditionalUnitsCanBeMulled
        {
            get
            {
                return ResourceManager.GetString("NoAdditionalUnitsCanBeMulled", resourceCulture);
            }
        }

        internal static string NoAdditionalUnitsCanBeMulledAtThisLocation
        {
            get
            {
                return ResourceManager.GetString("NoAdditionalUnitsCanBeMulledAtThisLocation", resourceCulture);
            }
        }

        internal static string ProductListAnswerNameAndTileCount
        {
            get
            {
                return ResourceManager.GetString("ProductListAnswerNameAndTileCount", resourceCulture);
            }
        }

        internal static string ThisFavoriteIsNotValidForTheCurrentQuote
        {
            get
            {
                return ResourceManager.GetString("ThisFavoriteIsNotValidForTheCurrentQuote", resourceCulture);
            }
        }

        internal static string Version
        {
            get
            {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
    }
}
