// Missing type of the program's calendar control, written from its callers (the customer programming points PeldaRo, part 041).
using System.Windows.Forms;

namespace ZALDETIA.Controls.ZALDETIACalendarControl
{
    /// <summary>The quote header's ship-date picker, with the days it does not offer.</summary>
    public class DatePicker : DateTimePicker
    {
        public ExcludedDates ExcludedDays { get; } = new ExcludedDates();
    }
}
