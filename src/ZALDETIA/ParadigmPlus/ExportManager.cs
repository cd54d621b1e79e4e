using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// The export targets of the program; the export window shows the Data ones, one tab each.
    /// </summary>
    public class ExportManager
    {
        public ExportManager()
        {
            ExportObjects = new List<IExportManager>();
        }

        public List<IExportManager> ExportObjects { get; private set; }
    }
}
