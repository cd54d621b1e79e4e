// Missing type of the catalogue data layer (part 014), written from its callers.
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>How a configurator question is asked; stored by number in the catalogue.</summary>
    public enum QuestionTypes
    {
        Simple,
        Numeric,
        OpeningSize,
        GlazingList,
        RibList,
        ASCustomQuestion,
        eNumerical = Numeric,
        AnswerText,
        BetterBest,
        Boolean,
        Custom,
        Dimension,
        DirectInput,
        DiscreteNumeric,
        Float,
        FloatingPoint,
        FreeFormText,
        FreeNumeric,
        List,
        // the global changes (012) name the list question so
        ListAnswer = List,
        MultiSelectList,
        SingleSelectList,
        Standard,
        String
    }
}
