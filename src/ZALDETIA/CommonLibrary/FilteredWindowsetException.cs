// Missing type of the catalogue data layer (part 014), written from its callers.
using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A window set that the product filters hide was asked for.</summary>
    [Serializable]
    public class FilteredWindowsetException : Exception
    {
        public FilteredWindowsetException(string Message)
            : base(Message)
        {
        }
    }
}
