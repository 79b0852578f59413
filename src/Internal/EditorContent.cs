/*
 * Renders the body of the scheduler's appointment editor. The body is an EditForm bound to the
 * parent's appointment EditContext. It holds a field validator, then either a user-supplied editor
 * template or a built-in form: subject, location, start and end pickers, all-day and timezone
 * checkboxes, timezone dropdowns, a recurrence editor or repeat dialog, a resource row and a
 * description box. Each change handler updates a local mirror value and writes the new value into
 * EventData through ScheduleUtils.SetValue, keyed by the mapped field name. OnInitialized must run
 * first to set Fields and the attribute dictionaries; on the first render (IsFirst) UpdateFields
 * copies the event's values into the mirrors. Validation results go from FieldValidator to
 * ApplyFormValidation, which records them in the cascading SfSchedule's ErrorResult, calls the
 * client-side validation script and refreshes the captured ValidationTooltip.
 */
#nullable disable

using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Inputs;
using System.Linq.Expressions;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Buttons;
using System.Globalization;
using Syncfusion.Blazor.DropDowns;
using System.Linq;
using FirstDayOfWeek = Syncfusion.Blazor.Calendars.FirstDayOfWeek;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// EditorContent
    /// </summary>
    /// <typeparam name="TValue">Any modal type.</typeparam>
    public class EditorContent<TValue> : ComponentBase
    {
        #region Parameters

        /// <summary>
        /// Active View Options.
        /// </summary>
        [Parameter] public ActiveView ActiveViewOptions {  get; set; }

        /// <summary>
        /// CurrentAction
        /// </summary>
        [Parameter] public CurrentAction CurrentAction { get; set; }

        /// <summary>
        /// Event data.
        /// </summary>
        [Parameter] public TValue EventData { get; set; }

        /// <summary>
        /// IsFirst
        /// </summary>
        [Parameter] public bool IsFirst { get; set; }

        /// <summary>
        /// Cascading SfSchedule that supplies field mappings, settings, the shared ErrorResult and
        /// Position collections, JS interop and the timezone list. It is dereferenced without null
        /// checks, so this component has to be rendered inside an SfSchedule that cascades itself.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> parent { get; set; }

        #endregion Parameters

        #region Properties

        /// <summary>
        /// Assigned by the reference capture at the end of RenderFormContent, so it is null until
        /// that render has completed; ReApplyBatchFormValidation skips all its work while it is
        /// null.
        /// </summary>
        internal ValidationTooltip<TValue> ValidationRef { get; set; }

        /// <summary>
        /// Maps each editor role to a property name on TValue; set from parent.EventFields in
        /// OnInitialized. These names are the keys for GetValue and SetValue, the element IDs of
        /// the inputs and the keys of the validation rules.
        /// </summary>
        internal EventFieldsMapping Fields { get; set; }
        /// <summary>
        /// Bound to the start picker. OnInitialized seeds it with the parent's SelectedDate, and
        /// UpdateFields overwrites it with the event's start on the first render.
        /// </summary>
        internal DateTime StartTimeValue { get; set; }

        /// <summary>
        /// Attribute dictionaries splatted onto the subject, location and description text boxes;
        /// OnInitialized replaces them only when no editor template is set, otherwise they stay
        /// empty.
        /// </summary>
        private IDictionary<string, object> subjectAttributes { get; set; } = new Dictionary<string, object>();

        private IDictionary<string, object> locationAttributes { get; set; } = new Dictionary<string, object>();

        private IDictionary<string, object> descriptionAttributes { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Bound to the end picker; StartDateChanged recomputes it so the event's duration is kept
        /// when the start moves.
        /// </summary>
        internal DateTime EndTimeValue { get; set; }

        /// <summary>
        /// Recurrence rule passed to the recurrence editor or the repeat dialog; OnRuleChange
        /// compares against it so that an unchanged rule does nothing.
        /// </summary>
        internal string RecurrenceValue { get; set; }

        /// <summary>
        /// Drives both the all-day checkbox and whether the timezone checkbox and dropdown row are
        /// rendered at all.
        /// </summary>
        internal bool AllDayValue { get; set; }

        /// <summary>
        /// State of the timezone checkbox. UpdateFields does not set it, so it becomes true only
        /// through the checkbox's CheckedChanged callback; it decides whether the timezone
        /// dropdowns render.
        /// </summary>
        internal bool TimezoneValue { get; set; }

        /// <summary>
        /// Slot length in minutes: it is the pickers' Step, and StartDateChanged multiplies it by
        /// 60000 to get the default duration of a new event in milliseconds.
        /// </summary>
        internal int TimeDuration {  get; set; }

        /// <summary>
        /// Bound two-way to the start timezone dropdown; OnTimezoneChange fills it from the
        /// fallback chain or clears it to an empty string.
        /// </summary>
        internal string StartTimezoneValue {  get; set; }

        internal string EndTimezoneValue { get; set; }

        /// <summary>
        /// CSS class shared by both pickers. AllDayChange appends " disable-time", which the style
        /// block emitted in BuildRenderTree uses to hide the time icon.
        /// </summary>
        private string dateTimePickerclass { get; set; }

        /// <summary>
        /// Format string shared by both pickers: date only while all-day is checked, date plus time
        /// otherwise.
        /// </summary>
        private string dateTimeFormat { get; set; }

        private string subjectValue { get; set; }

        private string locationValue { get; set; }

        /// <summary>
        /// Last start and end chosen including the time of day. UpdateDateTime truncates the bound
        /// values to dates when all-day is checked and restores them from these fields when it is
        /// unchecked.
        /// </summary>
        private DateTime tempStart { get; set; }

        private DateTime tempEnd { get; set; }

        private string descriptionValue {  get; set; }

        /// <summary>
        /// Timezone last picked in the dropdown or loaded from the event. When the timezone
        /// checkbox is turned on, OnTimezoneChange prefers it over parent.Timezone and the local
        /// zone.
        /// </summary>
        private string tempStartTimezone {  get; set; }
    
        private string tempEndTimezone { get; set; }

        /// <summary>
        /// Latches true once the user interacts with the end timezone dropdown. Until then, every
        /// start timezone change is copied into the end timezone.
        /// </summary>
        private bool isEndTimezoneChange {  get; set; }

        private Dictionary<string, object> startTimeAttributes { get; set; } = new Dictionary<string, object>();

        private Dictionary<string, object> endTimeAttributes { get; set; } = new Dictionary<string, object>();

        private Dictionary<string, object> allDayAttributes { get; set; } = new Dictionary<string, object>();

        private Dictionary<string, object> timezoneAttributes { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Parameterless lambdas over the current EventData instance, built in ValidationRules and
        /// passed as ValueExpression so that EditForm validation can identify which field each
        /// input edits.
        /// </summary>
        private Expression<Func<string>> subjectExp { get; set; }
        private Expression<Func<string>> locationExp { get; set; }
        private Expression<Func<string>> descripExp { get; set; }
        private Expression<Func<DateTime>> startDateExp { get; set; }
        private Expression<Func<DateTime>> endDateExp { get; set; }

        /// <summary>
        /// Holds display labels, not property names, in the same mapping type; SetEditorTitles
        /// fills it, and the placeholders, titles and labels read it.
        /// </summary>
        private EventFieldsMapping editorTitles { get; set; }

        #endregion Properties

        #region Internal methods

        [Inject] private ISyncfusionStringLocalizer Localizer { get; set; }

        /// <summary>
        /// A failed result replaces any existing ErrorResult entry with the same FieldName, or is
        /// appended if there is none, and is then reported to the client script. A passing result
        /// for a field that had an error removes that entry and the field's Position entry, then
        /// refreshes the tooltip. A passing result for a field with no recorded error changes
        /// nothing.
        /// </summary>
        private async Task ApplyFormValidation(ValidationResult result)
        {
            if (!result.IsValid)
            {
                var isExist = parent.ErrorResult
                .FindIndex(x => x.FieldName == result.FieldName);
                if (isExist >= 0)
                {
                    parent.ErrorResult[isExist] = result;
                }
                else
                {
                    parent.ErrorResult.Add(result);
                }

                // Tells the client-side schedule script which field failed, using the parent's
                // dataId to identify the schedule instance.
                await parent.InvokeMethod("sfBlazor.Schedule.validation", parent.dataId, result.FieldName, false);
            }
            else if (result.IsValid && parent.ErrorResult.Any(x => x.FieldName == result.FieldName))
            {
                // Find returns the first entry with this field name, so only that one entry is
                // removed.
                parent.ErrorResult.Remove(parent.ErrorResult.Find(x => x.FieldName == result.FieldName));
                parent.Position.Remove(result.FieldName);
                ValidationRef.CallStateHasChanged();
            }
        }

        /// <summary>
        /// Copies every mapped field of the event into the local mirror properties through
        /// parent.GetValue. Start, end and the two timezones are also copied into the temp fields
        /// that UpdateDateTime and OnTimezoneChange fall back to. It runs from RenderFormContent
        /// only while IsFirst is true.
        /// </summary>
        private void UpdateFields(TValue eventData)
        {
            subjectValue = Convert.ToString(parent.GetValue(Fields.Subject, eventData));
            locationValue = Convert.ToString(parent.GetValue(Fields.Location, eventData));
            tempStart = StartTimeValue = Convert.ToDateTime(parent.GetValue(Fields.StartTime, eventData));
            tempEnd = EndTimeValue = Convert.ToDateTime(parent.GetValue(Fields.EndTime, eventData));
            // The timezones use ?.ToString(), so a missing value stays null instead of becoming
            // text; the ?? fallbacks in OnTimezoneChange rely on that null.
            var startTz = parent.GetValue(Fields.StartTimezone, eventData)?.ToString();
            string tempStartTz = startTz; StartTimezoneValue = startTz; tempStartTimezone = tempStartTz;
            var endTz = parent.GetValue(Fields.EndTimezone, eventData)?.ToString();
            string tempEndTz = endTz; EndTimezoneValue = endTz; tempEndTimezone = tempEndTz;
            AllDayValue = Convert.ToBoolean(parent.GetValue(Fields.IsAllDay, eventData));
            descriptionValue = Convert.ToString(parent.GetValue(Fields.Description, eventData));
            RecurrenceValue = Convert.ToString(parent.GetValue(Fields.RecurrenceRule, eventData));
        }

        /// <summary>
        /// Updates the mirror that feeds the text box's Value, then writes the same string into the
        /// event under the mapped subject property. LocationChanged and DescChanged below follow
        /// the same pattern.
        /// </summary>
        private void SubjectChanged(string newValue)
        {
            subjectValue = newValue;
            TValue eventData = EventData;
            ScheduleUtils.SetValue<string>(newValue, Fields.Subject, eventData);
        }

        private void LocationChanged(string newValue)
        {
            locationValue = newValue;
            TValue eventData = EventData;
            ScheduleUtils.SetValue<string>(newValue, Fields.Location, eventData);
        }

        private void DescChanged(string newValue)
        {
            descriptionValue = newValue;
            TValue eventData = EventData;
            ScheduleUtils.SetValue<string>(newValue, Fields.Description, eventData);
        }

        /// <summary>
        /// Moves the start and shifts the end so that the duration is preserved. For Add, the
        /// duration is TimeDuration minutes; for example, 30 gives 1,800,000 ms, so a start of
        /// 10:00 gives an end of 10:30. Otherwise the current span is kept; for example,
        /// 09:00–10:15 is 75 minutes, so a new start of 14:00 gives 15:15. Both values are written
        /// into the event.
        /// </summary>
        private void StartDateChanged(DateTime newValue)
        {
            double duration = 0D;

            if (CurrentAction == CurrentAction.Add)
                duration = (60000 * TimeDuration);
            else
            {
                // The span must be measured before StartTimeValue is reassigned below, or it would
                // be computed against the new start.
                TimeSpan eventDuration = EndTimeValue - StartTimeValue;
                // Converts to whole milliseconds; any sub-millisecond part of the span is rounded
                // away.
                duration = Convert.ToInt64(eventDuration.TotalMilliseconds);
            }

            StartTimeValue = tempStart = newValue;
            EndTimeValue = tempEnd = StartTimeValue.AddMilliseconds(duration);
            TValue eventData = EventData;
            ScheduleUtils.SetValue<DateTime>(newValue, Fields.StartTime, eventData);
            eventData = EventData;
            ScheduleUtils.SetValue<DateTime>(EndTimeValue, Fields.EndTime, eventData);
        }

        /// <summary>
        /// Only the end moves; the start is left alone, so the duration changes to match whatever
        /// end the user picked.
        /// </summary>
        private void EndDateChanged(DateTime newValue)
        {
            EndTimeValue = tempEnd = newValue;
            if (EventData != null)
            {
                TValue eventData = EventData;
                ScheduleUtils.SetValue<DateTime>(newValue, Fields.EndTime, eventData);
            }
        }

        /// <summary>
        /// Ignores a value equal to the current rule. After storing a new rule, it re-sends the
        /// validation state of every field that is already failing, so those markers are applied
        /// again after the change.
        /// </summary>
        private async Task OnRuleChange(string newValue)
        {
            if (RecurrenceValue != newValue)
            {
                RecurrenceValue = newValue;
                if (EventData != null)
                {
                    TValue eventData = EventData;
                    ScheduleUtils.SetValue<string>(newValue, Fields.RecurrenceRule, eventData);
                }
                if (parent.ErrorResult.Any())
                {
                    await ReApplyBatchFormValidation(parent.ErrorResult);
                }
            }
        }

#nullable enable
        /// <summary>
        /// Refreshes the tooltip once, then calls the client validation script for each recorded
        /// result in turn, awaiting each call. Nothing happens if the tooltip reference has not
        /// been captured yet.
        /// </summary>
        private async Task ReApplyBatchFormValidation(IEnumerable<ValidationResult> results)
        {
            if (ValidationRef != null)
            {
                ValidationRef.CallStateHasChanged();
                foreach (ValidationResult result in results)
                {
                    await parent.InvokeMethod("sfBlazor.Schedule.validation", parent.dataId, result.FieldName, false);
                }
            }
        }

#nullable disable

        /// <summary>
        /// "TimeFormat" returns the parent's time format, and "DateFormat" returns the view's
        /// DateFormat or, failing that, the culture's short date pattern. Any other argument, such
        /// as "DateTimeFormat", joins the two with a space. For example, with no view format, en-US
        /// culture ("M/d/yyyy") and a time format of "h:mm tt", the result is "M/d/yyyy h:mm tt".
        /// </summary>
        private string GetFormat(string format)
        {
            CultureInfo cultureInfo = Syncfusion.Blazor.Internal.Intl.GetCulture(null);
            string dateFormat = ActiveViewOptions.DateFormat ?? cultureInfo.DateTimeFormat.ShortDatePattern;
            string dateTimeFormat = dateFormat + " " + parent.FormatedTimeStr;
            if (format == "TimeFormat")
                dateTimeFormat = parent.FormatedTimeStr;
            if (format == "DateFormat")
                dateTimeFormat = dateFormat;
            return dateTimeFormat;
        }

        /// <summary>
        /// Handles user toggling of the all-day checkbox. It stores the flag in the event, switches
        /// the picker class and format through AllDayChange and, for new events only, adjusts the
        /// times through UpdateDateTime; existing events keep their times.
        /// </summary>
        private void OnAllDayChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
        {
            if (EventData != null)
            {
                TValue eventData = EventData;
                ScheduleUtils.SetValue<bool>(args.Checked, Fields.IsAllDay, eventData);
            }

            AllDayChange(args.Checked);

            if (CurrentAction == CurrentAction.Add)
                UpdateDateTime(args.Checked);
        }

        /// <summary>
        /// Internal so it can also be called from outside this component. Checking it appends the
        /// class that hides the time icon and switches to a date-only format. Unchecking it resets
        /// the class to the parent's CssClass, which drops any appended suffix, and restores the
        /// date-time format.
        /// </summary>
        internal void AllDayChange(bool check)
        {
            if(EventData != null)
            {
                TValue eventData = EventData;
                ScheduleUtils.SetValue<bool>(check, parent.EventFields.IsAllDay, eventData);
            }
            if (check)
            {
                dateTimePickerclass += " disable-time";
                dateTimeFormat = GetFormat("DateFormat");
            }
            else
            {
                dateTimePickerclass = parent.CssClass;
                dateTimeFormat = GetFormat("DateTimeFormat");
            }
        }

        /// <summary>
        /// When checked, the pickers show midnight of the saved dates; for example, 10:30 becomes
        /// 00:00 of the same day, while tempStart keeps 10:30 so that unchecking restores it. This
        /// branch updates only the mirrors, not the event. When unchecking after a click on an
        /// all-day cell, the start moves to the work-hours start time and, if a time scale interval
        /// exists, the end becomes start plus Interval/SlotCount minutes. For example, with an
        /// interval of 60 and 2 slots that is 30 minutes, so 09:00–09:30, and both values are
        /// written into the event.
        /// </summary>
        private void UpdateDateTime(bool check)
        {
            if (check)
            {
                StartTimeValue = tempStart.Date;
                EndTimeValue = tempEnd.Date;
            }
            else
            {
                StartTimeValue = tempStart;
                EndTimeValue = tempEnd;

                if (parent.ActiveCellData != null && parent.ActiveCellData.IsAllDay)
                {
                    DateTime time = ScheduleUtils.GetStartEndTime(parent.WorkHours?.Start);
                    // Rebuilds the date from tempStart with only the time of day taken from the
                    // work-hours start, marked as local time.
                    StartTimeValue = new DateTime(tempStart.Year, tempStart.Month, tempStart.Day, time.Hour, time.Minute, time.Second, DateTimeKind.Local);

                    if (parent.ActiveViewOptions?.TimeScale?.Interval !=null)
                    {
                        // Without a time scale interval, EndTimeValue keeps the tempEnd value
                        // restored above.
                        EndTimeValue = StartTimeValue + new TimeSpan(TimeSpan.TicksPerMinute * (parent.ActiveViewOptions.TimeScale.Interval / parent.ActiveViewOptions.TimeScale.SlotCount));
                    }
                    TValue eventData = EventData;
                    ScheduleUtils.SetValue<DateTime>(StartTimeValue, Fields.StartTime, eventData);
                    eventData = EventData;
                    ScheduleUtils.SetValue<DateTime>(EndTimeValue, Fields.EndTime, eventData);
                }
            }
        }

        /// <summary>
        /// While a picker popup is open the parent's IsPreventSave is set, which the parent can
        /// check to hold back saving.
        /// </summary>
        private void OnDateTimePickerOpen(Syncfusion.Blazor.Calendars.PopupObjectArgs args)
        {
            parent.IsPreventSave = true;
        }

        /// <summary>
        /// The flag is cleared only after yielding once, so it stays set for any work queued ahead
        /// of this continuation.
        /// </summary>
        private async Task OnDateTimePickerClose(Syncfusion.Blazor.Calendars.PopupObjectArgs args)
        {
            await Task.Yield();
            parent.IsPreventSave = false;
        }

        /// <summary>
        /// StartTimezoneValue itself is updated by the dropdown's two-way binding; this handler
        /// records the pick in tempStartTimezone and writes it into the event. Until the user has
        /// changed the end timezone, the end zone, its mirrors and the event's end field follow the
        /// start.
        /// </summary>
        private void OnStartTimezoneChange(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string,TimezoneFields> args)
        {
            if (!isEndTimezoneChange)
            {
                if (EventData != null)
                {
                    TValue eventData = EventData;
                    ScheduleUtils.SetValue<string>(args.Value, Fields.EndTimezone, eventData);
                }
                tempEndTimezone = EndTimezoneValue = args.Value;
            }
            tempStartTimezone = args.Value;
            if (EventData != null)
            {
                TValue eventData = EventData;
                ScheduleUtils.SetValue<string>(args.Value, Fields.StartTimezone, eventData);
            }
        }

        /// <summary>
        /// The latch only moves from false to true, and only on a user-driven change
        /// (IsInteracted), so programmatic value changes never stop the start-to-end copying.
        /// </summary>
        private void OnEndTimezoneChange(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, TimezoneFields> args)
        {
            isEndTimezoneChange = isEndTimezoneChange ? isEndTimezoneChange : args.IsInteracted;
            tempEndTimezone = args.Value;
            if (EventData != null)
            {
                TValue eventData = EventData;
                ScheduleUtils.SetValue<string>(args.Value, Fields.EndTimezone, eventData);
            }
        }

        /// <summary>
        /// Turning the checkbox on fills both zones, in order of preference, from the saved pick,
        /// then parent.Timezone, then the local zone; for example, with no pick and no schedule
        /// timezone, both become TimeZoneInfo.Local.Id. Turning it off clears both to empty
        /// strings, not null, in the mirrors and the event. The temp fields are kept, so turning it
        /// on again restores the earlier picks. After a yield, any recorded validation errors are
        /// re-sent.
        /// </summary>
        private async Task OnTimezoneChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
        {
            if (args.Checked)
            {
                // Adds the local zone to the shared list when there is no saved pick and the list
                // contains neither the schedule timezone nor the local zone. This lets the default
                // chosen below appear as an option in the dropdown.
                if (string.IsNullOrEmpty(tempStartTimezone) && parent.TimezoneDataSource.FirstOrDefault(x => x.Value.Equals(parent.Timezone) || x.Value.Equals(TimeZoneInfo.Local.Id)) == null)
                {
                    parent.TimezoneDataSource.Add(new TimezoneFields { Value = TimeZoneInfo.Local.Id, Text = TimeZoneInfo.Local.DisplayName });
                }
                StartTimezoneValue = tempStartTimezone ?? parent.Timezone ?? TimeZoneInfo.Local.Id;
                EndTimezoneValue = tempEndTimezone ?? parent.Timezone ?? TimeZoneInfo.Local.Id;
                if (EventData != null)
                {
                    TValue eventData = EventData;
                    ScheduleUtils.SetValue<string>(StartTimezoneValue, Fields.StartTimezone, eventData);
                    eventData = EventData;
                    ScheduleUtils.SetValue<string>(EndTimezoneValue, Fields.EndTimezone, eventData);
                }
            }
            else
            {
                StartTimezoneValue = EndTimezoneValue = string.Empty;
                if (EventData != null)
                {
                    TValue eventData = EventData;
                    ScheduleUtils.SetValue<string>(string.Empty, Fields.StartTimezone, eventData);
                    eventData = EventData;
                    ScheduleUtils.SetValue<string>(string.Empty, Fields.EndTimezone, eventData);
                }
            }
            await Task.Yield();
            if (parent.ErrorResult.Any())
            {
                await ReApplyBatchFormValidation(parent.ErrorResult);
            }
        }
        /// <summary>
        /// Each label is the configured field Title if set, otherwise a localized default.
        /// OnInitialized calls it before building the attribute dictionaries, which read these
        /// labels.
        /// </summary>
        private void SetEditorTitles()
        {
            editorTitles = new EventFieldsMapping
            {
                Subject = parent.EventSettings.ScheduleField.FieldSubject.Title ?? Localizer.GetText("Schedule_Subject"),
                StartTime = parent.EventSettings.ScheduleField.FieldStartTime.Title ?? Localizer.GetText("Schedule_Start"),
                EndTime = parent.EventSettings.ScheduleField.FieldEndTime.Title ?? Localizer.GetText("Schedule_End"),
                StartTimezone = parent.EventSettings.ScheduleField.FieldStartTimezone.Title ?? Localizer.GetText("Schedule_StartTimezone"),
                EndTimezone = parent.EventSettings.ScheduleField.FieldEndTimezone.Title ?? Localizer.GetText("Schedule_EndTimezone"),
                Location = parent.EventSettings.ScheduleField.FieldLocation.Title ?? Localizer.GetText("Schedule_Location"),
                Description = parent.EventSettings.ScheduleField.FieldDescription.Title ?? Localizer.GetText("Schedule_Description"),
                IsAllDay = parent.EventSettings.ScheduleField.FieldIsAllDay.Title ?? Localizer.GetText("Schedule_AllDay"),
                RecurrenceRule = parent.EventSettings.ScheduleField.FieldRecurrenceRule.Title ?? Localizer.GetText("Schedule_Repeat"),
            };
        }

        /// <summary>
        /// Builds the rules passed to FieldValidator, keyed by mapped property name, for each field
        /// whose settings carry a Validation object. It also sets the ValueExpression lambdas,
        /// which read the property on the EventData instance captured as a constant. Text fields
        /// get an expression only when their current value is non-null; the date fields always get
        /// one. It runs on every render of the form, and the mapped names must be distinct because
        /// Dictionary.Add rejects a duplicate key.
        /// </summary>
        private IDictionary<string, object> ValidationRules()
        {
            IDictionary<string, object> rules = new Dictionary<string, object>();
            ConstantExpression constantExpression = Expression.Constant(EventData, typeof(TValue));
#nullable enable
            ValidationRules? validationRules;
            if (parent.EventSettings.ScheduleField.FieldSubject.Validation is not null)
            {
                if (parent.GetValue(Fields.Subject, EventData) is not null)
                {
                    // Expression.Property requires Fields.Subject to name a property of TValue; it
                    // throws if there is no such property.
                    MemberExpression subjectExpression = Expression.Property(constantExpression, Fields.Subject);
                    subjectExp = Expression.Lambda<Func<string>>(subjectExpression, new ParameterExpression[0]);
                }
                validationRules = parent.EventSettings.ScheduleField.FieldSubject.Validation;
                if (validationRules != null)
                {
                    // The rules object is stored as a dictionary, the form the FieldValidator
                    // receives through its ValidationRules parameter.
                    rules.Add(Fields.Subject, validationRules.ToDictionary());
                }
                else
                {
                    rules.Add(Fields.Subject, parent.EventSettings.ScheduleField.FieldSubject.Validation);
                }
            }

            if (parent.EventSettings.ScheduleField.FieldDescription.Validation is not null)
            {
                if (parent.GetValue(Fields.Description, EventData) is not null)
                {
                    MemberExpression descriptionExpression = Expression.Property(constantExpression, Fields.Description);
                    descripExp = Expression.Lambda<Func<string>>(descriptionExpression, new ParameterExpression[0]);
                }
                validationRules = parent.EventSettings.ScheduleField.FieldDescription.Validation;
                if (validationRules != null)
                {
                    rules.Add(Fields.Description, validationRules.ToDictionary());
                }
                else
                {
                    rules.Add(Fields.Description, parent.EventSettings.ScheduleField.FieldDescription.Validation);
                }
            }

            if (parent.EventSettings.ScheduleField.FieldLocation.Validation is not null)
            {
                if (parent.GetValue(Fields.Location, EventData) is not null)
                {
                    MemberExpression locationExpression = Expression.Property(constantExpression, Fields.Location);
                    locationExp = Expression.Lambda<Func<string>>(locationExpression, new ParameterExpression[0]);
                }
                validationRules = parent.EventSettings.ScheduleField.FieldLocation.Validation;
                if (validationRules != null)
                {
                    rules.Add(Fields.Location, validationRules.ToDictionary());
                }
                else
                {
                    rules.Add(Fields.Location, parent.EventSettings.ScheduleField.FieldLocation.Validation);
                }
            }

            if (parent.EventSettings.ScheduleField.FieldStartTime.Validation is not null)
            {
                // Date fields get their ValueExpression as soon as validation is configured,
                // without the null check used for the text fields.
                MemberExpression startDateExpression = Expression.Property(constantExpression, Fields.StartTime);
                startDateExp = Expression.Lambda<Func<DateTime>>(startDateExpression, new ParameterExpression[0]);
                validationRules = parent.EventSettings.ScheduleField.FieldStartTime.Validation;
                if (validationRules != null)
                {
                    rules.Add(Fields.StartTime, validationRules.ToDictionary());
                }
                else
                {
                    rules.Add(Fields.StartTime, parent.EventSettings.ScheduleField.FieldStartTime.Validation);
                }
            }

            if (parent.EventSettings.ScheduleField.FieldEndTime.Validation is not null)
            {
                MemberExpression endDateExpression = Expression.Property(constantExpression, Fields.EndTime);
                endDateExp = Expression.Lambda<Func<DateTime>>(endDateExpression, new ParameterExpression[0]);
                validationRules = parent.EventSettings.ScheduleField.FieldEndTime.Validation;
                if (validationRules != null)
                {
                    rules.Add(Fields.EndTime, validationRules.ToDictionary());
                }
                else
                {
                    rules.Add(Fields.EndTime, parent.EventSettings.ScheduleField.FieldEndTime.Validation);
                }
            }

            return rules;
        }
#nullable disable
        #endregion Internal methods

        #region Override methods
        /// <inheritdoc/>
        protected override void OnInitialized()
        {
            // The order matters: labels first, then the parent resolves its event field mapping
            // before Fields reads it. The attribute dictionaries and initial picker values are set
            // only when no editor template is supplied.
            base.OnInitialized();
            SetEditorTitles();
            parent.SetEventFields();
            Fields = parent.EventFields;
            if (((ISchedule)this.parent).ScheduleTemplates.EditorTemplate == null)
            {
                subjectAttributes = new Dictionary<string, object>{
                    { "class","e-subject e-field"},
                    { "EnableRtl",parent.EnableRtl},
                    { "aria-labelledby", Fields.Subject },
                    { "title", editorTitles.Subject }
                };

                locationAttributes = new Dictionary<string, object>{
                    { "class","e-location e-field"},
                    { "EnableRtl",parent.EnableRtl},
                    { "aria-labelledby", Fields.Location },
                    { "title", editorTitles.Location }
                };

                descriptionAttributes = new Dictionary<string, object>{
                    { "class","e-description e-field"},
                    { "EnableRtl",parent.EnableRtl},
                    { "aria-labelledby", Fields.Description },
                    { "title", editorTitles.Description }
                };

                startTimeAttributes = new Dictionary<string, object>{
                    { "class","e-start e-field"},
                    { "EnableRtl",parent.EnableRtl},
                    { "aria-labelledby", Fields.StartTime },
                    { "title", parent.EventSettings.ScheduleField.FieldStartTime.Title ?? Localizer.GetText("Schedule_StartTime") }
                };

                endTimeAttributes = new Dictionary<string, object>{
                    { "class","e-end e-field"},
                    { "EnableRtl",parent.EnableRtl},
                    { "aria-labelledby", Fields.EndTime },
                    { "title", parent.EventSettings.ScheduleField.FieldEndTime.Title ?? Localizer.GetText("Schedule_EndTime")}
                };

                allDayAttributes = new Dictionary<string, object>{
                    { "EnableRtl",parent.EnableRtl},
                    { "title", editorTitles.IsAllDay }
                };

                timezoneAttributes = new Dictionary<string, object>{
                    { "EnableRtl",parent.EnableRtl},
                    { "title", Localizer.GetText("Schedule_Timezone") }
                };

                if(this.EventData != null)
                {
                    // Both pickers start at the parent's SelectedDate; on the first render with
                    // IsFirst, UpdateFields replaces these with the event's own times.
                    this.StartTimeValue = this.parent.SelectedDate;
                    this.EndTimeValue = this.parent.SelectedDate;
                    this.dateTimePickerclass = this.parent.CssClass;
                    // With a view DateFormat this joins that format and the time format; otherwise
                    // GetFormat builds the default date-time pattern.
                    this.dateTimeFormat = this.ActiveViewOptions.DateFormat != null ? ActiveViewOptions.DateFormat + " " + GetFormat("TimeFormat") : GetFormat("DateTimeFormat");
                }  
            }
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The wrapper div is always emitted, but the form appears only when there is an event
            // to edit. The form uses the EditContext owned by the parent's editor window, so
            // validation state is shared with that window. Sequence numbers are fixed per call
            // site, as Blazor's diffing requires.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-form-container");
            if (EventData != null)
            {
                builder.OpenComponent<EditForm>(2);
                builder.AddAttribute(3, "EditContext", parent.EditorWindowRef.AppointmentContext);
                builder.AddAttribute(4, "class", "e-schedule-form e-lib e-formvalidator");
                builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => RenderFormContent(formBuilder)));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(213, "\r\n");
            // Hides the time icon of any date-time picker wrapper carrying the disable-time class
            // that AllDayChange adds.
            builder.AddMarkupContent(214, "<style>\r\n    .e-datetime-wrapper.disable-time .e-input-group-icon.e-time-icon {\r\n        display: none;\r\n    }\r\n</style>");
        }
        #endregion Override methods

        #region Rendering

        /// <summary>
        /// Emits the validators first, then the template or the built-in form, and last the
        /// tooltip. The tooltip is rendered on both paths, so validation feedback also works with a
        /// custom editor template.
        /// </summary>
        private void RenderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(6);
            builder.CloseComponent();
            builder.AddMarkupContent(7, "\r\n            ");
            builder.OpenComponent<FieldValidator<TValue>>(8);
            // Each per-field result from FieldValidator is routed to ApplyFormValidation; the
            // rules dictionary is rebuilt on every render.
            builder.AddAttribute(9, "OnValidated", new Action<ValidationResult>(async args => await ApplyFormValidation(args)));
            builder.AddAttribute(10, "ValidationRules", ValidationRules());
            builder.CloseComponent();

            ISchedule schedule = parent;
            if (schedule.ScheduleTemplates.EditorTemplate != null)
            {
                builder.AddContent(11, schedule.ScheduleTemplates.EditorTemplate(EventData));
            }
            else
            {
                // Mirrors are loaded from the event only on the first render, so later re-renders
                // keep whatever the user has already typed or picked. The parent's IsEditor flag
                // is cleared at the same point.
                if (IsFirst)
                {
                    UpdateFields(EventData);
                    parent.IsEditor = false;
                }

                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "e-dialog-parent");

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "e-title-location-row");
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "e-subject-container");
                builder.OpenComponent<SfTextBox>(18);
                builder.AddAttribute(19, "ID", Fields.Subject);
                builder.AddMultipleAttributes(20, subjectAttributes);
                builder.AddAttribute(21, "FloatLabelType", FloatLabelType.Always);
                builder.AddAttribute(22, "Value", subjectValue);
                // The change callback both updates the mirror and writes into EventData, so the
                // event object holds the edit as soon as it is made.
                builder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string>(this, SubjectChanged));
                builder.AddAttribute(24, "ValueExpression", subjectExp);
                builder.AddAttribute(25, "Placeholder", editorTitles.Subject);
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(26, "\r\n                        ");
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "e-location-container");
                builder.OpenComponent<SfTextBox>(29);
                builder.AddAttribute(30, "ID", Fields.Location);
                builder.AddMultipleAttributes(31, locationAttributes);
                builder.AddAttribute(32, "FloatLabelType", FloatLabelType.Always);
                builder.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, LocationChanged));
                builder.AddAttribute(34, "ValueExpression", locationExp);
                builder.AddAttribute(35, "Placeholder", editorTitles.Location);
                builder.AddAttribute(36, "Value", locationValue);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(37, "\r\n                    ");

                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "e-start-end-row");
                builder.OpenElement(40, "div");
                builder.AddAttribute(41, "class", "e-start-container");
                // Start picker limited to the parent's MinDate and MaxDate, with a step of
                // TimeDuration minutes. Its child content attaches the popup open and close
                // handlers that toggle IsPreventSave; the end picker below is wired the same way.
                builder.OpenComponent<SfDateTimePicker<DateTime>>(42);
                builder.AddAttribute(43, "ID", Fields.StartTime);
                builder.AddAttribute(44, "EnableRtl", parent.EnableRtl);
                builder.AddAttribute(45, "FloatLabelType", FloatLabelType.Always);
                builder.AddAttribute(46, "Value", StartTimeValue);
                builder.AddAttribute(47, "HtmlAttributes", startTimeAttributes);
                builder.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, StartDateChanged));
                builder.AddAttribute(49, "ValueExpression", startDateExp);
                builder.AddAttribute(50, "CssClass", dateTimePickerclass);
                builder.AddAttribute(51, "Min", parent.MinDate);
                builder.AddAttribute(52, "Max", parent.MaxDate);
                builder.AddAttribute(53, "Placeholder", editorTitles.StartTime);
                builder.AddAttribute(54, "Format", dateTimeFormat);
                builder.AddAttribute(55, "Step", TimeDuration);
                builder.AddAttribute(56, "TimeFormat", parent.FormatedTimeStr);
                builder.AddAttribute(57, "FirstDayOfWeek", ActiveViewOptions.FirstDayOfWeek);
                builder.AddAttribute(58, "ChildContent", (RenderFragment)(pickerBuilder =>
                {
                    pickerBuilder.OpenComponent<DateTimePickerEvents<DateTime>>(59);
                    pickerBuilder.AddAttribute(60, "OnOpen", EventCallback.Factory.Create<Syncfusion.Blazor.Calendars.PopupObjectArgs>(this, OnDateTimePickerOpen));
                    pickerBuilder.AddAttribute(61, "OnClose", EventCallback.Factory.Create<Syncfusion.Blazor.Calendars.PopupObjectArgs>(this, OnDateTimePickerClose));
                    pickerBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(62, "\r\n                        ");
                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "e-end-container");
                builder.OpenComponent<SfDateTimePicker<DateTime>>(65);
                builder.AddAttribute(66, "ID", Fields.EndTime);
                builder.AddAttribute(67, "EnableRtl", parent.EnableRtl);
                builder.AddAttribute(68, "FloatLabelType", FloatLabelType.Always);
                builder.AddAttribute(69, "Value", EndTimeValue);
                builder.AddAttribute(70, "HtmlAttributes", endTimeAttributes);
                builder.AddAttribute(71, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, EndDateChanged));
                builder.AddAttribute(72, "ValueExpression", endDateExp);
                builder.AddAttribute(73, "CssClass", dateTimePickerclass);
                builder.AddAttribute(74, "Min", parent.MinDate);
                builder.AddAttribute(75, "Max", parent.MaxDate);
                builder.AddAttribute(76, "Placeholder", editorTitles.EndTime);
                builder.AddAttribute(77, "Format", dateTimeFormat);
                builder.AddAttribute(78, "Step", TimeDuration);
                builder.AddAttribute(79, "TimeFormat", parent.FormatedTimeStr);
                builder.AddAttribute(80, "FirstDayOfWeek", ActiveViewOptions.FirstDayOfWeek);
                builder.AddAttribute(81, "ChildContent", (RenderFragment)(pickerBuilder =>
                {
                    pickerBuilder.OpenComponent<DateTimePickerEvents<DateTime>>(82);
                    pickerBuilder.AddAttribute(83, "OnOpen", EventCallback.Factory.Create<Syncfusion.Blazor.Calendars.PopupObjectArgs>(this, OnDateTimePickerOpen));
                    pickerBuilder.AddAttribute(84, "OnClose", EventCallback.Factory.Create<Syncfusion.Blazor.Calendars.PopupObjectArgs>(this, OnDateTimePickerClose));
                    pickerBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(85, "\r\n                    ");

                builder.OpenElement(86, "div");
                builder.AddAttribute(87, "class", "e-all-day-time-zone-row");
                builder.OpenElement(88, "div");
                builder.AddAttribute(89, "class", "e-all-day-container");
                // The all-day checkbox has two callbacks: ValueChange runs OnAllDayChange to
                // update the event and the pickers, while CheckedChanged updates the AllDayValue
                // mirror that controls the timezone rows.
                builder.OpenComponent<SfCheckBox<bool>>(90);
                builder.AddAttribute(91, "Name", Fields.IsAllDay);
                builder.AddAttribute(92, "EnableRtl", parent.EnableRtl);
                builder.AddAttribute(93, "CssClass", "e-all-day e-field " + parent.CssClass);
                builder.AddAttribute(94, "HtmlAttributes", allDayAttributes);
                builder.AddAttribute(95, "Label", editorTitles.IsAllDay);
                builder.AddAttribute(96, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, OnAllDayChange));
                builder.AddAttribute(97, "Checked", AllDayValue);
                builder.AddAttribute(98, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => AllDayValue = value));
                builder.AddAttribute(99, "CheckedExpression", (Expression<Func<bool>>)(() => AllDayValue));
                builder.CloseComponent();
                builder.CloseElement();
                // The timezone checkbox is offered only for events that are not all-day.
                if (!AllDayValue)
                {
                    string timezoneLabel = Localizer.GetText("Schedule_Timezone");
                    builder.OpenElement(100, "div");
                    builder.AddAttribute(101, "class", "e-time-zone-container");
                    builder.OpenComponent<SfCheckBox<bool>>(102);
                    builder.AddAttribute(103, "Name", timezoneLabel);
                    builder.AddAttribute(104, "EnableRtl", parent.EnableRtl);
                    builder.AddAttribute(105, "CssClass", "e-time-zone e-field " + parent.CssClass);
                    builder.AddAttribute(106, "HtmlAttributes", timezoneAttributes);
                    builder.AddAttribute(107, "Label", timezoneLabel);
                    builder.AddAttribute(108, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, OnTimezoneChange));
                    builder.AddAttribute(109, "Checked", TimezoneValue);
                    builder.AddAttribute(110, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => TimezoneValue = value));
                    builder.AddAttribute(111, "CheckedExpression", (Expression<Func<bool>>)(() => TimezoneValue));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();

                // The dropdown pair appears only when the timezone checkbox is on and the event is
                // not all-day.
                if (!AllDayValue && TimezoneValue)
                {
                    builder.OpenElement(112, "div");
                    builder.AddAttribute(113, "class", "e-time-zone-row e-enable");
                    builder.OpenElement(114, "div");
                    builder.AddAttribute(115, "class", "e-start-time-zone-container");
                    builder.OpenComponent<SfDropDownList<string, TimezoneFields>>(116);
                    builder.AddAttribute(117, "FloatLabelType", FloatLabelType.Always);
                    builder.AddAttribute(118, "AllowFiltering", true);
                    builder.AddAttribute(119, "FilterBarPlaceholder", Localizer.GetText("Schedule_SearchTimezone"));
                    builder.AddAttribute(120, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
                    // Uses the same list that OnTimezoneChange may add the local zone to.
                    builder.AddAttribute(121, "DataSource", (IEnumerable<TimezoneFields>)parent.TimezoneDataSource);
                    builder.AddAttribute(122, "EnableRtl", parent.EnableRtl);
                    builder.AddAttribute(123, "CssClass", parent.CssClass);
                    builder.AddAttribute(124, "Placeholder", editorTitles.StartTimezone);
                    builder.AddAttribute(125, "PopupHeight", "230px");
                    builder.AddAttribute(126, "Value", StartTimezoneValue);
                    // The two-way binding keeps StartTimezoneValue current; writing into the event
                    // and the start-to-end copying happen in the ValueChange handler attached
                    // below.
                    builder.AddAttribute(127, "ValueChanged", EventCallback.Factory.Create<string>(this, value => StartTimezoneValue = value));
                    builder.AddAttribute(128, "ValueExpression", (Expression<Func<string>>)(() => StartTimezoneValue));
                    builder.AddAttribute(129, "ChildContent", (RenderFragment)(listBuilder =>
                    {
                        listBuilder.OpenComponent<DropDownListTemplates<TimezoneFields>>(130);
                        listBuilder.AddAttribute(131, "NoRecordsTemplate", (RenderFragment)(templateBuilder => templateBuilder.AddContent(132, Localizer.GetText("Schedule_NoRecords"))));
                        listBuilder.AddAttribute(133, "ItemTemplate", (RenderFragment<TimezoneFields>)(item => itemBuilder =>
                        {
                            itemBuilder.OpenElement(134, "div");
                            itemBuilder.AddAttribute(135, "class", "e-editor-content-item-template");
                            itemBuilder.AddAttribute(136, "title", item.Text);
                            itemBuilder.AddContent(137, item.Text);
                            itemBuilder.CloseElement();
                        }));
                        listBuilder.CloseComponent();
                        listBuilder.AddMarkupContent(138, "\r\n                                    ");
                        listBuilder.OpenComponent<DropDownListFieldSettings>(139);
                        listBuilder.AddAttribute(140, "Value", "Value");
                        listBuilder.AddAttribute(141, "Text", "Text");
                        listBuilder.CloseComponent();
                        listBuilder.AddMarkupContent(142, "\r\n                                    ");
                        listBuilder.OpenComponent<DropDownListEvents<string, TimezoneFields>>(143);
                        // Routes user and programmatic value changes to OnStartTimezoneChange,
                        // which may also set the end zone.
                        listBuilder.AddAttribute(144, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, TimezoneFields>>(this, OnStartTimezoneChange));
                        listBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.AddMarkupContent(145, "\r\n                            ");
                    builder.OpenElement(146, "div");
                    builder.AddAttribute(147, "class", "e-end-time-zone-container");
                    builder.OpenComponent<SfDropDownList<string, TimezoneFields>>(148);
                    builder.AddAttribute(149, "FloatLabelType", FloatLabelType.Always);
                    builder.AddAttribute(150, "AllowFiltering", true);
                    builder.AddAttribute(151, "FilterBarPlaceholder", Localizer.GetText("Schedule_SearchTimezone"));
                    builder.AddAttribute(152, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
                    builder.AddAttribute(153, "DataSource", (IEnumerable<TimezoneFields>)parent.TimezoneDataSource);
                    builder.AddAttribute(154, "EnableRtl", parent.EnableRtl);
                    builder.AddAttribute(155, "CssClass", parent.CssClass);
                    builder.AddAttribute(156, "Placeholder", editorTitles.EndTimezone);
                    builder.AddAttribute(157, "PopupHeight", "230px");
                    builder.AddAttribute(158, "Value", EndTimezoneValue);
                    builder.AddAttribute(159, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EndTimezoneValue = value));
                    builder.AddAttribute(160, "ValueExpression", (Expression<Func<string>>)(() => EndTimezoneValue));
                    builder.AddAttribute(161, "ChildContent", (RenderFragment)(listBuilder =>
                    {
                        listBuilder.OpenComponent<DropDownListTemplates<TimezoneFields>>(162);
                        listBuilder.AddAttribute(163, "NoRecordsTemplate", (RenderFragment)(templateBuilder => templateBuilder.AddContent(164, Localizer.GetText("Schedule_NoRecords"))));
                        listBuilder.AddAttribute(165, "ItemTemplate", (RenderFragment<TimezoneFields>)(item => itemBuilder =>
                        {
                            itemBuilder.OpenElement(166, "div");
                            itemBuilder.AddAttribute(167, "class", "e-editor-content-item-template");
                            itemBuilder.AddAttribute(168, "title", item.Text);
                            itemBuilder.AddContent(169, item.Text);
                            itemBuilder.CloseElement();
                        }));
                        listBuilder.CloseComponent();
                        listBuilder.AddMarkupContent(170, "\r\n                                    ");
                        listBuilder.OpenComponent<DropDownListFieldSettings>(171);
                        listBuilder.AddAttribute(172, "Value", "Value");
                        listBuilder.AddAttribute(173, "Text", "Text");
                        listBuilder.CloseComponent();
                        listBuilder.AddMarkupContent(174, "\r\n                                    ");
                        listBuilder.OpenComponent<DropDownListEvents<string, TimezoneFields>>(175);
                        // End zone changes go to OnEndTimezoneChange, which latches
                        // isEndTimezoneChange on the first user interaction.
                        listBuilder.AddAttribute(176, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, TimezoneFields>>(this, OnEndTimezoneChange));
                        listBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Adaptive layout shows a repeat dialog seeded with the current rule and start; no
                // change callback is wired to it here.
                if (parent.IsAdaptive)
                {
                    builder.OpenElement(177, "div");
                    builder.AddAttribute(178, "class", "e-repeat-parent-row");
                    builder.OpenElement(179, "div");
                    builder.AddAttribute(180, "class", "e-repeat-container");
                    builder.OpenComponent<RepeatDialog<TValue>>(181);
                    builder.AddAttribute(182, "RecurrenceValue", RecurrenceValue);
                    builder.AddAttribute(183, "StartTimeValue", StartTimeValue);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // The full recurrence editor is omitted when editing a single occurrence and in
                // adaptive layout; its StartDate follows the current start picker value.
                if (CurrentAction != CurrentAction.EditOccurrence && !parent.IsAdaptive)
                {
                    builder.OpenComponent<SfRecurrenceEditor>(184);
                    builder.AddAttribute(185, "EnableRtl", parent.EnableRtl);
                    builder.AddAttribute(186, "SelectedType", parent.EditorWindowRef.RepeatType);
                    builder.AddAttribute(187, "Value", RecurrenceValue);
                    builder.AddAttribute(188, "ValueChanged", EventCallback.Factory.Create<string>(this, OnRuleChange));
                    builder.AddAttribute(189, "FirstDayOfWeek", ActiveViewOptions.FirstDayOfWeek);
                    builder.AddAttribute(190, "DateFormat", ActiveViewOptions.DateFormat);
                    builder.AddAttribute(191, "CssClass", parent.CssClass);
                    builder.AddAttribute(192, "StartDate", StartTimeValue);
                    builder.CloseComponent();
                }

                builder.OpenElement(193, "div");
                builder.AddAttribute(194, "class", "e-resource-row");
                // Each resource gets its index and a refresh flag on the matching
                // ScheduleResources entry, which assumes that list is at least as long as
                // ResourceCollection. Values are assigned only on the first render: for a new
                // event with no grouping, the id of the first item in the resource's data source,
                // which must then be non-empty; otherwise, the event's own resource field.
                if (parent.ResourceBase != null && parent.ResourceCollection?.Count > 0)
                {
                    for (int index = 0; index < parent.ResourceCollection.Count; index++)
                    {
                        parent.ScheduleResources[index].ResourceIndex = index;
                        parent.ScheduleResources[index].IsRefresh = true;
                        var resource = parent.ResourceCollection[index];
                        if (parent.ActiveViewOptions.Group.Resources == null && CurrentAction == CurrentAction.Add)
                        {
                            resource.ResourceValue = IsFirst ? parent.GetObject(resource.IdField, ((IEnumerable<object>)resource.DataSource).ToList().First()) : resource.ResourceValue;
                        }
                        else
                        {
                            resource.ResourceValue = IsFirst ? parent.GetValue(resource.Field, EventData) : resource.ResourceValue;
                        }
                    }
                    builder.OpenComponent<ResourceRow>(195);
                    // The parent keeps a reference to the rendered resource row.
                    builder.AddComponentReferenceCapture(196, reference => parent.ResourceRowRef = (ResourceRow)reference);
                    builder.CloseComponent();
                }
                builder.CloseElement();
                builder.AddMarkupContent(197, "\r\n                    ");

                builder.OpenElement(198, "div");
                builder.AddAttribute(199, "class", "e-description-row");
                builder.OpenElement(200, "div");
                builder.AddAttribute(201, "class", "e-description-container");
                builder.OpenComponent<SfTextBox>(202);
                builder.AddAttribute(203, "ID", Fields.Description);
                // The description box is a multiline text box; its attributes and ValueExpression
                // come from OnInitialized and ValidationRules.
                builder.AddMultipleAttributes(204, descriptionAttributes);
                builder.AddAttribute(205, "FloatLabelType", FloatLabelType.Always);
                builder.AddAttribute(206, "Placeholder", editorTitles.Description);
                builder.AddAttribute(207, "Multiline", true);
                builder.AddAttribute(208, "Value", descriptionValue);
                builder.AddAttribute(209, "ValueChanged", EventCallback.Factory.Create<string>(this, DescChanged));
                builder.AddAttribute(210, "ValueExpression", descripExp);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.OpenComponent<ValidationTooltip<TValue>>(211);
            // The captured tooltip reference is what ApplyFormValidation and
            // ReApplyBatchFormValidation refresh after validation changes.
            builder.AddComponentReferenceCapture(212, reference => ValidationRef = (ValidationTooltip<TValue>)reference);
            builder.CloseComponent();
        }

        #endregion Rendering
    }
}
