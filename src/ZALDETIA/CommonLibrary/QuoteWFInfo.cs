using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The workflow of one quote: the workflow it follows, its steps, tasks and the links
    /// between them, the notifications waiting for the user and the history of the workflow.
    /// Days are counted from StartDate (day 0).
    /// </summary>
    public class QuoteWFInfo
    {
        public QuoteWFInfo()
        {
            Steps = new QuoteWFStepList();
            Tasks = new QuoteTaskList();
            TaskLinks = new QuoteWFLinkList();
            Notifications = new NotificationList();
            HistoryEntries = new List<HistoryEntry>();
            StartDate = DateTime.Today;
        }

        /// <summary>A workflow for the quote, begun today by a user working in UserContext.</summary>
        public QuoteWFInfo(clsQuotation Quote, UserContexts UserContext) : this()
        {
            QuoteID = Quote.QuotationID;
            QuoteNumber = Quote.QuoteNumber;
            Client = Quote.ClientID;
            this.UserContext = UserContext;
        }

        public Guid QuoteID { get; set; }
        public string QuoteNumber { get; set; }
        public Guid Client { get; set; }
        public int WorkflowID { get; set; }
        public UserContexts UserContext { get; set; }
        /// <summary>The user who began the workflow.</summary>
        public Guid OriginalUser { get; set; }
        public DateTime StartDate { get; set; }
        public int TotalDays { get; set; }
        /// <summary>The step (its order) the quote is in.</summary>
        public int CurrentStepID { get; set; }
        public bool WorkflowCompleted { get; set; }

        /// <summary>The day after the last day of the workflow.</summary>
        public DateTime CompletionDate
        {
            get { return StartDate.AddDays(TotalDays); }
        }

        public QuoteWFStepList Steps { get; set; }
        public QuoteTaskList Tasks { get; set; }
        public QuoteWFLinkList TaskLinks { get; set; }
        public NotificationList Notifications { get; set; }
        public List<HistoryEntry> HistoryEntries { get; set; }

        /// <summary>
        /// Takes the workflow's steps, tasks and links: each task starts on its day from
        /// StartDate, in the step of its StepID; tasks that wait for none are ready.
        /// </summary>
        public void CopyDataFromWorkflow(Workflow Template)
        {
            WorkflowID = Template.WorkflowID;
            Steps = new QuoteWFStepList();
            Dictionary<int, int> dOrderByStepID = new Dictionary<int, int>();
            foreach (WorkflowStep oStep in Template.Steps)
            {
                WorkflowStep oCopy = oStep.Clone();
                Steps.Add(oCopy);
                oCopy.Order = Steps.Count;
                dOrderByStepID[oStep.StepID] = oCopy.Order;
            }
            Tasks = new QuoteTaskList();
            int iLastDay = 0;
            foreach (WorkflowTask oTemplateTask in Template.Tasks)
            {
                QuoteTask oTask = new QuoteTask(QuoteID, QuoteNumber, oTemplateTask);
                oTask.StartDate = StartDate.AddDays(oTemplateTask.StartDay);
                int iOrder;
                oTask.Step = dOrderByStepID.TryGetValue(oTemplateTask.StepID, out iOrder) ? iOrder : 1;
                if (oTemplateTask.ParentTasks.Count == 0)
                    oTask.Status = QuoteTaskStatuses.READY;
                Tasks.Add(oTask);
                iLastDay = Math.Max(iLastDay, oTask.EndDay);
            }
            TaskLinks = new QuoteWFLinkList();
            foreach (WorkflowLink oLink in Template.TaskLinks)
            {
                TaskLinks.Add(new QuoteWFLink(oLink, Tasks));
            }
            UpdateLinks();
            TotalDays = iLastDay + 1;
        }

        /// <summary>Gives each task the links to and from it.</summary>
        public void UpdateLinks()
        {
            foreach (QuoteTask oTask in Tasks)
            {
                oTask.ParentLinks = new QuoteWFLinkList();
                oTask.ChildLinks = new QuoteWFLinkList();
            }
            foreach (QuoteWFLink oLink in TaskLinks)
            {
                if (oLink.ParentTask != null)
                    oLink.ParentTask.ChildLinks.Add(oLink);
                if (oLink.ChildTask != null)
                    oLink.ChildTask.ParentLinks.Add(oLink);
            }
        }

        /// <summary>
        /// Takes the link off the workflow and off its parent task; the child task keeps it, so
        /// that its status is still judged by the parent (a finished parent makes it ready).
        /// </summary>
        public void RemoveLink(QuoteWFLink Link)
        {
            TaskLinks.Remove(Link);
            if (Link.ParentTask != null)
                Link.ParentTask.ChildLinks.Remove(Link);
        }

        /// <summary>Takes the custom process tasks of the line (and their links) off the workflow.</summary>
        public static void RemoveAllCustomProcessTasksForLine(QuoteWFInfo Workflow, Guid LineItemID)
        {
            if (Workflow == null || LineItemID == Guid.Empty)
                return;
            foreach (QuoteTask oTask in Workflow.Tasks.FindAll(t => t.LineItemID == LineItemID))
            {
                foreach (QuoteWFLink oLink in Workflow.TaskLinks.FindAll(l => l.ParentTask == oTask || l.ChildTask == oTask))
                {
                    Workflow.RemoveLink(oLink);
                    oLink.ChildTask?.ParentLinks.Remove(oLink);
                }
                Workflow.Notifications.RemoveNotificationsForTask(oTask);
                Workflow.Tasks.Remove(oTask);
            }
        }
    }
}
