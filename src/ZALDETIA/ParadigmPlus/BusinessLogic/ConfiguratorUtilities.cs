// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Reflection;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Helpers of the configurator business logic.</summary>
    public static class ConfiguratorUtilities
    {
        /// <summary>The message of the exception, looking past the TargetInvocationExceptions that reflection calls wrap it in.</summary>
        public static string FindMessageIgnoringTargetInvocations(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            return e == null ? string.Empty : e.Message;
        }
    }
}
