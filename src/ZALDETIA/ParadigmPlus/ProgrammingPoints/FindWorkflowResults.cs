using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// What FindWorkflow found: the workflow template to use, when Success.
    /// </summary>
    public class FindWorkflowResults
    {
        public bool Success { get; set; }
        public Workflow WorkflowTemplate { get; set; }
    }
}
