// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using TraceTool;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Traces the data access calls: each call opens an indented trace level named by the class
    /// prefix and the method, and EndDebugTrace closes it.
    /// </summary>
    internal static class DataAccessTraceHelper
    {
        public static void AddDebugTrace(ParadigmPlusAppConfig AppConfig, string Prefix, string MethodName)
        {
            TTrace.Debug.Indent(Prefix + MethodName);
        }

        public static void EndDebugTrace(ParadigmPlusAppConfig AppConfig)
        {
            TTrace.Debug.UnIndent(string.Empty);
        }
    }
}
