namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// How a preference question is answered; stored by number in the preferences XML.
    /// </summary>
    public enum QuestionTypes
    {
        Float,
        String
    }
}
