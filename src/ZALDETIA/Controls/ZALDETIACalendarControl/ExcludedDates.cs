// Missing type of the program's calendar control, written from its callers (the customer programming points PeldaRo, part 041).
using System;
using System.Collections.Generic;

namespace ZALDETIA.Controls.ZALDETIACalendarControl
{
    /// <summary>
    /// The days a date picker does not offer: single dates (the list), whole weekdays, and the
    /// earliest date it offers.
    /// </summary>
    public class ExcludedDates : List<DateTime>
    {
        public DateTime MinDate { get; set; } = DateTime.MinValue;

        public List<DayOfWeek> ExcludedDaysoftheWeek { get; } = new List<DayOfWeek>();
    }
}
