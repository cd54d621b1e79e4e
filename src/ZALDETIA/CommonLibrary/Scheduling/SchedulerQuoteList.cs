/*
 * A list of SchedulerQuote entries, one per quote.
 */
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Scheduling
{
    public class SchedulerQuoteList : List<SchedulerQuote>
    {
    }
}
