using System;
using System.Globalization;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A change to a task of a quote's workflow that the user is told of (and that is applied
    /// when he accepts it): which task, what changes (Action) from which date to which, the task
    /// whose change caused it, and the notifications it causes in turn.
    /// </summary>
    public class Notification
    {
        public Notification()
        {
            NotificationID = Guid.NewGuid();
            NotificationList = new NotificationList(NotificationID);
        }

        public Notification(Guid QuoteID, string QuoteNumber, QuoteTask AffectedTask, string TaskName,
            NotificationActions Action, DateTime OldDate, DateTime TargetDate)
            : this(QuoteID, QuoteNumber, null, AffectedTask, TaskName, Action, OldDate, TargetDate)
        {
        }

        public Notification(Guid QuoteID, string QuoteNumber, QuoteTask TriggeringTask, QuoteTask AffectedTask, string TaskName,
            NotificationActions Action, DateTime OldDate, DateTime TargetDate) : this()
        {
            this.QuoteID = QuoteID;
            this.QuoteNumber = QuoteNumber;
            this.TriggeringTask = TriggeringTask;
            this.AffectedTask = AffectedTask;
            this.TaskName = TaskName;
            this.Action = Action;
            this.OldDate = OldDate;
            this.TargetDate = TargetDate;
        }

        public Guid NotificationID { get; set; }
        /// <summary>The notification that caused this one; empty for a first notification.</summary>
        public Guid ParentID { get; set; }
        public Guid QuoteID { get; set; }
        public string QuoteNumber { get; set; }
        public QuoteTask TriggeringTask { get; set; }
        public QuoteTask AffectedTask { get; set; }
        public string TaskName { get; set; }
        public NotificationActions Action { get; set; }
        public DateTime OldDate { get; set; }
        public DateTime TargetDate { get; set; }
        /// <summary>Days the changed task takes longer because the work can't go on on them.</summary>
        public int UnavailableDays { get; set; }
        /// <summary>The notifications this one causes.</summary>
        public NotificationList NotificationList { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{0} {1}: {2} -> {3}", TaskName, Action,
                OldDate.ToShortDateString(), TargetDate.ToShortDateString());
        }
    }
}
