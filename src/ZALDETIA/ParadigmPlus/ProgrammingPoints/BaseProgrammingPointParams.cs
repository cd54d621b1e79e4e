using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// What every programming point is handed: the application object.
    /// </summary>
    public class BaseProgrammingPointParams
    {
        public BaseProgrammingPointParams(clsApplicationObject appObject)
        {
            AppObject = appObject;
        }

        public clsApplicationObject AppObject { get; private set; }
    }
}
