using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A task of a quote's workflow, made from a workflow's task (whose ID, name, step, row,
    /// start day and size it keeps): when it starts (day of the
    /// workflow and date), how many days it lasts (plus days on which the work can't go on), its
    /// deadline (BufferDays after its end), its status and the links to the tasks before and
    /// after it.
    /// </summary>
    public class QuoteTask : WorkflowTask
    {
        public QuoteTask()
        {
            Length = 1;
            ParentLinks = new QuoteWFLinkList();
            ChildLinks = new QuoteWFLinkList();
            Status = QuoteTaskStatuses.NOT_READY;
        }

        /// <summary>The quote's task for the workflow's task Template (its ID, name, step, row and start day).</summary>
        public QuoteTask(Guid QuoteID, string QuoteNumber, WorkflowTask Template) : this()
        {
            this.QuoteID = QuoteID;
            this.QuoteNumber = QuoteNumber;
            TaskID = Template.TaskID;
            Name = Template.Name;
            StepID = Template.StepID;
            Step = Template.StepID;
            Row = Template.Row;
            StartDay = Template.StartDay;
            Size = Template.Size;
            Length = Template.Size;
            ParentTasks.AddRange(Template.ParentTasks);
            DeadlineDay = EndDay;
        }

        public Guid QuoteID { get; set; }
        public string QuoteNumber { get; set; }
        /// <summary>The line the task is for (custom process tasks); empty for quote tasks.</summary>
        public Guid LineItemID { get; set; }
        /// <summary>The task's instance when the same workflow task is on the quote more than once.</summary>
        public int Instance { get; set; }
        public TaskTypes Type { get; set; }
        public QuoteTaskStatuses Status { get; set; }
        public QuoteTaskPriorities Priority { get; set; }
        /// <summary>The step (its order in the workflow) the task belongs to.</summary>
        public int Step { get; set; }
        public bool IsAdHoc { get; set; }
        public bool IsSilentProcess { get; set; }

        public DateTime StartDate { get; set; }
        public int Length { get; set; }
        /// <summary>Days within the task on which the work can't go on.</summary>
        public int UnavailableDays { get; set; }
        /// <summary>Days the task may end late without delaying what follows.</summary>
        public int BufferDays { get; set; }
        public int DeadlineDay { get; set; }
        public DateTime CompletedDate { get; set; }

        /// <summary>The last day of the task.</summary>
        public int EndDay
        {
            get { return StartDay + Length + UnavailableDays - 1; }
        }

        public DateTime EndDate
        {
            get { return StartDate.AddDays(Length + UnavailableDays - 1); }
        }

        public DateTime DeadlineDate
        {
            get { return StartDate.AddDays(DeadlineDay - StartDay); }
        }

        /// <summary>The links from the tasks this one waits for.</summary>
        public QuoteWFLinkList ParentLinks { get; set; }

        /// <summary>The links to the tasks that wait for this one.</summary>
        public QuoteWFLinkList ChildLinks { get; set; }

    }
}
