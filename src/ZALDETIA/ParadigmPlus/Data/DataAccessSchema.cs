// Missing type of the catalogue data layer (part 014), written from its callers.
namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// The catalogue schema revisions some data features arrived with, named by the feature.
    /// </summary>
    internal static class DataAccessSchema
    {
        public const DBSchemaVersions InfoLinks = DBSchemaVersions.SchemaVersion66_InfoLinks;
        public const DBSchemaVersions DrawingOffsets = DBSchemaVersions.Version31;
        public const DBSchemaVersions BusinessSegment = DBSchemaVersions.Version53;
        public const DBSchemaVersions Series_Optimization = DBSchemaVersions.Version77;
        public const DBSchemaVersions WindowGroupMetrics = DBSchemaVersions.Version80;
        public const DBSchemaVersions WrappingQuestionAttributeDisplay = DBSchemaVersions.Version88;
        public const DBSchemaVersions WrappingQuestionDefaultExpandedState = DBSchemaVersions.Version89;
        public const DBSchemaVersions EBL_ConsistencyCheckLockAbility_WrappingQuestion = DBSchemaVersions.Version94;
    }
}
