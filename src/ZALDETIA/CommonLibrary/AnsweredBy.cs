// Missing type of the catalogue data layer (part 014), written from its callers.
namespace ZALDETIA.CommonLibrary
{
    /// <summary>Who or what gave a question its current answer.</summary>
    public enum AnsweredBy
    {
        Default,
        DefaultValue,
        System,
        User,
        UserClicked,
        UserClickOrMenu,
        UsersEvent,
        Customer,
        Preference,
        PreferenceSystem,
        Generic,
        Java,
        Configurator,
        BackendProcessing,
        NomenclatureMatch,
        ResultFromPriorReport,
        PerformPostConfigAutomaticProcesses
    }
}
