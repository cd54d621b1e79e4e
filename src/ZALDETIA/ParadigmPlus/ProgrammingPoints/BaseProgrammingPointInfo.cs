using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The name the main window uses for the plain programming point parameter (the application
    /// object only).
    /// </summary>
    public class BaseProgrammingPointInfo : BaseProgrammingPointParams
    {
        public BaseProgrammingPointInfo(clsApplicationObject appObject)
            : base(appObject)
        {
        }
    }
}
