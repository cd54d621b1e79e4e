namespace AlviLin
{
    /// <summary>
    /// One preference question of a SKU line with its preferred and current answer.
    /// </summary>
    public class SKUPreferences
    {
        public string QuestionName { get; set; }
        public string PreferenceAnswer { get; set; }
        public string CurrentAnswer { get; set; }
    }
}
