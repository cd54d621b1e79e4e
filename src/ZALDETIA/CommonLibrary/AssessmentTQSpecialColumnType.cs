namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The special meaning of an assessment column, stored by number in line notes.
    /// </summary>
    public enum AssessmentTQSpecialColumnType
    {
        None = 0
    }
}
