// Missing type of the catalogue data layer (part 014), written from its callers.
using System.Text;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.Data
{
    internal static class StringBuilderExtensions
    {
        /// <summary>Appends the SQL Server table hint WITH (NOLOCK); no provider means the server. Other providers have no such hint.</summary>
        public static StringBuilder AppendWithNoLock(this StringBuilder Builder, DataProviderType? ProviderType)
        {
            if (!ProviderType.HasValue || ProviderType.Value == DataProviderType.SqlServer)
            {
                Builder.Append(" WITH (NOLOCK)");
            }
            return Builder;
        }
    }
}
