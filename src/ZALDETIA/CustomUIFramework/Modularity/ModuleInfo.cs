namespace ZALDETIA.CustomUIFramework.Modularity
{
    /// <summary>Names a module: the assembly to load and the full name of its class.</summary>
    public class ModuleInfo
    {
        public string ModuleName { get; set; }

        public string AssemblyName { get; set; }

        public string ClassName { get; set; }
    }
}
