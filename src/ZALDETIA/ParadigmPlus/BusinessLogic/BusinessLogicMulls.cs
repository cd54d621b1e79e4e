// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
// The piece of the mull logic the question and answer lists read: the texts of the mull answers.
using System.Text.RegularExpressions;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public static class BusinessLogicMulls
    {
        public const string MIRROR_YES_DISPLAYNAME = "Yes";
        public const string MIRROR_NO_DISPLAYNAME = "No";
        public const string CUSTOMMULLVALUE_ANSWER_DISPNAME = "Custom";

        /// <summary>The text of a mull type answer: the type's name in words ("StaticValue" gives "Static Value").</summary>
        public static string GetDisplayName(MullTypes MullType, ParadigmPlusAppConfig AppConfig)
        {
            return Regex.Replace(MullType.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
        }
    }
}
