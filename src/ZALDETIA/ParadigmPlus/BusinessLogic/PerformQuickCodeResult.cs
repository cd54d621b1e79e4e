// Missing type of the configurator business logic (part 012), written from its callers in the WPF configurator controls (016).
namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>What applying a typed quick code came to.</summary>
    public enum PerformQuickCodeResult
    {
        /// <summary>The code's unit was put into the window group.</summary>
        Success,
        /// <summary>The code is not valid here (unknown brand or windowset).</summary>
        Cancel,
        /// <summary>The user still chooses the layout (unit type, standard) before the code is applied.</summary>
        ChoosingLayout
    }
}
