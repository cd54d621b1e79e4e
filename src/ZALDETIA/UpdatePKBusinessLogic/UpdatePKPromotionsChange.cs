namespace ZALDETIA.UpdatePKBusinessLogic
{
    /// <summary>
    /// A customer promotion of a line that an update to the latest PK adds, removes or changes,
    /// with its savings.
    /// </summary>
    public class UpdatePKPromotionsChange
    {
        /// <summary>What happened to the promotion.</summary>
        public enum ActionTypes
        {
            Added,
            Removed,
            Differences
        }

        public UpdatePKPromotionsChange(string Description, ActionTypes Action, double Savings)
        {
            this.Description = Description;
            this.Action = Action;
            this.Savings = Savings;
        }

        public string Description { get; private set; }
        public ActionTypes Action { get; private set; }
        public double Savings { get; private set; }
    }
}
