using System;

namespace ZALDETIA.CommonLibrary.Constants
{ 
    /// <summary>
    /// Static class containing constant values used exclusively in touchquotes.
    /// </summary>
    public static class TouchQuoteConstants
    {
        /// <summary>
        /// The ID of the Product selection page in a touchquote.
        /// </summary>
        public static readonly Guid Product_Selection_Guid = new Guid("7792d2e0-70a6-4201-8437-698a140a82ec");
    }
}
