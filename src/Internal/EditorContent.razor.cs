/*
 * Backs the default appointment editor form. It loads the edited event's mapped fields into local
 * values, and each input's change handler writes the new value both to its local copy and back
 * onto the event object through the field mapping. Validation rules and value expressions are
 * built from the schedule's field settings on every render. Validation outcomes are kept in the
 * parent schedule's error list, one entry per field name, with script calls that show or clear the
 * tooltips. Start, end, all-day and time-zone handlers keep related values consistent, and
 * OnInitialized must run first because it resolves the field mapping and titles that the other
 * members read.
 */
using System.Linq.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor;
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components.RenderTree;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents a editor content.
    /// </summary>
    public partial class EditorContent<TValue> : ComponentBase
    {
        /// <summary>
        ///  Gets or sets a value that indicates the activeViewOptions.
        /// </summary>
        /// <value>It holds the activeViewOptions.</value>
        [Parameter]
        public ActiveView ActiveViewOptions { get; set; }

        /// <summary>
        ///  Gets or sets value that indicates the currentAction.
        /// </summary>
        [Parameter]
        public CurrentAction CurrentAction { get; set; }

        /// <summary>
        /// Cascading schedule that owns the error list, field accessors, time-zone list and
        /// formatting settings this editor reads and updates.
        /// </summary>
        [CascadingParameter] 
        private SfSchedule<TValue> parent { get; set; }

        /// <summary>
        ///  Gets or sets the event data that is edited.
        /// </summary>
        [Parameter]
        public TValue EventData { get; set; }

        internal ValidationTooltip<TValue> ValidationRef { get; set; }

        /// <summary>
        /// Assigned from the parent's EventFields in OnInitialized; its entries are the property
        /// names on TValue that GetValue, SetValue and the validation expressions use.
        /// </summary>
        internal EventFieldsMapping Fields { get; set; }

        [Parameter]
        public bool IsFirst { get; set; }

        /// <summary>
        /// Splatted onto the built-in inputs; these start empty and are filled only when no editor
        /// template is set, so rendering still works with a template.
        /// </summary>
        private IDictionary<string, object> subjectAttributes { get; set; } = new Dictionary<string, object>();

        private IDictionary<string, object> locationAttributes { get; set; } = new Dictionary<string, object>();

        private IDictionary<string, object> descriptionAttributes { get; set; } = new Dictionary<string, object>();
        
        private Dictionary<string, object> startTimeAttributes { get; set; } = new Dictionary<string, object>();
        
        private Dictionary<string, object> endTimeAttributes { get; set; } = new Dictionary<string, object>();

        private Dictionary<string, object> allDayAttributes { get; set; } = new Dictionary<string, object>();
        
        private Dictionary<string, object> timezoneAttributes { get; set; } = new Dictionary<string, object>();
        
        private Dictionary<string, object> bufferBeforeAttributes { get; set; } = new Dictionary<string, object>();
        
        private Dictionary<string, object> bufferAfterAttributes { get; set; } = new Dictionary<string, object>();

        private string subjectValue { get; set; }

        private string locationValue { get; set; }

        internal DateTime StartTimeValue { get; set; }

        /// <summary>
        /// Last start the user chose, kept separately so that unchecking all-day can restore the
        /// time of day that StartTimeValue lost when it was truncated to a date.
        /// </summary>
        private DateTime tempStart { get; set; }

        internal DateTime EndTimeValue { get; set; }

        private DateTime tempEnd { get; set; }

        private string descriptionValue { get; set; }

        internal string RecurrenceValue { get; set; }

        internal bool AllDayValue { get; set; }

        internal bool TimezoneValue { get; set; }

        /// <summary>
        /// Length in minutes: it is the pickers' Step and the default event length when the start
        /// moves while adding.
        /// </summary>
        internal int TimeDuration { get; set; }

        internal string StartTimezoneValue { get; set; }

        /// <summary>
        /// Remembered zone choices; turning the time-zone box off clears only the bound values, so
        /// turning it back on restores these.
        /// </summary>
        private string tempStartTimezone { get; set; }

        internal string EndTimezoneValue { get; set; }

        private string tempEndTimezone { get; set; }

        /// <summary>
        /// Latches true once the user changes the end zone directly; after that, start-zone changes
        /// stop being copied into the end zone.
        /// </summary>
        private bool isEndTimezoneChange { get; set; }

        internal int BufferBeforeValue { get; set; }

        internal int BufferAfterValue { get; set; }

        private string dateTimePickerclass { get; set; }

        private string dateTimeFormat { get; set; }

        /// <summary>
        /// ValueExpression lambdas for the text boxes and pickers; each stays null unless
        /// ValidationRules finds a rule for that field.
        /// </summary>
        private Expression<Func<string>> subjectExp { get; set; }

        private Expression<Func<string>> locationExp { get; set; }

        private Expression<Func<string>> descripExp { get; set; }

        private Expression<Func<DateTime>> startDateExp { get; set; }

        private Expression<Func<DateTime>> endDateExp { get; set; }

        /// <summary>
        /// Keeps at most one error per field name in the parent's list: a failure replaces or
        /// appends that field's entry and asks the script to show it, while a pass removes the
        /// stored entry and its tooltip position and re-renders the tooltip. A pass for a field
        /// with no stored error does nothing.
        /// </summary>
        private async Task ApplyFormValidation(ValidationResult result)
        {
            if (!result.IsValid)
            {
                int validationIndex = parent.ErrorResult.FindIndex(x => x.FieldName == result.FieldName);
                if (validationIndex >= 0)
                {
                    parent.ErrorResult[validationIndex] = result;
                }
                else
                {
                    parent.ErrorResult.Add(result);
                }
                await parent.InvokeMethod("sfBlazor.Schedule.validation", [parent.dataId, result.FieldName,false]);
            }
            else if (result.IsValid && parent.ErrorResult.Any(x => x.FieldName == result.FieldName))
            {
                parent.ErrorResult.Remove(parent.ErrorResult.Find(x => x.FieldName == result.FieldName));
                parent.Position.Remove(result.FieldName);
                ValidationRef.CallStateHasChanged();
            }
        }

        /// <summary>
        /// Copies every mapped field from the event into the local values. The markup calls this
        /// only while IsFirst is set, so later renders keep the user's edits. Start, end and zone
        /// values also seed their temp copies, and buffer values go through the schedule's
        /// normaliser.
        /// </summary>
        private void UpdateFields(TValue eventData)
        {
            subjectValue = Convert.ToString(parent.GetValue(Fields.Subject, eventData));
            locationValue = Convert.ToString(parent.GetValue(Fields.Location, eventData));
            tempStart = StartTimeValue = Convert.ToDateTime(parent.GetValue(Fields.StartTime, eventData));
            tempEnd = EndTimeValue = Convert.ToDateTime(parent.GetValue(Fields.EndTime, eventData));
            var startTimezone = parent.GetValue(Fields.StartTimezone, eventData)?.ToString();
            StartTimezoneValue = startTimezone;
            tempStartTimezone = startTimezone;
            var endTimezone = parent.GetValue(Fields.EndTimezone, eventData)?.ToString();
            EndTimezoneValue = endTimezone;
            tempEndTimezone = endTimezone;
            AllDayValue = Convert.ToBoolean(parent.GetValue(Fields.IsAllDay, eventData));
            descriptionValue = Convert.ToString(parent.GetValue(Fields.Description, eventData));
            RecurrenceValue = Convert.ToString(parent.GetValue(Fields.RecurrenceRule, eventData));
            BufferBeforeValue = parent.EventBase.NormalizeBufferValue(parent.GetValue(Fields.BufferBefore, eventData));
            BufferAfterValue = parent.EventBase.NormalizeBufferValue(parent.GetValue(Fields.BufferAfter, eventData));
        }

        private void SubjectChanged(string newValue)
        {
            subjectValue = newValue;
            ScheduleUtils.SetValue(newValue, Fields.Subject, EventData);
        }

        private void LocationChanged(string newValue)
        {
            locationValue = newValue;
            ScheduleUtils.SetValue(newValue, Fields.Location, EventData);
        }

        private void DescChanged(string newValue)
        {
            descriptionValue = newValue;
            ScheduleUtils.SetValue(newValue, Fields.Description, EventData);
        }

        /// <summary>
        /// Negative input is clamped, so -5 is stored as 0; the event is written only when one is
        /// loaded.
        /// </summary>
        private void BufferBeforeChanged(int newValue)
        {
            if (newValue < 0)
            {
                newValue = 0;
            }
            BufferBeforeValue = newValue;
            if (EventData != null)
            {
                ScheduleUtils.SetValue(newValue, Fields.BufferBefore, EventData);
            }
        }

        private void BufferAfterChanged(int newValue)
        {
            if (newValue < 0)
            {
                newValue = 0;
            }
            BufferAfterValue = newValue;
            if (EventData != null)
            {
                ScheduleUtils.SetValue(newValue, Fields.BufferAfter, EventData);
            }
        }

        /// <summary>
        /// On Add the end is placed TimeDuration minutes after the new start; for example, 30 gives
        /// 1,800,000 ms. Otherwise the current length is kept: with 9:00 to 10:30 and a new start
        /// of 11:00, the end becomes 12:30. The length is read before StartTimeValue is
        /// overwritten, and the temp copies move too.
        /// </summary>
        private void StartDateChanged(DateTime newValue)
        {
            double ms = 0;
            if (CurrentAction == CurrentAction.Add)
            {
                ms = (60 * 1000) * this.TimeDuration;
            }
            else
            {
                TimeSpan events = this.EndTimeValue - this.StartTimeValue;
                ms = Convert.ToInt64(events.TotalMilliseconds);
            }
            StartTimeValue = tempStart = newValue;
            EndTimeValue = tempEnd = StartTimeValue.AddMilliseconds(ms);
            ScheduleUtils.SetValue(newValue, Fields.StartTime, EventData);
            ScheduleUtils.SetValue(EndTimeValue, Fields.EndTime, EventData);
        }

        /// <summary>
        /// Only the end moves, so the handler never checks that it is after the start.
        /// </summary>
        private void EndDateChanged(DateTime newValue)
        {
            EndTimeValue = tempEnd = newValue;
            if (EventData != null)
            {
                ScheduleUtils.SetValue(newValue, Fields.EndTime, EventData);
            }
        }

        /// <summary>
        /// An unchanged rule is ignored. A real change is written to the event, and any stored
        /// errors are shown again.
        /// </summary>
        private async Task OnRuleChange(string newValue)
        {
            if (this.RecurrenceValue != newValue)
            {
                this.RecurrenceValue = newValue;
                if (EventData != null)
                {
                    ScheduleUtils.SetValue(newValue, Fields.RecurrenceRule, EventData);
                }
                if (parent.ErrorResult.Any())
                {
                    await ReApplyBatchFormValidation(parent.ErrorResult);
                }
            }
        }

        /// <summary>
        /// Re-renders the tooltip, then repeats the script display call for every stored error, so
        /// their tooltips are shown again after the form changes. It does nothing before
        /// ValidationRef is set.
        /// </summary>
        private async Task ReApplyBatchFormValidation(IEnumerable<ValidationResult> results)
        {
            if (ValidationRef != null)
            {
                ValidationRef.CallStateHasChanged();
                foreach (ValidationResult result in results)
                {
                    await parent.InvokeMethod("sfBlazor.Schedule.validation", [parent.dataId, result.FieldName,false]);
                }
            }
        }

        /// <summary>
        /// Builds the picker format from the view's DateFormat, or else the culture's short date
        /// pattern, plus the schedule's time format. For example, "M/d/yyyy" and "h:mm tt" give
        /// "M/d/yyyy h:mm tt". "TimeFormat" and "DateFormat" return only one part, and any other
        /// key returns both.
        /// </summary>
        private string GetFormat(string format)
        {
            var culture = Intl.GetCulture();
            string datePattern = ActiveViewOptions.DateFormat ?? culture.DateTimeFormat.ShortDatePattern;
            string dateFormat = datePattern + " " + parent.FormatedTimeStr;
            if (format == "TimeFormat")
            {
                dateFormat = parent.FormatedTimeStr;
            }
            if (format == "DateFormat")
            {
                dateFormat = datePattern;
            }
            return dateFormat;
        }

        /// <summary>
        /// Updates the event's flag, then the picker format and style. Times are truncated or
        /// restored only on Add; when an existing event is edited, its times stay as they are.
        /// </summary>
        private void OnAllDayChange(Buttons.ChangeEventArgs<bool> args)
        {
            if (EventData != null)
            {
                ScheduleUtils.SetValue(args.Checked, Fields.IsAllDay, EventData);
            }
            AllDayChange(args.Checked);
            if (CurrentAction == CurrentAction.Add)
            {
                UpdateDateTime(args.Checked);
            }
        }

        /// <summary>
        /// Checked appends the time-hiding class and switches to date-only format. Unchecked resets
        /// the class to the schedule's CssClass, which drops that class, and restores the
        /// date-and-time format.
        /// </summary>
        internal void AllDayChange(bool check)
        {
            if (EventData != null)
            {
                ScheduleUtils.SetValue(check, parent.EventFields.IsAllDay, EventData);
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
        /// Checking truncates the remembered times to midnight but leaves the event's times as they
        /// are. Unchecking restores the remembered times. If the selected cell was an all-day cell,
        /// the start is placed at the work-hours start on the same day and the end one slot later,
        /// and both are written back to the event.
        /// </summary>
        private void UpdateDateTime(bool check)
        {
            if (check)
            {
                this.StartTimeValue = this.tempStart.Date;
                this.EndTimeValue = this.tempEnd.Date;
            }
            else
            {
                this.StartTimeValue = this.tempStart;
                this.EndTimeValue = this.tempEnd;
                if (this.parent.ActiveCellData != null && this.parent.ActiveCellData.IsAllDay)
                {
                    DateTime parsedDate = ScheduleUtils.GetStartEndTime(this.parent.WorkHours?.Start);
                    this.StartTimeValue = new DateTime(this.tempStart.Year, this.tempStart.Month, this.tempStart.Day, parsedDate.Hour, parsedDate.Minute, parsedDate.Second, DateTimeKind.Local);
                    if (this.parent.ActiveViewOptions?.TimeScale?.Interval != null)
                    {
                        // Interval divided by SlotCount gives one slot in minutes, which is
                        // converted to ticks; with Interval 60 and SlotCount 2, the end is 30
                        // minutes after the start.
                        this.EndTimeValue = this.StartTimeValue + new TimeSpan(((this.parent.ActiveViewOptions.TimeScale.Interval) / this.parent.ActiveViewOptions.TimeScale.SlotCount) * TimeSpan.TicksPerMillisecond * 1000L * 60);
                    }
                    ScheduleUtils.SetValue(this.StartTimeValue, Fields.StartTime, this.EventData);
                    ScheduleUtils.SetValue(this.EndTimeValue, Fields.EndTime, this.EventData);
                }
            }
        }

        /// <summary>
        /// While a picker popup is open, the schedule is told not to save, so a keystroke or click
        /// aimed at the popup does not submit the editor.
        /// </summary>
        private void OnDateTimePickerOpen(PopupObjectArgs args)
        {
            parent.IsPreventSave = true;
        }

        /// <summary>
        /// The flag is cleared only after yielding, so work already queued by the closing
        /// interaction still sees saving blocked.
        /// </summary>
        private async Task OnDateTimePickerClose(PopupObjectArgs args)
        {
            await Task.Yield();
            parent.IsPreventSave = false;
        }

        /// <summary>
        /// Until the user has changed the end zone directly, each start-zone choice is copied into
        /// the end zone too, so both move together.
        /// </summary>
        private void OnStartTimezoneChange(ChangeEventArgs<string, TimezoneFields> args)
        {
            if (!isEndTimezoneChange)
            {
                if (EventData != null)
                {
                    ScheduleUtils.SetValue(args.Value, Fields.EndTimezone, EventData);
                }
                tempEndTimezone = EndTimezoneValue = args.Value;
            }
            tempStartTimezone = args.Value;
            if (EventData != null)
            {
                ScheduleUtils.SetValue(args.Value, Fields.StartTimezone, EventData);
            }
        }

        private void OnEndTimezoneChange(ChangeEventArgs<string, TimezoneFields> args)
        {
            // Once true, the flag never goes back to false in this component; a programmatic
            // change, with IsInteracted false, cannot set it.
            isEndTimezoneChange = isEndTimezoneChange ? isEndTimezoneChange : args.IsInteracted;
            tempEndTimezone = args.Value;
            if (EventData != null)
            {
                ScheduleUtils.SetValue(args.Value, Fields.EndTimezone, EventData);
            }
        }

        /// <summary>
        /// When a remembered start zone is present it is used as is. Without one, the zone falls
        /// back to the schedule's zone and then the machine's local zone.
        /// </summary>
        private async Task OnTimezoneChange(Buttons.ChangeEventArgs<bool> args)
        {
            if (args.Checked)
            {
                if (string.IsNullOrEmpty(tempStartTimezone))
                {
                    // Adds the local zone to the dropdown source only when neither the schedule's
                    // zone nor the local zone ID is listed, so the fallback value can be selected.
                    var isTimezoneValueValid = parent.TimezoneDataSource.FirstOrDefault(x => x.Value.Equals(parent.Timezone) || x.Value.Equals(TimeZoneInfo.Local.Id)) != null;
                    if (!isTimezoneValueValid)
                    {
                        parent.TimezoneDataSource.Add(new TimezoneFields { Value = TimeZoneInfo.Local.Id, Text = TimeZoneInfo.Local.DisplayName });
                    }
                }
                StartTimezoneValue = tempStartTimezone ?? parent.Timezone ?? TimeZoneInfo.Local.Id;
                EndTimezoneValue = tempEndTimezone ?? parent.Timezone ?? TimeZoneInfo.Local.Id;
                if (EventData != null)
                {
                    ScheduleUtils.SetValue(StartTimezoneValue, Fields.StartTimezone, EventData);
                    ScheduleUtils.SetValue(EndTimezoneValue, Fields.EndTimezone, EventData);
                }
            }
            else
            {
                // Clears the bound and event values but not the temp copies, so re-enabling brings
                // back the previous choice.
                StartTimezoneValue = EndTimezoneValue = string.Empty;
                if (EventData != null)
                {
                    ScheduleUtils.SetValue(string.Empty, Fields.StartTimezone, EventData);
                    ScheduleUtils.SetValue(string.Empty, Fields.EndTimezone, EventData);
                }
            }
            // Yields first so the time-zone row can render before stored errors are shown again.
            await Task.Yield();
            if (parent.ErrorResult.Any())
            {
                await ReApplyBatchFormValidation(parent.ErrorResult);
            }
        }

        private EventFieldsMapping editorTitles { get; set; }

        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        /// <summary>
        /// A title set on a field in the schedule settings wins over the localized default; the
        /// buffer titles are fixed text.
        /// </summary>
        private void SetEditorTitles()
        {
            editorTitles = new EventFieldsMapping()
            {
                Subject = parent.EventSettings.ScheduleField.FieldSubject.Title ?? this.Localizer.GetText("Schedule_Subject"),
                StartTime = parent.EventSettings.ScheduleField.FieldStartTime.Title ?? this.Localizer.GetText("Schedule_Start"),
                EndTime = parent.EventSettings.ScheduleField.FieldEndTime.Title ?? this.Localizer.GetText("Schedule_End"),
                StartTimezone = parent.EventSettings.ScheduleField.FieldStartTimezone.Title ?? this.Localizer.GetText("Schedule_StartTimezone"),
                EndTimezone = parent.EventSettings.ScheduleField.FieldEndTimezone.Title ?? this.Localizer.GetText("Schedule_EndTimezone"),
                Location = parent.EventSettings.ScheduleField.FieldLocation.Title ?? this.Localizer.GetText("Schedule_Location"),
                Description = parent.EventSettings.ScheduleField.FieldDescription.Title ?? this.Localizer.GetText("Schedule_Description"),
                IsAllDay = parent.EventSettings.ScheduleField.FieldIsAllDay.Title ?? this.Localizer.GetText("Schedule_AllDay"),
                RecurrenceRule = parent.EventSettings.ScheduleField.FieldRecurrenceRule.Title ?? this.Localizer.GetText("Schedule_Repeat"),
                BufferBefore = "Buffer Before",
                BufferAfter = "Buffer After"
            };
        }

        /// <inheritdoc />
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Titles are set and the field mapping is resolved first because the attribute
            // dictionaries below read both.
            SetEditorTitles();
            parent.SetEventFields();
            Fields = parent.EventFields;
            if (((ISchedule)parent).ScheduleTemplates.EditorTemplate == null)
            {
                subjectAttributes = new Dictionary<string, object>() { { "class", "e-subject e-field" }, { "EnableRtl", parent.EnableRtl }, { "aria-labelledby", Fields.Subject }, { "title", editorTitles.Subject}, };
                locationAttributes = new Dictionary<string, object>() { { "class", "e-location e-field" }, { "EnableRtl", parent.EnableRtl }, { "aria-labelledby", Fields.Location }, { "title", editorTitles.Location } };
                descriptionAttributes = new Dictionary<string, object>() { { "class", "e-description e-field" }, { "EnableRtl", parent.EnableRtl }, { "aria-labelledby", Fields.Description }, {"title", editorTitles.Description } };
                startTimeAttributes = new Dictionary<string, object>() { { "class", "e-start e-field" }, { "EnableRtl", parent.EnableRtl }, { "aria-labelledby", Fields.StartTime }, { "title", parent.EventSettings.ScheduleField.FieldStartTime.Title ?? this.Localizer.GetText("Schedule_StartTime") } };
                endTimeAttributes = new Dictionary<string, object>() { { "class", "e-end e-field" }, { "EnableRtl", parent.EnableRtl }, { "aria-labelledby", Fields.EndTime }, { "title", parent.EventSettings.ScheduleField.FieldEndTime.Title ?? this.Localizer.GetText("Schedule_EndTime") } };
                allDayAttributes = new Dictionary<string, object>() { { "EnableRtl", parent.EnableRtl }, { "title", editorTitles.IsAllDay } };
                timezoneAttributes = new Dictionary<string, object>() { { "EnableRtl", parent.EnableRtl }, { "title", this.Localizer.GetText("Schedule_Timezone") } };
                bufferBeforeAttributes = new Dictionary<string, object>() { { "class", "e-buffer-before e-field" }, { "EnableRtl", parent.EnableRtl }, { "aria-labelledby", Fields.BufferBefore }, { "title", "Buffer Before" } };
                bufferAfterAttributes = new Dictionary<string, object>() { { "class", "e-buffer-after e-field" }, { "EnableRtl", parent.EnableRtl }, { "aria-labelledby", Fields.BufferAfter }, { "title", "Buffer After" } };
                if (EventData != null)
                {
                    // Both times start at the schedule's selected date; UpdateFields later
                    // replaces them with the event's own times on the first render.
                    StartTimeValue = parent.SelectedDate;
                    EndTimeValue = parent.SelectedDate;
                    dateTimePickerclass = parent.CssClass;
                    dateTimeFormat = ((ActiveViewOptions.DateFormat != null) ? (ActiveViewOptions.DateFormat + " " + GetFormat("TimeFormat")) : GetFormat("DateTimeFormat"));
                }
            }
        }

        /// <inheritdoc />
        protected override void OnAfterRender(bool firstRender)
        {
            // The event's fields are loaded only in the render that opens the editor; the
            // editor's own later renders (a box ticked, a list picked) keep the user's edits.
            IsFirst = false;
        }

        /// <summary>
        /// Called on every render from the markup. It maps each field name to either a
        /// ValidationRules object converted to a dictionary or the raw rule object as given. Only
        /// fields with a rule get an entry and a value expression.
        /// </summary>
        private IDictionary<string, object> ValidationRules()
        {
            var expando = new Dictionary<string, object>();
            // The lambdas read the property of this captured event instance. Expression.Property
            // needs TValue to have a property with the mapped name, and Lambda needs its type to
            // match string or DateTime.
            var memberExpression = Expression.Constant(EventData, typeof(TValue));
            if (parent.EventSettings.ScheduleField.FieldSubject.Validation != null)
            {
                var rules = parent.EventSettings.ScheduleField.FieldSubject.Validation;
                if (rules != null)
                {
                    expando.Add(Fields.Subject, rules.ToDictionary());
                }
                else
                {
                    expando.Add(Fields.Subject, parent.EventSettings.ScheduleField.FieldSubject.Validation);
                }
                // Text-field expressions are built only when the current value is not null; the
                // start and end expressions below are built whenever a rule exists.
                if (parent.GetValue(Fields.Subject, EventData) != null)
                {
                    var subjectExpression = Expression.Property(memberExpression, Fields.Subject);
                    subjectExp = Expression.Lambda<Func<string>>(subjectExpression);
                }
            }
            if (parent.EventSettings.ScheduleField.FieldDescription.Validation != null)
            {
                if (parent.GetValue(Fields.Description, EventData) != null)
                {
                    var descriptionExpression = Expression.Property(memberExpression, Fields.Description);
                    descripExp = Expression.Lambda<Func<string>>(descriptionExpression);
                }
                var rules = parent.EventSettings.ScheduleField.FieldDescription.Validation;
                if (rules != null)
                {
                    expando.Add(Fields.Description, rules.ToDictionary());
                }
                else
                {
                    expando.Add(Fields.Description, parent.EventSettings.ScheduleField.FieldDescription.Validation);
                }
            }
            if (parent.EventSettings.ScheduleField.FieldLocation.Validation != null)
            {
                if (parent.GetValue(Fields.Location, EventData) != null)
                {
                    var locationExpression = Expression.Property(memberExpression, Fields.Location);
                    locationExp = Expression.Lambda<Func<string>>(locationExpression);
                }
                var rules = parent.EventSettings.ScheduleField.FieldLocation.Validation;
                if (rules != null)
                {
                    expando.Add(Fields.Location, rules.ToDictionary());
                }
                else
                {
                    expando.Add(Fields.Location, parent.EventSettings.ScheduleField.FieldLocation.Validation);
                }
            }
            if (parent.EventSettings.ScheduleField.FieldStartTime.Validation != null)
            {
                var startDateExpression = Expression.Property(memberExpression, Fields.StartTime);
                startDateExp = Expression.Lambda<Func<DateTime>>(startDateExpression);
                var rules = parent.EventSettings.ScheduleField.FieldStartTime.Validation;
                if (rules != null)
                {
                    expando.Add(Fields.StartTime, rules.ToDictionary());
                }
                else
                {
                    expando.Add(Fields.StartTime, parent.EventSettings.ScheduleField.FieldStartTime.Validation);
                }
            }
            if (parent.EventSettings.ScheduleField.FieldEndTime.Validation != null)
            {
                var endDateExpression = Expression.Property(memberExpression, Fields.EndTime);
                endDateExp = Expression.Lambda<Func<DateTime>>(endDateExpression);
                var rules = parent.EventSettings.ScheduleField.FieldEndTime.Validation;
                if (rules != null)
                {
                    expando.Add(Fields.EndTime, rules.ToDictionary());
                }
                else
                {
                    expando.Add(Fields.EndTime, parent.EventSettings.ScheduleField.FieldEndTime.Validation);
                }
            }
            return expando;
        }
    }
}
