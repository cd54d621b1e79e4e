// Missing type of the catalogue data layer (part 014), written from its callers.
using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Checks of method arguments.</summary>
    public static class PreConditionHelper
    {
        /// <summary>Throws ArgumentNullException when the argument is null.</summary>
        public static void ArgumentIsNull(object Argument)
        {
            if (Argument == null)
            {
                throw new ArgumentNullException();
            }
        }
    }
}
