namespace ZALDETIA.ApplicationConfiguration
{
    /// <summary>
    /// The production builder settings of the configuration (clsApplicationConfiguration.ProductBuilderConfiguration).
    /// </summary>
    public class ProductBuilderConfiguration
    {
        /// <summary>Lines are built by the production builder (the quote screen then shows the SKU column of invoiced quotes).</summary>
        public bool UseProductionBuilder { get; set; }
    }
}
