using System;

namespace ZALDETIA.CommonLibrary.Constants
{
    /// <summary>
    /// General constants to be used across the entire application
    /// </summary>
    public static class GeneralConstants
    {
        /// <summary>
        /// Value for uninitialized floats
        /// </summary>
        public const float UNDEFINED = -1e+09f;
        /// <summary>
        /// Value for uninitialized floats 
        /// </summary>
        public const string UNDEFINED_STR = "-999999999";
        /// <summary>
        /// Value for items who's state is to be determined or currently unknown
        /// </summary>
        public const string TO_BE_DETERMINED = "T.B.D.";
        /// <summary>
        /// Value for an attribute who's value has not been specified
        /// </summary>
        public const string EMPTY_FIELD = "---";
        /// <summary>
        /// Offending extra error string for index file sync issues of LineItems in previous Paradigm Plus.
        /// </summary>
        public const string LINE_ITEM_MASTER_SYNC_ISSUE = "This quote is missing line item information.  Please re-import the quote by right-clicking on it in the project tree and choosing Download From Server -> Force Download of All Lines";
        /// <summary>
        /// The Product Knowledge Database file name
        /// </summary>
        public const string PK_DATABASE_NAME = "ParadigmPlus.mdb";
        /// <summary>
        /// The 'time' that a we've last accessed the PK database.
        /// </summary>
        public const string LAST_PK_ACCESS_FILE = "pk_access.txt";

        /// <summary>
        /// The default/standard date time string format
        /// </summary>
        public const string STANDARD_DATE_FORMAT = "yyyy-MM-dd";

        /// <summary>
        /// Unlike the surrounding constants this is a mutable static field, so code elsewhere can
        /// reassign it at run time.
        /// </summary>
        public static string DEBUGProjectsDirectory = @"C:\Projects\";

        /// <summary>
        /// Display value for an attribute that has no answer
        /// </summary>
        public const string ATTRIBUTE_DISPLAY_NO_ANSWER = "N/A";

        /// <summary>
        /// File name between the current application version for Paradigm Plus and the server
        /// </summary>
        public static string APP_VERSION_FILE { get; private set; } = "FENMERO_App.ver";
        /// <summary>
        /// File name between the current application version for a custom sales application and the server
        /// </summary>
        public static string CUSTOM_APP_VERSION_FILE { get; private set; } = "FENMERO_CustomApp.ver";

        /// <summary>
        /// The identifies the user that there is an automated process
        /// done based off of existing quotes where the existing quote couldn't
        /// be tracked down to a specific user
        /// </summary>
        public static Guid OrderProcessUserID { get; private set; } = new Guid("87C1044F-E3F7-488F-91A8-86309DC3F792");
        /// <summary>
        /// The identifies the user that is used when we are pushing a quote into quote synchronization and
        /// the actual logged in user is not the person that last updated it
        /// </summary>
        public static Guid PKUpdateUserID { get; private set; } = new Guid("e3b25c14-8c8b-475e-ad50-63377bea0ffb");

        /// <summary>
        /// The SQLite name for the Product Knowledge database
        /// </summary>
        public const string PK_SQLITE_DATABASE_NAME = "ParadigmPlus.db3";

        /// <summary>
        /// The file name of the binary serialized PK info file for a complete PK package.
        /// </summary>
        public const string PK_DAT_FILE_NAME = "PKInfo.dat";

        /// <summary>
        /// File extension for any PK update that does not have a manual id
        /// </summary>
        public const string PATCH_FILE_EXTENSION = ".patch";
        /// <summary>
        /// File extension for a full PK files with an overridden manual id
        /// </summary>
        public const string MANUAL_FILE_EXTENSION = ".manual";
        /// <summary>
        /// File extension for PK updates with overridden manual ids
        /// </summary>
        public const string PATCH_MANUAL_FILE_EXTENSION = ".patch.manual";
        /// <summary>
        /// The ExtraField name that contains the list of stockunits and hash codes that is used to secure a line item against inappropriate price manipulation
        /// </summary>
        public const string SKU_HASHCODE_LINE_EXTRAFIELD_NAME = "StockUnitHashCodeList";
    }
}
