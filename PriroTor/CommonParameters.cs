/*
 * Bundles an application object, quote operations and programming points into one settable holder;
 * each property stays null until assigned.
 */
namespace PriroTor
{
    public class CommonParameters
    {
        public ZALDETIA.ApplicationObject.clsApplicationObject AppObject { get; set; }
        public ZALDETIA.ParadigmPlus.SimpleQuoteOperations SimpleQuoteOperations { get; set; }
        public ZALDETIA.ParadigmPlus.ProgrammingPoints.AProgrammingPoints ProgrammingPoints { get; set; }
    }
}
