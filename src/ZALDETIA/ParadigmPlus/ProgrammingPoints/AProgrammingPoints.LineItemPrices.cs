namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The price-display hooks of the line-item list (built with the list, whose price types they
    /// name). By default nothing is taken over and the row shows T.B.D.
    /// </summary>
    public abstract partial class AProgrammingPoints
    {
        public virtual bool LineItemControlPriceDisplayOverride(LineItemControlPriceDisplayOverrideParameters Param)
        {
            return false;
        }

        public virtual bool LineItemMasterControlPriceDisplayOverride(LineItemControlPriceDisplayOverrideParameters Param)
        {
            return false;
        }
    }
}
