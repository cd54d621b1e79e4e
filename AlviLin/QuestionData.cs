namespace AlviLin
{
    /// <summary>
    /// One attribute question and its answer sent with a line to the lead-time API.
    /// </summary>
    public class QuestionData
    {
        public string QuestionGroup { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
    }
}
