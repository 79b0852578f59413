using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// The Crud module is used to handle event crud operations in Schedule.
    /// </summary>
    /// <typeparam name="T">Type parameter for schedule events.</typeparam>
    public class CrudModule<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CrudModule{T}"/> class.
        /// </summary>
        /// <param name="parent">The parent scheduler instance.</param>
        public CrudModule(SfSchedule<T> parent)
        {
            this.Parent = parent;
        }

        /// <summary>
        /// Gets or sets the parent scheduler instance.
        /// </summary>
        private SfSchedule<T> Parent { get; set; }

        /// <summary>
        /// Formats a <see cref="DateTime"/> to a UTC ISO 8601 basic string (yyyyMMddTHHmmssZ)
        /// and appends it to <paramref name="exceptionDateList"/> if not already present.
        /// </summary>
        /// <param name="eventStartTime">The occurrence start time to exclude.</param>
        /// <param name="exceptionDateList">The current comma-separated exception date list.</param>
        /// <returns>The updated exception date list string.</returns>
        private static string ExcludeDateCheck(DateTime eventStartTime, string exceptionDateList)
        {
            string newId = eventStartTime.ToUniversalTime().ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(exceptionDateList))
            {
                if (!exceptionDateList.Contains(newId, StringComparison.Ordinal))
                {
                    exceptionDateList = exceptionDateList + "," + newId;
                }
            }
            else
            {
                exceptionDateList = newId;
            }

            return exceptionDateList;
        }

        /// <summary>
        /// Updates the recurrence rule by replacing any existing COUNT or UNTIL entries with
        /// the given <paramref name="untilDate"/>, and optionally appending one if it does not exist.
        /// </summary>
        /// <param name="recurrenceRule">The semicolon-separated recurrence rule string.</param>
        /// <param name="untilDate">The date to use as the new UNTIL boundary.</param>
        /// <param name="isParent">If <c>true</c>, appends an UNTIL entry when none exists in the rule.</param>
        /// <returns>The updated recurrence rule string.</returns>
        private static string GetUpdatedRecurrenceRule(string recurrenceRule, DateTime untilDate, bool isParent)
        {
            string[] ruleCollection = recurrenceRule.Split(";");
            string newRecurrenceRule = string.Empty;
            DateTime until = untilDate;
            if (untilDate.TimeOfDay != TimeSpan.Zero)
            {
                until = untilDate.ToUniversalTime();
            }

            for (int i = 0; i < ruleCollection.Length; i++)
            {
                string currentRule = ruleCollection[i];
                if (!string.IsNullOrEmpty(currentRule))
                {
                    string rule = currentRule.Split("=")[0];
                    if (rule == "COUNT" || rule == "UNTIL")
                    {
                        string updatedRule = until.ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
                        currentRule = currentRule.Replace(currentRule, "UNTIL=" + updatedRule, StringComparison.Ordinal);
                    }

                    newRecurrenceRule += currentRule + ";";
                }
            }

            if (isParent && !newRecurrenceRule.Contains("UNTIL", StringComparison.Ordinal))
            {
                newRecurrenceRule += "UNTIL=" + until.ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
            }

            return newRecurrenceRule;
        }

        /// <summary>
        /// Asynchronously adds a single event to the schedule.
        /// </summary>
        /// <param name="data">The event data to add.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous add operation.</returns>
        public async Task AddEvent(T data)
        {
            await this.AddEvents(new List<T> { data });
        }

        /// <summary>
        /// Adds a list of events to the schedule, validating block and overlap restrictions
        /// and persisting the data via the DataManager.
        /// </summary>
        /// <param name="eventsData">The list of event data to add.</param>
        internal async Task AddEvents(List<T> eventsData)
        {
            await this.Parent.ShowSpinnerAsync();
            if (this.Parent.EventSettings.AllowAdding && !this.Parent.ActiveViewOptions.Readonly)
            {
                try
                {
                    // Reject additions into a blocked date range
                    if (this.Parent.BlockData.Count > 0)
                    {
                        bool isBlocked = await this.Parent.EventBase.IsBlockRange(eventsData);
                        if (!this.IsBlockEvent(eventsData) && isBlocked)
                        {
                            this.Parent.AlertWindowRef.WindowType = "BlockAlert";
                            this.Parent.AlertWindowRef.CallStateHasChanged();
                            await this.Parent.HideSpinnerAsync();
                            return;
                        }
                    }

                    // Reject additions that overlap other events when overlapping is not allowed
                    if (!this.Parent.ActiveViewOptions.AllowOverlap && await this.Parent.EventBase.IsOverlapRange(eventsData))
                    {
                        await this.Parent.EventBase.ShowOverlapAlert();
                        return;
                    }

                    ActionEventArgs<T> args = new ActionEventArgs<T>
                    {
                        AddedRecords = eventsData,
                        ActionType = ActionType.EventCreate,
                    };
                    await Syncfusion.Blazor.Internal.SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnActionBegin, args);
                    if (!args.Cancel && args.AddedRecords.Count > 0)
                    {
                        Query query = this.GetQuery();
                        SaveChanges<T> editParams = CrudModule<T>.SetParamsDefaultValues();
                        if (args.AddedRecords.Count > 1)
                        {
                            foreach (T record in args.AddedRecords)
                            {
                                this.ProcessTimezone(record, true);
                                this.UpdateRecurrenceDetails(record);
                                editParams.AddedRecords.Add(record);
                            }

                            // Batch-save all new records in a single call for multiple inserts
                            await this.SaveChanges(editParams, query);
                        }
                        else
                        {
                            this.ProcessTimezone(args.AddedRecords.FirstOrDefault(), true);
                            this.UpdateRecurrenceDetails(args.AddedRecords.FirstOrDefault());
                            editParams.AddedRecords.Add(args.AddedRecords.FirstOrDefault());
                            await this.Parent.EventSettings.DataManager.Insert(editParams.AddedRecords.FirstOrDefault(), this.Parent.EventSettings.Query?.FromTable, query);
                        }

                        await this.TriggerActionComplete(editParams, ActionType.EventCreate);
                    }
                    else
                    {
                        await this.Parent.HideSpinnerAsync();
                    }
                }
                catch (Exception ex)
                {
                    await this.TriggerActionFailure(ex);
                    throw;
                }
            }
            else
            {
                await this.Parent.HideSpinnerAsync();
            }
        }

        /// <summary>
        /// Initializes and returns a new <see cref="SaveChanges{T}"/> instance with empty record lists.
        /// </summary>
        /// <returns>A new <see cref="SaveChanges{T}"/> object with initialised empty lists for Added, Changed, and Deleted records.</returns>
        private static SaveChanges<T> SetParamsDefaultValues()
        {
            return new SaveChanges<T>
            {
                AddedRecords = new List<T>(),
                ChangedRecords = new List<T>(),
                DeletedRecords = new List<T>(),
            };
        }

        /// <summary>
        /// Asynchronously saves (edits) a single event in the schedule with an optional action type.
        /// </summary>
        /// <param name="data">The event data to save.</param>
        /// <param name="action">The optional current editing action (default: null).</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous save operation.</returns>
        public async Task SaveEvent(T data, CurrentAction? action = default)
        {
            await this.SaveEvents(new List<T> { data }, action);
        }

        /// <summary>
        /// Applies the correct save strategy based on the <see cref="CurrentAction"/>: single occurrence,
        /// following events, or entire series.
        /// </summary>
        /// <param name="eventsData">The list of event data to save.</param>
        /// <param name="action">The optional current editing action (default: null).</param>
        internal async Task SaveEvents(List<T> eventsData, CurrentAction? action = default)
        {
            await this.Parent.ShowSpinnerAsync();
            if (this.Parent.EventSettings.AllowEditing && !this.Parent.ActiveViewOptions.Readonly)
            {
                try
                {
                    this.Parent.CurrentAction = !action.HasValue ? CurrentAction.Save : action.Value;

                    // Reject edits that would move events into a blocked date range
                    if (this.Parent.BlockData.Count > 0)
                    {
                        bool isBlocked = await this.Parent.EventBase.IsBlockRange(eventsData);
                        if ((this.Parent.CurrentAction != CurrentAction.EditFollowingEvents && !this.IsBlockEvent(eventsData)) && isBlocked)
                        {
                            this.Parent.AlertWindowRef.WindowType = "BlockAlert";
                            this.Parent.AlertWindowRef.CallStateHasChanged();
                            await this.Parent.HideSpinnerAsync();
                            return;
                        }
                    }

                    switch (this.Parent.CurrentAction)
                    {
                        case CurrentAction.EditOccurrence:
                            T data = ScheduleUtils.CloneData<T>(eventsData[0]);

                            // Restore the original Id so the DataManager can match the record
                            if (this.Parent.ActiveEventData != null && this.Parent.ActiveEventData.Event != null)
                            {
                                if (data != null)
                                {
                                    ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.Id, this.Parent.ActiveEventData.Event), this.Parent.EventFields.Id, data);
                                }

                                // Only create an exception if the occurrence was actually modified
                                if (!ScheduleUtils.Equals(this.Parent.ActiveEventData.Event, data))
                                {
                                    await this.ProcessOccurrences(eventsData, ActionType.EventChange);
                                }
                                else
                                {
                                    await this.Parent.HideSpinnerAsync();
                                }
                            }
                            else
                            {
                                await this.ProcessOccurrences(eventsData, ActionType.EventChange);
                            }

                            break;
                        case CurrentAction.EditFollowingEvents:
                            await this.ProcessFollowSeries(eventsData, ActionType.EventChange);
                            break;
                        case CurrentAction.EditSeries:
                            await this.ProcessEntireSeries(eventsData, ActionType.EventChange);
                            break;
                        case CurrentAction.Save:
                            // Single event save with overlap check
                            if (!this.Parent.ActiveViewOptions.AllowOverlap && await this.Parent.EventBase.IsOverlapRange(eventsData))
                            {
                                await this.Parent.EventBase.ShowOverlapAlert();
                                return;
                            }

                            ActionEventArgs<T> args = new ActionEventArgs<T>
                            {
                                ChangedRecords = eventsData,
                                ActionType = ActionType.EventChange,
                            };
                            SaveChanges<T> editParams = CrudModule<T>.SetParamsDefaultValues();
                            await Syncfusion.Blazor.Internal.SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnActionBegin, args);
                            if (!args.Cancel && args.ChangedRecords.Count > 0)
                            {
                                Query query = this.GetQuery();
                                foreach (T record in eventsData)
                                {
                                    this.ProcessTimezone(record, true);
                                    this.UpdateRecurrenceDetails(record);
                                    editParams.ChangedRecords.Add(record);
                                }

                                // Batch-save when multiple records were provided
                                if (args.ChangedRecords.Count > 1)
                                {
                                    await this.SaveChanges(editParams, query);
                                }
                                else
                                {
                                    await this.Parent.EventSettings.DataManager.Update(this.Parent.EventFields.Id, args.ChangedRecords.FirstOrDefault(), this.Parent.EventSettings.Query?.FromTable, query);
                                }

                                await this.TriggerActionComplete(editParams, ActionType.EventChange);
                            }
                            else
                            {
                                await this.Parent.HideSpinnerAsync();
                            }

                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    await this.TriggerActionFailure(ex);
                    throw;
                }
            }
            else
            {
                await this.Parent.HideSpinnerAsync();
            }
        }

        /// <summary>
        /// Re-assigns the RecurrenceException, RecurrenceID, and FollowingID values of the event
        /// when the event has a recurrence rule.
        /// </summary>
        /// <param name="eventData">The event data to update.</param>
        private void UpdateRecurrenceDetails(T eventData)
        {
            if (this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, eventData) != null && eventData != null)
            {
                ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, eventData), this.Parent.EventFields.RecurrenceException, eventData);
                ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.RecurrenceID, eventData), this.Parent.EventFields.RecurrenceID, eventData);
                ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.FollowingID, eventData), this.Parent.EventFields.FollowingID, eventData);
            }
        }

        /// <summary>
        /// Asynchronously deletes an event from the schedule by ID or event object,
        /// with an optional delete action type.
        /// </summary>
        /// <param name="id">The identifier of the event to delete (an event, an <see cref="object"/> key, or a <see cref="List{T}"/> of events).</param>
        /// <param name="action">The optional current action to perform when removing events.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous delete operation.</returns>
        public async Task DeleteEvent(object id, CurrentAction? action = default)
        {
            List<T> deletedEvents = new List<T>();
            if (id is T)
            {
                deletedEvents.Add(ScheduleUtils.CloneData<T>((T)id));
            }
            else if (id is List<T>)
            {
                deletedEvents.AddRange((List<T>)id);
            }
            else
            {
                deletedEvents = this.Parent.EventsData.FindAll((T data) =>
                {
                    return object.Equals(this.Parent.GetValue(this.Parent.EventFields.Id, data), id);
                });
            }

            await this.DeleteEvents(deletedEvents, action);
        }

        /// <summary>
        /// Deletes events according to the current action type (event delete, occurrence delete,
        /// following series delete, or entire series delete).
        /// </summary>
        /// <param name="deleteEvents">The list of events to delete.</param>
        /// <param name="action">The optional current action to perform when removing events.</param>
        internal async Task DeleteEvents(List<T> deleteEvents, CurrentAction? action = default)
        {
            await this.Parent.ShowSpinnerAsync();
            if (this.Parent.EventSettings.AllowDeleting && !this.Parent.ActiveViewOptions.Readonly)
            {
                try
                {
                    this.Parent.CurrentAction = !action.HasValue ? CurrentAction.Delete : action.Value;
                    if (action.HasValue)
                    {
                        switch (action)
                        {
                            case CurrentAction.Delete:
                                await this.ProcessEventDelete(deleteEvents);
                                break;
                            case CurrentAction.DeleteOccurrence:
                                await this.ProcessOccurrences(deleteEvents, ActionType.EventRemove);
                                break;
                            case CurrentAction.DeleteFollowingEvents:
                                await this.ProcessFollowSeries(deleteEvents, ActionType.EventRemove);
                                break;
                            case CurrentAction.DeleteSeries:
                                await this.ProcessEntireSeries(deleteEvents, ActionType.EventRemove);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        ActionEventArgs<T> args = new ActionEventArgs<T>
                        {
                            DeletedRecords = deleteEvents,
                            ActionType = ActionType.EventRemove,
                        };
                        await Syncfusion.Blazor.Internal.SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnActionBegin, args);
                        if (!args.Cancel && args.DeletedRecords.Count > 0)
                        {
                            Query query = this.GetQuery();
                            SaveChanges<T> editParams = CrudModule<T>.SetParamsDefaultValues();
                            if (args.DeletedRecords.Count > 1)
                            {
                                editParams.DeletedRecords = editParams.DeletedRecords.Concat(args.DeletedRecords).ToList();

                                // Batch-delete when multiple records were provided
                                await this.SaveChanges(editParams, query);
                            }
                            else
                            {
                                editParams.DeletedRecords = args.DeletedRecords;
                                await this.Parent.EventSettings.DataManager.Remove(this.Parent.EventFields.Id, this.Parent.GetValue(this.Parent.EventFields.Id, args.DeletedRecords.FirstOrDefault()), this.Parent.EventSettings.Query?.FromTable, query);
                            }

                            await this.TriggerActionComplete(editParams, ActionType.EventRemove);
                        }
                        else
                        {
                            await this.Parent.HideSpinnerAsync();
                        }
                    }
                }
                catch (Exception ex)
                {
                    await this.TriggerActionFailure(ex);
                    throw;
                }
            }
            else
            {
                await this.Parent.HideSpinnerAsync();
            }
        }

        /// <summary>
        /// Converts the event's start and end times to or from the scheduler timezone.
        /// </summary>
        /// <param name="eventData">The event data whose timezone should be processed.</param>
        /// <param name="isReverse">If <c>true</c>, reverses the timezone conversion.</param>
        /// <param name="isPopup">Indicates whether the call originates from a popup context.</param>
        /// <param name="isEventDoubleClick">Indicates whether the call originates from an event double-click.</param>
        /// <returns>The event data with timezone-adjusted start and end times.</returns>
        public T ProcessTimezone(T eventData, bool isReverse = false, bool isPopup = false, bool isEventDoubleClick = false)
        {
            string eventTimezone = Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.StartTimezone, eventData), CultureInfo.InvariantCulture);
            string schedulerTimezone = Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.EndTimezone, eventData), CultureInfo.InvariantCulture);
            string rule = this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, eventData)?.ToString();
            if ((!isReverse && !isEventDoubleClick && (string.IsNullOrEmpty(eventTimezone) || string.IsNullOrEmpty(schedulerTimezone))) ||
                (isReverse && !isEventDoubleClick && (!string.IsNullOrEmpty(eventTimezone) || !string.IsNullOrEmpty(schedulerTimezone))) ||
                (isEventDoubleClick && (string.IsNullOrEmpty(eventTimezone) || string.IsNullOrEmpty(schedulerTimezone))))
            {
                return eventData;
            }

            if (isPopup)
            {
                isReverse = (string.IsNullOrEmpty(rule) || (!string.IsNullOrEmpty(eventTimezone) && !string.IsNullOrEmpty(schedulerTimezone))) && (!string.IsNullOrEmpty(eventTimezone) || !string.IsNullOrEmpty(schedulerTimezone) || isReverse);
            }

            DateTime eventStart = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, eventData), CultureInfo.InvariantCulture);
            DateTime eventEnd = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.EndTime, eventData), CultureInfo.InvariantCulture);
            bool isAllDay = Convert.ToBoolean(this.Parent.GetValue(this.Parent.EventFields.IsAllDay, eventData), CultureInfo.InvariantCulture);
            ScheduleUtils.SetValue(Convert.ToDateTime(this.Parent.EventBase.ConvertTimeToAppointmentTimezone(eventStart, eventTimezone, schedulerTimezone, isReverse: isReverse, isAllDay: isAllDay)), this.Parent.EventFields.StartTime, eventData);
            ScheduleUtils.SetValue(Convert.ToDateTime(this.Parent.EventBase.ConvertTimeToAppointmentTimezone(eventEnd, schedulerTimezone, eventTimezone, isReverse: isReverse, isAllDay: isAllDay)), this.Parent.EventFields.EndTime, eventData);
            return eventData;
        }

        /// <summary>
        /// Returns the parent event object by walking up the recurrence chain through following events.
        /// </summary>
        /// <param name="eventData">The event data to start from.</param>
        /// <param name="isParent">If <c>true</c>, the recurrence rule is copied to the parent event.</param>
        /// <returns>The parent event object.</returns>
        public T GetParentEvent(T eventData, bool isParent = false)
        {
            T topObject = default(T);
            T currentEvent = ScheduleUtils.CloneData<T>(eventData);
            do
            {
                currentEvent = this.GetFollowingEvent(currentEvent);
                if (currentEvent != null)
                {
                    topObject = ScheduleUtils.CloneData(currentEvent);
                }
            }
            while (currentEvent != null && isParent);

            if (isParent && topObject != null)
            {
                MultipleOccurenceType<T> collection = this.GetEventCollections(topObject, Activator.CreateInstance<T>(), false);
                T lastEvent = collection.Follow.LastOrDefault();

                // Prefer the last occurrence when the parent has no recurrence exception
                if (collection.Occurrence.Count > 0 && string.IsNullOrEmpty(Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, topObject), CultureInfo.InvariantCulture)))
                {
                    lastEvent = collection.Occurrence.LastOrDefault();
                }

                if (lastEvent != null)
                {
                    ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, lastEvent), this.Parent.EventFields.RecurrenceRule, topObject);
                }
            }

            if (topObject == null)
            {
                return eventData;
            }

            return topObject;
        }

        /// <summary>
        /// Asynchronously processes occurrences for an event repeat edit or delete operation,
        /// updating recurrence exceptions and persisting changes via the DataManager.
        /// </summary>
        /// <param name="eventsData">The list of event occurrence data to process.</param>
        /// <param name="actionType">The type of crud action being performed.</param>
        private async Task ProcessOccurrences(List<T> eventsData, ActionType actionType)
        {
            List<OccurenceType<T>> occurrenceData = new List<OccurenceType<T>>();
            this.ProcessOccurrenceEvents(occurrenceData, eventsData);
            List<T> dataToUpdate = eventsData;
            ActionEventArgs<T> args = new ActionEventArgs<T>
            {
                ChangedRecords = dataToUpdate,
                ActionType = actionType,
            };
            await Syncfusion.Blazor.Internal.SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnActionBegin, args);
            if (!args.Cancel && args.ChangedRecords.Count > 0)
            {
                Query query = this.GetQuery();
                SaveChanges<T> editParams = CrudModule<T>.SetParamsDefaultValues();
                List<OccurenceType<T>> parentOccurrenceData = occurrenceData;
                for (int i = 0; i < args.ChangedRecords.Count; i++)
                {
                    T eventData = args.ChangedRecords[i];
                    T parentEvent = parentOccurrenceData[i].Parent;
                    string exceptionValue = Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, parentEvent), CultureInfo.InvariantCulture);
                    switch (actionType)
                    {
                        case ActionType.EventChange:
                            AppointmentData<T> eventData2 = this.Parent.EventProcessed.Find((AppointmentData<T> data) =>
                            {
                                return data.UniqueId == this.Parent.CurrentEventGuid;
                            });
                            string recurrenceExceptionDate = CrudModule<T>.ExcludeDateCheck(eventData2.StartTime, exceptionValue);
                            if (recurrenceExceptionDate != exceptionValue)
                            {
                                if (parentEvent != null)
                                {
                                    ScheduleUtils.SetValue(recurrenceExceptionDate, this.Parent.EventFields.RecurrenceException, parentEvent);
                                }

                                if (eventData != null)
                                {
                                    ScheduleUtils.SetValue(eventData2.StartTime.ToUniversalTime().ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture), this.Parent.EventFields.RecurrenceException, eventData);
                                    ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.Id, parentEvent), this.Parent.EventFields.RecurrenceID, eventData);
                                    ScheduleUtils.SetValue<object>(null, this.Parent.EventFields.FollowingID, eventData);
                                }

                                editParams.ChangedRecords.Add(parentEvent);
                                this.ProcessTimezone(eventData, true);
                                editParams.AddedRecords.Add(eventData);
                            }
                            else
                            {
                                this.ProcessTimezone(eventData, true);
                                editParams.ChangedRecords.Add(eventData);
                            }

                            break;
                        case ActionType.EventRemove:
                            if (this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, eventData) == null)
                            {
                                if (exceptionValue != null && parentEvent != null)
                                {
                                    ScheduleUtils.SetValue(CrudModule<T>.ExcludeDateCheck(Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, eventData), CultureInfo.InvariantCulture), exceptionValue), this.Parent.EventFields.RecurrenceException, parentEvent);
                                }

                                editParams.ChangedRecords.Add(parentEvent);
                            }

                            // Queue the occurrence record for physical deletion only if it is not the same record
                            if (!object.Equals(this.Parent.GetValue(this.Parent.EventFields.Id, eventData), this.Parent.GetValue(this.Parent.EventFields.Id, parentEvent)))
                            {
                                editParams.DeletedRecords.Add(eventData);
                            }

                            break;
                        default:
                            break;
                    }
                }

                await this.SaveChanges(editParams, query);
                await this.TriggerActionComplete(editParams, actionType);
            }
            else
            {
                await this.Parent.HideSpinnerAsync();
            }
        }

        /// <summary>
        /// Asynchronously processes an edit or delete of the selected occurrence and all following
        /// occurrences in a series, persisting the changes via the DataManager.
        /// </summary>
        /// <param name="eventsData">The list of event data to process.</param>
        /// <param name="actionType">The type of crud action being performed.</param>
        private async Task ProcessFollowSeries(List<T> eventsData, ActionType actionType)
        {
            List<OccurenceType<T>> followOccurrenceData = new List<OccurenceType<T>>();
            this.ProcessOccurrenceEvents(followOccurrenceData, eventsData);
            List<T> dataToUpdate = eventsData;
            ActionEventArgs<T> args = new ActionEventArgs<T>
            {
                ChangedRecords = dataToUpdate,
                ActionType = actionType,
            };
            await Syncfusion.Blazor.Internal.SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnActionBegin, args);
            if (!args.Cancel && args.ChangedRecords.Count > 0)
            {
                Query query = this.GetQuery();
                SaveChanges<T> editParams = CrudModule<T>.SetParamsDefaultValues();
                List<OccurenceType<T>> followEvents = followOccurrenceData;
                this.ProcessFollowingEvents(args, followEvents, editParams, actionType);
                await this.SaveChanges(editParams, query);
                await this.TriggerActionComplete(editParams, actionType);
            }
            else
            {
                await this.Parent.HideSpinnerAsync();
            }
        }

        /// <summary>
        /// Processes the following events in a recurrence series by recalculating recurrence rules
        /// and extracting or clearing exception date ranges for add and change actions.
        /// </summary>
        /// <param name="args">The action event arguments containing the changed records to process.</param>
        /// <param name="followEvents">The list of occurrence type data for the following events.</param>
        /// <param name="editParams">The save changes parameters to populate with affected records.</param>
        /// <param name="actionType">The type of crud action (change or remove).</param>
        private void ProcessFollowingEvents(ActionEventArgs<T> args, List<OccurenceType<T>> followEvents, SaveChanges<T> editParams, ActionType actionType)
        {
            int length = args.ChangedRecords.Count;
            for (int i = 0; i < length; i++)
            {
                T childEvent = args.ChangedRecords[i];
                T parentEvent = followEvents[i].Parent;
                MultipleOccurenceType<T> collection = this.GetEventCollections(parentEvent, childEvent, true);
                switch (actionType)
                {
                    case ActionType.EventChange:
                        this.ProcessRecurrenceRule(parentEvent, childEvent);
                        bool isNewSeries = !this.IsFollowingEvent(parentEvent, childEvent);
                        if (isNewSeries && childEvent != null)
                        {
                            ScheduleUtils.SetValue<object>(null, this.Parent.EventFields.FollowingID, childEvent);
                        }
                        else if (childEvent != null)
                        {
                            // Link the new/modified event back to its parent series
                            ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.Id, parentEvent), this.Parent.EventFields.FollowingID, childEvent);
                        }

                        if (childEvent != null)
                        {
                            ScheduleUtils.SetValue<object>(null, this.Parent.EventFields.RecurrenceID, childEvent);
                        }

                        this.ProcessTimezone(childEvent, true);
                        editParams.AddedRecords.Add(childEvent);
                        editParams.ChangedRecords.Add(parentEvent);
                        if (!this.Parent.UIStateValues.IsIgnoreOccurrence)
                        {
                            if (childEvent != null)
                            {
                                ScheduleUtils.SetValue<string>(null, this.Parent.EventFields.RecurrenceException, childEvent);
                            }

                            if (collection.Occurrence.Count > 0)
                            {
                                string coccurrenceRule = this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, collection.Occurrence.FirstOrDefault())?.ToString();
                                if (coccurrenceRule != null && coccurrenceRule.Contains("COUNT", StringComparison.Ordinal) && childEvent != null)
                                {
                                    ScheduleUtils.SetValue(coccurrenceRule, this.Parent.EventFields.RecurrenceRule, childEvent);
                                }
                            }
                        }

                        if (collection.Follow.Count > 0)
                        {
                            ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, collection.Follow.FirstOrDefault()), this.Parent.EventFields.RecurrenceRule, childEvent);
                            editParams.DeletedRecords = editParams.DeletedRecords.Concat(collection.Follow).ToList();
                        }

                        if (isNewSeries)
                        {
                            // Keep only the exception records that belong to the new child series
                            object childEventId = this.Parent.GetValue(this.Parent.EventFields.Id, childEvent);
                            collection.Occurrence = collection.Occurrence.FindAll((T data) =>
                            {
                                return object.Equals(this.Parent.GetValue(this.Parent.EventFields.RecurrenceID, data), childEventId);
                            });
                        }

                        editParams.DeletedRecords = editParams.DeletedRecords.Concat(collection.Occurrence).ToList();
                        break;
                    case ActionType.EventRemove:
                        this.ProcessRecurrenceRule(parentEvent, childEvent, true);
                        editParams.ChangedRecords.Add(parentEvent);
                        editParams.DeletedRecords = editParams.DeletedRecords.Concat(collection.Occurrence).Concat(collection.Follow).ToList();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Recalculates and updates the UNTIL boundary in recurrence rules when
        /// editing or splitting a recurring event series.
        /// </summary>
        /// <param name="parentEvent">The parent (original) event object.</param>
        /// <param name="followEvent">The following (new or modified) event object.</param>
        /// <param name="isDate">If <c>true</c>, skips processing the following event recurrence based on a date.</param>
        private void ProcessRecurrenceRule(T parentEvent, T followEvent, bool isDate = false)
        {
            DateTime startDate = this.Parent.ActiveView.RenderDates.FirstOrDefault();

            DateTime endDate = this.Parent.ActiveView.RenderDates.LastOrDefault();
            endDate = endDate.AddDays(1);
            endDate = endDate.AddTicks(-1);
            var parentRule = Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, parentEvent), CultureInfo.InvariantCulture);
            var followStartDate = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, followEvent), CultureInfo.InvariantCulture);
            var followRule = Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, followEvent), CultureInfo.InvariantCulture);
            if (!isDate && !string.IsNullOrEmpty(followRule))
            {
                var parentStartDate = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, parentEvent), CultureInfo.InvariantCulture);
                var recurrenceException = Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, parentEvent), CultureInfo.InvariantCulture);
                Recurrence obj = new Recurrence();
                var followDates = obj.GetRecurrenceDates(followRule, recurrenceException, this.Parent.FirstDayOfWeek, parentStartDate, null, startDate, endDate).ToList();
                var followLastDate = followDates.LastOrDefault();
                if (followEvent != null)
                {
                    ScheduleUtils.SetValue(CrudModule<T>.GetUpdatedRecurrenceRule(followRule, followLastDate.Date.Add(new TimeSpan(followStartDate.Hour, followStartDate.Minute, followStartDate.Second)), false), this.Parent.EventFields.RecurrenceRule, followEvent);
                }
            }

            if (parentRule != null && parentEvent != null)
            {
                // Cap the parent rule at the day before the follow event starts
                ScheduleUtils.SetValue(CrudModule<T>.GetUpdatedRecurrenceRule(parentRule, followStartDate.AddDays(-1), true), this.Parent.EventFields.RecurrenceRule, parentEvent);
            }
        }

        /// <summary>
        /// Determines whether the child event occurs at the same time of day as the parent event,
        /// indicating a following event in an existing series.
        /// </summary>
        /// <param name="parentObj">The parent event object.</param>
        /// <param name="childObj">The child event object to compare.</param>
        /// <returns><c>true</c> if both events share the same time of day; otherwise, <c>false</c>.</returns>
        private bool IsFollowingEvent(T parentObj, T childObj)
        {
            DateTime parentStartDate = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, parentObj), CultureInfo.InvariantCulture);
            DateTime childStartDate = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, childObj), CultureInfo.InvariantCulture);
            return new TimeSpan(parentStartDate.Hour, parentStartDate.Minute, parentStartDate.Second) == new TimeSpan(childStartDate.Hour, childStartDate.Minute, childStartDate.Second);
        }

        /// <summary>
        /// Collects the following events and occurrence events for a series, optionally filtering
        /// them to occurrences on or after the child event's start time.
        /// </summary>
        /// <param name="parentObj">The parent event object.</param>
        /// <param name="childObj">The child/following event object used to determine the cutoff date.</param>
        /// <param name="isChildObj">If <c>true</c>, filters collections to dates on or after <paramref name="childObj"/>'s start.</param>
        /// <returns>A <see cref="MultipleOccurenceType{T}"/> containing the collected following and occurrence events.</returns>
        private MultipleOccurenceType<T> GetEventCollections(T parentObj, T childObj, bool isChildObj)
        {
            List<T> allFollowEvents = new List<T>();
            List<T> allOccurrenceEvents = new List<T>();
            T currentEvent = parentObj;
            DateTime childObjStart;
            do
            {
                currentEvent = this.GetFollowingEvent(currentEvent, true);
                if (currentEvent != null)
                {
                    allFollowEvents.Add(currentEvent);
                    allOccurrenceEvents = allOccurrenceEvents.Concat(this.GetOccurrenceEvent(currentEvent)).ToList();
                }
                else
                {
                    allOccurrenceEvents = allOccurrenceEvents.Concat(this.GetOccurrenceEvent(parentObj)).ToList();
                }
            }
            while (currentEvent != null);

            MultipleOccurenceType<T> collection = new MultipleOccurenceType<T>();
            if (isChildObj)
            {
                childObjStart = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, childObj), CultureInfo.InvariantCulture);

                // Only include events that fall on or after the child event's start time
                List<T> followEvents = allFollowEvents.FindAll((T data) =>
                {
                    return Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, data), CultureInfo.InvariantCulture) >= childObjStart;
                });
                List<T> occurrenceList = allOccurrenceEvents.FindAll((T data) =>
                {
                    return Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, data), CultureInfo.InvariantCulture) >= childObjStart;
                });
                collection = new MultipleOccurenceType<T>
                {
                    Follow = followEvents,
                    Occurrence = occurrenceList,
                };
            }
            else
            {
                // Return all follow events and occurrence events without date filtering
                collection = new MultipleOccurenceType<T>
                {
                    Follow = allFollowEvents,
                    Occurrence = allOccurrenceEvents,
                };
            }

            return collection;
        }

        /// <summary>
        /// Returns the occurrence events that reference the given event as their recurrence parent.
        /// </summary>
        /// <param name="eventObj">The parent event object whose recurrence occurrences to retrieve.</param>
        /// <returns>A list of occurrence events linked to the specified event.</returns>
        private List<T> GetOccurrenceEvent(T eventObj)
        {
            object eventId = this.Parent.GetValue(this.Parent.EventFields.Id, eventObj);
            return this.Parent.EventsData.FindAll((T data) =>
            {
                return object.Equals(this.Parent.GetValue(this.Parent.EventFields.RecurrenceID, data), eventId);
            });
        }

        /// <summary>
        /// Finds the linked following event (or the event linked from a following event) for a given event object.
        /// </summary>
        /// <param name="parentObj">The event object to start from.</param>
        /// <param name="isReverse">If <c>true</c>, searches in reverse using following ID; otherwise uses recurrence ID or following ID.</param>
        /// <returns>The linked event object, or <c>null</c> if not found.</returns>
        private T GetFollowingEvent(T parentObj, bool isReverse = false)
        {
            object fieldValue = new object();
            if (isReverse)
            {
                fieldValue = this.Parent.GetValue(this.Parent.EventFields.Id, parentObj);
            }
            else
            {
                object recurrenceId = this.Parent.GetValue(this.Parent.EventFields.RecurrenceID, parentObj);
                if (recurrenceId != null)
                {
                    fieldValue = recurrenceId;
                }
                else
                {
                    fieldValue = this.Parent.GetValue(this.Parent.EventFields.FollowingID, parentObj);
                }
            }

            string dataId = isReverse ? this.Parent.EventFields.FollowingID : this.Parent.EventFields.Id;
            return this.Parent.EventsData.Find((T data) =>
            {
                return object.Equals(this.Parent.GetValue(dataId, data), fieldValue);
            });
        }

        /// <summary>
        /// Processes all events in an entire series edit or delete, retrieving each root parent event
        /// and delegating to the overlap-aware series processor.
        /// </summary>
        /// <param name="eventsData">The list of event data for the entire series.</param>
        /// <param name="actionType">The type of crud action being performed.</param>
        private async Task ProcessEntireSeries(List<T> eventsData, ActionType actionType)
        {
            List<T> seriesData = new List<T>();
            foreach (T eventData in eventsData)
            {
                seriesData.Add(this.GetParentEvent(eventData, true));
            }

            List<T> dataToUpdate = eventsData;
            ActionEventArgs<T> args = new ActionEventArgs<T>
            {
                ChangedRecords = dataToUpdate,
                ActionType = actionType,
            };
            await Syncfusion.Blazor.Internal.SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnActionBegin, args);
            if (!args.Cancel && args.ChangedRecords.Count > 0)
            {
                Query query = this.GetQuery();
                SaveChanges<T> editParams = CrudModule<T>.SetParamsDefaultValues();
                List<T> parentSeriesData = seriesData;
                if (!this.Parent.ActiveViewOptions.AllowOverlap)
                {
                    try
                    {
                        // ProcessSeriesEvents will throw if any overlapping event is found
                        await this.ProcessSeriesEvents(args, parentSeriesData, editParams, actionType);
                    }
                    catch (OperationCanceledException)
                    {
                        await this.Parent.EventBase.ShowOverlapAlert();
                        return;
                    }
                }
                else
                {
                    await this.ProcessSeriesEvents(args, parentSeriesData, editParams, actionType);
                }

                await this.SaveChanges(editParams, query);
                await this.TriggerActionComplete(editParams, actionType);
                return;
            }
            else
            {
                await this.Parent.HideSpinnerAsync();
            }
        }

        /// <summary>
        /// Processes event deletion by recording recurrence exceptions on parent events
        /// and queuing occurrence records for physical deletion.
        /// </summary>
        /// <param name="eventsData">The list of event data to delete.</param>
        private async Task ProcessEventDelete(List<T> eventsData)
        {
            List<OccurenceType<T>> deleteData = new List<OccurenceType<T>>();
            foreach (T eventData in eventsData)
            {
                this.ProcessEventsDelete(deleteData, eventData);
            }

            ActionEventArgs<T> args = new ActionEventArgs<T>
            {
                DeletedRecords = eventsData,
                ActionType = ActionType.EventRemove,
            };
            await Syncfusion.Blazor.Internal.SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnActionBegin, args);
            if (!args.Cancel && args.DeletedRecords.Count > 0)
            {
                Query query = this.GetQuery();
                SaveChanges<T> editParams = CrudModule<T>.SetParamsDefaultValues();
                for (int i = 0; i < args.DeletedRecords.Count; i++)
                {
                    bool isDelete = string.IsNullOrEmpty(Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, args.DeletedRecords[i]), CultureInfo.InvariantCulture));
                    if (!isDelete)
                    {
                        T deleteParent = deleteData[i].Parent;
                        object parentEventId = this.Parent.GetValue(this.Parent.EventFields.Id, deleteParent);
                        List<T> filteredData = editParams.ChangedRecords.FindAll((T data) =>
                        {
                            return object.Equals(this.Parent.GetValue(this.Parent.EventFields.Id, data), parentEventId);
                        });

                        // Update the recurrence exception on the already-queued parent record if present
                        DateTime startTime = Convert.ToDateTime(this.Parent.GetValue(this.Parent.EventFields.StartTime, args.DeletedRecords[i]), CultureInfo.InvariantCulture);
                        if (filteredData.Count > 0)
                        {
                            T filteredParent = filteredData.First();
                            ScheduleUtils.SetValue(CrudModule<T>.ExcludeDateCheck(startTime, Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, filteredParent), CultureInfo.InvariantCulture)), this.Parent.EventFields.RecurrenceException, filteredParent);
                        }
                        else
                        {
                            ScheduleUtils.SetValue(CrudModule<T>.ExcludeDateCheck(startTime, Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, deleteParent), CultureInfo.InvariantCulture)), this.Parent.EventFields.RecurrenceException, deleteParent);
                        }

                        // Queue the parent for update only if it is not already queued
                        if (filteredData.Count == 0)
                        {
                            editParams.ChangedRecords.Add(deleteParent);
                        }

                        // Only queue for physical deletion if it is not the same record as the parent
                        isDelete = !object.Equals(this.Parent.GetValue(this.Parent.EventFields.Id, args.DeletedRecords[i]), parentEventId);
                    }

                    if (isDelete)
                    {
                        editParams.DeletedRecords.Add(args.DeletedRecords[i]);
                    }
                }

                await this.SaveChanges(editParams, query);
                await this.TriggerActionComplete(editParams, ActionType.EventRemove);
            }
            else
            {
                await this.Parent.HideSpinnerAsync();
            }
        }

        /// <summary>
        /// Populates the occurrence data list by pairing each occurrence event with its parent event.
        /// </summary>
        /// <param name="data">The list to populate with occurrence type pairs.</param>
        /// <param name="eventsData">The list of occurrence events.</param>
        private void ProcessOccurrenceEvents(List<OccurenceType<T>> data, List<T> eventsData)
        {
            foreach (T eventData in eventsData)
            {
                data.Add(new OccurenceType<T>
                {
                    Occurrence = eventData,
                    Parent = this.GetParentEvent(eventData),
                });
            }
        }

        /// <summary>
        /// Adds an occurrence-type record pairing a delete event with its parent (or itself for standalone events).
        /// </summary>
        /// <param name="data">The list to populate with occurrence type pairs.</param>
        /// <param name="eventData">The event data being deleted.</param>
        private void ProcessEventsDelete(List<OccurenceType<T>> data, T eventData)
        {
            if (!string.IsNullOrEmpty(Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, eventData), CultureInfo.InvariantCulture)))
            {
                // Recurring event: pair with its parent for exception recording
                data.Add(new OccurenceType<T>
                {
                    Occurrence = eventData,
                    Parent = this.GetParentEvent(eventData),
                });
            }
            else
            {
                // Non-recurring event: no parent exception needed
                data.Add(new OccurenceType<T>
                {
                    Occurrence = Activator.CreateInstance<T>(),
                    Parent = eventData,
                });
            }
        }

        /// <summary>
        /// Processes each series event by updating or removing all follow and occurrence events,
        /// and optionally performing an overlap check before saving.
        /// </summary>
        /// <param name="args">The action event arguments containing the changed records.</param>
        /// <param name="seriesEvents">The list of parent series event objects.</param>
        /// <param name="editParams">The save changes parameters to populate with affected records.</param>
        /// <param name="actionType">The type of crud action (change or remove).</param>
        private async Task ProcessSeriesEvents(ActionEventArgs<T> args, List<T> seriesEvents, SaveChanges<T> editParams, ActionType actionType)
        {
            int length = args.ChangedRecords.Count;
            for (int i = 0; i < length; i++)
            {
                T childEvent = args.ChangedRecords[i];
                T parentEvent = seriesEvents[i];
                MultipleOccurenceType<T> collection = this.GetEventCollections(parentEvent, Activator.CreateInstance<T>(), false);
                List<T> allEvents = collection.Follow.Concat(collection.Occurrence).ToList();
                switch (actionType)
                {
                    case ActionType.EventChange:
                        object parentId = this.Parent.GetValue(this.Parent.EventFields.Id, parentEvent);

                        // Promote the child to the root parent of the series
                        ScheduleUtils.SetValue(parentId, this.Parent.EventFields.Id, childEvent);
                        ScheduleUtils.SetValue<object>(null, this.Parent.EventFields.RecurrenceID, childEvent);
                        ScheduleUtils.SetValue<object>(null, this.Parent.EventFields.FollowingID, childEvent);
                        if (this.Parent.UIStateValues.IsIgnoreOccurrence && !string.IsNullOrEmpty(Convert.ToString(this.Parent.GetValue(this.Parent.EventFields.RecurrenceException, childEvent), CultureInfo.InvariantCulture)))
                        {
                            var parentValue = this.Parent.EventsData.Find((T data) =>
                            {
                                return object.Equals(this.Parent.GetValue(this.Parent.EventFields.Id, data), parentId);
                            });

                            ScheduleUtils.SetValue(this.Parent.GetValue(this.Parent.EventFields.RecurrenceRule, parentValue).ToString(), this.Parent.EventFields.RecurrenceRule, childEvent);
                        }
                        else
                        {
                            ScheduleUtils.SetValue<string>(null, this.Parent.EventFields.RecurrenceException, childEvent);
                            editParams.DeletedRecords = editParams.DeletedRecords.Concat(allEvents).ToList();
                        }

                        // Run overlap check before queuing for save
                        if (!this.Parent.ActiveViewOptions.AllowOverlap)
                        {
                            List<T> overlapData = new List<T>();
                            overlapData.Add(childEvent);

                            // Cancel and throw if the edited range overlaps with another event
                            if (await this.Parent.EventBase.IsOverlapRange(overlapData, this.Parent.CurrentAction))
                            {
                                throw new OperationCanceledException();
                            }
                        }

                        this.ProcessTimezone(childEvent, true);
                        editParams.ChangedRecords.Add(childEvent);
                        this.Parent.UIStateValues.IsIgnoreOccurrence = false;
                        break;
                    case ActionType.EventRemove:
                        // Queue the entire series (parent + all events) for deletion
                        editParams.DeletedRecords = editParams.DeletedRecords.Concat(allEvents.Concat(new List<T> { parentEvent })).ToList();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Checks if the given event list includes at least one event with the block flag set.
        /// </summary>
        /// <param name="eventData">The list of event data to inspect.</param>
        /// <returns><c>true</c> if any event is flagged as a block event; otherwise, <c>false</c>.</returns>
        private bool IsBlockEvent(List<T> eventData)
        {
            return eventData.FindAll((T data) =>
            {
                return Convert.ToBoolean(this.Parent.GetValue(this.Parent.EventFields.IsBlock, data), null);
            }).Count != 0;
        }

        /// <summary>
        /// Generates a <see cref="Query"/> filtered to the currently rendered date range.
        /// </summary>
        /// <returns>A <see cref="Query"/> scoped to the active rendered date range.</returns>
        private Query GetQuery()
        {
            DateTime startDate = this.Parent.ActiveView.RenderDates.FirstOrDefault();
            DateTime endDate = this.Parent.ActiveView.RenderDates.LastOrDefault();
            endDate = endDate.AddDays(1);
            endDate = endDate.AddTicks(-1);
            return this.Parent.EventBase.GenerateQuery(startDate, endDate);
        }

        /// <summary>
        /// Invokes the data manager to save (insert, update, and/or delete) the given record collections.
        /// </summary>
        /// <param name="editParams">The save changes parameters containing added, changed, and deleted records.</param>
        /// <param name="query">The query scope for the save operation.</param>
        private async Task SaveChanges(SaveChanges<T> editParams, Query query)
        {
            await this.Parent.EventSettings.DataManager.SaveChanges(editParams.ChangedRecords, editParams.AddedRecords, editParams.DeletedRecords, this.Parent.EventFields.Id, null, this.Parent.EventSettings.Query?.FromTable, query);
        }

        /// <summary>
        /// Invokes the <see cref="ScheduleEvents{T}.ActionCompleted"/> callback with arguments derived from the save parameters,
        /// then refreshes the schedule data manager to update the view.
        /// </summary>
        /// <param name="editParams">The save changes parameters containing the added, changed, and deleted records.</param>
        /// <param name="actionType">The type of crud action that was performed.</param>
        private async Task TriggerActionComplete(SaveChanges<T> editParams, ActionType actionType)
        {
            if (this.Parent.Delegates?.ActionCompleted.HasDelegate == true)
            {
                ActionEventArgs<T> args = new ActionEventArgs<T>
                {
                    AddedRecords = editParams.AddedRecords,
                    ChangedRecords = editParams.ChangedRecords,
                    DeletedRecords = editParams.DeletedRecords,
                    ActionType = actionType,
                };
                await this.Parent.Delegates.ActionCompleted.InvokeAsync(args);
            }

            await this.Parent.EventBase.RefreshDataManager();
        }

        /// <summary>
        /// Invokes the <see cref="ScheduleEvents{T}.OnActionFailure"/> callback with the exception,
        /// then resets the spinner visibility.
        /// </summary>
        /// <param name="exception">The exception that triggered the failure.</param>
        private async Task TriggerActionFailure(Exception exception)
        {
            if (this.Parent.Delegates?.OnActionFailure.HasDelegate == true)
            {
                await this.Parent.Delegates.OnActionFailure.InvokeAsync(new ActionEventArgs<T> { Error = exception });
            }

            await this.Parent.HideSpinnerAsync();
        }
    }
}
