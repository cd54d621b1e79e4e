namespace ZALDETIA.UpdatePKBusinessLogic
{
    /// <summary>
    /// One price total that changes when a line is updated to the latest PK: old, new and the
    /// difference, as shown to the user.
    /// </summary>
    public class UpdatePKChange
    {
        public UpdatePKChange(string ChangeName, string OldValue, string NewValue, string PriceDifference, PriceType PriceType)
        {
            this.ChangeName = ChangeName;
            this.OldValue = OldValue;
            this.NewValue = NewValue;
            this.PriceDifference = PriceDifference;
            this.PriceType = PriceType;
        }

        public string ChangeName { get; private set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public string PriceDifference { get; set; }
        public PriceType PriceType { get; private set; }
    }
}
