using System;

namespace ZALDETIA.ParadigmPlus.RequiredDataEdit.CustomUI
{
    /// <summary>What the pay terms editor hands the modules of its custom region.</summary>
    public class EditPayTermsCustomUIParameters
    {
        public Guid PayTermsID { get; set; }

        public string SqlServerConnectionString { get; set; }
    }
}
