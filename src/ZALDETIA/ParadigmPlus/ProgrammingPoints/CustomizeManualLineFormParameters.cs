// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System.Collections.Generic;
using System.Windows.Forms;
using ZALDETIA.User;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed when the manual line form opens: the user and the form's fields by name.</summary>
    public class CustomizeManualLineFormParameters
    {
        public CustomizeManualLineFormParameters(clsUser user, Dictionary<string, Control> fields)
        {
            User = user;
            Fields = fields;
        }

        public clsUser User { get; private set; }
        public Dictionary<string, Control> Fields { get; private set; }
    }
}
