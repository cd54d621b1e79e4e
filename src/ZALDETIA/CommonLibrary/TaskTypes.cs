namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// What completing a workflow task does.
    /// </summary>
    public enum TaskTypes
    {
        SHOW_INSTRUCTIONS,
        ON_ORDER,
        START_ENGINEERING_QUOTE,
        SCHEDULE_APPOINTMENT,
        ORDER_QUOTE,
        COMPLETE_PREREQUISITE_ITEMS
    }
}
