using System.Text;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// A quote status as the scheduler shows it: its number and the text displayed for it.
    /// </summary>
    public class Status
    {
        public Status()
        {
            DisplayName = "";
        }

        public string DisplayName { get; set; }
        public int Value { get; set; }

        /// <summary>
        /// The status name split into words at its capitals, e.g. RevisionOrder gives "Revision Order".
        /// </summary>
        public static string GetDisplayName(QuoteStatus eStatus)
        {
            string sName = eStatus.ToString();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < sName.Length; i++)
            {
                if (i > 0 && char.IsUpper(sName[i]) && char.IsLower(sName[i - 1]))
                    sb.Append(' ');
                sb.Append(sName[i]);
            }
            return sb.ToString();
        }
    }
}
