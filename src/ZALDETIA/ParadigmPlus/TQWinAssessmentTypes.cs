// Missing type of the configurator engine (part 011), written from its callers: how an assessed
// ("unknown window") line of a touch quote is to be matched to a product.
namespace ZALDETIA.ParadigmPlus
{
    public enum TQWinAssessmentTypes
    {
        NotSpecified,
        SupportAny,
        UnitAssessment,
        LowAssessment,
        MullOrderWin,
        QTileOnly
    }
}
