// Missing type of the catalogue data layer (part 014), written from its callers.
namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Catalogue schema revisions by number.</summary>
    internal static class SchemaVersions
    {
        public const DBSchemaVersions Schema74 = (DBSchemaVersions)74;
        public const DBSchemaVersions Schema78 = (DBSchemaVersions)78;
        public const DBSchemaVersions Schema81 = (DBSchemaVersions)81;
        public const DBSchemaVersions Schema92 = (DBSchemaVersions)92;
        public const DBSchemaVersions Schema95 = (DBSchemaVersions)95;
    }
}
