namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The kind of configurator (or part) behind a line item. Pricing treats configured units,
    /// non-configured parts and value-add lines differently; LockPricingHelpers lists the kinds
    /// whose price is refreshed when pricing is unlocked.
    /// </summary>
    public enum ConfiguratorTypes
    {
        Unit,
        Standard,
        MultiStandard,
        ChildStandard,
        Bom,
        ChildBom,
        ChildNull,
        Accessory,
        ValueAdd,
        NonConfigPart,
        // Used by the program's start, About box, error report and performance records.
        Configurator,
        Catalog,
        ManufacturersFENMERO,
        NotConfigurator,
        LogIn,
        GetAll,
        None,
        Hybrid,
        TraditionalPK,
        MenuConfigurator,
        BlindSpecsData,
        CONFIGURATOR_TYPE_DISCOUNT,
        CONFIGURATOR_TYPE_LABOR,
        CONFIGURATOR_TYPE_MARKUP_ADDED,
        CONFIGURATOR_TYPE_NORMAL,
        OtherCharge,
        Parametric,
        Template,
        VP,
        // the line kinds the QuickBooks export (046) names: configured and non-configured lines
        Configured,
        NonConfigured,
        // the window and door configurator (the attribute display, 034, reads its lines)
        WindowAndDoor,
        // a performance record whose configurator is not known (011's build-more timing)
        Unknown,
        // the line kinds the line-item list (026) tells apart
        ServiceLine,
        MiscPartCategory,
        ADWConfigurator,
        SpecialOrder,
        Custom,
        UserDefinedConfigurator,
        ThirdParty,
        Generic,
        // the service lines of a service order (038's delayed-release wizard)
        ServiceBom,
        // a custom line entered in the program (009's quote screen checks the permission to edit it)
        CustomInternal,
        // the configurator of the machine's own PK (the load-test wrapper, 031, reads its version)
        Machine,
        ItemConfigurator,
        ScopeOfSupply,
        CashGame,
        GenericPartConfigurator,
        // named by the WPF configurator controls (016)
        LabelingEngine,
        ParadigmPlus
    }
}
