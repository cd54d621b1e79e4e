using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Notifications of a quote workflow; a list made for a notification (ParentID) holds the
    /// notifications it causes, each added one getting that parent.
    /// </summary>
    public class NotificationList : List<Notification>
    {
        public NotificationList()
        {
        }

        public NotificationList(Guid ParentID)
        {
            this.ParentID = ParentID;
        }

        public Guid ParentID { get; private set; }

        public new void Add(Notification Note)
        {
            if (ParentID != Guid.Empty)
                Note.ParentID = ParentID;
            base.Add(Note);
        }

        public new void AddRange(IEnumerable<Notification> Notes)
        {
            foreach (Notification note in Notes)
                Add(note);
        }

        /// <summary>Earliest target date first.</summary>
        public static int CompareByNotificationsTargetDate(Notification A, Notification B)
        {
            return A.TargetDate.CompareTo(B.TargetDate);
        }

        public void RemoveNotification(Notification Note)
        {
            Remove(Note);
        }

        public void RemoveNotificationsForTask(QuoteTask Task)
        {
            RemoveNotificationsForTask(Task, false);
        }

        /// <summary>Takes out the notifications about the task; with StartDateOnly those that move its start only.</summary>
        public void RemoveNotificationsForTask(QuoteTask Task, bool StartDateOnly)
        {
            RemoveAll(n => n.AffectedTask == Task && (!StartDateOnly || n.Action == NotificationActions.CHANGE_START_DATE));
        }
    }
}
