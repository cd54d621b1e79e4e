using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The names of the actions a logged-in user is limited to (AfterLoginForAddLimitedActions adds to it).
    /// </summary>
    public class LimitedActionsList : List<string>
    {
    }
}
