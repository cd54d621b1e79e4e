/*
 * ArgumentException subtype thrown by the builder and the binary loader when a definition fails
 * ValidateDefinition.
 */
using System;

namespace ZALDETIA.CommonLibrary.ABTesting
{
    public class ABTestDefinitionArgumentException : ArgumentException
    {
        public ABTestDefinitionArgumentException(string message)
            : base(message)
        { }

		public ABTestDefinitionArgumentException(string message, Exception innerException)
			: base(message, innerException)
		{ }
    }
}
