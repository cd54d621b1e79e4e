namespace ZALDETIA.ApplicationConfiguration.CustomProcess
{
    /// <summary>
    /// A step of a configured custom process.
    /// </summary>
    public class CustomProcessStep
    {
        /// <summary>Engineers (the Engineer right) may work the step.</summary>
        public bool UseEngineerGroupForSecurity { get; set; }

        /// <summary>The users who may work the step: hash codes of their lower-case user names.</summary>
        public System.Collections.Generic.List<int> Users { get; set; } = new System.Collections.Generic.List<int>();
    }
}
