namespace ZALDETIA.ApplicationConfiguration.CustomProcess
{
    /// <summary>
    /// A step of a custom process made at run time.
    /// </summary>
    public class CustomProcessStepDynamic
    {
        /// <summary>Engineers (the Engineer right) may work the step.</summary>
        public bool UseEngineerGroupForSecurity { get; set; }

        /// <summary>The users who may work the step: hash codes of their lower-case user names.</summary>
        public System.Collections.Generic.List<int> Users { get; set; } = new System.Collections.Generic.List<int>();
    }
}
