// Missing type of the configurator business logic (part 012), written from its callers: the stacking
// type and centre-stacking rules of a unit stacked beside a group.
namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public static class BusinessLogicStacking
    {
        /// <summary>Notes whether the stacked window set was given a custom alignment.</summary>
        public static void UpdateSideBySideStackingType(SideBySideStackingParams Parameters)
        {
            Parameters.DidCustomAlignment = Parameters.NewWindowset != null && Parameters.NewWindowset.StackingType == StackingTypes.Custom;
        }

        /// <summary>Centre stacking is offered only when a unit is mulled to the group.</summary>
        public static bool AllowCenterStacked(BeforeStackingRulesDisplayedParameters Parameters)
        {
            return Parameters != null && Parameters.Mode == BeforeStackingRulesDisplayedParameters.StackingRulesMode.MullingUnit;
        }
    }
}
