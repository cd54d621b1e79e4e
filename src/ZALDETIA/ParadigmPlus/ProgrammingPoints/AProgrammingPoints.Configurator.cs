// Missing piece of the programming points (customer code hooks), written from its caller (part 011).
namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    public abstract partial class AProgrammingPoints
    {
        /// <summary>Customer logic run before a line's descriptions are translated; Success lets the translation go on.</summary>
        public virtual TranslatorReturnCodes RunCustomLogicForConfiguratorTranslateLineItemDescription(ConfiguratorTranslateLineItemDescriptionSettings Settings)
        {
            return TranslatorReturnCodes.Success;
        }
    }
}
