// Missing piece of the configurator business logic (part 012), written from its callers in the WPF configurator
// controls (016): configuring a line as one of the user's favourites.
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public partial class AddFormBusinessLogic
    {
        /// <summary>
        /// The window group of the favourite's stored unit (checked against the newest catalogue; its messages come
        /// back in PKUpdateMessage), keeping the line data of the group it replaces. True when the favourite is
        /// invalid here (its brand is not in the session, or it holds no unit); the group is then left as it was.
        /// </summary>
        public bool ConvertMyFavoriteToWindowGroup(Favorite Favorite, ref AWindowGroup WindowGroup, ref string PKUpdateMessage, string Token)
        {
            IAppDataAccess oDataAccess;
            if (Favorite == null || Favorite.LineItemMaster == null || string.IsNullOrEmpty(Favorite.LineItemMaster.UnitConfiguration)
                || AllDataAccess == null || AllDataAccess.All == null || !AllDataAccess.All.TryGetValue(Favorite.BrandID, out oDataAccess))
            {
                return true;
            }
            ConvertLIMToWGParams oParams = new ConvertLIMToWGParams { DataAccess = oDataAccess, CheckPKUpdate = true, UpdateTheWorld = true };
            AWindowGroup oGroup = new Convertor(false, ConfiguratorAppObject, true).ConvertLIMToWG(Favorite.LineItemMaster, oParams);
            if (oGroup == null || oGroup.WindowSets == null || oGroup.WindowSets.Count == 0)
            {
                return true;
            }
            if (WindowGroup != null)
            {
                oGroup.CopyLineItemInfoOnBrandChange(WindowGroup);
            }
            WindowGroup = oGroup;
            PKUpdateMessage = oParams.PKUpdateMessages ?? string.Empty;
            return false;
        }
    }
}
