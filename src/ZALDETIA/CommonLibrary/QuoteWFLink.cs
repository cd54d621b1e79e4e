namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A link of the workflow between two of the quote's tasks: how the child task waits for the parent.
    /// </summary>
    public class QuoteWFLink : WorkflowLink
    {
        public QuoteWFLink()
        {
        }

        /// <summary>The link of the workflow, between the quote's tasks made from its two tasks.</summary>
        public QuoteWFLink(WorkflowLink Template, QuoteTaskList Tasks)
            : base(Template)
        {
            ParentTask = Tasks.Find(t => t.TaskID == Template.ParentID);
            ChildTask = Tasks.Find(t => t.TaskID == Template.ChildID);
        }

        public QuoteTask ParentTask { get; set; }
        public QuoteTask ChildTask { get; set; }
    }
}
