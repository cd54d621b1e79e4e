namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A group of users that a workflow is assigned to.
    /// </summary>
    public class WorkflowGroup
    {
        public int GroupID { get; set; }
    }
}
