namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// When a workflow link from one task to the next is followed; stored by name in the
    /// workflow XML and by number in its binary form.
    /// </summary>
    public enum WorkflowLinkTypes
    {
        Always = 0,
        FINISH_TO_START,
        START_TO_FINISH,
        FINISH_TO_FINISH
    }
}
