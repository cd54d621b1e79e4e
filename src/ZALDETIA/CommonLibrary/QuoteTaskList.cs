using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The tasks of a quote workflow.
    /// </summary>
    public class QuoteTaskList : List<QuoteTask>
    {
        /// <summary>The task with that instance number; null when there is none.</summary>
        public QuoteTask GetTaskByInstance(int Instance)
        {
            return Find(t => t.Instance == Instance);
        }

        /// <summary>
        /// ByUrgency: overdue tasks first, then by deadline, then by start.
        /// </summary>
        public void Sort(QuoteTaskSortOptions Option)
        {
            Sort((a, b) =>
            {
                int i = a.Priority.CompareTo(b.Priority);
                if (i == 0) i = a.DeadlineDate.CompareTo(b.DeadlineDate);
                if (i == 0) i = a.StartDate.CompareTo(b.StartDate);
                return i;
            });
        }

        /// <summary>
        /// Sets each task's deadline to the last day it can end without delaying the tasks that
        /// wait for it (the workflow's last day for a task nothing waits for), and its buffer to
        /// the days between its end and that deadline.
        /// </summary>
        public void CalculateDeadlines(int TotalDays)
        {
            Dictionary<QuoteTask, int> dDeadlines = new Dictionary<QuoteTask, int>();
            foreach (QuoteTask oTask in this)
            {
                oTask.DeadlineDay = Deadline(oTask, TotalDays, dDeadlines);
                oTask.BufferDays = oTask.DeadlineDay - oTask.EndDay;
            }
        }

        private static int Deadline(QuoteTask Task, int TotalDays, Dictionary<QuoteTask, int> Known)
        {
            int iDeadline;
            if (Known.TryGetValue(Task, out iDeadline))
                return iDeadline;
            Known[Task] = TotalDays - 1; // guards against a cycle of links
            iDeadline = TotalDays - 1;
            foreach (QuoteWFLink oLink in Task.ChildLinks)
            {
                if (oLink.ChildTask == null)
                    continue;
                int iChild = oLink.Type == WorkflowLinkTypes.FINISH_TO_START
                    ? oLink.ChildTask.StartDay - 1
                    : Deadline(oLink.ChildTask, TotalDays, Known);
                if (iChild < iDeadline)
                    iDeadline = iChild;
            }
            if (iDeadline < Task.EndDay)
                iDeadline = Task.EndDay;
            Known[Task] = iDeadline;
            return iDeadline;
        }
    }
}
