/*
 * Carries out appointment add, save and delete requests for the schedule component it was built
 * with, working through that component's event list, field mappings, view options and data
 * manager. Each public entry point wraps its input in a list and passes it to an internal batch
 * method. That method shows the spinner, checks permission, read-only mode, blocked ranges and
 * overlaps, and raises the begin event, whose handler may cancel or alter the records. It then
 * either writes directly or routes to the series-aware helpers chosen by the current action. Those
 * helpers find parents through RecurrenceID and FollowingID links, collect split-off segments and
 * edited occurrences, and rewrite UNTIL clauses and exception lists into one added, changed and
 * deleted set for a single save. Successful paths end by raising the complete event and refreshing
 * the data manager; failures raise the failure event, hide the spinner and rethrow.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Data;
using static Syncfusion.Blazor.Schedule.Internal.ScheduleUtils;
using Microsoft.AspNetCore.Components;
using static Syncfusion.Blazor.Internal.SfBaseUtils;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Module that handles CRUD operations for schedule events.
    /// </summary>
    /// <typeparam name="T">Type parameter for schedule events.</typeparam>
    public class CrudModule<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CrudModule{T}"/> class.
        /// </summary>
        /// <param name="parent">The schedule component that owns this module.</param>
        public CrudModule(SfSchedule<T> parent) {
            this.Parent = parent;
        }

        /// <summary>
        /// Set at construction. EventsData, EventFields, ActiveViewOptions, UIStateValues and
        /// CurrentAction are all read from this component at call time, so every result follows
        /// whatever it holds at that moment.
        /// </summary>
        private SfSchedule<T> Parent { get; set; }

        /// <summary>
        /// Adds the UTC stamp of an occurrence start to a comma-separated exception list and
        /// returns the new list; callers compare the result with the input to learn whether the
        /// date was new. For example, list "A" with a start whose stamp is B becomes "A,B", while a
        /// start whose stamp already appears comes back unchanged.
        /// </summary>
        private static string ExcludeDateCheck(DateTime eventStartTime, string exceptionDateList)
        {
            // Uses the same stamp format as the UNTIL values written below and as the
            // RecurrenceException entries, with the time converted to UTC first.
            var exceptionDate = eventStartTime.ToUniversalTime().ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(exceptionDateList))
            {
                // Ordinal substring test: a stamp found anywhere in the list counts as present, so
                // deleting or editing the same occurrence twice never duplicates it.
                if (!exceptionDateList.Contains(exceptionDate, StringComparison.Ordinal))
                {
                    exceptionDateList += "," + exceptionDate;
                }
            }
            else
            {
                // An empty or null list starts with just this stamp and no leading comma.
                exceptionDateList = exceptionDate;
            }

            return exceptionDateList;
        }

        /// <summary>
        /// Rewrites a rule so the series ends at untilDate. Each COUNT or UNTIL segment becomes
        /// UNTIL=stamp, and every other non-empty segment is kept with a trailing semicolon.
        /// Example: "FREQ=DAILY;INTERVAL=1;COUNT=10" gives "FREQ=DAILY;INTERVAL=1;UNTIL=stamp;".
        /// With isParent set, "FREQ=WEEKLY;BYDAY=MO" gives "FREQ=WEEKLY;BYDAY=MO;UNTIL=stamp", with
        /// no final semicolon.
        /// </summary>
        private static string GetUpdatedRecurrenceRule(string recurrenceRule, DateTime untilDate, bool isParent)
        {
            var recurrenceRuleSplit = recurrenceRule.Split(";");
            var updatedRecurrenceRule = string.Empty;
            DateTime updatedDate;
            // A midnight value is formatted as it stands, so its stamp keeps the 000000 clock time
            // with the Z suffix; any other time is shifted to UTC before formatting.
            if (untilDate.TimeOfDay == TimeSpan.Zero)
            {
                updatedDate = untilDate;
            }
            else
            {
                updatedDate = untilDate.ToUniversalTime();
            }

            for (var i = 0; i < recurrenceRuleSplit.Length; i++)
            {
                var rule = recurrenceRuleSplit[i];
                // Empty pieces, such as the one after a trailing semicolon, are dropped, so the
                // output never gains doubled separators.
                if (!string.IsNullOrEmpty(rule))
                {
                    // Only the key before the first equals sign is compared, and the comparison is
                    // exact and case-sensitive.
                    var ruleKey = rule.Split("=")[0];
                    if (ruleKey == "COUNT" || ruleKey == "UNTIL")
                    {
                        var untilString = updatedDate.ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
                        // Replacing the whole segment turns COUNT=n into an UNTIL clause, so a
                        // counted series becomes date-bounded.
                        rule = rule.Replace(rule, "UNTIL=" + untilString,StringComparison.Ordinal);
                    }

                    updatedRecurrenceRule += rule + ";";
                }
            }

            // On a non-parent call, a rule with neither COUNT nor UNTIL stays unbounded; a parent
            // call always ends with an UNTIL. The test is a substring match on the whole rebuilt
            // rule.
            if (isParent && !updatedRecurrenceRule.Contains("UNTIL", StringComparison.Ordinal))
            {
                updatedRecurrenceRule += "UNTIL=" + updatedDate.ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
            }

            return updatedRecurrenceRule;
        }

        /// <summary>
        /// Adds a new event to the schedule.
        /// </summary>
        /// <param name="data">The event data to add.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task AddEvent(T data)
        {
            // Single-item entry point; all checks and saving happen in AddEvents.
            // ConfigureAwait(true) keeps continuations on the captured synchronization context, as
            // everywhere in this class.
            await this.AddEvents(new List<T> { data }).ConfigureAwait(true);
        }

        /// <summary>
        /// Validates and inserts new appointments in this order: permission and read-only checks,
        /// then blocked-range, buffer-overlap and overlap checks, then the begin event, then time
        /// conversion and save. Several records go to the data manager in one batch save and a
        /// single record goes through Insert; either way the complete event and a data refresh
        /// follow.
        /// </summary>
        internal async Task AddEvents(List<T> eventsData)
        {
            var parent = this.Parent;
            // Shown before any check; the block-alert, cancel and not-permitted branches below
            // hide it again.
            await parent.ShowSpinnerAsync().ConfigureAwait(true);
            // Adding must be allowed in the event settings and the active view must not be
            // read-only; otherwise nothing is validated or saved and only the spinner is hidden.
            if (parent.EventSettings.AllowAdding && !(parent.ActiveViewOptions.Readonly))
            {
                try
                {
                    // Blocked-range checks run only when the component has block data.
                    if (parent.BlockData.Count > 0)
                    {
                        var isBlockRange = await parent.EventBase.IsBlockRange(eventsData).ConfigureAwait(true);
                        // A batch that contains any block item skips this check, so block items
                        // can be placed over blocked time. Any other batch that lands in a blocked
                        // range shows the block alert and stops the add.
                        if (!this.IsBlockEvent(eventsData) && isBlockRange)
                        {
                            // Setting the window type and asking the alert to re-render is what
                            // shows the block alert.
                            parent.AlertWindowRef.WindowType = "BlockAlert";
                            parent.AlertWindowRef.CallStateHasChanged();
                            await parent.HideSpinnerAsync().ConfigureAwait(true);
                            return;
                        }
                    }

                    // With overlap disallowed, the buffer-overlap check runs before the plain
                    // overlap check. Either hit shows the overlap alert and ends the add before
                    // the begin event is raised.
                    if (!parent.ActiveViewOptions.AllowOverlap && await parent.EventBase.IsBufferOverlapRange(eventsData, null).ConfigureAwait(true))
                    {
                        await parent.EventBase.ShowOverlapAlert().ConfigureAwait(true);
                        return;
                    }

                    if (!parent.ActiveViewOptions.AllowOverlap && await parent.EventBase.IsOverlapRange(eventsData, null).ConfigureAwait(true))
                    {
                        await parent.EventBase.ShowOverlapAlert().ConfigureAwait(true);
                        return;
                    }

                    var args = new ActionEventArgs<T>() { AddedRecords = eventsData, ActionType = ActionType.EventCreate };
                    // The begin handler receives the incoming list and may cancel or replace
                    // AddedRecords. Everything after this reads args.AddedRecords, so the
                    // handler's edits are what get saved.
                    await SfBaseUtils.InvokeEvent(parent.Delegates?.OnActionBegin, args).ConfigureAwait(true);
                    // A cancelled action or an emptied record list saves nothing and only hides
                    // the spinner.
                    if (!args.Cancel && args.AddedRecords.Count > 0)
                    {
                        // The query is built from the rendered date range in GetQuery and is sent
                        // with the save.
                        var query = this.GetQuery();
                        // Handling batch insert data
                        var editParams = CrudModule<T>.SetParamsDefaultValues();
                        if (args.AddedRecords.Count > 1)
                        {
                            foreach (var data in args.AddedRecords)
                            {
                                // Times are converted back with isReverse set before each record
                                // is queued. ProcessTimezone changes the item in place, so the
                                // objects in the handler's list are the ones altered and saved.
                                this.ProcessTimezone(data, true);
                                this.UpdateRecurrenceDetails(data);
                                editParams.AddedRecords.Add(data);
                            }

                            await this.SaveChanges(editParams, query).ConfigureAwait(true);
                        }
                        else
                        { // Handling singular insert data
                            this.ProcessTimezone(args.AddedRecords.FirstOrDefault(), true);
                            this.UpdateRecurrenceDetails(args.AddedRecords.FirstOrDefault());
                            editParams.AddedRecords.Add(args.AddedRecords.FirstOrDefault());
                            // A single record goes through Insert. The table name is read from the
                            // configured Query only when one is set; otherwise null is passed.
                            await parent.EventSettings.DataManager.Insert<T>(editParams.AddedRecords.FirstOrDefault(), parent.EventSettings.Query?.FromTable, query).ConfigureAwait(true);
                        }
                        
                        // editParams lists what was saved; the complete event reports it before
                        // the data manager is refreshed.
                        await this.TriggerActionComplete(editParams, ActionType.EventCreate).ConfigureAwait(true);
                    }
                    else
                    {
                        await parent.HideSpinnerAsync().ConfigureAwait(true);
                    }
                }
                catch (Exception exception)
                {
                    // The failure event fires and the spinner is hidden before rethrowing, so
                    // callers still receive the original exception.
                    await this.TriggerActionFailure(exception).ConfigureAwait(true);
                    throw;
                }
            }
            else
            {
                await parent.HideSpinnerAsync().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Returns a SaveChanges with three empty lists, so callers can add without null checks and
        /// the data manager always receives non-null lists.
        /// </summary>
        private static SaveChanges<T> SetParamsDefaultValues()
        {
            return new SaveChanges<T>() { AddedRecords = new List<T>(), ChangedRecords = new List<T>(), DeletedRecords = new List<T>() };
        }

        /// <summary>
        /// Saves changes to an existing event in the schedule.
        /// </summary>
        /// <param name="data">The event data to save.</param>
        /// <param name="action">The active editor action, which defaults to the Save action.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task SaveEvent(T data, CurrentAction? action = null)
        {
            // Single-item entry point; action picks the edit mode, and null means a plain save.
            await this.SaveEvents(new List<T> { data }, action).ConfigureAwait(true);
        }

        /// <summary>
        /// Validates and stores edits. The Save action runs the overlap checks and updates the
        /// records directly. The occurrence, following-events and series actions hand off to their
        /// processors, which raise the begin event themselves.
        /// </summary>
        internal async Task SaveEvents(List<T> eventsData, CurrentAction? action = null)
        {
            var parent = this.Parent;
            await parent.ShowSpinnerAsync().ConfigureAwait(true);
            if (parent.EventSettings.AllowEditing && !(parent.ActiveViewOptions.Readonly))
            {
                try
                {
                    // Written before any check, so code that reads the component's CurrentAction,
                    // including ProcessSeriesEvents, sees the mode of this call.
                    parent.CurrentAction = action ?? CurrentAction.Save;
                    if (parent.BlockData.Count > 0)
                    {
                        var isBlockRange = await parent.EventBase.IsBlockRange(eventsData).ConfigureAwait(true);
                        // The block check is skipped when editing following events or when the
                        // batch holds a block item.
                        if (parent.CurrentAction != CurrentAction.EditFollowingEvents && !this.IsBlockEvent(eventsData) && isBlockRange)
                        {
                            parent.AlertWindowRef.WindowType = "BlockAlert";
                            parent.AlertWindowRef.CallStateHasChanged();
                            await parent.HideSpinnerAsync().ConfigureAwait(true);
                            return;
                        }
                    }

                    // The overlap checks in the else branch apply only to plain saves; among the
                    // recurrence modes, only the series edit checks overlap, inside
                    // ProcessSeriesEvents.
                    if (parent.CurrentAction != CurrentAction.Save)
                    {
                        switch (parent.CurrentAction)
                        {
                            case CurrentAction.EditOccurrence:
                                // Only the first item is compared. Its copy is given the active
                                // event's Id, so an unchanged form compares equal even when the
                                // edited item carries a different Id.
                                var eventObject = ScheduleUtils.CloneData(eventsData[0]);
                                if (parent.ActiveEventData != null && parent.ActiveEventData.Event != null && eventObject != null)
                                {
                                    ScheduleUtils.SetValue(parent.GetValue(parent.EventFields.Id, parent.ActiveEventData.Event), parent.EventFields.Id, eventObject);
                                }

                                // An equal copy means nothing changed, so no save is made and the
                                // spinner is hidden; a missing active event always counts as a
                                // change.
                                if (parent.ActiveEventData == null || parent.ActiveEventData.Event == null || !ScheduleUtils.Equals(parent.ActiveEventData.Event, eventObject))
                                {
                                    await this.ProcessOccurrences(eventsData, ActionType.EventChange).ConfigureAwait(true);
                                }
                                else
                                {
                                    await parent.HideSpinnerAsync().ConfigureAwait(true);
                                }

                                break;
                            case CurrentAction.EditFollowingEvents:
                                await this.ProcessFollowSeries(eventsData, ActionType.EventChange).ConfigureAwait(true);
                                break;
                            case CurrentAction.EditSeries:
                                await this.ProcessEntireSeries(eventsData, ActionType.EventChange).ConfigureAwait(true);
                                break;
                        }
                    }
                    else
                    {
                        if (!parent.ActiveViewOptions.AllowOverlap && await parent.EventBase.IsBufferOverlapRange(eventsData, null).ConfigureAwait(true))
                        {
                            await parent.EventBase.ShowOverlapAlert().ConfigureAwait(true);
                            return;
                        }

                        if (!parent.ActiveViewOptions.AllowOverlap && await parent.EventBase.IsOverlapRange(eventsData, null).ConfigureAwait(true))
                        {
                            await parent.EventBase.ShowOverlapAlert().ConfigureAwait(true);
                            return;
                        }

                        var args = new ActionEventArgs<T>() { ChangedRecords = eventsData, ActionType = ActionType.EventChange };
                        var editParams = CrudModule<T>.SetParamsDefaultValues();
                        await SfBaseUtils.InvokeEvent(parent.Delegates?.OnActionBegin, args).ConfigureAwait(true);
                        if (!args.Cancel && args.ChangedRecords.Count > 0)
                        {
                            var query = this.GetQuery();
                            // Each record is converted back to stored time in place and queued as
                            // changed.
                            foreach (var item in args.ChangedRecords)
                            {
                                this.ProcessTimezone(item, true);
                                this.UpdateRecurrenceDetails(item);
                                editParams.ChangedRecords.Add(item);
                            }

                            if (args.ChangedRecords.Count > 1)
                            {
                                await this.SaveChanges(editParams, query).ConfigureAwait(true);
                            }
                            else
                            {
                                // A single record is updated by the key named in EventFields.Id;
                                // several records go through one batch save.
                                await parent.EventSettings.DataManager.Update<T>(parent.EventFields.Id, args.ChangedRecords.FirstOrDefault(), parent.EventSettings.Query?.FromTable, query).ConfigureAwait(true);
                            }

                            await this.TriggerActionComplete(editParams, ActionType.EventChange).ConfigureAwait(true);
                        }
                        else
                        {
                            await parent.HideSpinnerAsync().ConfigureAwait(true);
                        }
                    }
                }
                catch (Exception exception)
                {
                    await this.TriggerActionFailure(exception).ConfigureAwait(true);
                    throw;
                }
            }
            else
            {
                await parent.HideSpinnerAsync().ConfigureAwait(true);
            }
        }

        private void UpdateRecurrenceDetails(T eventData)
        {
            var parent = this.Parent;
            if (parent.GetValue(parent.EventFields.RecurrenceRule, eventData) != null && eventData != null)
            {
                SetValue(parent.GetValue(parent.EventFields.RecurrenceException, eventData), parent.EventFields.RecurrenceException, eventData);
                SetValue(parent.GetValue(parent.EventFields.RecurrenceID, eventData), parent.EventFields.RecurrenceID, eventData);
                SetValue(parent.GetValue(parent.EventFields.FollowingID, eventData), parent.EventFields.FollowingID, eventData);
            }
        }

        /// <summary>
        /// Deletes an event, optionally including recurring events.
        /// </summary>
        /// <param name="id">The ID of the event to delete.</param>
        /// <param name="action">The active editor action, which defaults to the Delete action.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task DeleteEvent(object id, CurrentAction? action = null)
        {
            // Accepts an event object, a list of event objects, or a key value. A single object is
            // passed through CloneData, and a list is added as given.
            var deleteEvents = new List<T>();
            if (id is T)
            {
                deleteEvents.Add(ScheduleUtils.CloneData((T)id));
            }
            else if (id is List<T>)
            {
                deleteEvents.AddRange((List<T>)id);
            }
            else
            {
                // A key is matched against the Id field of every loaded event, so it can yield
                // several records, or none, in which case nothing is removed.
                deleteEvents = this.Parent.EventsData.FindAll(data => object.Equals(this.Parent.GetValue(this.Parent.EventFields.Id, data), id));
            }

            await this.DeleteEvents(deleteEvents, action).ConfigureAwait(true);
        }

        /// <summary>
        /// With no action, the records are removed as they are, without touching any series. An
        /// explicit action, even Delete, sends them through the series-aware processors, which add
        /// exception dates or cut rules instead.
        /// </summary>
        internal async Task DeleteEvents(List<T> deleteEvents, CurrentAction? action = null)
        {
            var parent = this.Parent;
            await parent.ShowSpinnerAsync().ConfigureAwait(true);
            if (parent.EventSettings.AllowDeleting && !(parent.ActiveViewOptions.Readonly))
            {
                try
                {
                    // CurrentAction records Delete when none is given, but the branch below tests
                    // the original action argument, so a null action still takes the plain path.
                    parent.CurrentAction = action ?? CurrentAction.Delete;
                    if (action != null)
                    {
                        switch (action)
                        {
                            case CurrentAction.Delete:
                                await this.ProcessEventDelete(deleteEvents).ConfigureAwait(true);
                                break;
                            case CurrentAction.DeleteOccurrence:
                                await this.ProcessOccurrences(deleteEvents, ActionType.EventRemove).ConfigureAwait(true);
                                break;
                            case CurrentAction.DeleteFollowingEvents:
                                await this.ProcessFollowSeries(deleteEvents, ActionType.EventRemove).ConfigureAwait(true);
                                break;
                            case CurrentAction.DeleteSeries:
                                await this.ProcessEntireSeries(deleteEvents, ActionType.EventRemove).ConfigureAwait(true);
                                break;
                        }
                    }
                    else
                    {
                        var args = new ActionEventArgs<T>() { DeletedRecords = deleteEvents, ActionType = ActionType.EventRemove };
                        await SfBaseUtils.InvokeEvent(parent.Delegates?.OnActionBegin, args).ConfigureAwait(true);
                        // The begin handler may cancel or replace DeletedRecords, and the removed
                        // set comes from args.
                        if (!args.Cancel && args.DeletedRecords.Count > 0)
                        {
                            var query = this.GetQuery();
                            var editParams = CrudModule<T>.SetParamsDefaultValues();
                            if (args.DeletedRecords.Count > 1)
                            {
                                // Several records are copied into a new list and removed in one
                                // batch save.
                                editParams.DeletedRecords = editParams.DeletedRecords.Concat(args.DeletedRecords).ToList();
                                await this.SaveChanges(editParams, query).ConfigureAwait(true);
                            }
                            else
                            {
                                editParams.DeletedRecords = args.DeletedRecords;
                                // A single record is removed by its Id value through Remove.
                                await parent.EventSettings.DataManager.Remove<T>(parent.EventFields.Id, parent.GetValue(parent.EventFields.Id, args.DeletedRecords.FirstOrDefault()), parent.EventSettings.Query?.FromTable, query).ConfigureAwait(true);
                            }

                            await this.TriggerActionComplete(editParams, ActionType.EventRemove).ConfigureAwait(true);
                        }
                        else
                        {
                            await parent.HideSpinnerAsync().ConfigureAwait(true);
                        }
                    }
                }
                catch (Exception exception)
                {
                    await this.TriggerActionFailure(exception).ConfigureAwait(true);
                    throw;
                }
            }
            else
            {
                await parent.HideSpinnerAsync().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Processes timezone conversion for event data.
        /// </summary>
        /// <param name="eventData">The event data to process.</param>
        /// <param name="isReverse">Indicates whether to reverse the timezone conversion.</param>
        /// <param name="isPopup">Indicates whether the call is from a popup.</param>
        /// <param name="isEventDoubleClick">Indicates whether the call is from an event double-click.</param>
        /// <returns>The processed event data.</returns>
        public T ProcessTimezone(T eventData, bool isReverse = false, bool isPopup = false, bool isEventDoubleClick = false)
        {
            // Converts an event's start and end in place and returns the same object. A forward
            // call (neither reverse nor double-click) and a double-click call proceed only when
            // both StartTimezone and EndTimezone are set. A reverse call proceeds only when both
            // are empty; otherwise the event is returned untouched.
            var parent = this.Parent;
            string startTimezone = Convert.ToString(parent.GetValue(parent.EventFields.StartTimezone, eventData), CultureInfo.InvariantCulture);
            string endTimezone = Convert.ToString(parent.GetValue(parent.EventFields.EndTimezone, eventData), CultureInfo.InvariantCulture);
            string recurrenceRule = parent.GetValue(parent.EventFields.RecurrenceRule, eventData)?.ToString();

            // Early exit conditions
            if ((!isReverse && !isEventDoubleClick && (string.IsNullOrEmpty(startTimezone) || string.IsNullOrEmpty(endTimezone)))
                || (isReverse && !isEventDoubleClick && (!string.IsNullOrEmpty(startTimezone) || !string.IsNullOrEmpty(endTimezone)))
                || (isEventDoubleClick && (string.IsNullOrEmpty(startTimezone) || string.IsNullOrEmpty(endTimezone))))
            {
                return eventData;
            }

            // For a popup, the direction is recomputed. A forward call that passed the exit has
            // both zones set, so it becomes reverse. A reverse call that passed has both zones
            // empty, so it stays reverse only when the event has no recurrence rule; with a rule
            // it turns forward.
            if (isPopup)
            {
                isReverse = (string.IsNullOrEmpty(recurrenceRule) || !string.IsNullOrEmpty(startTimezone) && !string.IsNullOrEmpty(endTimezone))
                && ((!string.IsNullOrEmpty(startTimezone) || !string.IsNullOrEmpty(endTimezone)) || isReverse);
            }

            var startDate = Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, eventData), CultureInfo.InvariantCulture);
            var endDate = Convert.ToDateTime(parent.GetValue(parent.EventFields.EndTime, eventData), CultureInfo.InvariantCulture);
            // A null IsAllDay value reads as false.
            bool isAllDay = Convert.ToBoolean(parent.GetValue(parent.EventFields.IsAllDay, eventData), CultureInfo.InvariantCulture);

            // End uses the same conversion call with the two zone arguments swapped.
            ScheduleUtils.SetValue(Convert.ToDateTime(parent.EventBase.ConvertTimeToAppointmentTimezone(startDate, startTimezone, endTimezone, isReverse, isAllDay)), parent.EventFields.StartTime, eventData);
            ScheduleUtils.SetValue(Convert.ToDateTime(parent.EventBase.ConvertTimeToAppointmentTimezone(endDate, endTimezone, startTimezone, isReverse, isAllDay)), parent.EventFields.EndTime, eventData);

            return eventData;
        }

        /// <summary>
        /// Gets the parent event for a given event.
        /// </summary>
        /// <param name="eventData">The event data to get the parent for.</param>
        /// <param name="isParent">Indicates whether to include the parent event in the result.</param>
        /// <returns>The parent event data.</returns>
        public T GetParentEvent(T eventData, bool isParent = false)
        {
            // Walks up from an event through RecurrenceID, or through FollowingID when
            // RecurrenceID is null. Without isParent, the loop runs once and returns the direct
            // parent; with isParent, it continues until no further link is found and returns the
            // topmost record. When no parent exists, the input object itself is returned.
            T parentEvent = default(T);
            T currentEvent = ScheduleUtils.CloneData(eventData);
            do
            {
                // Each step searches all of EventsData, so a chain of n links costs n scans.
                currentEvent = this.GetFollowingEvent(currentEvent);
                if (currentEvent != null)
                {
                    parentEvent = ScheduleUtils.CloneData(currentEvent);
                }
            }
            while (currentEvent != null && isParent);

            // The topmost record takes its rule from the last split-off segment. When there are
            // occurrence records and the root has no exception list, the rule comes from the last
            // occurrence instead, so the returned root carries the rule found at the end of the
            // chain.
            if (isParent && parentEvent != null)
            {
                // An empty new T is passed as the child, and false asks for the whole chain
                // without date filtering.
                var collection = this.GetEventCollections(parentEvent, Activator.CreateInstance<T>(), false);
                var lastEvent = collection.Follow.LastOrDefault();
                if (collection.Occurrence.Count > 0 && string.IsNullOrEmpty(Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, parentEvent), CultureInfo.InvariantCulture)))
                {
                    lastEvent = collection.Occurrence.LastOrDefault();
                }

                if (lastEvent != null)
                {
                    ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, lastEvent), this.Parent.EventFields.RecurrenceRule, parentEvent);
                }
            }

            if (parentEvent == null)
            {
                return eventData;
            }

            return parentEvent;
        }

        /// <summary>
        /// Handles edits and deletes of a single occurrence. Each record is paired by index with
        /// its direct parent before the begin event, and data[i] is read by position, so the
        /// handler must keep ChangedRecords in the same order and count.
        /// </summary>
        private async Task ProcessOccurrences(List<T> eventsData, ActionType actionType)
        {
            var occurrenceData = new List<OccurenceType<T>>();
            this.ProcessOccurrenceEvents(occurrenceData, eventsData);
            var args = new ActionEventArgs<T>() { ChangedRecords = eventsData, ActionType = actionType };
            await SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnActionBegin, args).ConfigureAwait(true);
            if (!args.Cancel && args.ChangedRecords.Count > 0)
            {
                var query = this.GetQuery();
                var editParams = CrudModule<T>.SetParamsDefaultValues();
                var data = occurrenceData;
                for (var i = 0; i < args.ChangedRecords.Count; i++)
                {
                    var currentEvent = args.ChangedRecords[i];
                    var parentEvent = data[i].Parent;
                    var exceptionDateList = Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, parentEvent), CultureInfo.InvariantCulture);
                    switch (actionType)
                    {
                        case ActionType.EventChange:
                            {
                                // The occurrence being edited is found in EventProcessed by
                                // CurrentEventGuid, so its start there, rather than the form's
                                // time, goes into the exception stamp. The same guid is used for
                                // every item in the batch.
                                var occurrenceEvent = this.Parent.EventProcessed.Find(data => data.UniqueId == this.Parent.CurrentEventGuid);
                                var exceptionDate = CrudModule<T>.ExcludeDateCheck(occurrenceEvent.StartTime, exceptionDateList);
                                // A changed list means this occurrence was not yet an exception.
                                // The parent gains the date and is queued as changed, and the edit
                                // is added as a new record that points at the parent through
                                // RecurrenceID, holds its own stamp and has no FollowingID. An
                                // unchanged list means it already was an exception, so it is
                                // simply updated.
                                if (exceptionDate != exceptionDateList)
                                {
                                    if (parentEvent != null)
                                    {
                                        ScheduleUtils.SetValue(exceptionDate, this.Parent.EventFields.RecurrenceException, parentEvent);
                                    }

                                    if (currentEvent != null)
                                    {
                                        ScheduleUtils.SetValue((occurrenceEvent.StartTime).ToUniversalTime().ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture), this.Parent.EventFields.RecurrenceException, currentEvent);
                                        ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.Id, parentEvent), this.Parent.EventFields.RecurrenceID, currentEvent);
                                        ScheduleUtils.SetValue(null, this.Parent.EventFields.FollowingID, currentEvent);
                                    }

                                    editParams.ChangedRecords.Add(parentEvent);
                                    this.ProcessTimezone(currentEvent, true);
                                    editParams.AddedRecords.Add(currentEvent);
                                }
                                else
                                {
                                    this.ProcessTimezone(currentEvent, true);
                                    editParams.ChangedRecords.Add(currentEvent);
                                }

                                break;
                            }

                        case ActionType.EventRemove:
                            {
                                // A record with no RecurrenceException of its own is a generated
                                // occurrence. Deleting it adds its start to the parent's exception
                                // list and queues the parent as changed.
                                if (this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, currentEvent) == null)
                                {
                                    if (exceptionDateList != null && parentEvent != null)
                                    {
                                        var exceptionDate = CrudModule<T>.ExcludeDateCheck(Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, currentEvent), CultureInfo.InvariantCulture), exceptionDateList);
                                        ScheduleUtils.SetValue(exceptionDate, this.Parent.EventFields.RecurrenceException, parentEvent);
                                    }

                                    editParams.ChangedRecords.Add(parentEvent);
                                }

                                // A record whose Id differs from the parent's is a stored record
                                // of its own and is deleted; the parent itself is never deleted
                                // here.
                                if (!object.Equals(this.Parent.GetValue(this.Parent.EventFields.Id, currentEvent), this.Parent.GetValue(this.Parent.EventFields.Id, parentEvent)))
                                {
                                    editParams.DeletedRecords.Add(currentEvent);
                                }

                                break;
                            }
                    }
                }

                // Parent changes, new exception records and deletions are sent together in one
                // batch save.
                await this.SaveChanges(editParams, query).ConfigureAwait(true);
                await this.TriggerActionComplete(editParams, actionType).ConfigureAwait(true);
            }
            else
            {
                await this.Parent.HideSpinnerAsync().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Handles edits and deletes from one occurrence onward. Each record is paired by index
        /// with its direct parent, the begin event may cancel, and ProcessFollowingEvents fills a
        /// single change set that is saved in one call.
        /// </summary>
        private async Task ProcessFollowSeries(List<T> eventsData, ActionType actionType)
        {
            var followOccurrenceData = new List<OccurenceType<T>>();
            this.ProcessOccurrenceEvents(followOccurrenceData, eventsData);
            var args = new ActionEventArgs<T>() { ChangedRecords = eventsData, ActionType = actionType };
            await SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnActionBegin, args).ConfigureAwait(true);
            if (!args.Cancel && args.ChangedRecords.Count > 0)
            {
                var query = this.GetQuery();
                var editParams = CrudModule<T>.SetParamsDefaultValues();
                this.ProcessFollowingEvents(args, followOccurrenceData, editParams, actionType);
                await this.SaveChanges(editParams, query).ConfigureAwait(true);
                await this.TriggerActionComplete(editParams, actionType).ConfigureAwait(true);
            }
            else
            {
                await this.Parent.HideSpinnerAsync().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Splits a series at followEvent. The parent's rule is cut with an UNTIL one day before
        /// the follow event's start, and unless isDate is set, the follow event's own rule is
        /// bounded too. Example: a follow event starting at 10:00 on day D leaves the parent ending
        /// at 10:00 on day D-1, shifted to UTC.
        /// </summary>
        private void ProcessRecurrenceRule(T parentEvent, T followEvent, bool isDate = false)
        {
            // The rendered range runs from the first render date to one tick before midnight after
            // the last, for a week view from Monday 00:00 to Sunday 23:59:59.9999999.
            var viewStartDate = this.Parent.ActiveView.RenderDates.FirstOrDefault();
            var viewEndDate = this.Parent.ActiveView.RenderDates.LastOrDefault();
            viewEndDate = viewEndDate.AddDays(1);
            var viewLastDate = viewEndDate.AddTicks(-1);
            var parentEventRecurrenceRule = Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, parentEvent), CultureInfo.InvariantCulture);
            var followEventStartTime = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, followEvent), CultureInfo.InvariantCulture);
            var followEventRecurrenceRule = Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, followEvent), CultureInfo.InvariantCulture);
            // Computes the occurrences in the rendered range from the follow event's rule, but
            // with the parent's start and exception list, and takes the last one as the follow
            // event's end.
            if (!isDate && !string.IsNullOrEmpty(followEventRecurrenceRule))
            {
                var parentEventStartTime = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, parentEvent), CultureInfo.InvariantCulture);
                var parentEventRecurrenceException = Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, parentEvent), CultureInfo.InvariantCulture);
                // Recurrence dates
                var dates = new Recurrence().GetRecurrenceDates(
                    followEventRecurrenceRule,
                    parentEventRecurrenceException,
                    this.Parent.FirstDayOfWeek,
                    parentEventStartTime,
                    null,
                    viewStartDate,
                    viewLastDate).ToList();

                var lastDate = dates.LastOrDefault();
                if (followEvent != null)
                {
                    // The last computed date is combined with the follow event's hours, minutes
                    // and seconds and passed with isParent false, so only an existing COUNT or
                    // UNTIL segment is rewritten.
                    ScheduleUtils.SetValue(CrudModule<T>.GetUpdatedRecurrenceRule(followEventRecurrenceRule, lastDate.Date.Add(new TimeSpan(followEventStartTime.Hour, followEventStartTime.Minute, followEventStartTime.Second)), false), this.Parent.EventFields.RecurrenceRule, followEvent);
                }
            }

            if (parentEventRecurrenceRule != null && parentEvent != null)
            {
                // isParent true forces an UNTIL onto the parent even when its rule had no end.
                ScheduleUtils.SetValue(CrudModule<T>.GetUpdatedRecurrenceRule(parentEventRecurrenceRule, followEventStartTime.AddDays(-1), true), this.Parent.EventFields.RecurrenceRule, parentEvent);
            }
        }

        /// <summary>
        /// Compares only the time of day of the two starts, to the second; dates and milliseconds
        /// are ignored. Example: 09:00 on two different days gives true, and 09:00 against 10:30
        /// gives false.
        /// </summary>
        private bool IsFollowingEvent(T parentObj, T childObj)
        {
            var parentEventStartTime = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, parentObj), CultureInfo.InvariantCulture);
            var childEventStartTime = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, childObj), CultureInfo.InvariantCulture);
            return new TimeSpan(parentEventStartTime.Hour, parentEventStartTime.Minute, parentEventStartTime.Second) == new TimeSpan(childEventStartTime.Hour, childEventStartTime.Minute, childEventStartTime.Second);
        }

        /// <summary>
        /// Follows FollowingID links forward from parentObj. Each split-off segment goes into
        /// Follow, and every record whose RecurrenceID points at a segment or at parentObj goes
        /// into Occurrence. With isChildObj, both lists are cut to records starting at or after
        /// childObj's start. The loop ends only when no record names the current one in
        /// FollowingID, so the links must not form a cycle.
        /// </summary>
        private MultipleOccurenceType<T> GetEventCollections(T parentObj, T childObj, bool isChildObj)
        {
            DateTime childObjStart;
            var listCollection = new List<T>();
            var occurrenceCollection = new List<T>();
            var currentEvent = parentObj;
            do
            {
                currentEvent = this.GetFollowingEvent(currentEvent, true);
                if (currentEvent != null)
                {
                    listCollection.Add(currentEvent);
                    occurrenceCollection = occurrenceCollection.Concat(this.GetOccurrenceEvent(currentEvent)).ToList();
                }
                else
                {
                    // When the chain ends, the starting record's own occurrences are added last,
                    // and only once, since this branch also ends the loop.
                    occurrenceCollection = occurrenceCollection.Concat(this.GetOccurrenceEvent(parentObj)).ToList();
                }
            } while (currentEvent != null);

            MultipleOccurenceType<T> result = new MultipleOccurenceType<T>();
            if (isChildObj)
            {
                childObjStart = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, childObj), CultureInfo.InvariantCulture);
                // The comparison is inclusive, so a record starting exactly at the child's start
                // is kept.
                var follow = listCollection.FindAll(data => Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, data), CultureInfo.InvariantCulture) >= childObjStart);
                var occurrence = occurrenceCollection.FindAll(data => Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, data), CultureInfo.InvariantCulture) >= childObjStart);
                result = new MultipleOccurenceType<T>()
                {
                    Follow = follow,
                    Occurrence = occurrence,
                };
            }
            else
            {
                result = new MultipleOccurenceType<T>()
                {
                    Follow = listCollection,
                    Occurrence = occurrenceCollection,
                };
            }

            return result;
        }

        /// <summary>
        /// The stored occurrences of a series are the loaded records whose RecurrenceID equals that
        /// series' Id.
        /// </summary>
        private List<T> GetOccurrenceEvent(T eventObj)
        {
            var eventId = this.Parent.GetValue(this.Parent.EventFields.Id, eventObj);
            return this.Parent.EventsData.FindAll(data => object.Equals(this.Parent.GetValue(this.Parent.EventFields.RecurrenceID, data), eventId));
        }

        /// <summary>
        /// Finds one linked neighbour in EventsData. Forward, it returns the record whose Id equals
        /// this record's RecurrenceID, or its FollowingID when RecurrenceID is null. With
        /// isReverse, it returns the record whose FollowingID equals this record's Id, which is the
        /// segment split from it. Only the first match is returned.
        /// </summary>
        private T GetFollowingEvent(T parentObj, bool isReverse = false)
        {
            object fieldValue = new object();
            if (isReverse)
            {
                fieldValue = this.Parent.GetValue(this.Parent.EventFields.Id, parentObj);
            }
            else
            {
                var recurrenceId = this.Parent.GetValue(this.Parent.EventFields.RecurrenceID, parentObj);
                if (recurrenceId != null)
                {
                    fieldValue = recurrenceId;
                }
                else
                {
                    fieldValue = this.Parent.GetValue(this.Parent.EventFields.FollowingID, parentObj);
                }
            }

            var dataId = isReverse ? this.Parent.EventFields.FollowingID : this.Parent.EventFields.Id;
            return this.Parent.EventsData.Find(data => object.Equals(this.Parent.GetValue(dataId, data), fieldValue));
        }

        /// <summary>
        /// Handles edits and deletes of a whole series. Every record is replaced by its topmost
        /// parent through GetParentEvent with isParent, so the series is addressed at its root even
        /// when an occurrence or a later segment was opened.
        /// </summary>
        private async Task ProcessEntireSeries(List<T> eventsData, ActionType actionType)
        {
            var seriesData = new List<T>();
            foreach (var item in eventsData)
            {
                seriesData.Add(this.GetParentEvent(item, true));
            }

            var args = new ActionEventArgs<T>() { ChangedRecords = eventsData, ActionType = actionType };
            await SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnActionBegin, args).ConfigureAwait(true);
            if (!args.Cancel && args.ChangedRecords.Count > 0)
            {
                var query = this.GetQuery();
                var editParams = CrudModule<T>.SetParamsDefaultValues();
                var data = seriesData;
                // When overlap is disallowed, ProcessSeriesEvents throws
                // OperationCanceledException at the first overlapping record. It is caught here to
                // show the overlap alert, and the partly filled change set is dropped without
                // saving or raising the complete event.
                if (!this.Parent.ActiveViewOptions.AllowOverlap)
                {
                    try
                    {
                        await this.ProcessSeriesEvents(args, data, editParams, actionType).ConfigureAwait(true);
                    }
                    catch (OperationCanceledException)
                    {
                        await this.Parent.EventBase.ShowOverlapAlert().ConfigureAwait(true);
                        return;
                    }
                }
                else
                {
                    await this.ProcessSeriesEvents(args, data, editParams, actionType).ConfigureAwait(true);
                }

                await this.SaveChanges(editParams, query).ConfigureAwait(true);
                await this.TriggerActionComplete(editParams, actionType).ConfigureAwait(true);
            }
            else
            {
                await this.Parent.HideSpinnerAsync().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Handles deletes made with the Delete action. Records with a recurrence rule add their
        /// start to their parent's exception list, and other records are simply deleted. Pairs are
        /// built before the begin event and read by index, so the handler must keep DeletedRecords
        /// in order.
        /// </summary>
        private async Task ProcessEventDelete(List<T> eventsData)
        {
            var deleteData = new List<OccurenceType<T>>();
            foreach (var item in eventsData)
            {
                this.ProcessEventsDelete(deleteData, item);
            }

            var args = new ActionEventArgs<T>() { DeletedRecords = eventsData, ActionType = ActionType.EventRemove };
            await SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnActionBegin, args).ConfigureAwait(true);
            if (!args.Cancel && args.DeletedRecords.Count > 0)
            {
                var query = this.GetQuery();
                var editParams = CrudModule<T>.SetParamsDefaultValues();
                for (var i = 0; i < args.DeletedRecords.Count; i++)
                {
                    var deleteEvent = args.DeletedRecords[i];
                    // Only records with a non-empty rule take the series path; any other record
                    // goes straight to the delete list.
                    if (!string.IsNullOrEmpty(Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, deleteEvent), CultureInfo.InvariantCulture)))
                    {
                        var referredEvent = deleteData[i].Parent;
                        object parentEventId = this.Parent.GetValue(this.Parent.EventFields.Id, referredEvent);
                        // An earlier record in the same batch may already have queued this parent
                        // as changed; the date is then appended to that queued record, so all
                        // dates end up in one save. Example: deleting the occurrences stamped A
                        // and B of one series gives a single changed parent with "A,B" appended.
                        var changedRecords = editParams.ChangedRecords.FindAll(data => object.Equals(this.Parent.GetValue(this.Parent.EventFields.Id, data), parentEventId));
                        DateTime recurrenceDate = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, deleteEvent), CultureInfo.InvariantCulture);
                        if (changedRecords?.Count > 0)
                        {
                            var changedEvent = changedRecords.First();
                            ScheduleUtils.SetValue(CrudModule<T>.ExcludeDateCheck(recurrenceDate, Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, changedEvent), CultureInfo.InvariantCulture)), this.Parent.EventFields.RecurrenceException, changedEvent);
                        }
                        else
                        {
                            ScheduleUtils.SetValue(CrudModule<T>.ExcludeDateCheck(recurrenceDate, Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, referredEvent), CultureInfo.InvariantCulture)), this.Parent.EventFields.RecurrenceException, referredEvent);
                        }

                        if (changedRecords.Count == 0)
                        {
                            editParams.ChangedRecords.Add(referredEvent);
                        }

                        // The record is deleted only when it is not the parent itself; deleting
                        // through the parent's own item only adds an exception date.
                        if (!object.Equals(this.Parent.GetValue(this.Parent.EventFields.Id, deleteEvent), parentEventId))
                        {
                            editParams.DeletedRecords.Add(deleteEvent);
                        }
                    }
                    else
                    {
                        editParams.DeletedRecords.Add(deleteEvent);
                    }
                }

                await this.SaveChanges(editParams, query).ConfigureAwait(true);
                await this.TriggerActionComplete(editParams, ActionType.EventRemove).ConfigureAwait(true);
            }
            else
            {
                await this.Parent.HideSpinnerAsync().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Adds one pair per input record, in input order, so the processors can index the pairs
        /// alongside the records.
        /// </summary>
        private void ProcessOccurrenceEvents(List<OccurenceType<T>> data, List<T> eventsData)
        {
            foreach (var item in eventsData)
            {
                data.Add(new OccurenceType<T>()
                {
                    Occurrence = item,
                    Parent = this.GetParentEvent(item),
                });
            }
        }

        /// <summary>
        /// Recurring records are paired with their direct parent. Non-recurring ones become their
        /// own parent with an empty new T as the occurrence, keeping one entry per input so the
        /// indexes line up.
        /// </summary>
        private void ProcessEventsDelete(List<OccurenceType<T>> data, T eventData)
        {
            if (!string.IsNullOrEmpty(Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, eventData), CultureInfo.InvariantCulture)))
            {
                data.Add(new OccurenceType<T>() { Occurrence = eventData, Parent = this.GetParentEvent(eventData) });
            }
            else
            {
                data.Add(new OccurenceType<T>() { Occurrence = Activator.CreateInstance<T>(), Parent = eventData });
            }
        }

        /// <summary>
        /// Builds the change set for whole-series actions, taking the root for record i from
        /// seriesEvents[i] and collecting every segment and stored occurrence of that root's chain.
        /// </summary>
        private async Task ProcessSeriesEvents(ActionEventArgs<T> args, List<T> seriesEvents, SaveChanges<T> editParams, ActionType actionType)
        {
            var count = args.ChangedRecords.Count;
            for (var i = 0; i < count; i++)
            {
                var childEvent = args.ChangedRecords[i];
                T parentEvent = seriesEvents[i];
                var eventCollection = this.GetEventCollections(parentEvent, Activator.CreateInstance<T>(), false);
                var recurrenceCollection = eventCollection.Follow.Concat(eventCollection.Occurrence).ToList();
                switch (actionType)
                {
                    // Save
                    case ActionType.EventChange:
                        // The edited record takes the root's Id and loses RecurrenceID and
                        // FollowingID, so it is saved as an update of the root that stands alone
                        // as one series again.
                        var parentId = this.Parent.GetValue(this.Parent.EventFields.Id, parentEvent);
                        ScheduleUtils.SetValue(parentId, this.Parent.EventFields.Id, childEvent);
                        ScheduleUtils.SetValue(null, this.Parent.EventFields.RecurrenceID, childEvent);
                        ScheduleUtils.SetValue(null, this.Parent.EventFields.FollowingID, childEvent);
                        // With IsIgnoreOccurrence set and exceptions on the edit, the exception
                        // list is kept and the rule is taken from the stored root, so edited
                        // occurrences stay. Otherwise the exceptions are cleared and every segment
                        // and occurrence record of the chain is deleted.
                        if (this.Parent.UIStateValues.IsIgnoreOccurrence && !string.IsNullOrEmpty(Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, childEvent), CultureInfo.InvariantCulture)))
                        {
                            T parent = this.Parent.EventsData.Find(data => object.Equals(this.Parent.GetValue(this.Parent.EventFields.Id, data), parentId));
                            ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, parent).ToString(), this.Parent.EventFields.RecurrenceRule, childEvent);
                        }
                        else
                        {
                            ScheduleUtils.SetValue(null, this.Parent.EventFields.RecurrenceException, childEvent);
                            editParams.DeletedRecords = editParams.DeletedRecords.Concat(recurrenceCollection).ToList();
                        }

                        // Overlap is checked per record with CurrentAction passed along; a hit
                        // throws OperationCanceledException, which ProcessEntireSeries catches.
                        if (!this.Parent.ActiveViewOptions.AllowOverlap)
                        {
                            var childEvents = new List<T> { childEvent };
                            if (await this.Parent.EventBase.IsOverlapRange(childEvents, this.Parent.CurrentAction).ConfigureAwait(true))
                            {
                                throw new OperationCanceledException();
                            }
                        }

                        this.ProcessTimezone(childEvent, true);
                        editParams.ChangedRecords.Add(childEvent);
                        // The flag is cleared after the first record, so later records in the same
                        // batch never keep their exceptions.
                        this.Parent.UIStateValues.IsIgnoreOccurrence = false;
                        break;

                    case ActionType.EventRemove:
                        // Deleting a series removes the root together with all its segments and
                        // occurrence records.
                        editParams.DeletedRecords = editParams.DeletedRecords.Concat(recurrenceCollection.Concat(new List<T>() { parentEvent })).ToList();
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the change set for edits and deletes from an occurrence onward. For record i, the
        /// direct parent comes from followEvents[i], and only segments and occurrences starting at
        /// or after the edited record are collected.
        /// </summary>
        private void ProcessFollowingEvents(ActionEventArgs<T> args, List<OccurenceType<T>> followEvents, SaveChanges<T> editParams, ActionType actionType)
        {
            var count = args.ChangedRecords.Count;
            for (var i = 0; i < count; i++)
            {
                var childEvent = args.ChangedRecords[i];
                T parentEvent = followEvents[i].Parent;
                var collection = this.GetEventCollections(parentEvent, childEvent, true);

                switch (actionType)
                {
                    case ActionType.EventChange:
                        {
                            // The parent is cut first, using the child's rule and start as they
                            // arrive, before the child's rule and links are rewritten below.
                            this.ProcessRecurrenceRule(parentEvent, childEvent);
                            // isFollowingEvent is true when the time of day changed. A new time
                            // leaves the child without a FollowingID, as a separate series. The
                            // same time links it to the parent through FollowingID, so later chain
                            // walks still reach it.
                            var isFollowingEvent = !this.IsFollowingEvent(parentEvent, childEvent);
                            if (isFollowingEvent && childEvent != null)
                            {
                                ScheduleUtils.SetValue(null, this.Parent.EventFields.FollowingID, childEvent);
                            }
                            else if (childEvent != null)
                            {
                                ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.Id, parentEvent), this.Parent.EventFields.FollowingID, childEvent);
                            }

                            if (childEvent != null)
                            {
                                ScheduleUtils.SetValue(null, this.Parent.EventFields.RecurrenceID, childEvent);
                            }

                            this.ProcessTimezone(childEvent, true);
                            // The child is saved as a new record and the shortened parent as a
                            // change.
                            editParams.AddedRecords.Add(childEvent);
                            editParams.ChangedRecords.Add(parentEvent);
                            // Unless IsIgnoreOccurrence is set, the child drops its exceptions,
                            // and if the first later occurrence record has a COUNT rule, the child
                            // takes that rule instead.
                            if (!this.Parent.UIStateValues.IsIgnoreOccurrence)
                            {
                                if (childEvent != null)
                                {
                                    ScheduleUtils.SetValue(null, this.Parent.EventFields.RecurrenceException, childEvent);
                                }

                                if (collection.Occurrence.Count > 0)
                                {
                                    var collectionRecurrenceRule = this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, collection.Occurrence.FirstOrDefault())?.ToString();
                                    if (collectionRecurrenceRule != null && collectionRecurrenceRule.Contains("COUNT", StringComparison.Ordinal) && childEvent != null)
                                    {
                                        ScheduleUtils.SetValue(collectionRecurrenceRule, this.Parent.EventFields.RecurrenceRule, childEvent);
                                    }
                                }
                            }

                            // A later segment passes its rule to the child, overriding the rules
                            // set above, and all such segments are deleted, so the child replaces
                            // them.
                            if (collection.Follow.Count > 0)
                            {
                                ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, collection.Follow.FirstOrDefault()), this.Parent.EventFields.RecurrenceRule, childEvent);
                                editParams.DeletedRecords = editParams.DeletedRecords.Concat(collection.Follow).ToList();
                            }

                            // Removing child occrrences in following series
                            if (isFollowingEvent)
                            {
                                object childEventId = this.Parent.GetValue(this.Parent.EventFields.Id, childEvent);
                                collection.Occurrence = collection.Occurrence.FindAll(data => object.Equals(this.Parent.GetValue(this.Parent.EventFields.RecurrenceID, data), childEventId));
                            }

                            // Delete the child occurrences
                            editParams.DeletedRecords = editParams.DeletedRecords.Concat(collection.Occurrence).ToList();
                            break;
                        }

                    case ActionType.EventRemove:
                        // For a delete, only the parent's rule is cut (isDate true), and every
                        // later segment and occurrence record is removed; the child itself is not
                        // queued.
                        this.ProcessRecurrenceRule(parentEvent, childEvent, true);
                        editParams.ChangedRecords.Add(parentEvent);
                        editParams.DeletedRecords = editParams.DeletedRecords.Concat(collection.Occurrence).Concat(collection.Follow).ToList();
                        break;
                }
            }
        }

        /// <summary>
        /// True when any item's IsBlock field converts to true; a null value reads as false.
        /// </summary>
        private bool IsBlockEvent(List<T> eventData)
        {
            return eventData.FindAll(data => Convert.ToBoolean(this.Parent.GetValue(this.Parent.EventFields.IsBlock, data))).Count != 0;
        }

        /// <summary>
        /// Builds the save query for the rendered range, from the first render date to one tick
        /// before the day after the last render date.
        /// </summary>
        private Query GetQuery()
        {
            var viewStartDate = this.Parent.ActiveView.RenderDates.FirstOrDefault();
            var viewEndDate = this.Parent.ActiveView.RenderDates.LastOrDefault();
            viewEndDate = viewEndDate.AddDays(1);
            var viewLastDate = viewEndDate.AddTicks(-1);
            return this.Parent.EventBase.GenerateQuery(viewStartDate, viewLastDate);
        }

        /// <summary>
        /// Sends the changed, added and deleted lists to the data manager in one call, keyed by the
        /// Id field, with the table name from the configured Query when one is set.
        /// </summary>
        private async Task SaveChanges(SaveChanges<T> editParams, Query query)
        {
            await this.Parent.EventSettings.DataManager.SaveChanges<T>(editParams.ChangedRecords, editParams.AddedRecords, editParams.DeletedRecords, this.Parent.EventFields.Id, null, this.Parent.EventSettings.Query?.FromTable, query).ConfigureAwait(true);
        }

        /// <summary>
        /// When bound, the complete handler receives the lists from editParams, which can differ
        /// from what the begin handler saw. The data manager is refreshed in every case, whether or
        /// not a handler is bound.
        /// </summary>
        private async Task TriggerActionComplete(SaveChanges<T> editParams, ActionType actionType)
        {
            if (this.Parent.Delegates?.ActionCompleted.HasDelegate == true)
            {
                var actionArgs = new ActionEventArgs<T>()
                {
                    AddedRecords = editParams.AddedRecords,
                    ChangedRecords = editParams.ChangedRecords,
                    DeletedRecords = editParams.DeletedRecords,
                    ActionType = actionType,
                };

                await this.Parent.Delegates.ActionCompleted.InvokeAsync(actionArgs).ConfigureAwait(true);
            }

            await this.Parent.EventBase.RefreshDataManager().ConfigureAwait(true);
        }

        /// <summary>
        /// Reports the exception through OnActionFailure when a handler is bound and always hides
        /// the spinner; callers rethrow afterwards.
        /// </summary>
        private async Task TriggerActionFailure(Exception exception)
        {
            if (this.Parent.Delegates?.OnActionFailure.HasDelegate == true)
            {
                await this.Parent.Delegates.OnActionFailure.InvokeAsync(new ActionEventArgs<T>() { Error = exception }).ConfigureAwait(true);
            }

            await this.Parent.HideSpinnerAsync().ConfigureAwait(true);
        }
    }
}
