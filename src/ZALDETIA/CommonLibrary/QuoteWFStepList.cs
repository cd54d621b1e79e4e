namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The steps of a quote's workflow, found by their order (1 for the first step).
    /// </summary>
    public class QuoteWFStepList : WorkflowStepList
    {
        public new WorkflowStep this[int Order]
        {
            get { return base[Order - 1]; }
        }
    }
}
