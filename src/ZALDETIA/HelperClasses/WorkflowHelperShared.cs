/*
 * Keeps a quote's workflow schedule consistent as its tasks change. Tasks are joined by
 * parent/child links, and a date or status change on one task is expressed as a Notification whose
 * follow-on notifications ripple through those links. GetTriggeredNotifications builds that tree,
 * CompleteNotification applies it to the tasks, CheckTaskStatuses re-derives READY and NOT_READY
 * from parents, and UpdateQuoteWorkflow recomputes total days, the current step, step spans and
 * deadlines; FinishCompletingOrDismissingTask chains all of these when a task is closed. The
 * engineering methods copy a custom-process workflow's tasks onto special-order lines and decide
 * when the start-engineering task can be completed. Most loads and saves go through UseRDASQL,
 * which picks either the SQL remote layer or the other remote layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.User;
using ZALDETIA.HelperClasses.Resources;

namespace ZALDETIA.HelperClasses
{
    /// <summary>
    /// Only static members and no fields, so all state shared between calls lives in the
    /// QuoteWFInfo, tasks, links and notifications passed in, which are changed in place.
    /// </summary>
    public class WorkflowHelperShared
    {
        /// <summary>
        /// Callback that orders the quote with the given ID; CompleteOrderTask marks an ORDER_QUOTE
        /// task DONE only when it returns true, and a null callback counts as false.
        /// </summary>
        public delegate bool OnOrderQuote(Guid quoteID);

        #region Public Methods


        /// <summary>
        /// Cuts the task's outgoing links according to its status: DONE removes START_TO_FINISH and
        /// FINISH_TO_START links, UNTOUCHED removes FINISH_TO_FINISH and FINISH_TO_START links,
        /// UNREACHABLE removes all of them, and any other status removes none.
        /// </summary>
        public static void RemoveUnusedLinks(QuoteWFInfo oQuote, QuoteTask oTask)
        {
            // The links are collected first and removed in a second loop, so oQuote.RemoveLink
            // never runs while ChildLinks is still being enumerated.
            var alLinks = new QuoteWFLinkList();
            foreach (QuoteWFLink oLink in oTask.ChildLinks)
            {
                var add = false;

                switch (oTask.Status)
                {
                    case QuoteTaskStatuses.DONE:
                        if (oLink.Type == WorkflowLinkTypes.START_TO_FINISH ||
                            oLink.Type == WorkflowLinkTypes.FINISH_TO_START)
                        {
                            add = true;
                        }
                        break;
                    case QuoteTaskStatuses.UNTOUCHED:
                        if (oLink.Type == WorkflowLinkTypes.FINISH_TO_FINISH ||
                            oLink.Type == WorkflowLinkTypes.FINISH_TO_START)
                        {
                            add = true;
                        }
                        break;
                    case QuoteTaskStatuses.UNREACHABLE:
                        add = true;
                        break;
                }

                if (add)
                {
                    alLinks.Add(oLink);
                }
            }

            foreach (QuoteWFLink oLink in alLinks)
            {
                oQuote.RemoveLink(oLink);
            }
        }

        /// <summary>
        /// Applies one notification and returns the notifications to show: either an empty list or
        /// a list holding only oNote. The follow-on tree is computed before anything changes, then
        /// the note and the children it already had are applied, and the old children's statuses
        /// are re-checked. When the change triggered follow-ons, oNote is stored on the quote in
        /// place of older notes for the same task; a history entry is added in every case.
        /// </summary>
        public static NotificationList CompleteTaskChange(QuoteWFInfo oQuote, Notification oNote,
                                                          List<DateTime> alUnavailableDates)
        {
            var alSentNotifications = new NotificationList();
            // Must run before CompleteNotification, because the Task... helpers compare proposed
            // dates against the tasks' current dates and links, which the application below
            // changes.
            var alOldNotifications = GetTriggeredNotifications(oQuote, oNote, alUnavailableDates);
            // Children are captured before applying the note, because an UNREACHABLE_TASK action
            // calls RemoveUnusedLinks and the children it cuts off still need their status
            // re-checked.
            var oldChildTasks = new QuoteTaskList();
            foreach (QuoteWFLink oLink in oNote.AffectedTask.ChildLinks)
            {
                oldChildTasks.Add(oLink.ChildTask);
            }

            var taskList = new QuoteTaskList();
            CompleteNotification(oQuote, oNote, ref taskList);

            CheckTaskStatuses(oQuote, oldChildTasks);

            // The freshly computed follow-ons become oNote's children and wait for approval;
            // CompleteNotification above only applied the children oNote had before this call.
            oNote.NotificationList = alOldNotifications;

            // Only a note that triggered follow-ons is kept: it replaces any stored notifications
            // for the same task, and the pass below then drops every stored notification whose own
            // list is empty.
            if (oNote.NotificationList.Count > 0)
            {
                oQuote.Notifications.RemoveNotificationsForTask(oNote.AffectedTask);
                oQuote.Notifications.Add(oNote);

                alOldNotifications = new NotificationList();
                foreach (var oSentNote in oQuote.Notifications)
                {
                    if (oSentNote.NotificationList.Count > 0)
                    {
                        alOldNotifications.Add(oSentNote);
                    }
                }
                oQuote.Notifications = alOldNotifications;
                alSentNotifications.Add(oNote);
            }
            // No user is passed, so the entry's UserName stays unset; the note's ToString text
            // describes the change.
            oQuote.HistoryEntries.Add(CreateQuoteHistoryEntry(oQuote.QuoteID,
                                       HistoryAction.TASK_MODIFIED, null, oNote.ToString()));
            return alSentNotifications;
        }

        /// <summary>
        /// Applies a notification to its task and then, depth first, to each of its children, so a
        /// parent's change always lands before the changes it triggered. alTasks is shared through
        /// the recursion and collects the tasks whose start moved and those made unreachable;
        /// DoCompleteNotification uses it to clear their stored notifications.
        /// </summary>
        public static void CompleteNotification(QuoteWFInfo oQuote, Notification oNote, ref QuoteTaskList alTasks)
        {
            var oTask = oNote.AffectedTask;

            var diff = 0;

            switch (oNote.Action)
            {
                case NotificationActions.CHANGE_START_DATE:
                    {
                        // A start date before today is ignored: the task keeps its dates and is
                        // not added to alTasks. Otherwise StartDay, an offset in days from the
                        // quote start, shifts by the same amount as the date, e.g. a move from the
                        // 4th to the 7th day adds 3.
                        if (oNote.TargetDate.Subtract(DateTime.Today).Days >= 0)
                        {
                            diff = oNote.TargetDate.Subtract(oNote.OldDate).Days;
                            oTask.StartDay += diff;
                            oTask.StartDate = oNote.TargetDate;
                            oTask.UnavailableDays = oNote.UnavailableDays;
                            alTasks.Add(oTask);
                        }
                        break;
                    }
                case NotificationActions.CHANGE_DURATION:
                    {
                        // For a duration change OldDate and TargetDate are end dates, so Length
                        // grows by their gap: moving the end from day 12 to day 10 gives diff -2
                        // and shortens the task by two days. The note's unavailable days replace
                        // the task's count.
                        diff = oNote.TargetDate.Subtract(oNote.OldDate).Days;
                        oTask.Length += diff;
                        oTask.UnavailableDays = oNote.UnavailableDays;
                        break;
                    }
                case NotificationActions.CHANGE_DEADLINE_DATE:
                    {
                        diff = oNote.TargetDate.Subtract(oNote.OldDate).Days;
                        // A deadline move changes only BufferDays, by the same number of days;
                        // start, length and status stay as they are.
                        oTask.BufferDays += diff;
                        break;
                    }
                case NotificationActions.MAKE_LATE:
                    {
                        oTask.Status = QuoteTaskStatuses.LATE;
                        break;
                    }
                // An unreachable task is made overdue, its deadline is pulled to its end day, and,
                // since its status is now UNREACHABLE, all its outgoing links are cut.
                case NotificationActions.UNREACHABLE_TASK:
                    {
                        oTask.Status = QuoteTaskStatuses.UNREACHABLE;
                        oTask.Priority = QuoteTaskPriorities.OVER_DUE;
                        oTask.DeadlineDay = oTask.EndDay;
                        RemoveUnusedLinks(oQuote, oTask);
                        alTasks.Add(oTask);
                        break;
                    }
            }

            // Children are walked by index with the same alTasks, so their effects accumulate into
            // one list.
            for (var x = 0; x < oNote.NotificationList.Count; x++)
            {
                CompleteNotification(oQuote, oNote.NotificationList[x], ref alTasks);
            }

            // Runs after the children have been applied, so a start change also clears the
            // notifications stored on the quote for this task.
            if (oNote.Action == NotificationActions.CHANGE_START_DATE)
            {
                oQuote.Notifications.RemoveNotificationsForTask(oNote.AffectedTask, true);
            }
        }

        #region Notification Adjustment

        /// <summary>
        /// Rewrites a proposed notification in place so it respects unavailable dates; it never
        /// adds or drops notes, and only CHANGE_START_DATE and CHANGE_DURATION are touched. Callers
        /// keep the note only if its target still differs from its old date afterwards.
        /// </summary>
        public static void AdjustNotification(QuoteWFInfo oQuote, Notification oNote, List<DateTime> alUnavailableDates)
        {
            var oTask = oNote.AffectedTask;

            switch (oNote.Action)
            {
                case NotificationActions.CHANGE_START_DATE:
                    {
                        // With no unavailable dates the start note is left exactly as proposed.
                        if (alUnavailableDates.Count > 0)
                        {
                            var unavailableDays = 0;
                            var dayDiff = 0;

                            //Push start date past unavailable dates
                            var date = oNote.TargetDate;
                            // The proposed start slides forward past a run of unavailable days; if
                            // the target and the day after it are both unavailable, date ends two
                            // days later and dayDiff is 2.
                            while (alUnavailableDates.Contains(date))
                            {
                                date = date.AddDays(1);
                            }
                            dayDiff = date.Subtract(oNote.TargetDate).Days;
                            bool unAvailUpdate;

                            // The span widens by each unavailable day found inside it, which can
                            // take in more unavailable days, so the count is repeated until it
                            // stops changing; it can only grow and is bounded by the listed dates.
                            // Example with Length 3 and days 1 and 3 after the start unavailable:
                            // pass one checks days 1 to 2 and counts 1, pass two checks days 1 to
                            // 3 and counts 2, pass three checks days 1 to 4 and counts 2 again, so
                            // 2 is kept.
                            do
                            {
                                var countedDays = 0;
                                var checkDate = date;
                                var duration = oTask.Length + unavailableDays;
                                for (var x = 1; x < duration; x++)
                                {
                                    checkDate = checkDate.AddDays(1);
                                    if (alUnavailableDates.Contains(checkDate))
                                    {
                                        countedDays++;
                                    }
                                }

                                if (countedDays == unavailableDays)
                                {
                                    //Don't push anymore
                                    unAvailUpdate = true;
                                }
                                else
                                {
                                    unAvailUpdate = false;
                                    unavailableDays = countedDays;
                                }
                            } while (!unAvailUpdate);

                            // A count of zero leaves whatever UnavailableDays the note already
                            // had.
                            if (unavailableDays != 0)
                                oNote.UnavailableDays = unavailableDays;

                            if (dayDiff != 0)
                            {
                                // Adding dayDiff makes TargetDate equal the first available date
                                // found above.
                                oNote.TargetDate = oNote.TargetDate.AddDays(dayDiff);
                            }
                        }
                        break;
                    }
                case NotificationActions.CHANGE_DURATION:
                    {
                        // The task's current span plus the requested change is scanned from its
                        // start date, and dayDiff grows to the number of unavailable days inside
                        // it until the count no longer changes, the same fixed-point idea as the
                        // start-date branch. Unlike that branch it runs even with an empty list,
                        // where it ends at once with zero.
                        var unAvailUpdate = false;
                        var dayDiff = 0;

                        //Check if duration overlaps any unavailable dates, and push to encompass those days
                        do
                        {
                            var unavailableDays = 0;
                            var date = oTask.StartDate;
                            var duration = oTask.Length + oNote.TargetDate.Subtract(oNote.OldDate).Days + dayDiff;
                            for (var x = 1; x < duration; x++)
                            {
                                date = date.AddDays(1);
                                if (alUnavailableDates.Contains(date))
                                {
                                    unavailableDays++;
                                }
                            }

                            if (unavailableDays == dayDiff)
                            {
                                //Don't push anymore
                                unAvailUpdate = true;
                            }
                            else
                            {
                                unAvailUpdate = false;
                                dayDiff = unavailableDays;
                            }
                        } while (!unAvailUpdate);

                        //Check if the duration has unavailable days, don't want to count them again
                        var extraDayDiff = dayDiff - oTask.UnavailableDays -
                                           oNote.UnavailableDays;
                        // Only unavailable days not yet recorded are added: if the scan finds 3,
                        // the task already holds 1 and the note 0, the note's count rises by 2; a
                        // result of zero leaves the note unchanged.
                        if (extraDayDiff != 0)
                        {
                            oNote.UnavailableDays += extraDayDiff;
                        }
                        break;
                    }
            }
        }

        #endregion

        #region Notification Triggering

        /// <summary>
        /// Builds the flat list of follow-on notifications for oNote, chosen by its action and the
        /// direction of its date change; start-date proposals come back already adjusted for
        /// unavailable dates. Each proposal's own follow-ons are gathered recursively and placed
        /// right after it, except for proposals aimed at the task that triggered oNote. oNote
        /// itself is not in the result.
        /// </summary>
        public static NotificationList GetTriggeredNotifications(QuoteWFInfo oQuote, Notification oNote,
                                                                 List<DateTime> unavailableDates)
        {
            var alNotifications = new NotificationList(oNote.NotificationID);
            var oTask = oNote.AffectedTask;

            // oNote's existing children go through the same filter and recursion as the new
            // proposals, so a rebuilt list keeps them unless they target the triggering task.
            alNotifications.AddRange(oNote.NotificationList);

            switch (oNote.Action)
            {
                case NotificationActions.CHANGE_DEADLINE_DATE:
                case NotificationActions.MAKE_LATE:
                case NotificationActions.COMPLETED_EARLY:
                    // For a deadline change, a late mark or an early completion, a target before
                    // the old date pulls children earlier through TaskDueEarlier; an equal or
                    // later target goes to TaskDueLater. An early completion stored with OldDate
                    // at the deadline and TargetDate today gives a negative gap and takes the
                    // earlier path.
                    if (oNote.TargetDate.Subtract(oNote.OldDate).Days < 0)
                    {
                        alNotifications.AddRange(TaskDueEarlier(oQuote, oTask, oNote.TargetDate, unavailableDates));
                    }
                    else
                    {
                        alNotifications.AddRange(TaskDueLater(oQuote, oTask, oNote.TargetDate, unavailableDates));
                    }
                    break;
                case NotificationActions.CHANGE_DURATION:
                    // The end date handed on is the target plus the note's unavailable days, e.g.
                    // a target on day 10 with 2 unavailable days is checked against children as
                    // ending on day 12.
                    if (oNote.TargetDate.Subtract(oNote.OldDate).Days < 0)
                    {
                        alNotifications.AddRange(TaskEndsEarlier(oQuote, oTask,
                                                                 oNote.TargetDate.AddDays(oNote.UnavailableDays),
                                                                 unavailableDates));
                    }
                    else
                    {
                        alNotifications.AddRange(TaskEndsLater(oQuote, oTask,
                                                               oNote.TargetDate.AddDays(oNote.UnavailableDays),
                                                               unavailableDates));
                    }
                    break;
                case NotificationActions.CHANGE_START_DATE:
                    // The new end is the new start plus Size - 1 plus unavailable days: starting
                    // on day 10 with Size 5 and 1 unavailable day ends on day 15. Both branches
                    // check parents against the new start and children against the new end, only
                    // in opposite directions.
                    if (oNote.TargetDate.Subtract(oNote.OldDate).Days < 0)
                    {
                        alNotifications.AddRange(TaskStartsEarlier(oQuote, oTask, oNote.TargetDate, unavailableDates));
                        alNotifications.AddRange(
                            TaskEndsEarlier(oQuote,
                                            oTask,
                                            oNote.TargetDate.AddDays((oTask.Size - 1) + oNote.UnavailableDays),
                                            unavailableDates));
                    }
                    else
                    {
                        // TaskStartsLater takes no unavailable dates; it only proposes deadline
                        // changes, which are not adjusted.
                        alNotifications.AddRange(TaskStartsLater(oQuote, oTask, oNote.TargetDate));
                        alNotifications.AddRange(
                            TaskEndsLater(oQuote,
                                          oTask,
                                          oNote.TargetDate.AddDays((oTask.Size - 1) + oNote.UnavailableDays),
                                          unavailableDates));
                    }
                    break;
                case NotificationActions.UNREACHABLE_TASK:
                    alNotifications.AddRange(TaskBecomesUnreachable(oQuote, oTask, unavailableDates));
                    break;
            }

            var alSecondaryNotifications = new NotificationList(oNote.NotificationID);
            // Proposals aimed at oNote's triggering task are dropped, so a change does not bounce
            // straight back onto the task that caused it. Every kept proposal is followed by its
            // own follow-ons, giving a flat, depth-first list.
            foreach (Notification secNote in alNotifications)
            {
                if (secNote.AffectedTask != oNote.TriggeringTask)
                {
                    alSecondaryNotifications.Add(secNote);
                    alSecondaryNotifications.AddRange(GetTriggeredNotifications(oQuote, secNote, unavailableDates));
                }
            }
            // The recursive calls already set ParentID on deeper notes, but this loop overwrites
            // it, so at the outermost call every note in the result points to the root note's ID.
            foreach (Notification oTNote in alSecondaryNotifications)
            {
                oTNote.ParentID = oNote.NotificationID;
            }
            alSecondaryNotifications.Sort(NotificationList.CompareByNotificationsTargetDate);
            return alSecondaryNotifications;
        }

        #endregion

        #region UpdateQuoteWorkflow

        /// <summary>
        /// Loads the unavailable dates that apply to this quote, then runs the full update.
        /// </summary>
        public static void UpdateQuoteWorkflow(clsApplicationObject appObject, QuoteWFInfo quoteWorkflow,
                                               bool startingWorkflow, bool startingEngineering)
        {
            var alUnavailableDates = GetUnavailableDatesForQuote(appObject, quoteWorkflow);
            UpdateQuoteWorkflow(quoteWorkflow, alUnavailableDates, startingWorkflow, startingEngineering);
        }

        /// <summary>
        /// Recalculation outside start-up: no start-date shifting, and the current step may move.
        /// </summary>
        public static void UpdateQuoteWorkflow(QuoteWFInfo oQuote, List<DateTime> alUnavailableDates)
        {
            UpdateQuoteWorkflow(oQuote, alUnavailableDates, false, false);
        }

        /* Update quote Tasks and Steps based on times and priority;
            * 
            * Also performed:
            * Sort QuoteWFInfo.Tasks by priority;
            * Calculate QuoteWFInfo totals */

        public static void UpdateQuoteWorkflow(QuoteWFInfo oQuote, List<DateTime> alUnavailableDates, bool bStartingWF,
                                               bool bStartingEngineering)
        {
            // The sort runs first, so every later loop walks the tasks in urgency order.
            oQuote.Tasks.Sort(QuoteTaskSortOptions.ByUrgency);

            // Only when a workflow is starting and there are unavailable dates are open tasks
            // moved off those days.
            if (alUnavailableDates.Count > 0 & bStartingWF)
            {
                foreach (QuoteTask oTask in oQuote.Tasks)
                {
                    // Only LATE, NOT_READY and READY tasks are shifted; finished, untouched and
                    // unreachable ones keep their dates.
                    if (oTask.Status == QuoteTaskStatuses.LATE || oTask.Status == QuoteTaskStatuses.NOT_READY || oTask.Status == QuoteTaskStatuses.READY)
                    {
                        var alGenNotes = new NotificationList();
                        var unavailableDays = 0;
                        var dayDiff = 0;

                        // Same push-and-count as AdjustNotification's start branch, applied to the
                        // task's own start date: the start slides past unavailable days, then the
                        // unavailable days inside its span are counted until stable.
                        var date = oTask.StartDate;
                        while (alUnavailableDates.Contains(date))
                        {
                            date = date.AddDays(1);
                        }
                        dayDiff = date.Subtract(oTask.StartDate).Days;
                        bool unAvailUpdate;
                        do
                        {
                            var countedDays = 0;
                            var checkDate = date;
                            var duration = oTask.Length + unavailableDays;
                            for (var x = 1; x < duration; x++)
                            {
                                checkDate = checkDate.AddDays(1);
                                if (alUnavailableDates.Contains(checkDate))
                                {
                                    countedDays++;
                                }
                            }

                            if (countedDays == unavailableDays)
                            {
                                //Don't push anymore
                                unAvailUpdate = true;
                            }
                            else
                            {
                                unAvailUpdate = false;
                                unavailableDays = countedDays;
                            }
                        } while (!unAvailUpdate);
                        //Offset any unavailable days wanting to be changed
                        unavailableDays = unavailableDays - oTask.UnavailableDays;

                        // The count is made net of days the task already records, e.g. counting 2
                        // when the task holds 2 gives 0; with dayDiff also 0 no note is made.
                        if (dayDiff != 0 || unavailableDays != 0)
                        {
                            // The note moves the start by dayDiff days, which is zero when only
                            // the unavailable count changed, and carries the net unavailable days.
                            var noteToAdd = new Notification(oTask.QuoteID, oTask.QuoteNumber, oTask, oTask.Name,
                                                             NotificationActions.CHANGE_START_DATE, oTask.StartDate,
                                                             oTask.StartDate.AddDays(dayDiff))
                                                {
                                                    UnavailableDays
                                                        =
                                                        unavailableDays
                                                };
                            alGenNotes.Add(noteToAdd);
                        }

                        // alGenNotes holds at most one note; it is given its follow-ons and
                        // applied at once, without being stored on the quote or shown.
                        foreach (var note in alGenNotes)
                        {
                            note.NotificationList = GetTriggeredNotifications(oQuote, note, alUnavailableDates);
                            var oldChildTasks = new QuoteTaskList();
                            CompleteNotification(oQuote, note, ref oldChildTasks);
                        }
                    }
                }
            }


            // MinValue as the start means any task's end date replaces it.
            var latestDateTime = DateTime.MinValue;
            // firstStep starts at Steps.Count, the last step order, and falls to the lowest step
            // holding a READY or LATE task that is not a COMPLETE_PREREQUISITE_ITEMS task.
            var firstStep = oQuote.Steps.Count;
            var hasCurrentStatus = false;
            var isEngTask = false;

            foreach (QuoteTask oTask in oQuote.Tasks)
            {
                if (oTask.EndDate.Subtract(latestDateTime).Days > 0)
                {
                    latestDateTime = oTask.EndDate;
                }

                if (oTask.Status == QuoteTaskStatuses.READY || oTask.Status == QuoteTaskStatuses.LATE)
                {
                    hasCurrentStatus = true;
                    if (oTask.Type == TaskTypes.COMPLETE_PREREQUISITE_ITEMS)
                    {
                        isEngTask = true;
                    }
                    else if (oTask.Step < firstStep)
                    {
                        firstStep = oTask.Step;
                    }
                }
            }

            // Counted inclusively: a quote starting on day 0 whose last task ends on day 9 gets
            // TotalDays 10.
            oQuote.TotalDays = latestDateTime.Subtract(oQuote.StartDate).Days + 1; // End date should be 1 day before Quote completion date

            // The current step is moved only when engineering is not being started, no
            // prerequisite task is current, and at least one task is READY or LATE.
            if (!bStartingEngineering && !isEngTask && hasCurrentStatus)
            {
                oQuote.CurrentStepID = firstStep;
            }

            var allTasksComplete = true;
            // Each step is stretched to hold its tasks: a non-ad-hoc task starting before its step
            // moves the step's start back and shortens the previous step by the same amount, and a
            // task ending after its step lengthens the step and pushes the next step's start.
            // Steps is indexed here by step order, so Order - 1 and Order + 1 are the neighbours.
            foreach (QuoteTask oTask in oQuote.Tasks)
            {
                //If a task starts earlier than it's step and is not ad hoc
                var oStep = oQuote.Steps[oTask.Step];
                if (oTask.StartDay < oStep.StartDay && !oTask.IsAdHoc)
                {
                    // The first step has no predecessor to shrink. Example: a step starting on day
                    // 5 with a task starting on day 3 takes 2 days from the previous step and
                    // starts on day 3.
                    if (oStep.Order > 1)
                    {
                        oQuote.Steps[oStep.Order - 1].NumDays -= oStep.StartDay - oTask.StartDay;
                    }
                    oStep.StartDay = oTask.StartDay;
                }
                // A step ending on day 12 with a task ending on day 14 gains 2 days, and unless it
                // is the last step the next one starts 2 days later.
                if (oTask.EndDay > oStep.EndDay)
                {
                    if (oStep.Order != oQuote.Steps.Count)
                    {
                        oQuote.Steps[oStep.Order + 1].StartDay += oTask.EndDay - oStep.EndDay;
                    }
                    oStep.NumDays += oTask.EndDay - oStep.EndDay;
                }
                // Any open task keeps the workflow incomplete; a quote with no tasks counts as
                // complete.
                if (oTask.Status == QuoteTaskStatuses.READY || oTask.Status == QuoteTaskStatuses.LATE || oTask.Status == QuoteTaskStatuses.NOT_READY)
                {
                    allTasksComplete = false;
                }
            }

            // Deadlines are recalculated from the new TotalDays before the steps are laid out
            // again.
            oQuote.Tasks.CalculateDeadlines(oQuote.TotalDays);

            // WorkflowCompleted guards the entry, so repeated updates of a finished workflow add
            // no further completion entries.
            if (allTasksComplete && !oQuote.WorkflowCompleted)
            {
                oQuote.WorkflowCompleted = true;
                oQuote.HistoryEntries.Add(CreateQuoteHistoryEntry(oQuote.QuoteID,
                                                                  HistoryAction.
                                                                      WORKFLOW_COMPLETED, null, "Workflow completed"));
            }

            // The steps are re-laid end to end from day 0: negative lengths become 0, and the step
            // that crosses TotalDays is trimmed. With TotalDays 10 and lengths 4, 5 and 3, the
            // steps start on days 0, 4 and 9 and the last is cut from 3 to 1 day.
            var tempDay = 0;
            foreach (var oStep in oQuote.Steps)
            {
                oStep.StartDay = tempDay;
                if (oStep.NumDays < 0) { oStep.NumDays = 0; }
                tempDay = tempDay + oStep.NumDays;
                if (tempDay > oQuote.TotalDays) //last step days is always extra
                {
                    oStep.NumDays -= (tempDay - oQuote.TotalDays);
                }
            }
            // A shortfall goes to the last step, found at index Steps.Count by order: lengths 3
            // and 4 with TotalDays 10 leave 3 days, which the last step gains.
            if (tempDay < oQuote.TotalDays)
            {
                oQuote.Steps[oQuote.Steps.Count].NumDays += oQuote.TotalDays - tempDay;
            }
        }

        #endregion

        /// <summary>
        /// Re-derives readiness from parents for the given tasks only, without following further
        /// down the graph. A NOT_READY task with no parent links that is not ad hoc gets an
        /// UNREACHABLE_TASK notification instead of a status change; a NOT_READY task whose parents
        /// are all closed becomes READY; a READY or LATE task with an open parent drops back to
        /// NOT_READY. Open means NOT_READY, READY or LATE, and the notifications are returned for
        /// the caller to apply.
        /// </summary>
        public static NotificationList CheckTaskStatuses(QuoteWFInfo oQuote, QuoteTaskList alTasks)
        {
            var alChangedPastDue = new NotificationList();
            foreach (QuoteTask quoteTask in alTasks)
            {
                if (quoteTask.ParentLinks.Count == 0 && !quoteTask.IsAdHoc &&
                    quoteTask.Status == QuoteTaskStatuses.NOT_READY)
                {
                    // The notification runs from the task's deadline to the quote's start date,
                    // the same shape TaskBecomesUnreachable gives a child that loses its only
                    // parent.
                    var note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, quoteTask, quoteTask.Name,
                                                NotificationActions.UNREACHABLE_TASK, quoteTask.DeadlineDate,
                                                oQuote.StartDate);
                    alChangedPastDue.Add(note);
                }
                //check if it's supposed to be READY
                else if (quoteTask.Status == QuoteTaskStatuses.NOT_READY)
                {
                    // An ad-hoc NOT_READY task without parent links also lands here and becomes
                    // READY, since the loop finds no open parent.
                    var statusChange = true;
                    foreach (QuoteWFLink parentLink in quoteTask.ParentLinks)
                    {
                        var oTask = parentLink.ParentTask;

                        if (oTask.Status == QuoteTaskStatuses.NOT_READY ||
                            oTask.Status == QuoteTaskStatuses.READY ||
                            oTask.Status == QuoteTaskStatuses.LATE)
                        {
                            statusChange = false;
                            break;
                        }
                    }
                    if (statusChange)
                    {
                        quoteTask.Status = QuoteTaskStatuses.READY;
                    }
                }
                else if (quoteTask.Status == QuoteTaskStatuses.READY || quoteTask.Status == QuoteTaskStatuses.LATE)
                {
                    var statusChange = false;
                    foreach (QuoteWFLink oLink in quoteTask.ParentLinks)
                    {
                        var oTask = oLink.ParentTask;

                        if (oTask.Status == QuoteTaskStatuses.NOT_READY ||
                            oTask.Status == QuoteTaskStatuses.READY
                            || oTask.Status == QuoteTaskStatuses.LATE)
                        {
                            statusChange = true;
                            break;
                        }
                    }
                    if (statusChange)
                    {
                        quoteTask.Status = QuoteTaskStatuses.NOT_READY;
                    }
                }
            }
            return alChangedPastDue;
        }

        /// <summary>
        /// This method gets and applies a workflow to a quote
        /// </summary>
        /// <returns>
        /// If the return value is null, then the procedure was successful,
        /// </returns>
        public static string SetupQuoteWorkflow(
             QuoteWFInfo quoteWorkflow, clsApplicationObject appObject, clsQuotation quote = null, AProgrammingPoints programmingPoint = null)
        {
            // The programming point is tried first; when it is absent or reports failure, the
            // workflow is looked up through the SQL layer or the other remote layer.
            Workflow workflowResult = new Workflow();
            FindWorkflowResults pgmResult = new FindWorkflowResults();

            if (programmingPoint != null && quote != null)
            {
                FindWorkflowParams param = new FindWorkflowParams(appObject, quote, quoteWorkflow);
                pgmResult = programmingPoint.FindWorkflow(param);

            }
            if (pgmResult.Success)
            {
                workflowResult = pgmResult.WorkflowTemplate;
            }
            else if (UseRDASQL(appObject))
            {
                workflowResult = appObject.RemoteDataAccessSQL.FindWorkflow(quoteWorkflow);
            }
            else
            {
                appObject.RemoteDataAccess.FindWorkflow(quoteWorkflow, ref workflowResult);
            }

            // A WorkflowID of 0 means nothing matched; quoteWorkflow is then left unchanged and
            // the error text is returned.
            if (workflowResult.WorkflowID == 0)
            {
                return Strings.MatchingWorkflowCouldNotBeFound;
            }

            quoteWorkflow.CopyDataFromWorkflow(workflowResult);

            return null;
        }

        /// <summary>
        /// Pulls the list of unavailable dates for the quote given
        /// </summary>
        public static List<DateTime> GetUnavailableDatesForQuote(clsApplicationObject appObject, QuoteWFInfo quoteWorkflow)
        {
            //if quote is from a dealer, we need to get the unavailable dates from the manufacturer's WF License
            var manufacturerLicensesID = 0;
            // The license ID stays 0 except in the CLIENT context, where it is the client's
            // workflow license.
            var unavailableDates = new List<DateTime>();

            var manMustGetDates = false;
            if (quoteWorkflow.UserContext == UserContexts.CLIENT)
            {
                manufacturerLicensesID = appObject.DataAccess.GetLicenseIDForClient(quoteWorkflow.Client,
                                                                                    LicensedModules.Workflow.ToString());
                // A non-manufacturer user whose own workflow license differs from the client's
                // needs the remote lookup; with no license entry the local lookup is kept.
                if (!appObject.User.Manufacturer)
                {
                    if (appObject.User.LicenseIDs[LicensedModules.Workflow.ToString()] != null)
                    {
                        if (manufacturerLicensesID.ToString() !=
                            appObject.User.LicenseIDs[LicensedModules.Workflow.ToString()].Value)
                        {
                            manMustGetDates = true;
                        }
                    }
                    
                }
            }
            else if (!appObject.User.Manufacturer && appObject.User.UserContext != quoteWorkflow.UserContext)
            {
                // Outside the CLIENT context, a non-manufacturer user working in a different
                // context than the quote's needs the remote lookup, with license ID 0.
                manMustGetDates = true;
            }

            // The remote layer is used only when those checks ask for it and SQL is not in use;
            // otherwise DataAccess is asked with the same license ID.
            if (manMustGetDates && !UseRDASQL(appObject))
            {
                appObject.RemoteDataAccess.GetWorkflowUnavailableDates(manufacturerLicensesID, ref unavailableDates);
            }
            else
            {
                unavailableDates = appObject.DataAccess.GetWorkflowUnavailableDates(manufacturerLicensesID);
            }
            return unavailableDates;
        }

        /// <summary>
        /// Builds an entry with status WORKFLOW_QUEUE; the user name is filled only for a non-null
        /// user with a non-empty ID, and a null name is stored as an empty string.
        /// </summary>
        public static HistoryEntry CreateQuoteHistoryEntry(Guid quoteID,
                                                           HistoryAction workflowAction, clsUser user,
                                                           string note)
        {
            var entry = new HistoryEntry(quoteID);
            entry.HistoryAction = workflowAction;
            entry.Note = note;
            if (user != null && user.UserID != Guid.Empty)
            {
                entry.UserName = user.UserName ?? string.Empty;
            }
            entry.Status = QuoteStatus.WORKFLOW_QUEUE;
            return entry;
        }


        /// <summary>
        /// Starts a quote's workflow in a fixed order: find or create the workflow info, apply a
        /// matching template, run the start-up update that moves open tasks off unavailable days,
        /// record history, save, and only then attach the result to the quote. A failed template
        /// lookup returns its message before anything is saved or attached; success returns null.
        /// </summary>
        public static string StartWorkflowFromServer(clsApplicationObject appObject, clsQuotation quote, AProgrammingPoints programmingPoints)
        {
            string errorMessage;
            QuoteWFInfo quoteWorkflow = GetOrCreateWFInfo(appObject, quote);
            
 
            errorMessage = SetupQuoteWorkflow(quoteWorkflow, appObject, quote, programmingPoints);
            if (errorMessage != null)
            {
                return errorMessage;
            }

            UpdateQuoteWorkflow(appObject, quoteWorkflow, true, false);

            quoteWorkflow.HistoryEntries.Add(CreateQuoteHistoryEntry(quoteWorkflow.QuoteID,
                   HistoryAction.WORKFLOW_STARTED, appObject.User, "Workflow started"));

            SaveQuoteWFInfo(quoteWorkflow, appObject);

            UpdateQuoteObjectAfterStartWorkflow(quote, quoteWorkflow);

            return null;
        }


        /// <summary>
        /// The quote's workflow status mirrors the current step, verification goes to PENDING, and
        /// the change time is taken from the local clock.
        /// </summary>
        public static void UpdateQuoteObjectAfterStartWorkflow(clsQuotation quote, QuoteWFInfo workflow)
        {
            quote.WorkflowQueueQuoteStatus = workflow.CurrentStepID;
            quote.QuoteVerificationStatus = QuoteVerificationStatuses.PENDING;
            quote.WorkflowQueueLastChangedDate = DateTime.Now;
            quote.QuoteWFInfo = workflow;
        }

        /// <summary>
        /// Decides the data layer for every routed call here: manufacturers always use the SQL
        /// layer, others only when DataAccess equals RemoteDataAccessSQL.
        /// </summary>
        public static bool UseRDASQL(clsApplicationObject appObject)
        {
            return appObject.User.Manufacturer ||
                (appObject.RemoteDataAccessSQL != null && appObject.DataAccess == appObject.RemoteDataAccessSQL);
        }


        public static void SaveQuoteWFInfo(QuoteWFInfo oQuote, clsApplicationObject appObject)
        {
            if (UseRDASQL(appObject))
            {
                appObject.RemoteDataAccessSQL.SaveQuoteWFInfo(oQuote);
            }
            else
            {
                appObject.RemoteDataAccess.SaveQuoteWFInfo(oQuote);
            }

        }

        /// <summary>
        /// An attached info with an empty QuoteID counts as none; the new one is built from the
        /// quote and the user's context but is not attached to the quote here.
        /// </summary>
        public static QuoteWFInfo GetOrCreateWFInfo(clsApplicationObject appObject, clsQuotation quote)
        {
            QuoteWFInfo quoteWorkflow;
 
            if (quote.QuoteWFInfo.QuoteID == Guid.Empty)
            {
                quoteWorkflow = new QuoteWFInfo(quote, appObject.User.UserContext);
            }
            else
            {
                quoteWorkflow = quote.QuoteWFInfo;
            }
 

            return quoteWorkflow;

        }
        /// <summary>
        /// Attaches custom-process tasks to a quote's special-order lines and returns true, or
        /// returns false when there is no custom workflow or no line needs engineering.
        /// FindSpecialOrderLinesThatNeedEngineering runs first and stamps the line masters it finds
        /// even when false is returned. A quote without a workflow (WorkflowID 0) gets a new info
        /// from the custom workflow, starting today with cloned steps, attached to the quote before
        /// tasks are added.
        /// </summary>
        public static bool StartEngineering(clsApplicationObject appObject, clsQuotation quote)
        {
            var isSuccessful = false;

            var quoteWFInfo = quote.QuoteWFInfo;
            var specialOrderLines = FindSpecialOrderLinesThatNeedEngineering(appObject, quote);

            var customProcessWF = GetCustomProcessWF(appObject);
            if (customProcessWF.WorkflowID > 0 &&
                    specialOrderLines.Count > 0)
            {
                if (quoteWFInfo.WorkflowID == 0)
                {
                    quoteWFInfo = new QuoteWFInfo(quote, appObject.User.UserContext);

                    quoteWFInfo.WorkflowID = customProcessWF.WorkflowID;
                    quoteWFInfo.StartDate = DateTime.Today;
                    quoteWFInfo.TotalDays = customProcessWF.NumberOfDays;
                    foreach (WorkflowStep step in customProcessWF.Steps)
                    {
                        quoteWFInfo.Steps.Add(step.Clone());
                    }

                    quote.QuoteWFInfo = quoteWFInfo;
                }

                AddCustomProcessTasks(appObject, specialOrderLines, ref quoteWFInfo, customProcessWF);


                // Both flags are true, so open tasks are moved off unavailable dates but the
                // current step is left where it is.
                UpdateQuoteWorkflow(appObject, quoteWFInfo, true, true);
                quoteWFInfo.OriginalUser = appObject.User.UserID;
                isSuccessful = true;
            }

            return isSuccessful;
        }

        /// <summary>
        /// Returns one page of the user's workflow infos, selected by start index, page length and
        /// sort option.
        /// </summary>
        public static QuoteWFInfoList GetQuoteWFInfosForUser(int iStartIndex, int iPageLength,
                                                             QuoteWFInfoSortOptions eOption,
                                                             clsApplicationObject appObject)
        {
            var tasks = new QuoteWFInfoList();

            if (UseRDASQL(appObject))
            {
                tasks = appObject.RemoteDataAccessSQL.GetQuoteWFInfosForUser(appObject.User.UserID, appObject.User.Manufacturer, iStartIndex, iPageLength, eOption);
            }
            else
            {
                appObject.RemoteDataAccess.GetQuoteWFInfosForUser(appObject.User.UserID,
                                                                    appObject.User.Manufacturer,
                                                                    iStartIndex, iPageLength, eOption, ref tasks);
            }

            return tasks;
        }

        /// <summary>
        /// groupID 0 means every workflow group the user can reach, through the group's own
        /// security setting or the WorkflowAdmin right; any other value asks for that one group
        /// with no security check here.
        /// </summary>
        public static QuoteTaskList GetQuoteTasksForUser(int groupID, bool bShowInactive, bool bShowFinished,
                                                         int iStartIndex, int iPageLength, QuoteTaskSortOptions eOption,
                                                         clsApplicationObject appObject)
        {
            QuoteTaskList tasks = new QuoteTaskList();

            var groups = appObject.DataAccess.GetAllWorkflowGroups();
            var groupIDs = new List<int>();
             //if user is viewing all top level tasks then we need to determine what
            //groups they have access to.
            if (groupID == 0) 
            {
                foreach (WorkflowGroup group in groups)
                {
                    if (appObject.User.ValidateSecurity(group.SecuritySetting) ||
                        appObject.User.ValidateSecurity("WorkflowAdmin"))
                    {
                        groupIDs.Add(group.GroupID);
                    }
                }
            }
            else //else we're viewing all tasks for group with Id of groupID
            {
                groupIDs.Add(groupID);
            }
            if (UseRDASQL(appObject))
            {
                tasks =
                    appObject.RemoteDataAccessSQL.GetQuoteTasksForUser(appObject.User.UserID,
                                                                       appObject.User.Manufacturer, groupIDs, bShowInactive,
                                                                       bShowFinished, iStartIndex, iPageLength, eOption);
            }
            else
            {
                appObject.RemoteDataAccess.GetQuoteTasksForUser(appObject.User.UserID,
                                                                appObject.User.Manufacturer, groupIDs, bShowInactive,
                                                                bShowFinished, iStartIndex, iPageLength, eOption, ref tasks);
            }
            return tasks;
        }

        public static NotificationList GetNotificationsForUser(clsApplicationObject appObject)
        {
            NotificationList alNotifications = new NotificationList();

            if (UseRDASQL(appObject))
            {
                alNotifications =
                    appObject.RemoteDataAccessSQL.GetNotificationsForUser(appObject.User.UserID,
                                                                          appObject.User.Manufacturer);
            }
            else
            {
                appObject.RemoteDataAccess.GetNotificationsForUser(appObject.User.UserID, appObject.User.Manufacturer,
                                                                   ref alNotifications);
            }

            return alNotifications;
        }

        /// <summary>
        /// The SQL path counts for the current user and manufacturer flag; the other layer's call
        /// takes only the out count.
        /// </summary>
        public static int GetNotificationCountForUser(clsApplicationObject appObject)
        {
            var notifications = 0;
            if (UseRDASQL(appObject))
            {
                notifications =
                    appObject.RemoteDataAccessSQL.GetNotificationsCountForUser(appObject.User.UserID,
                                                                               appObject.User.Manufacturer);
            }
            else
            {
                appObject.RemoteDataAccess.GetNotificationsCountForUser(out notifications);
            }

            return notifications;
        }

        public static QuoteWFInfo GetQuoteWFInfo(Guid quoteID, clsApplicationObject appObject)
        {
            // Starts from an empty info, which the non-SQL layer fills through the ref argument.
            var oQuote = new QuoteWFInfo();
            if (UseRDASQL(appObject))
            {
                oQuote = appObject.RemoteDataAccessSQL.GetQuoteWFInfo(quoteID);
            }
            else
            {
                appObject.RemoteDataAccess.GetQuoteWFInfo(quoteID, ref oQuote);
            }
            return oQuote;
        }

        /// <summary>
        /// Deletes through the chosen layer and always reports true.
        /// </summary>
        public static bool RemoveQuoteFromWorkflow(Guid quoteID, clsApplicationObject appObject)
        {
            if (UseRDASQL(appObject))
            {
                appObject.RemoteDataAccessSQL.DeleteQuoteWFInfo(quoteID);
            }
            else
            {
                appObject.RemoteDataAccess.DeleteQuoteWFInfo(quoteID);
            }

            return true;
        }

        /// <summary>
        /// A quote with an empty ID is not loaded and false is returned. When the SQL layer loads
        /// it, its line item masters are then replaced with those from that layer.
        /// </summary>
        public static bool LoadQuote(ref clsQuotation quote, clsApplicationObject appObject)
        {
            bool success = false;

            if (quote.QuotationID == Guid.Empty)
            {
                return false;
            }

            if (UseRDASQL(appObject))
            {
                success = appObject.RemoteDataAccessSQL.LoadQuote(ref quote);
            }
            else
            {
                success = appObject.DataAccess.LoadQuote(ref quote);
            }

            if (success && UseRDASQL(appObject))
            {
                quote.LineItemMasters =
                    appObject.RemoteDataAccessSQL.GetAllLineItemMasters(quote.QuotationID);
            }

            return success;
        }


        /// <summary>
        /// Uses the same group filter as GetQuoteTasksForUser's groupID 0 case: groups allowed by
        /// their own security setting or by WorkflowAdmin.
        /// </summary>
        public static WorkflowTaskList GetCustomProcessTasksForUser(clsApplicationObject appObject)
        {
            var groups = appObject.DataAccess.GetAllWorkflowGroups();
            var groupIDs = new List<int>();

            foreach (WorkflowGroup group in groups)
            {
                if (appObject.User.ValidateSecurity(group.SecuritySetting) ||
                    appObject.User.ValidateSecurity("WorkflowAdmin"))
                {
                    groupIDs.Add(group.GroupID);
                }
            }

            var workflowTasks = new WorkflowTaskList();
            if (UseRDASQL(appObject))
            {
                workflowTasks = appObject.RemoteDataAccessSQL.GetCustomProcessTasksForUser(appObject.User.UserID,
                                                                                           appObject.User.Manufacturer,
                                                                                           groupIDs);
            }
            else
            {
                appObject.RemoteDataAccess.GetCustomProcessTasksForUser(appObject.User.UserID,
                                                                        appObject.User.Manufacturer,
                                                                        groupIDs, ref workflowTasks);
            }
            return workflowTasks;
        }


        /// <summary>
        /// Same group filter, further narrowed by the brands and sales territories passed to the
        /// data layer.
        /// </summary>
        public static QuoteTaskList GetCustomProcessQuoteTasksForUser(List<int> brandIDs, List<int> salesTerritories,
                                                                      clsApplicationObject appObject)
        {
            var quoteTasks = new QuoteTaskList();

            var groups = appObject.DataAccess.GetAllWorkflowGroups();
            var groupIDs = new List<int>();

            foreach (WorkflowGroup group in groups)
            {
                if (appObject.User.ValidateSecurity(group.SecuritySetting) ||
                    appObject.User.ValidateSecurity("WorkflowAdmin"))
                {
                    groupIDs.Add(group.GroupID);
                }
            }

            if (UseRDASQL(appObject))
            {
                quoteTasks = appObject.RemoteDataAccessSQL.GetCustomProcessQuoteTasksForUser(appObject.User.UserID,
                                                                                             appObject.User.Manufacturer,
                                                                                             groupIDs, brandIDs,
                                                                                             salesTerritories);
            }
            else
            {
                appObject.RemoteDataAccess.GetCustomProcessQuoteTasksForUser(appObject.User.UserID,
                                                                             appObject.User.Manufacturer,
                                                                             groupIDs, brandIDs, salesTerritories,
                                                                             ref quoteTasks);
            }
            return quoteTasks;
        }



        //Line Item Information for Custom Workflow

        public static void GetLineItemInfo(QuoteTask oQuoteTask, ref string sLineItemNumber,
                                           ref string sLineItemDesc, ref bool isLineItemChildLine,
            clsApplicationObject appObject)
        {
            // The chosen data layer fills the three ref values for the task's line item.
            if (UseRDASQL(appObject))
            {
                appObject.RemoteDataAccessSQL.GetLineItemInfo(oQuoteTask.LineItemID, ref sLineItemNumber, ref sLineItemDesc, ref isLineItemChildLine);
            }
            else
                appObject.RemoteDataAccess.GetLineItemInfo(oQuoteTask.LineItemID, ref sLineItemNumber, ref sLineItemDesc, ref isLineItemChildLine);
        }


        /// <summary>
        /// Decides from the task type whether the task can be finished now: instruction,
        /// prerequisite and on-order tasks always can, start-engineering tasks also set the quote
        /// back to Quote status, appointment tasks need an existing appointment, order tasks need
        /// orderQuote to succeed, and any other type stays READY with a message. Only a DONE
        /// outcome runs FinishCompletingOrDismissingTask; the result reports that and carries any
        /// message.
        /// </summary>
        public static StartTaskResult CompleteTask(QuoteWFInfo oQuote, QuoteTask oTask, bool startingWF, ref bool engineeringComplete, clsQuotation currentQuote, clsApplicationObject appObject, Func<QuoteWFInfo, NotificationList, bool, bool, bool> viewNotifications, OnOrderQuote orderQuote)
        {
            QuoteTaskStatuses eResult;
            var sMessage = string.Empty;

            switch (oTask.Type)
            {
                case TaskTypes.SHOW_INSTRUCTIONS:
                case TaskTypes.COMPLETE_PREREQUISITE_ITEMS:
                case TaskTypes.ON_ORDER:
                    eResult = QuoteTaskStatuses.DONE;
                    break;
                case TaskTypes.START_ENGINEERING_QUOTE:
                    eResult = CompleteStartEngineeringTask(oQuote, oTask, currentQuote, appObject);
                    break;
                case TaskTypes.SCHEDULE_APPOINTMENT:
                    var returnResult = CompleteScheduleAppointment(oTask, appObject);
                    eResult = returnResult.Status;
                    if (!String.IsNullOrEmpty(returnResult.Message)) { sMessage = returnResult.Message; }
                    break;
                case TaskTypes.ORDER_QUOTE:
                    eResult = CompleteOrderTask(oTask, orderQuote);
                    break;
                default:
                    eResult = QuoteTaskStatuses.READY;
                    sMessage = Strings.OnlyCustomMessageTasksAreCurrentlyEnabled;
                    break;
            }

            if (eResult == QuoteTaskStatuses.DONE)
            {
                foreach (QuoteTask workflowTask in oQuote.Tasks)
                {
                    // The task with the same Instance in oQuote.Tasks replaces the one passed in,
                    // so status and date changes land on the object the workflow holds; without a
                    // match the passed object is used.
                    if (workflowTask.Instance == oTask.Instance)
                    {
                        oTask = workflowTask;
                        break;
                    }
                }

                FinishCompletingOrDismissingTask(oQuote, oTask, startingWF, eResult, ref engineeringComplete, currentQuote, appObject, viewNotifications, orderQuote);

                return new StartTaskResult(true, sMessage);
            }

            return new StartTaskResult(false, sMessage);
        }

        /// <summary>
        /// Completes every READY or LATE ON_ORDER task, step by step from the lowest step number.
        /// Success is true only if every attempted completion succeeded, messages are joined with
        /// line breaks, and a null or task-less workflow gives success with no message.
        /// </summary>
        public static StartTaskResult CompleteAllOnOrderTasks(QuoteWFInfo quoteWorkflow, ref bool engineeringComplete, clsQuotation currentQuote, clsApplicationObject appObject, Func<QuoteWFInfo, NotificationList, bool, bool, bool> viewNotifications, OnOrderQuote orderQuote)
        {
            bool success = true;
            var message = string.Empty;

            if (quoteWorkflow != null && quoteWorkflow.Tasks.Count > 0)
            {
                // SortedDictionary keeps the step keys ascending, and each step's list keeps the
                // tasks' order within quoteWorkflow.Tasks.
                var tasksBySteps = new SortedDictionary<int, List<int>>();

                foreach (QuoteTask wfTask in quoteWorkflow.Tasks)
                {
                    if (!tasksBySteps.ContainsKey(wfTask.Step))
                    {
                        tasksBySteps.Add(wfTask.Step, new List<int>());
                    }
                    tasksBySteps[wfTask.Step].Add(wfTask.Instance);
                }

                if (tasksBySteps.Count > 0)
                {
                    //loop through tasks for each step, starting with the first step
                    foreach (var KeyValPair in tasksBySteps)
                    {
                        foreach (int iTaskInstance in KeyValPair.Value)
                        {
                            // The task is looked up at visit time, so a status changed by an
                            // earlier completion in this pass, such as a child made READY, is
                            // already seen.
                            var oTask = quoteWorkflow.Tasks.GetTaskByInstance(iTaskInstance);

                            //see if the task can be done
                            if (oTask.Type == TaskTypes.ON_ORDER
                                 && (oTask.Status == QuoteTaskStatuses.READY || oTask.Status == QuoteTaskStatuses.LATE))
                            {
                                // startingWF is false, so each completion ends with a full
                                // workflow update before the next task is checked.
                                var taskResult = CompleteTask(quoteWorkflow, oTask, false, ref engineeringComplete, currentQuote, appObject, viewNotifications, orderQuote);

                                success &= taskResult.Success;
                                if (!String.IsNullOrEmpty(taskResult.Message)) { message += taskResult.Message + Environment.NewLine; }
                            }
                        }

                    }
                }
            }
            return new StartTaskResult(success, message);
        }

        /// <summary>
        /// Closes a task and spreads the effects in a fixed order: its stored notifications are
        /// cleared, its status set, its children captured before RemoveUnusedLinks cuts links, the
        /// gap between its planned end and today turned into a notification and applied, its length
        /// rewritten to the actual days worked, the captured children re-checked, the engineering
        /// state updated, and a history entry written. Unless the workflow is starting, a full
        /// update follows.
        /// </summary>
        public static void FinishCompletingOrDismissingTask(QuoteWFInfo oQuote, QuoteTask oTask, bool startingWF,
                                                            QuoteTaskStatuses eResult, ref bool engineeringComplete,
                                                            clsQuotation currentQuote,
                                                            clsApplicationObject appObject, Func<QuoteWFInfo, NotificationList, bool, bool, bool> viewNotifications, OnOrderQuote orderQuote)
        {
            oQuote.Notifications.RemoveNotificationsForTask(oTask);

            oTask.Status = eResult;

            var alChildren = new QuoteTaskList();

            foreach (QuoteWFLink oLink in oTask.ChildLinks)
            {
                alChildren.Add(oLink.ChildTask);
            }

            RemoveUnusedLinks(oQuote, oTask);

            var alNotes = new NotificationList();

            // A planned end after today means an early finish, reported from the deadline to today
            // and handled through TaskDueEarlier; a planned end before today means an overrun,
            // reported as a duration change from the end to today. Ending today creates no note.
            if (oTask.EndDate.Subtract(DateTime.Today).Days > 0)
            {
                var note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask, oTask.Name,
                                            NotificationActions.COMPLETED_EARLY, oTask.DeadlineDate, DateTime.Today);
                alNotes.Add(note);
            }
            else if (oTask.EndDate.Subtract(DateTime.Today).Days < 0)
            {
                var note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask, oTask.Name,
                                            NotificationActions.CHANGE_DURATION, oTask.EndDate, DateTime.Today);
                alNotes.Add(note);
            }

            if (alNotes.Count > 0)
            {
                CompleteTaskChanges(oQuote, alNotes, startingWF, appObject, viewNotifications, oTask.IsSilentProcess);
            }

            oTask.CompletedDate = DateTime.Today;

            // Length becomes the inclusive days from start to today: a task started 5 days ago
            // gets 6. A task whose start lies in the future would get 0 or less, so its start
            // moves to today, StartDay by the same days, and Length is set to 1.
            oTask.Length = DateTime.Today.Subtract(oTask.StartDate).Days + 1;
            oTask.UnavailableDays = 0;
            oTask.Priority = QuoteTaskPriorities.DONE;
            if (oTask.Length < 1)
            {
                oTask.StartDay += DateTime.Today.Subtract(oTask.StartDate).Days;
                oTask.StartDate = DateTime.Today;
                oTask.Length = 1;
            }
            oTask.BufferDays = 0;

            //check to see if any non-ready tasks now need to be ready
            var alChangedPastDue = CheckTaskStatuses(oQuote, alChildren);

            // Unreachable notifications from the re-check go through the same path as the date
            // notes above.
            if (alChangedPastDue.Count > 0)
            {
                CompleteTaskChanges(oQuote, alChangedPastDue, startingWF, appObject, viewNotifications, oTask.IsSilentProcess);
            }

            // Engineering bookkeeping runs only with custom-process workflows enabled and never
            // for the order task.
            if (appObject.AppConfig.EnableCustomProcessWF)
            {
                if (oTask.Type != TaskTypes.ORDER_QUOTE)
                {
                    // A prerequisite task with no outgoing links marks its line's special-order
                    // approval and process as complete.
                    if (oTask.Type == TaskTypes.COMPLETE_PREREQUISITE_ITEMS
                        && oTask.ChildLinks.Count == 0)
                    {
                        //this is a child-less line
                        SetSpecialOrderStatus(oQuote, oTask.LineItemID, true, currentQuote, appObject);
                    }

                    CheckEngineeringComplete(oQuote, oTask, ref engineeringComplete, currentQuote, appObject, viewNotifications, orderQuote);
                }
            }
            oQuote.HistoryEntries.Add(CreateQuoteHistoryEntry(oQuote.QuoteID,
                                       HistoryAction.WORKFLOW_ACTIVITY_COMPLETED,
                                       appObject.User, "Task '" + oTask.Name + "' set to " + oTask.Status));

            if (!startingWF)
            {
                UpdateQuoteWorkflow(oQuote, GetUnavailableDatesForQuote(appObject, oQuote));
            }
        }

        /// <summary>
        /// Applies a notification the user accepted. A root note, one with an empty ParentID,
        /// applies each of its children; a child note applies itself. The note is then removed,
        /// notifications for every task whose start moved or that became unreachable are cleared,
        /// stored notifications with empty lists are dropped, and the workflow is fully updated.
        /// </summary>
        public static void DoCompleteNotification(QuoteWFInfo quote, Notification note, clsApplicationObject appObject)
        {
            var taskList = new QuoteTaskList();
            var parentID = note.ParentID;
            if (parentID.Equals(Guid.Empty))
            {
                foreach (Notification oldNote in note.NotificationList)
                {
                    CompleteNotification(quote, oldNote, ref taskList);
                    quote.Notifications.RemoveNotification(note);
                }
            }
            else
            {
                CompleteNotification(quote, note, ref taskList);
                quote.Notifications.RemoveNotification(note);
            }

            foreach (QuoteTask quoteTask in taskList)
            {
                quote.Notifications.RemoveNotificationsForTask(quoteTask);
            }

            //remove empty notes
            var newNotes = new NotificationList();
            foreach (var sentNote in quote.Notifications)
            {
                if (sentNote.NotificationList.Count > 0)
                {
                    newNotes.Add(sentNote);
                }
            }
            quote.Notifications = newNotes;

            UpdateQuoteWorkflow(quote, GetUnavailableDatesForQuote(appObject, quote));
        }

        /// <summary>
        /// Applies each note in turn through CompleteTaskChange, reloading unavailable dates for
        /// each, so later notes see the task changes made by earlier ones. Notes that produced
        /// follow-ons are passed to viewNotifications unless the workflow is starting or no
        /// callback is given; the full update is likewise skipped while starting.
        /// </summary>
        public static void CompleteTaskChanges(QuoteWFInfo oQuote, NotificationList alNotes, bool startingWF,
                                               clsApplicationObject appObject, Func<QuoteWFInfo, NotificationList, bool, bool, bool> viewNotifications, bool isSilent = false)
        {
            var alSentNotifications = new NotificationList();
            foreach (Notification oNote in alNotes)
            {
                alSentNotifications.AddRange(CompleteTaskChange(oQuote, oNote,
                                                                       GetUnavailableDatesForQuote(appObject, oQuote)));
            }

            if (!startingWF && alSentNotifications.Count > 0 && viewNotifications != null)
            {
                viewNotifications(oQuote, alSentNotifications, false, isSilent);
            }

            if (!startingWF)
            {
                UpdateQuoteWorkflow(oQuote, GetUnavailableDatesForQuote(appObject, oQuote));
            }
        }


        #region Engineering

        public static bool StartEngineeringTask(QuoteWFInfo quoteInfo,
                                                QuoteTask startEngTask, out string message,
                                                clsQuotation currentQuote, clsApplicationObject appObject)
        {
            var success = false;
            message = string.Empty;
            var quote = new clsQuotation();

            // Without a current quote the quote is loaded by the workflow's quote ID, and
            // SetQuoteEngineeringStatus then saves it.
            if (currentQuote == null)
            {
                quote.QuotationID = quoteInfo.QuoteID;
                LoadQuote(ref quote, appObject);
            }
            else
            {
                quote = currentQuote;
            }

            if (quote != null)
            {
                var alSpecialOrderLines = FindSpecialOrderLinesThatNeedEngineering(appObject, quote);

                // With no line needing engineering nothing changes and false is returned; with
                // lines but no custom workflow the message is set and false returned, yet the
                // quote's engineering status is still set.
                if (alSpecialOrderLines.Count > 0)
                {

                    var customWorkflow = GetCustomProcessWF(appObject);
                    if (customWorkflow.WorkflowID == 0)
                    {
                        message = Strings.ErrorCouldNotFindCustomProcessWorkflow;
                    }
                    else
                    {
                        AddCustomProcessTasks(appObject, alSpecialOrderLines, ref quoteInfo, customWorkflow);

                        // startingWF is true so tasks move off unavailable dates, while the
                        // engineering flag is false so the current step may move.
                        UpdateQuoteWorkflow(appObject, quoteInfo, true, false);

                        success = true;
                    }

                    SetQuoteEngineeringStatus(quote, currentQuote, appObject);
                }
            }

            return success;
        }

        /// <summary>
        /// Marks a task and every descendant through child links: READY or LATE become UNTOUCHED,
        /// every other status becomes UNREACHABLE. A task reachable along several paths is visited
        /// once per path.
        /// </summary>
        public static void SetChildTasksToUnreachable(QuoteTask oTask)
        {
            if (oTask.Status == QuoteTaskStatuses.READY ||
                oTask.Status == QuoteTaskStatuses.LATE)
            {
                oTask.Status = QuoteTaskStatuses.UNTOUCHED;
            }
            else
            {
                oTask.Status = QuoteTaskStatuses.UNREACHABLE;
            }
            foreach (QuoteWFLink oLink in oTask.ChildLinks)
            {
                SetChildTasksToUnreachable(oLink.ChildTask);
            }
        }

        /// <summary>
        /// Sets engineeringComplete when the quote has prerequisite tasks and none is open, then
        /// decides whether the start-engineering task can be completed. It is completed when it is
        /// open and either a different task was just finished and engineering is complete, or that
        /// task is not a prerequisite and StartEngineeringTask finds nothing new, or when no task
        /// is given and engineering is complete. Otherwise a complete engineering only sets the
        /// quote status. The result always reports success and carries StartEngineeringTask's
        /// message, if any.
        /// </summary>
        public static StartTaskResult CheckEngineeringComplete(QuoteWFInfo quote, QuoteTask task, ref bool engineeringComplete,
                                                               clsQuotation currentQuote, clsApplicationObject appObject, Func<QuoteWFInfo, NotificationList, bool, bool, bool> viewNotifications, OnOrderQuote orderQuote)
        {
            QuoteTask startEngineeringTask = null;
            var message = string.Empty;

            var allPrereqsComplete = true;
            var hasCustomWorkflow = false;

            foreach (QuoteTask quoteTask in quote.Tasks)
            {
                if (quoteTask.Type == TaskTypes.START_ENGINEERING_QUOTE)
                {
                    startEngineeringTask = quoteTask;
                }
                else if (quoteTask.Type == TaskTypes.COMPLETE_PREREQUISITE_ITEMS)
                {
                    hasCustomWorkflow = true;
                    if (quoteTask.Status == QuoteTaskStatuses.NOT_READY ||
                        quoteTask.Status == QuoteTaskStatuses.READY ||
                        quoteTask.Status == QuoteTaskStatuses.LATE)
                    {
                        allPrereqsComplete = false;
                    }
                }
            }

            engineeringComplete = hasCustomWorkflow && allPrereqsComplete;

            // Passing the start-engineering task itself counts as not completing another task, so
            // the nested check run by its own completion cannot select it again.
            var isCompletingTask = task != null && task != startEngineeringTask;
            var isStartEngTaskStarted = startEngineeringTask != null &&
                                        (startEngineeringTask.Status == QuoteTaskStatuses.READY ||
                                         startEngineeringTask.Status == QuoteTaskStatuses.LATE);


            // Short-circuiting means StartEngineeringTask runs only when the start task is open,
            // another non-prerequisite task was completed and engineering is not yet complete; if
            // it adds new tasks it returns true and the start task stays open.
            if ((isStartEngTaskStarted && isCompletingTask &&
                (engineeringComplete ||
                 (task.Type != TaskTypes.COMPLETE_PREREQUISITE_ITEMS &&
                    !StartEngineeringTask(quote, startEngineeringTask, out message, currentQuote, appObject)))) ||
                (task == null && isStartEngTaskStarted && engineeringComplete))
            {
                //complete quote;
                CompleteTask(quote, startEngineeringTask, false, ref engineeringComplete, currentQuote, appObject, viewNotifications, orderQuote);
            }
            else if (engineeringComplete == true)
            {
                // Called without a task only for its effect on the quote's status; its DONE result
                // is not used.
                CompleteStartEngineeringTask(quote, null, currentQuote, appObject);
            }
            
            return new StartTaskResult(true, message);
        }

        /// <summary>
        /// Sets or clears the line's special-order approval. A quote already loaded is changed in
        /// memory. Without one, the line item master is loaded and saved through SQL. A line that is
        /// not found that way (or without SQL access) is left as it is.
        /// </summary>
        public static void SetSpecialOrderStatus(QuoteWFInfo quoteInfo, Guid lineItemID, bool lineComplete,
                                                 clsQuotation currentQuote,
                                                 clsApplicationObject appObject)
        {
            clsLineItemMaster lim = null;
            clsLineItem oLine = null;
            if (currentQuote != null)
            {
                // Each master of the in-memory quote is searched for the line; the first master
                // containing it is used.
                foreach (
                    clsLineItemMaster currentLIM in currentQuote.LineItemMasters)
                {
                    oLine = currentLIM.GetLineItem(lineItemID);
                    if (oLine != null)
                    {
                        lim = currentLIM;
                        break;
                    }
                }
            }
            else
            {
                //get lim via sql server
                if (UseRDASQL(appObject))
                {
                    // Without a quote in memory only the SQL layer can supply the master; its ID
                    // is looked up from the line ID before loading.
                    lim = new clsLineItemMaster();
                    lim.LineItemMasterID = appObject.RemoteDataAccessSQL.GetLineItemMasterID(lineItemID);
                    appObject.RemoteDataAccessSQL.LoadLineItemMaster(ref lim);
                    oLine = lim.GetLineItem(lineItemID);
                }
            }
            if (oLine == null)
            {
                return;
            }
            oLine.SpecialOrderApproval = lineComplete;
            oLine.SpecialOrderProcessComplete = lineComplete;
            // Both flags take the same value; setting stamps the approval with server time,
            // clearing resets the date to MinValue.
            if (lineComplete)
            {
                oLine.SpecialOrderApprovalDate = appObject.RemoteDataAccessSQL.GetServerTime();
            }
            else
            {
                oLine.SpecialOrderApprovalDate = DateTime.MinValue;
            }
            // Only a master loaded here is saved; a quote in memory is left for its holder to
            // save.
            if (currentQuote == null)
            {
                if (UseRDASQL(appObject))
                {
                    appObject.RemoteDataAccessSQL.AddSmartLineItemMaster(quoteInfo.QuoteID, lim);
                }
            }
        }

        /// <summary>
        /// Stamps the quote's engineering date with server time from the chosen layer, sets its
        /// status to WORKFLOW_QUEUE, and records the first send date only while it still holds the
        /// minimum small-datetime value. The quote is saved here only when currentQuote is null,
        /// that is, when the caller loaded the quote rather than holding it in memory.
        /// </summary>
        public static void SetQuoteEngineeringStatus(clsQuotation quote, clsQuotation currentQuote,
                                                     clsApplicationObject appObject)
        {
            var engineeringDate = new DateTime();
            if (UseRDASQL(appObject))
            {
                engineeringDate = appObject.RemoteDataAccessSQL.GetServerTime();
            }
            else
            {
                appObject.RemoteDataAccess.GetServerTimeStamp(ref engineeringDate);
            }

            quote.EngineeringDate = engineeringDate;

            quote.Status = QuoteStatus.WORKFLOW_QUEUE;
            if (quote.FirstSentToEngineeringDate.Equals(SQLHelper.GetMinSmallDateTime()))
            {
                quote.FirstSentToEngineeringDate = engineeringDate;
            }

            if (currentQuote == null)
            {
                if (UseRDASQL(appObject))
                {
                    appObject.RemoteDataAccessSQL.EditQuote(quote);
                }
                else
                {
                    var dbError = string.Empty;
                    appObject.RemoteDataAccess.SaveQuote(quote, ref dbError, new LineItemMasterHashCodeList(), false);
                }
            }
        }

        /// <summary>
        /// Cancels engineering for every line of the master, each with the same callbacks.
        /// </summary>
        public static void CancelLineItemMasterEngineering(QuoteWFInfo quoteInfo, clsLineItemMaster lineItemMaster, clsQuotation currentQuote,
                                                           clsApplicationObject appObject, Func<QuoteWFInfo, NotificationList, bool, bool, bool> showNotifications = null, OnOrderQuote orderQuote = null)
        {
            foreach (clsLineItem lineItem in lineItemMaster.LineItems)
            {
                CancelLineItemEngineering(quoteInfo, lineItem, currentQuote, appObject, showNotifications, orderQuote);
            }
        }

        /// <summary>
        /// The line's own prerequisite tasks are cancelled first; child lines follow, to any depth,
        /// only when the configuration generates tasks for child lines.
        /// </summary>
        public static void CancelLineItemEngineering(QuoteWFInfo quoteInfo, clsLineItem lineItem, clsQuotation currentQuote,
                                                     clsApplicationObject appObject, Func<QuoteWFInfo, NotificationList, bool, bool, bool> showNotifications = null, OnOrderQuote orderQuote = null)
        {
            CancelLineItemEngineering(quoteInfo, lineItem.LineItemID, currentQuote, appObject, showNotifications, orderQuote);

            if (appObject.AppConfig.GenerateWorkflowTasksForLineItemChildLines)
            {
                foreach (clsLineItem childItem in lineItem.LineItems)
                {
                    CancelLineItemEngineering(quoteInfo, childItem, currentQuote, appObject, showNotifications, orderQuote);
                }
            }
        }


        public static void CancelLineItemEngineering(QuoteWFInfo quoteInfo, Guid lineItemID, clsQuotation currentQuote,
                                                     clsApplicationObject appObject, Func<QuoteWFInfo, NotificationList, bool, bool, bool> showNotifications = null, OnOrderQuote orderQuote = null)
        {
            // Matches this line's open prerequisite tasks, those READY or LATE.
            Func<QuoteTask, bool> selectTask = task => task.LineItemID == lineItemID && task.Type == TaskTypes.COMPLETE_PREREQUISITE_ITEMS
                            && (task.Status == QuoteTaskStatuses.READY || task.Status == QuoteTaskStatuses.LATE);

            var taskCount = quoteInfo.Tasks.Cast<QuoteTask>().Count(selectTask);

            // The count taken up front bounds the loop, and FirstOrDefault is asked again each
            // pass because cancelling moves the found task out of READY and LATE, so the next pass
            // finds the next one; the loop stops early if no match remains.
            for (var i = taskCount; i > 0; i--)
            {
                var oldTask = quoteInfo.Tasks.Cast<QuoteTask>().FirstOrDefault(selectTask);
                if (oldTask == null)
                {
                    break;
                }

                CancelLineItemEngineering(quoteInfo, oldTask, currentQuote, appObject, showNotifications, orderQuote);
            }
        }

        /// <summary>
        /// Cancels one prerequisite task: it and its descendants are taken out of play through
        /// SetChildTasksToUnreachable, the line's special-order approval is cleared, and the
        /// engineering state is re-checked with no completing task, which can complete the
        /// start-engineering task once every remaining prerequisite is done.
        /// </summary>
        public static void CancelLineItemEngineering(QuoteWFInfo quoteInfo, QuoteTask currentTask, clsQuotation currentQuote,
                                                     clsApplicationObject appObject, Func<QuoteWFInfo, NotificationList, bool, bool, bool> showNotifications = null, OnOrderQuote orderQuote = null)
        {
            if (currentTask.Status == QuoteTaskStatuses.READY || currentTask.Status == QuoteTaskStatuses.LATE)
            {
                currentTask.Status = QuoteTaskStatuses.UNTOUCHED;
            }
            else
            {
                currentTask.Status = QuoteTaskStatuses.UNREACHABLE;
            }
            SetChildTasksToUnreachable(currentTask);
            SetSpecialOrderStatus(quoteInfo, currentTask.LineItemID, false, currentQuote, appObject);

            // Only a local receiver for the ref argument; its value is not passed back to the
            // caller.
            var engineeringComplete = false;

            CheckEngineeringComplete(quoteInfo, null, ref engineeringComplete, currentQuote, appObject, showNotifications, orderQuote);
        }



        /// <summary>
        /// Removes the custom-process tasks of every line of the master; a null master or workflow
        /// is ignored.
        /// </summary>
        public static void RemoveAllCustomProcessTasksForLIM(QuoteWFInfo QuoteWFInfo, clsLineItemMaster lim, clsApplicationObject appObject)
        {
            if (lim != null && QuoteWFInfo != null)
            {

                foreach (clsLineItem lineItem in lim.LineItems)
                {
                    RemoveAllCustomProcessTasksForLine(QuoteWFInfo, lineItem, appObject);
                }
            }
        }

        /// <summary>
        /// Child lines are covered recursively only when the configuration generates tasks for
        /// child lines.
        /// </summary>
        public static void RemoveAllCustomProcessTasksForLine(QuoteWFInfo QuoteWFInfo, clsLineItem line, clsApplicationObject appObject)
        {
            if (line != null && QuoteWFInfo != null)
            {
                QuoteWFInfo.RemoveAllCustomProcessTasksForLine(QuoteWFInfo, line.LineItemID);
                if (appObject.AppConfig.GenerateWorkflowTasksForLineItemChildLines)
                {
                    foreach (clsLineItem childLine in line.LineItems)
                    {
                        RemoveAllCustomProcessTasksForLine(QuoteWFInfo, childLine, appObject);
                    }
                }
            }
        }


        /// <summary>
        /// Puts the quote back to Quote status: in memory when a current quote is given, otherwise
        /// on the SQL layer together with a last-update stamp and a download message. Without a
        /// current quote and without SQL nothing changes, and the task still counts as DONE.
        /// </summary>
        private static QuoteTaskStatuses CompleteStartEngineeringTask(QuoteWFInfo oQuoteInfo,
                                                                      QuoteTask oTask, clsQuotation currentQuote, clsApplicationObject appObject)
        {
            if (currentQuote != null)
            {
                currentQuote.Status = QuoteStatus.Quote;
            }
            else
            {
                if (UseRDASQL(appObject))
                {
                    appObject.RemoteDataAccessSQL.UpdateQuoteStatus(oQuoteInfo.QuoteID, QuoteStatus.Quote);
                    appObject.RemoteDataAccessSQL.SetLastUpdateTime(oQuoteInfo.QuoteID, appObject.RemoteDataAccessSQL.GetServerTime(), "CompleteStartEngineeringTask"); 
                    appObject.RemoteDataAccessSQL.PostDownloadQuoteMessage(oQuoteInfo.QuoteID);
                }
            }
            return QuoteTaskStatuses.DONE;
        }

        /// <summary>
        /// The task counts as DONE only when the chosen layer finds an appointment for its
        /// instance; otherwise it stays READY with a message.
        /// </summary>
        private static QuoteTaskStatusResult CompleteScheduleAppointment(QuoteTask oTask, clsApplicationObject appObject)
        {
            var hasAppointment = false;
            var messageString = string.Empty;
            var returnStatus = QuoteTaskStatuses.READY;
            if (UseRDASQL(appObject))
            {
                hasAppointment = appObject.RemoteDataAccessSQL.QuoteTaskHasAppointments(oTask.Instance);
            }
            else
            {
                hasAppointment = appObject.RemoteDataAccess.QuoteTaskHasAppointments(oTask.Instance);
            }
            if (hasAppointment)
            {
                returnStatus = QuoteTaskStatuses.DONE;
            }
            else
            {
                messageString = Strings.AnAppointmentMustBeCreatedBeforeThisTaskCanBeCompleted;
            }

            return new QuoteTaskStatusResult(returnStatus, messageString);
        }

        /// <summary>
        /// The order task becomes DONE only if orderQuote is given and returns true for the task's
        /// quote.
        /// </summary>
        private static QuoteTaskStatuses CompleteOrderTask(QuoteTask oTask, OnOrderQuote orderQuote)
        {
            var result = QuoteTaskStatuses.READY;

            if (DoOrderQuote(oTask.QuoteID, orderQuote))
            {
                result = QuoteTaskStatuses.DONE;
            }

            return result;
        }

        private static bool DoOrderQuote(Guid quoteID, OnOrderQuote orderQuote)
        {
            var success = false;
            if (orderQuote != null)
            {
                success = orderQuote(quoteID);
            }

            return success;
        }

        #endregion

        #region Notification Methods

        #region On Task Complete

        /// <summary>
        /// Proposes new start dates for the children of a task that now ends earlier. For each
        /// child the earliest allowed start comes from this task's new end and buffer and from the
        /// ends of the child's other parents. A child held in place by another parent gets no note,
        /// and a note that AdjustNotification leaves with no net move is dropped.
        /// </summary>
        private static NotificationList TaskEndsEarlier(QuoteWFInfo oQuote, QuoteTask oTask, DateTime newEndDate,
                                                        List<DateTime> alUnavailableDates)
        {
            var notifications = new NotificationList();

            foreach (QuoteWFLink oLink in oTask.ChildLinks)
            {
                var oChildTask = oLink.ChildTask;
                var add = true;

                //find minimum required date
                var minDate = newEndDate.AddDays(oTask.BufferDays + 1);
                // Example: a new end on day 10 with 2 buffer days allows a start on day 13; with
                // no buffer and a same-day link the child may start on day 10.
                if (oTask.BufferDays == 0 && oLink.SameDayAllowed)
                {
                    minDate = newEndDate;
                }

                // Another parent holds the child in place when it ends on the child's start with a
                // same-day link, or the day before it with other links; otherwise its end raises
                // the minimum to its end day or the day after.
                foreach (QuoteWFLink parentLink in oChildTask.ParentLinks)
                {
                    var parentTask = parentLink.ParentTask;
                    if (parentTask == oTask)
                    {
                        continue;
                    }

                    if (parentLink.SameDayAllowed)
                    {
                        if (parentTask.EndDate.Subtract(oChildTask.StartDate).Days == 0)
                        {
                            add = false;
                            break;
                        }

                        if (parentTask.EndDate.Subtract(minDate).Days > 0)
                        {
                            minDate = parentTask.EndDate;
                        }
                    }
                    else
                    {
                        // The + 1 makes the test true when the parent ends exactly one day before
                        // the child starts.
                        if (parentTask.EndDate.Subtract(oChildTask.StartDate).Days + 1 == 0)
                        {
                            add = false;
                            break;
                        }
                        if (parentTask.EndDate.Subtract(minDate).Days + 1 > 0)
                        {
                            minDate = parentTask.EndDate.AddDays(1);
                        }
                    }
                }

                if (add)
                {
                    // The child is moved to the minimum whether that is earlier or later than its
                    // current start.
                    if (minDate.Subtract(oChildTask.StartDate).Days != 0)
                    {
                        var note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask, oChildTask,
                                                    oChildTask.Name, NotificationActions.CHANGE_START_DATE,
                                                    oChildTask.StartDate,
                                                    minDate);
                        AdjustNotification(oQuote, note, alUnavailableDates);
                        if (note.TargetDate.Subtract(note.OldDate).Days != 0)
                        {
                            notifications.Add(note);
                        }
                    }
                }
            }
            return notifications;
        }

        /// <summary>
        /// Proposes later starts for the children this task's new end now overlaps. With a same-day
        /// link a child starting before the new end moves to the new end; otherwise a child
        /// starting on or before the new end moves to the day after. Example: new end day 12, child
        /// on day 12: a same-day link leaves it, another link moves it to day 13.
        /// </summary>
        private static NotificationList TaskEndsLater(QuoteWFInfo oQuote, QuoteTask oTask, DateTime newEndDate,
                                                      List<DateTime> alUnavailableDates)
        {
            var notifications = new NotificationList();
            foreach (QuoteWFLink oChildLink in oTask.ChildLinks)
            {
                var oQuoteTask = oChildLink.ChildTask;
                Notification note = null;

                if (oChildLink.SameDayAllowed)
                {
                    if (newEndDate.Subtract(oQuoteTask.StartDate).Days > 0)
                    {
                        note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask, oQuoteTask,
                                                oQuoteTask.Name, NotificationActions.CHANGE_START_DATE,
                                                oQuoteTask.StartDate, newEndDate);
                    }
                }
                else if (newEndDate.Subtract(oQuoteTask.StartDate).Days >= 0)
                {
                    note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask,
                                            oQuoteTask, oQuoteTask.Name,
                                            NotificationActions.CHANGE_START_DATE, oQuoteTask.StartDate,
                                            newEndDate.AddDays(1));
                }

                if (note != null)
                {
                    AdjustNotification(oQuote, note, alUnavailableDates);
                    if (note.TargetDate.Subtract(note.OldDate).Days != 0)
                    {
                        notifications.Add(note);
                    }
                }
            }

            return notifications;
        }

        /// <summary>
        /// Handles a task that now starts earlier by pulling its READY or NOT_READY parents back. A
        /// parent that ends after the new start (same-day link) or on or after it (other links) has
        /// its start moved earlier by the overlap; otherwise a parent whose deadline lies too late
        /// gets that deadline pulled to the new start, or to the day before for links that do not
        /// allow the same day.
        /// </summary>
        private static NotificationList TaskStartsEarlier(QuoteWFInfo oQuote, QuoteTask oTask,
                                                          DateTime newStartDate,
                                                          List<DateTime> alUnavailableDates)
        {
            var notificationList = new NotificationList();
            foreach (QuoteWFLink oLink in oTask.ParentLinks)
            {
                var parentTask = oLink.ParentTask;

                if (oLink.SameDayAllowed)
                {
                    if (parentTask.EndDate.Subtract(newStartDate).Days > 0)
                    {
                        if (parentTask.Status == QuoteTaskStatuses.READY ||
                            parentTask.Status == QuoteTaskStatuses.NOT_READY)
                        {
                            // Example: a parent ending on day 10 with the new start on day 8 gives
                            // -2, so its start moves two days earlier.
                            var unavailableDays = newStartDate.Subtract(parentTask.EndDate).Days;

                            var note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask,
                                                        parentTask, parentTask.Name,
                                                        NotificationActions.CHANGE_START_DATE, parentTask.StartDate,
                                                        parentTask.StartDate.AddDays(unavailableDays));
                            AdjustNotification(oQuote, note, alUnavailableDates);
                            // When the adjusted move is zero the parent is skipped entirely,
                            // including the deadline check below.
                            if (note.TargetDate.Subtract(note.OldDate).Days == 0)
                            {
                                continue;
                            }
                            notificationList.Add(note);
                            continue;
                        }
                    }

                    if (parentTask.DeadlineDate.Subtract(newStartDate).Days > 0 &&
                        (parentTask.Status == QuoteTaskStatuses.READY ||
                         parentTask.Status == QuoteTaskStatuses.NOT_READY))
                    {
                        var note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask,
                                                    parentTask,
                                                    parentTask.Name,
                                                    NotificationActions.CHANGE_DEADLINE_DATE,
                                                    parentTask.DeadlineDate, newStartDate);
                        notificationList.Add(note);
                    }
                }
                else
                {
                    if (parentTask.EndDate.Subtract(newStartDate).Days + 1 > 0)
                    {
                        if (parentTask.Status == QuoteTaskStatuses.READY ||
                            parentTask.Status == QuoteTaskStatuses.NOT_READY)
                        {
                            // The extra -1 leaves a one-day gap: a parent ending on day 10 with
                            // the new start on day 8 moves back 3 days and ends on day 7.
                            var unavailableDays = newStartDate.Subtract(parentTask.EndDate).Days-1;

                            var note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask,
                                                        parentTask,
                                                        parentTask.Name,
                                                        NotificationActions.CHANGE_START_DATE, parentTask.StartDate,
                                                        parentTask.StartDate.AddDays(unavailableDays));
                            AdjustNotification(oQuote, note, alUnavailableDates);
                            if (note.TargetDate.Subtract(note.OldDate).Days == 0)
                            {
                                continue;
                            }
                            notificationList.Add(note);
                            continue;
                        }
                    }

                    if (parentTask.DeadlineDate.Subtract(newStartDate).Days + 1 > 0)
                    {
                        if (parentTask.Status == QuoteTaskStatuses.READY ||
                            parentTask.Status == QuoteTaskStatuses.NOT_READY)
                        {
                            var note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber,
                                                        oTask, parentTask,
                                                        parentTask.Name,
                                                        NotificationActions.CHANGE_DEADLINE_DATE,
                                                        parentTask.DeadlineDate, newStartDate.AddDays(-1));
                            notificationList.Add(note);
                        }
                    }
                }
            }

            return notificationList;
        }

        /// <summary>
        /// Handles a task that now starts later by relaxing its READY or NOT_READY parents'
        /// deadlines toward the new start. A parent's new deadline is the day before the new start,
        /// or the new start itself with a same-day link, capped by the starts of the parent's other
        /// children; a parent held by another child gets no note. These deadline notes are not
        /// adjusted for unavailable dates.
        /// </summary>
        private static NotificationList TaskStartsLater(QuoteWFInfo oQuote, QuoteTask oTask, DateTime newStartDate)
        {
            var notificationList = new NotificationList();
            foreach (QuoteWFLink oLink in oTask.ParentLinks)
            {
                var parentTask = oLink.ParentTask;
                if (parentTask.Status == QuoteTaskStatuses.READY ||
                    parentTask.Status == QuoteTaskStatuses.NOT_READY)
                {
                    var add = true;
                    // Example: a new start on day 15 lets the parent's deadline move to day 14, or
                    // to day 15 with a same-day link.
                    var minDate = newStartDate.AddDays(-1);
                    if (oLink.SameDayAllowed)
                    {
                        minDate = newStartDate;
                    }
                    foreach (QuoteWFLink childLink in parentTask.ChildLinks)
                    {
                        var childTask = childLink.ChildTask;
                        if (childTask == oTask)
                        {
                            continue;
                        }

                        if (childLink.SameDayAllowed)
                        {
                            // A same-day child starting on the parent's end day holds the parent;
                            // an earlier start caps the new deadline at that start.
                            if (childTask.StartDate.Subtract(parentTask.EndDate).Days == 0)
                            {
                                add = false;
                                break;
                            }

                            if (childTask.StartDate.Subtract(minDate).Days < 0)
                            {
                                minDate = childTask.StartDate;
                            }
                        }
                        else
                        {
                            // For other links the hold test compares the child's start with the
                            // parent's deadline plus one day.
                            if (childTask.StartDate.Subtract(parentTask.DeadlineDate).Days - 1 == 0)
                            {
                                add = false;
                                break;
                            }

                            if (childTask.StartDate.Subtract(minDate).Days - 1 < 0)
                            {
                                minDate = childTask.StartDate;
                            }
                        }
                    }
                    if (add)
                    {
                        // A note is made only when the deadline actually changes; it can move
                        // earlier when another child starts before the deadline.
                        if (minDate.Subtract(parentTask.DeadlineDate).Days != 0)
                        {
                            var note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask, parentTask,
                                                        parentTask.Name, NotificationActions.CHANGE_DEADLINE_DATE,
                                                        parentTask.DeadlineDate,
                                                        minDate);
                            notificationList.Add(note);
                        }
                    }
                }
            }
            return notificationList;
        }

        #endregion

        #region On Task Changes

        /// <summary>
        /// Works like TaskEndsEarlier but from the new deadline and without buffer days: children
        /// may start the day after it, or on the deadline itself when the link allows the same day
        /// and the deadline falls on or before this task's end. Other parents hold the child or
        /// raise the minimum the same way.
        /// </summary>
        private static NotificationList TaskDueEarlier(QuoteWFInfo oQuote, QuoteTask oTask, DateTime newDeadlineDate,
                                                        List<DateTime> alUnavailableDates)
        {
            var notifications = new NotificationList();

            foreach (QuoteWFLink oLink in oTask.ChildLinks)
            {
                var oChildTask = oLink.ChildTask;
                var add = true;

                var minDate = newDeadlineDate.AddDays(1);
                if (newDeadlineDate.Subtract(oTask.EndDate).Days <= 0 && oLink.SameDayAllowed)
                {
                    minDate = newDeadlineDate;
                }

                foreach (QuoteWFLink parentLink in oChildTask.ParentLinks)
                {
                    var parentTask = parentLink.ParentTask;
                    if (parentTask == oTask)
                    {
                        continue;
                    }

                    if (parentLink.SameDayAllowed)
                    {
                        if (parentTask.EndDate.Subtract(oChildTask.StartDate).Days == 0)
                        {
                            add = false;
                            break;
                        }
                        if (parentTask.EndDate.Subtract(minDate).Days > 0)
                        {
                            minDate = parentTask.EndDate;
                        }
                    }
                    else
                    {
                        if (parentTask.EndDate.Subtract(oChildTask.StartDate).Days + 1 == 0)
                        {
                            add = false;
                            break;
                        }
                        if (parentTask.EndDate.Subtract(minDate).Days + 1 > 0)
                        {
                            minDate = parentTask.EndDate.AddDays(1);
                        }
                    }
                }

                if (add)
                {
                    if (minDate.Subtract(oChildTask.StartDate).Days != 0)
                    {
                        var note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask, oChildTask,
                                                    oChildTask.Name, NotificationActions.CHANGE_START_DATE,
                                                    oChildTask.StartDate, minDate);
                        AdjustNotification(oQuote, note, alUnavailableDates);
                        if (note.TargetDate.Subtract(note.OldDate).Days != 0)
                        {
                            notifications.Add(note);
                        }
                    }
                }
            }
            return notifications;
        }

        /// <summary>
        /// Works like TaskEndsLater but from the new deadline: children starting before it
        /// (same-day link) or on or before it (other links) are proposed a start on the deadline or
        /// the day after.
        /// </summary>
        private static NotificationList TaskDueLater(QuoteWFInfo oQuote, QuoteTask oTask, DateTime newDeadlineDate,
                                                     List<DateTime> alUnavailableDates)
        {
            var notifications = new NotificationList();
            foreach (QuoteWFLink oLink in oTask.ChildLinks)
            {
                var oChildTask = oLink.ChildTask;
                Notification note = null;

                if (oLink.SameDayAllowed)
                {
                    if (newDeadlineDate.Subtract(oChildTask.StartDate).Days > 0)
                    {
                        note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask, oChildTask,
                                                oChildTask.Name, NotificationActions.CHANGE_START_DATE,
                                                oChildTask.StartDate, newDeadlineDate);
                    }
                }
                else if (newDeadlineDate.Subtract(oChildTask.StartDate).Days >= 0)
                {
                    note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber,
                                            oTask, oChildTask, oChildTask.Name,
                                            NotificationActions.CHANGE_START_DATE, oChildTask.StartDate,
                                            newDeadlineDate.AddDays(1));
                }

                if (note != null)
                {
                    AdjustNotification(oQuote, note, alUnavailableDates);
                    if (note.TargetDate.Subtract(note.OldDate).Days != 0)
                    {
                        notifications.Add(note);
                    }
                }
            }
            return notifications;
        }

        /// <summary>
        /// Handles a task that became unreachable by looking at each child. A child with a single
        /// parent link gets an UNREACHABLE_TASK notification from its deadline to the quote's
        /// start, which GetTriggeredNotifications expands further. Any other child gets a new
        /// earliest start from its remaining parents, beginning at the quote's start date, with the
        /// same holding rules as TaskEndsEarlier.
        /// </summary>
        private static NotificationList TaskBecomesUnreachable(QuoteWFInfo oQuote, QuoteTask oTask,
                                                               List<DateTime> alUnavailableDates)
        {
            var notifications = new NotificationList();
            foreach (QuoteWFLink parentLink in oTask.ChildLinks)
            {
                var childTask = parentLink.ChildTask;
                if (childTask.ParentLinks.Count == 1)
                {
                    notifications.Add(new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask,
                                                       childTask,
                                                       childTask.Name,
                                                       NotificationActions.UNREACHABLE_TASK, childTask.DeadlineDate,
                                                       oQuote.StartDate));
                    continue;
                }

                var add = true;
                var minDate = oQuote.StartDate;

                foreach (QuoteWFLink oChildLink in childTask.ParentLinks)
                {
                    var oGrandChild = oChildLink.ParentTask;
                    if (oGrandChild == oTask)
                    {
                        continue;
                    }
                    if (oChildLink.SameDayAllowed)
                    {
                        if (oGrandChild.EndDate.Subtract(childTask.StartDate).Days == 0)
                        {
                            add = false;
                            break;
                        }

                        if (oGrandChild.EndDate.Subtract(minDate).Days > 0)
                        {
                            minDate = oGrandChild.EndDate;
                        }
                    }
                    else
                    {
                        if (oGrandChild.EndDate.Subtract(childTask.StartDate).Days + 1 == 0)
                        {
                            add = false;
                            break;
                        }
                        if (oGrandChild.EndDate.Subtract(minDate).Days + 1 > 0)
                        {
                            minDate = oGrandChild.EndDate.AddDays(1);
                        }
                    }
                }
                if (add)
                {
                    if (minDate.Subtract(childTask.StartDate).Days != 0)
                    {
                        var note = new Notification(oQuote.QuoteID, oQuote.QuoteNumber, oTask, childTask,
                                                    childTask.Name, NotificationActions.CHANGE_START_DATE,
                                                    childTask.StartDate,
                                                    minDate);
                        AdjustNotification(oQuote, note, alUnavailableDates);
                        if (note.TargetDate.Subtract(note.OldDate).Days != 0)
                        {
                            notifications.Add(note);
                        }
                    }
                }
            }
            return notifications;
        }

        #endregion

        #endregion

        /// <summary>
        /// Collects, across all line masters, the special-order lines that still need engineering.
        /// A master never sent before, with LastEngineeringTime at MinValue, offers all its
        /// unfinished special-order lines; a master sent before offers only canceled ones. A master
        /// that yields lines gets LastEngineeringTime set to now, and every collected line has its
        /// email-sent date reset and, when re-engineering canceled lines is allowed, its
        /// unapproved-changes text cleared.
        /// </summary>
        public static List<clsLineItem> FindSpecialOrderLinesThatNeedEngineering(clsApplicationObject appObject,
                                                                                 clsQuotation quote)
        {
            var additionalLines = new List<clsLineItem>();
            var addedLines = new List<clsLineItem>();

            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                var firstTimeSentToEngineering = (lim.LastEngineeringTime == DateTime.MinValue);
                // addedLines is reused per master; AddRange copies its items into additionalLines,
                // so clearing it for the next master keeps them.
                addedLines.Clear();

                foreach (clsLineItem topLine in lim.LineItems)
                {
                    foreach (
                        var line in
                            FindSpecialOrderLinesThatNeedEngineering(appObject, topLine, firstTimeSentToEngineering))
                    {
                        addedLines.Add(line);
                    }
                }

                if (addedLines.Count > 0)
                {
                    lim.LastEngineeringTime = DateTime.Now;
                    additionalLines.AddRange(addedLines);
                }
            }

            foreach (clsLineItem specialOrderLine in additionalLines)
            {
                if (appObject.AppConfig.AllowReEngineerCanceledLines)
                {
                    specialOrderLine.SpecialOrderChangesNotApproved = String.Empty;
                }

                specialOrderLine.SpecialOrderEmailSent = DateTime.MinValue;
            }

            return additionalLines;
        }

        /// <summary>
        /// Lazily yields the line itself when it is an unfinished special-order unit that is either
        /// in a first send or canceled, then, if the configuration generates tasks for child lines,
        /// every match among its descendants. Child lines share the master's first-send flag.
        /// </summary>
        private static IEnumerable<clsLineItem> FindSpecialOrderLinesThatNeedEngineering(clsApplicationObject appObject,
                                                                                 clsLineItem line, bool isFirstTimeSentToEngineering)
        {
            if (line.SpecialOrderUnit
                && !line.SpecialOrderProcessComplete)
            {
                if (isFirstTimeSentToEngineering ||
                    line.specialOrderStatus == SpecialOrderStatus.Canceled)
                {
                    yield return line;
                }
            }

            if (appObject.AppConfig.GenerateWorkflowTasksForLineItemChildLines)
            {
                foreach (clsLineItem childLine in line.LineItems)
                {
                    foreach (
                        var specialLine in
                            FindSpecialOrderLinesThatNeedEngineering(appObject, childLine, isFirstTimeSentToEngineering))
                    {
                        yield return specialLine;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first workflow from GetAllWorkflows(true), or a new empty Workflow when
        /// there is none; callers tell the two apart by WorkflowID.
        /// </summary>
        public static Workflow GetCustomProcessWF(clsApplicationObject appObject)
        {
            var customWF = new Workflow();
            var workflows = new WorkflowList();

            if (UseRDASQL(appObject))
            {
                workflows = appObject.RemoteDataAccessSQL.GetAllWorkflows(true);
            }
            else
            {
                appObject.RemoteDataAccess.GetAllWorkflows(ref workflows, true);
            }
            foreach (var wf in workflows)
            {
                customWF = wf;
                break;
            }
            return customWF;
        }

        /// <summary>
        /// Copies the custom workflow's tasks onto each listed line that is neither approved nor
        /// complete, skipping copies that would duplicate an existing task. Each copy starts today
        /// plus the template's start offset, with StartDay measured from the quote's start, and
        /// tasks without parents start READY. Each processed line gets its own row band below the
        /// existing rows, the template links are rebuilt among that line's new tasks, and TotalDays
        /// grows when a copy ends after the quote's completion date.
        /// </summary>
        public static void AddCustomProcessTasks(clsApplicationObject appObject,
                                                 List<clsLineItem> specialOrderLines, ref QuoteWFInfo quoteInfo,
                                                 Workflow customWF, bool isSilentProcess)
        {
            // Rows are offset from the highest existing row, then by one more per processed line:
            // with last row 4, a template task on row 1 lands on row 5 for the first line and row
            // 6 for the second. A quote without tasks starts at offset 0.
            var rowDifference = 0;
            if (quoteInfo.Tasks.Count > 0)
            {
                rowDifference = GetWorkflowLastRow(quoteInfo);
            }

            foreach (clsLineItem oLine in specialOrderLines)
            {
                if ((oLine.SpecialOrderApproval || oLine.SpecialOrderProcessComplete))
                {
                    continue;
                }

                var lineItemID = oLine.LineItemID;
                var newTasks = new QuoteTaskList();
                foreach (WorkflowTask oTask in customWF.Tasks)
                {
                    var newTask = new QuoteTask(quoteInfo.QuoteID, quoteInfo.QuoteNumber, oTask)
                    {
                        StartDate = DateTime.Today.AddDays(oTask.StartDay)
                    };
                    // Example: a quote started 10 days ago and a template offset of 2 give a start
                    // two days from today and StartDay 12.
                    newTask.StartDay = newTask.StartDate.Subtract(quoteInfo.StartDate).Days;
                    if (oTask.ParentTasks.Count == 0)
                    {
                        newTask.Status = QuoteTaskStatuses.READY;
                    }
                    newTask.LineItemID = lineItemID;

                    newTask.IsSilentProcess = isSilentProcess;
                    // A silent-process copy takes the status and priority of the non-silent copy
                    // of the same template task on another line.
                    if (isSilentProcess && quoteInfo.Tasks.Cast<QuoteTask>().FirstOrDefault(x => !x.IsSilentProcess && x.TaskID == oTask.TaskID && x.LineItemID != lineItemID) is QuoteTask taskToMatchStatus && newTask.Status != taskToMatchStatus.Status)
                    {
                        newTask.Status = taskToMatchStatus.Status;
                        newTask.Priority = taskToMatchStatus.Priority;
                    }

                    newTask.Row += rowDifference;

                    // An existing task counts as a duplicate only if TaskID, quote, line and
                    // status all match; the same template task with a different status does not
                    // block the copy.
                    if (quoteInfo.Tasks.Cast<QuoteTask>().FirstOrDefault(delegate(QuoteTask oQuoteTask)
                                                                {
                                                                    return
                                                                        oQuoteTask.TaskID == newTask.TaskID &&
                                                                        oQuoteTask.QuoteID ==
                                                                        newTask.QuoteID
                                                                        &&
                                                                        oQuoteTask.LineItemID ==
                                                                        newTask.LineItemID &&
                                                                        oQuoteTask.Status ==
                                                                        newTask.Status;
                                                                }) == null)
                    {
                        quoteInfo.Tasks.Add(newTask);
                        newTasks.Add(newTask);
                        // A copy ending 3 days after the completion date adds 3 to TotalDays.
                        if (newTask.EndDate > quoteInfo.CompletionDate)
                        {
                            quoteInfo.TotalDays += newTask.EndDate.Subtract(quoteInfo.CompletionDate).Days;
                        }
                    }
                }
                // Links are built only when this line got new tasks; UpdateLinks still runs for
                // every processed line.
                if (newTasks.Count > 0)
                {
                    foreach (WorkflowLink oLink in customWF.TaskLinks)
                    {
                        quoteInfo.TaskLinks.Add(new QuoteWFLink(oLink, newTasks));
                    }
                }
                quoteInfo.UpdateLinks();

                // The offset grows for every line past the approval check, even one whose copies
                // were all duplicates.
                rowDifference ++;
            }
        }

        public static void AddCustomProcessTasks(clsApplicationObject appObject,
                                                 List<clsLineItem> specialOrderLines, ref QuoteWFInfo quoteInfo,
                                                 Workflow customWF)
        {
            // The shorter overload always adds non-silent copies.
            AddCustomProcessTasks(appObject, specialOrderLines, ref quoteInfo, customWF, false);
        }
        /// <summary>
        /// Highest Row among the quote's tasks, or 0 when there are none.
        /// </summary>
        private static int GetWorkflowLastRow(QuoteWFInfo quoteInfo)
        {
            var lastRow = 0;
            foreach (WorkflowTask t in quoteInfo.Tasks)
            {
                lastRow = (t.Row > lastRow) ? t.Row : lastRow;
            }
            return lastRow;
        }

        /// <summary>
        /// True once any prerequisite task exists for the line, whatever its status; a null task
        /// list gives false.
        /// </summary>
        public static bool EngineeringHasStarted(QuoteWFInfo quoteWFInfo, Guid lineItemID)
        {
            var engineeringStarted = false;
            if (quoteWFInfo.Tasks != null)
            {
                foreach (QuoteTask task in quoteWFInfo.Tasks)
                {
                    if (task.Type == TaskTypes.COMPLETE_PREREQUISITE_ITEMS &&
                        task.LineItemID == lineItemID)
                    {
                        engineeringStarted = true;
                        break;
                    }
                }
            }
            return engineeringStarted;
        }
        #endregion
    }
}
