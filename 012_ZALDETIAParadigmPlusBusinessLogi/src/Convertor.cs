// Missing type of the configurator business logic (part 012), written from its callers: converts between
// quote lines and window groups.
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public class Convertor
    {
        public Convertor(bool NoClientStockUnits, ConfiguratorAppObject ConfiguratorAppObject, bool p2)
        {
            this.NoClientStockUnits = NoClientStockUnits;
            this.ConfiguratorAppObject = ConfiguratorAppObject;
        }

        public bool NoClientStockUnits { get; set; }
        public ConfiguratorAppObject ConfiguratorAppObject { get; set; }

        /// <summary>A new, empty window group of the brand for the line (with the line's quantity when it has one).</summary>
        public static AWindowGroup GetNewWindowGroup(clsLineItemMaster StartingLine, IAppDataAccess DataAccess, bool ScreensRequired, object Context, bool p4)
        {
            AWindowGroup oGroup = (AWindowGroup)DataAccess.GetWindowGroup();
            if (StartingLine != null && StartingLine.Quantity > 0)
            {
                oGroup.Quantity = (int)StartingLine.Quantity;
            }
            if (Context != null)
            {
                oGroup.Context = Context;
            }
            return oGroup;
        }
    }
}
