namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A group of users that a workflow is assigned to.
    /// </summary>
    public class WorkflowGroup
    {
        public int GroupID { get; set; }
    

        #region Used by the workflow engine (part 022)
        /// <summary>The security right that makes a user a member of the group.</summary>
        public string SecuritySetting { get; set; }
        #endregion
    }
}
