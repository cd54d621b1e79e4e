[assembly: System.Reflection.AssemblyVersion("3043.0.0.0")]
