/*
 * Drives a form that edits one recurrence rule. The user's dropdown, button and number choices are
 * kept in private fields, and every change handler rebuilds the rule string from those fields
 * through GetRecurrenceRule, then pushes it out through Value, ValueChanged and the OnChange
 * delegate. In the other direction, SetRecurrenceRule parses a rule string with Recurrence and
 * writes its parts back into the same fields. Weekday lists are rotated so index 0 is the
 * configured first day of the week, and the weekday buttons, the day dropdown and the button
 * titles all share that rotated order. Selected weekdays exist only as CSS class strings in
 * buttonCssClass, so OnInitializedAsync must build the option lists and rotate the days before any
 * rule is parsed or built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Calendars;
using System.Linq.Expressions;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The RecurrenceEditor is an UI Element that helps the user to configure a recurrence rule that conforms to RFC 5545 - https://icalendar.org/iCalendar-RFC-5545/3-3-10-recurrence-rule.html.
    /// </summary>
    public partial class SfRecurrenceEditor : SfBaseComponent
    {
        #region Declarations
        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string NEVER = "Never";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string NONE = "None";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string DAILY = "Daily";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string WEEKLY = "Weekly";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string MONTHLY = "Monthly";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string YEARLY = "Yearly";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string UNTIL = "Until";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string COUNT = "Count";

        /// <summary>
        /// Defines the day's value.
        /// </summary>
        private const string SUNDAY = "SU";

        /// <summary>
        /// Defines the day's value.
        /// </summary>
        private const string MONDAY = "MO";

        /// <summary>
        /// Defines the day's value.
        /// </summary>
        private const string TUESDAY = "TU";

        /// <summary>
        /// Defines the day's value.
        /// </summary>
        private const string WEDNESDAY = "WE";

        /// <summary>
        /// Defines the day's value.
        /// </summary>
        private const string THURSDAY = "TH";

        /// <summary>
        /// Defines the day's value.
        /// </summary>
        private const string FRIDAY = "FR";

        /// <summary>
        /// Defines the day's value.
        /// </summary>
        private const string SATURDAY = "SA";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string TITLE = "title";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string COMMA = ",";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string COLON = ";";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string SPACE = " ";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string EQUAL = "=";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string RTL = " e-rtl";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string ROUND = "e-round";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string PRIMARY = "e-primary";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string ACTIVE = "e-active";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string DAYVALUE = "day";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string POSITIONVALUE = "dayPos";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string BYMONTHDAY = "BYMONTHDAY";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string INTERVAL = "INTERVAL";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string BYDAY = "BYDAY";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string BYSETPOS = "BYSETPOS";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string BYMONTH = "BYMONTH";

        /// <summary>
        /// Defines the node value.
        /// </summary>
        private const string FREQ = "FREQ";

        /// <summary>
        /// Specifies the css class name for accessing recurrence editor.
        /// </summary>
        private string recurrenceClass = "e-control e-recurrenceeditor e-lib";

        /// <summary>
        /// Specifies the css class name for accessing recurrence end on field.
        /// </summary>
        private string endOnClassList = "e-input-wrapper-side e-end-on e-form-left";

        /// <summary>
        /// Specifies the css class name for accessing day buttons.
        /// </summary>
        private string[] buttonCssClass = new string[] { "e-round", "e-round", "e-round", "e-round", "e-round", "e-round", "e-round" };

        /// <summary>
        /// Specifies the array of attributes for weekdays.
        /// </summary>
        private List<Dictionary<string, object>> dayButtonAttributes = new List<Dictionary<string, object>>();

        /// <summary>
        /// Specifies the boolean value.
        /// </summary>
        private bool isFirst = true;

        /// <summary>
        /// Defines whether the editor is Never or not.
        /// </summary>
        private bool isNever;

        /// <summary>
        /// Defines whether the editor is Daily or not.
        /// </summary>
        private bool isDaily;

        /// <summary>
        /// Defines whether the editor is Weekly or not.
        /// </summary>
        private bool isWeekly;

        /// <summary>
        /// Defines whether the editor is Monthly or not.
        /// </summary>
        private bool isMonthly;

        /// <summary>
        /// Defines whether the editor is Yearly or not.
        /// </summary>
        private bool isYearly;

        /// <summary>
        /// Defines whether the editor is Until or not.
        /// </summary>
        private bool isUntil;

        /// <summary>
        /// Defines whether the editor is Count or not.
        /// </summary>
        private bool isCount;

        /// <summary>
        /// Specifies the array of weekdays.
        /// </summary>
        private string[] daysName;

        /// <summary>
        /// Specifies the array of weekdays.
        /// </summary>
        private string[] tempDaysName;

        /// <summary>
        /// Specifies the array of weekday button labels.
        /// </summary>
        private string[] daysButtonLabels;

        /// <summary>
        /// Specifies the array of weekday button labels.
        /// </summary>
        private string[] tempDaysButtonLabels;

        /// <summary>
        /// Specifies the selected date.
        /// </summary>
        private DateTime endDate = DateTime.Now;

        /// <summary>
        /// Specifies the end on occurrence count value.
        /// </summary>
        private int endCount = 10;

        /// <summary>
        /// Specifies the every occurrence count value.
        /// </summary>
        private int intervalCount = 1;

        /// <summary>
        /// Specifies the rtl functionality for the recurrence editor.
        /// </summary>
        private bool enableRtl;

        /// <summary>
        /// Specifies the frequency unit value.
        /// </summary>
        private string frequencyValue = NONE;

        /// <summary>
        /// Specifies the calendar week value.
        /// </summary>
        private int firstDayOfWeek;

        /// <summary>
        /// Specifies the frequency unit value.
        /// </summary>
        private List<RepeatType> frequencies;

        /// <summary>
        /// Specifies the frequency unit temp value.
        /// </summary>
        private List<DropDownFields> frequencyTempData = new List<DropDownFields>();

        /// <summary>
        /// Specifies the frequency unit value.
        /// </summary>
        private List<DropDownFields> frequencyData = new List<DropDownFields>();

        /// <summary>
        /// Defines the month position options.
        /// </summary>
        private List<DropDownFieldsMonth> monthPositionData = new List<DropDownFieldsMonth>();

        /// <summary>
        /// Specifies the day unit temp value.
        /// </summary>
        private List<DropDownFields> tempDaysData = new List<DropDownFields>();

        /// <summary>
        /// Specifies the day unit value.
        /// </summary>
        private List<DropDownFields> daysData = new List<DropDownFields>();

        /// <summary>
        /// Specifies all end type options.
        /// </summary>
        private List<DropDownFields> endData = new List<DropDownFields>();

        /// <summary>
        /// Specifies the end types.
        /// </summary>
        private List<EndType> endTypes;

        /// <summary>
        /// Specifies the end type temp value.
        /// </summary>
        private List<DropDownFields> endTypesData = new List<DropDownFields>();

        /// <summary>
        /// Specifies the end type value.
        /// </summary>
        private string endValue = NEVER.ToUpperInvariant();

        /// <summary>
        /// Specifies the repeat value String value.
        /// </summary>
        private string RepeatValue { get; set; }

        /// <summary>
        /// Gets or sets the event callbacks of the recurrence editor.
        /// </summary>
        internal RecurrenceEditorEvents Delegates { get; set; }

        /// <summary>
        /// Specifies dayNameValue.
        /// </summary>
        private string dayNameValue = SUNDAY;

        /// <summary>
        /// Specifies the selected month.
        /// </summary>
        private string monthNameValue = "1";

        /// <summary>
        /// Specifies the month name options.
        /// </summary>
        private List<DropDownFields> monthNameData = new List<DropDownFields>();

        /// <summary>
        /// Specifies the ends monthPositionValue.
        /// </summary>
        private int monthPositionValue = 1;

        /// <summary>
        /// Specifies the monthDateValue.
        /// </summary>
        private int monthDateValue = 1;

        /// <summary>
        /// Specifies the RadioButton value.
        /// </summary>
        private string radioButtonValue = POSITIONVALUE;

        /// <summary>
        /// Specifies the first day.
        /// </summary>
        private DateTime startDate;

        /// <summary>
        /// Specifies the value.
        /// </summary>
        private string value;

        /// <summary>
        /// The last rule the host passed in Value, so only a new one from the host is parsed again.
        /// </summary>
        private string valueParameter;

        /// <summary>
        /// Specifies the selected repeat type.
        /// </summary>
        private RepeatType selectedType;

        /// <summary>
        /// Sets and sets the value for the MaxDate.
        /// </summary>
        [Parameter]
        public DateTime MaxDate { get; set; } = new DateTime(2099, 12, 31);

        /// <summary>
        /// Sets and sets the value for the MinDate.
        /// </summary>
        [Parameter]
        public DateTime MinDate { get; set; } = new DateTime(1900, 1, 1);

        /// <summary>
        /// Sets and sets the value for the StartDate.
        /// </summary>
        [Parameter]
        public DateTime StartDate { get; set; } = DateTime.Now;
        #endregion

        #region Parameters
        /// <summary>
        /// Gets or sets the content of the component.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Gets or sets that defines the additional css class.
        /// </summary>
        [Parameter]
        public string CssClass { get; set; }

        /// <summary>
        /// Gets or sets the format of the date. Supports all ECMAScript Internationalization API date time formats (eg 'MM/dd/yyyy') - https://tc39.github.io/ecma402/#datetimeformat-objects. By default, It will get automatically based on current culture.
        /// </summary>
        [Parameter]
        public string DateFormat { get; set; }

        /// <summary>
        /// Specifies the enable rtl functionality.
        /// </summary>
        [Parameter]
        public bool EnableRtl { get; set; }

        /// <summary>
        /// Specifies the first day of week.
        /// </summary>
        [Parameter]
        public int FirstDayOfWeek { get; set; }

        /// <summary>
        /// Specifies the frequency of reoccurrence.
        /// </summary>
        [Parameter]
        public List<RepeatType> Frequencies { get; set; }

        /// <summary>
        /// Specifies the end of recurrence options.
        /// </summary>
        [Parameter]
        public List<EndType> EndTypes { get; set; }

        /// <summary>
        /// Specifies the preselected frequency.
        /// </summary>
        [Parameter]
        public RepeatType SelectedType { get; set; }

        /// <summary>
        /// Specifies the value.
        /// </summary>
        [Parameter]
        public string Value { get; set; }

        /// <summary>
        /// Event callback that is raised when the value gets changed.
        /// </summary>
        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }
        #endregion
        #region Inject
        /// <summary>
        /// Gets or sets an instance for SyncfusionLocalizer for the recurrence editor component.
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }
        #endregion
        /// <summary>
        /// Set the default culture values.
        /// </summary>
        /// <returns>.</returns>
        protected override async Task OnInitializedAsync()
        {
            // Copies each parameter into a private field first, so OnParametersSetAsync can later
            // compare incoming values against these copies and react only to real changes.
            await base.OnInitializedAsync().ConfigureAwait(true);
            firstDayOfWeek = FirstDayOfWeek;
            frequencies = Frequencies;
            endTypes = EndTypes;
            enableRtl = EnableRtl;
            startDate = StartDate;
            value = Value;
            selectedType = SelectedType;
            // The RTL class is added if either this component or the global option asks for it;
            // later parameter changes toggle it by presence rather than by value.
            if (EnableRtl || SyncfusionService.options.EnableRtl)
            {
                recurrenceClass += RTL;
            }

            // daysName and tempDaysName start as the same array, and likewise the button labels,
            // but RotateDayName builds new arrays, so the temp names keep the culture's unrotated
            // Sunday-first order for any later re-rotation.
            var culture = Intl.GetCulture(null);
            daysName = tempDaysName = culture.DateTimeFormat.DayNames;
            daysButtonLabels = tempDaysButtonLabels = culture.DateTimeFormat.ShortestDayNames;
            var monthNames = culture.DateTimeFormat.MonthNames;
            // Entry order matters here: SetFrequencyData picks entries by casting each RepeatType
            // to int and using it as an index into this list. The Value strings are also compared
            // with SelectedType.ToString(), so they are spelled like the enum member names.
            frequencyData = frequencyTempData = new List<DropDownFields>()
            {
                new DropDownFields()
                 {
                    // The no-repeat option is stored as None but shown with the Never text; None
                    // is what GetRecurrenceRule treats as no rule at all.
                    Value = NONE,
                    Text = Localizer.GetText("RecurrenceEditor_Never")
                },
                new DropDownFields()
                 {
                    Value = DAILY,
                    Text = Localizer.GetText("RecurrenceEditor_Daily")
                },
                new DropDownFields()
                 {
                    Value = WEEKLY,
                    Text = Localizer.GetText("RecurrenceEditor_Weekly")
                },
                new DropDownFields()
                 {
                    Value = MONTHLY,
                    Text = Localizer.GetText("RecurrenceEditor_Monthly")
                },
                new DropDownFields()
                 {
                    Value = YEARLY,
                    Text = Localizer.GetText("RecurrenceEditor_Yearly")
                }
            };
            // Values are the BYSETPOS numbers written into the rule: 1 to 4 count from the start
            // of the month and -1 means the last matching weekday.
            monthPositionData = new List<DropDownFieldsMonth>()
             {
                new DropDownFieldsMonth()
                 {
                     Value = 1,
                     Text = Localizer.GetText("RecurrenceEditor_First")
                 },
                new DropDownFieldsMonth()
                 {
                     Value = 2,
                     Text = Localizer.GetText("RecurrenceEditor_Second")
                 },
                new DropDownFieldsMonth()
                 {
                     Value = 3,
                     Text = Localizer.GetText("RecurrenceEditor_Third"),
                 },
                new DropDownFieldsMonth()
                 {
                     Value = 4,
                     Text = Localizer.GetText("RecurrenceEditor_Fourth"),
                 },
                new DropDownFieldsMonth()
                 {
                     Value = -1,
                     Text = Localizer.GetText("RecurrenceEditor_Last")
                }
            };
            // Listed Sunday first to line up with tempDaysName, whose index 0 is Sunday; the Value
            // codes are the two-letter weekday codes written into BYDAY. tempDaysData keeps this
            // order while daysData is rotated by UpdateDayValues.
            daysData = tempDaysData = new List<DropDownFields>()
            {
                new DropDownFields()
                {
                    Value = SUNDAY,
                    Text = tempDaysName[0]
                },
                new DropDownFields()
                {
                    Value = MONDAY,
                    Text = tempDaysName[1]
                },
                new DropDownFields()
                {
                    Value = TUESDAY,
                    Text = tempDaysName[2]
                },
                new DropDownFields()
                {
                    Value = WEDNESDAY,
                    Text = tempDaysName[3]
                },
                new DropDownFields()
                {
                    Value = THURSDAY,
                    Text = tempDaysName[4]
                },
                new DropDownFields()
                {
                    Value = FRIDAY,
                    Text = tempDaysName[5]
                },
                new DropDownFields()
                {
                    Value = SATURDAY,
                    Text = tempDaysName[6]
                }
            };
            // Values are upper-case so they match endValue and the strings SetRecurrenceRule
            // assigns; as with frequencies, SetEndTypesData indexes this list by casting each
            // EndType to int.
            endTypesData = endData = new List<DropDownFields>()
            {
                new DropDownFields()
                {
                    Value = NEVER.ToUpperInvariant(),
                    Text = Localizer.GetText("RecurrenceEditor_Never")
                },
                new DropDownFields()
                {
                     Value = UNTIL.ToUpperInvariant(),
                     Text = Localizer.GetText("RecurrenceEditor_Until")
                },
                new DropDownFields()
                {
                      Value = COUNT.ToUpperInvariant(),
                      Text = Localizer.GetText("RecurrenceEditor_Count")
                }
            };
            // Month values are the strings 1 to 12, written unchanged into BYMONTH, and
            // monthNameValue always holds one of these same strings.
            monthNameData = new List<DropDownFields>()
            {
                new DropDownFields()
                {
                    Value = 1.ToString(),
                    Text = monthNames[0]
                },
                 new DropDownFields()
                {
                    Value = 2.ToString(),
                    Text = monthNames[1]
                },
                 new DropDownFields()
                {
                    Value = 3.ToString(),
                    Text = monthNames[2]
                },
                 new DropDownFields()
                {
                    Value = 4.ToString(),
                    Text = monthNames[3]
                },
                 new DropDownFields()
                {
                    Value = 5.ToString(),
                    Text = monthNames[4]
                },
                 new DropDownFields()
                {
                    Value = 6.ToString(),
                    Text = monthNames[5]
                },
                 new DropDownFields()
                {
                    Value = 7.ToString(),
                    Text = monthNames[6]
                },
                new DropDownFields()
                {
                    Value = 8.ToString(),
                    Text = monthNames[7]
                },
                new DropDownFields()
                {
                    Value = 9.ToString(),
                    Text = monthNames[8]
                },
                 new DropDownFields()
                {
                    Value = 10.ToString(),
                    Text = monthNames[9]
                },
                 new DropDownFields()
                {
                    Value = 11.ToString(),
                    Text = monthNames[10]
                },
                 new DropDownFields()
                {
                    Value = 12.ToString(),
                    Text = monthNames[11]
                },
            };
            // Rotation and the button attributes must exist before SetRecurrenceRule or
            // OnStartDate run, because both index daysData and buttonCssClass in rotated order.
            // Filtering the dropdowns then narrows what the defaults below can pick.
            UpdateDayValues();
            SetFrequencyData();
            SetEndTypesData();
            // The enum member name is used directly as the working frequency string that the
            // constants are compared with.
            frequencyValue = SelectedType.ToString();
            // A supplied rule wins over SelectedType and the end-type defaults; defaults are
            // derived from the parameters only when no rule is given.
            if (!string.IsNullOrEmpty(Value))
            {
                SetRecurrenceRule(Value, StartDate);
            }
            else
            {
                if (Frequencies != null)
                {
                    // If the preselected frequency is filtered out, the first option still offered
                    // becomes the frequency, so the dropdown starts on a value that is in its
                    // list.
                    if (!Frequencies.Contains(SelectedType))
                    {
                        frequencyValue = frequencyData?.First().Value;
                    }
                }

                // Sets the is* flags and the unit label so the right sections render from the
                // first paint.
                if (!string.IsNullOrEmpty(frequencyValue))
                {
                    OnFrequencyValueChange();
                }

                // With a restricted end-type list, the first allowed type becomes the default end,
                // and its flags decide whether the date picker or the count box is shown.
                if (EndTypes != null)
                {
                    endValue = endTypesData?.First().Value;
                    if (endValue != null)
                    {
                        isUntil = endValue.Equals(UNTIL, StringComparison.OrdinalIgnoreCase);
                        isCount = endValue.Equals(COUNT, StringComparison.OrdinalIgnoreCase);
                    }
                }

                // For an actual repeating type, the start-date defaults are seeded and an initial
                // rule is built and stored in Value; for None nothing is built and Value stays
                // empty.
                if (!string.IsNullOrEmpty(SelectedType.ToString()))
                {
                    if (SelectedType.ToString() != NONE)
                    {
                        OnStartDate();
                        Value = GetRecurrenceRule();
                    }
                }
            }

            valueParameter = Value;
        }

        /// <summary>
        /// On initialization.
        /// </summary>
        /// <returns>.</returns>
        protected override async Task OnParametersSetAsync()
        {
            // Each call stores the incoming parameter back into its private copy; the names that
            // differ are looked up in PropertyChanges below.
            await base.OnParametersSetAsync().ConfigureAwait(true);
            selectedType = NotifyPropertyChanges(nameof(SelectedType), SelectedType, selectedType);
            firstDayOfWeek = NotifyPropertyChanges(nameof(FirstDayOfWeek), FirstDayOfWeek, firstDayOfWeek);
            frequencies = NotifyPropertyChanges(nameof(Frequencies), Frequencies, frequencies);
            endTypes = NotifyPropertyChanges(nameof(EndTypes), EndTypes, endTypes);
            enableRtl = NotifyPropertyChanges(nameof(EnableRtl), EnableRtl, enableRtl);
            // Value is compared with its stored copy, and both then receive the result of
            // UpdateProperty, which keeps them equal for the next comparison and reports the value
            // through ValueChanged.
            NotifyPropertyChanges(nameof(Value), Value, value);
            bool isNewRule = Value != value && Value != valueParameter;
            valueParameter = Value;
            Value = value = await SfBaseUtils.UpdateProperty(Value, value, ValueChanged).ConfigureAwait(true);
            // The block below runs only when one of the calls above recorded a change.
            if (PropertyChanges.Count > 0)
            {
                if (PropertyChanges.ContainsKey(nameof(Frequencies)))
                {
                    SetFrequencyData();
                }

                if (PropertyChanges.ContainsKey(nameof(EndTypes)))
                {
                    SetEndTypesData();
                }

                // Re-rotation must start from the unrotated temp copies, because rotating already
                // rotated data would add the new offset to the old one. For example, switching
                // FirstDayOfWeek from 1 to 2 on rotated data would put Wednesday first instead of
                // Tuesday.
                if (PropertyChanges.ContainsKey(nameof(FirstDayOfWeek)))
                {
                    daysName = tempDaysName;
                    daysButtonLabels = tempDaysButtonLabels;
                    daysData = tempDaysData;
                    daysName = RotateDayName(daysName);
                    daysButtonLabels = RotateDayName(daysButtonLabels);
                    for (var index = 0; index < daysName.Length; index++)
                    {
                        // Titles are updated in place because the list was filled once in
                        // UpdateDayValues and the buttons index it by position.
                        dayButtonAttributes[index][TITLE] = daysName[index];
                    }

                    // RotateDayName cleared every selected button, so OnStartDate re-marks the
                    // start date's weekday at its new rotated index; other weekly selections are
                    // not restored.
                    daysData = RotateDay(daysData);
                    OnStartDate();
                }

                if (PropertyChanges.ContainsKey(nameof(EnableRtl)))
                {
                    // Toggles rather than sets: the suffix is removed if present and appended
                    // otherwise.
                    recurrenceClass = recurrenceClass.Contains(RTL, StringComparison.Ordinal) ? recurrenceClass.Replace(RTL, string.Empty, StringComparison.Ordinal) : recurrenceClass + RTL;
                }

                if (PropertyChanges.ContainsKey(nameof(SelectedType)))
                {
                    // Only the frequency string is updated here; the is* flags are recomputed by
                    // OnFrequencyValueChange, which runs on a frequency pick or a rule parse.
                    frequencyValue = SelectedType.ToString();
                }

                if (isNewRule)
                {
                    SetRecurrenceRule(Value, StartDate);
                }
            }
        }

        /// <summary>
        /// Specifies the repeat type value.
        /// </summary>
        /// <returns>Specifies the funcationality for triggering the frequency value.</returns>
        private void OnFrequencyValueChange()
        {
            // At most one flag is true, and all are false for an unknown value; in the markup,
            // isNever hides every section below the frequency dropdown.
            isNever = frequencyValue == NONE;
            isWeekly = frequencyValue == WEEKLY;
            isYearly = frequencyValue == YEARLY;
            isMonthly = frequencyValue == MONTHLY;
            isDaily = frequencyValue == DAILY;
            // The switch sets only the layout class of the end section and the unit text beside
            // the interval box. None has no case, so the previous label stays, but that label is
            // hidden anyway when isNever is true.
            switch (frequencyValue)
            {
                case WEEKLY:
                    endOnClassList = "e-input-wrapper-side e-end-on e-form-right";
                    RepeatValue =  Localizer.GetText("RecurrenceEditor_Weeks");
                    break;
                case MONTHLY:
                    endOnClassList = "e-input-wrapper-side e-end-on e-form-right";
                    RepeatValue = Localizer.GetText("RecurrenceEditor_Months");
                    break;
                case YEARLY:
                    endOnClassList = "e-input-wrapper-side e-end-on e-form-right";
                    RepeatValue = Localizer.GetText("RecurrenceEditor_Years");
                    break;
                case DAILY:
                    endOnClassList = "e-input-wrapper-side e-end-on e-form-left";
                    RepeatValue = Localizer.GetText("RecurrenceEditor_Days");
                    break;
            }
        }

        /// <summary>
        /// Specifies the setter for the start date.
        /// </summary>
        private void OnStartDate()
        {
            // Derives every date-based default from StartDate: the BYMONTH value, an until date 60
            // days later, the weekday's position in the month, the weekday itself and the day of
            // month.
            monthNameValue = StartDate.Month.ToString(CultureInfo.InvariantCulture);
            endDate = StartDate.AddDays(60);
            DateTime monthFirstDate = new DateTime(StartDate.Year, StartDate.Month, 1);
            var cultureInfo = CultureInfo.CurrentCulture;
            // Both week numbers use FirstDay, where weeks break on FirstDayOfWeek, and both dates
            // fall in the same year, so their difference is the 0-based row of StartDate in its
            // month's calendar grid.
            int weekNumber = cultureInfo.Calendar.GetWeekOfYear(StartDate, CalendarWeekRule.FirstDay, (DayOfWeek)FirstDayOfWeek);
            int monthFirstWeek = cultureInfo.Calendar.GetWeekOfYear(monthFirstDate, CalendarWeekRule.FirstDay, (DayOfWeek)FirstDayOfWeek);
            // Row 0 maps to position 1 and a row of 4 or more maps to -1 (last); rows 1 to 3 are
            // kept as they are, and the check below may raise them by one.
            monthPositionValue = weekNumber - monthFirstWeek >= 4 ? -1 : (weekNumber - monthFirstWeek <= 0 ? 1 : weekNumber - monthFirstWeek);
            // When the start weekday is on or after the month's first weekday, the row is one
            // short of the occurrence number, so it is raised by one and a fifth occurrence
            // becomes -1. Example with FirstDayOfWeek 0 and a month starting on a Tuesday: day 17
            // is a Thursday in row 2, so the position is 3, matching Thursdays 3, 10 and 17; day
            // 13 is a Sunday in row 2, before Tuesday, so it stays 2, matching Sundays 6 and 13.
            if (((int)StartDate.DayOfWeek - FirstDayOfWeek + 7) % 7 >= ((int)monthFirstDate.DayOfWeek - FirstDayOfWeek + 7) % 7)
            {
                weekNumber += 1;
                monthPositionValue = weekNumber - monthFirstWeek >= 5 ? -1 : weekNumber - monthFirstWeek;
            }

            var dayOfWeek = StartDate.DayOfWeek;
            // Converts the weekday into its index in the rotated lists; adding the list count
            // keeps the sum non-negative before the modulo. With FirstDayOfWeek 1 and a Sunday
            // start: (7 + (0 - 1)) % 7 = 6, the last slot, where Sunday sits after rotation.
            int dayValue = (daysData.Count + ((int)dayOfWeek - FirstDayOfWeek)) % daysData.Count;
            dayNameValue = daysData[dayValue].Value;
            // Marks that weekday button as selected so a weekly rule starts out including the
            // start day; other buttons keep whatever class they had.
            buttonCssClass[dayValue] = ROUND + SPACE + PRIMARY;
            monthDateValue = StartDate.Day;
            // Defaults the monthly and yearly choice to the day-of-month option. Clearing isFirst
            // stops later frequency changes from overwriting the user's edits with these defaults.
            radioButtonValue = DAYVALUE;
            isFirst = false;
        }

        /// <summary>
        /// Specifies the frequency change functionality.
        /// </summary>
        /// <returns>.</returns>
        private async Task OnFrequencyChange()
        {
            // An emptied dropdown is treated as no repeat, which makes GetRecurrenceRule return
            // null.
            if (string.IsNullOrEmpty(frequencyValue))
            {
                frequencyValue = NONE;
            }

            // Defaults are seeded on a frequency pick only if neither initialization nor a parsed
            // rule has already done so.
            if (isFirst)
            {
                OnStartDate();
            }

            // Flags are refreshed before the rule is rebuilt so the markup and the new Value
            // agree.
            OnFrequencyValueChange();
            await TriggerChangeEvent().ConfigureAwait(true);
        }

        /// <summary>
        /// Specifies the change on end value field.
        /// </summary>
        /// <param name="args">Specifies the args.</param>
        /// <returns>.</returns>
        private async Task OnEndValueChange(ChangeEventArgs<string, DropDownFields> args)
        {
            // Choosing Never leaves both flags false, so GetRecurrenceRule writes neither COUNT
            // nor UNTIL.
            isUntil = args.Value.Equals(UNTIL, StringComparison.OrdinalIgnoreCase);
            isCount = args.Value.Equals(COUNT, StringComparison.OrdinalIgnoreCase);
            await TriggerChangeEvent().ConfigureAwait(true);
        }

        /// <summary>
        /// Specifies the change specific month name in the dropdown.
        /// </summary>
        /// <returns>Specifies the functionality for triggering the month name value.</returns>
        private async Task OnMonthNameChange()
        {
            // The month is already in monthNameValue through binding, so only the rule needs
            // rebuilding.
            await TriggerChangeEvent().ConfigureAwait(true);
        }

        /// <summary>
        /// Specifies the change specific day name in the second dropdown.
        /// </summary>
        /// <returns>Specifies the functionality for triggering the days value.</returns>
        private async Task OnDropDownChange()
        {
            // Editing the position or weekday dropdown implies the by-position option, so the
            // radio is switched even if the user did not click it.
            radioButtonValue = POSITIONVALUE;
            await TriggerChangeEvent().ConfigureAwait(true);
        }

        /// <summary>
        /// Specifies the entering every specific day in between the month.
        /// </summary>
        /// <returns>Specifies the functionality for triggering the month day value.</returns>
        private async Task OnMonthDateChange()
        {
            // Likewise, typing a day number selects the day-of-month option.
            radioButtonValue = DAYVALUE;
            await TriggerChangeEvent().ConfigureAwait(true);
        }

        /// <summary>
        /// Specifies entering every specific day in between the month.
        /// </summary>
        /// <returns>Specifies the functionality for triggering the month position value.</returns>
        private async Task OnValueChange()
        {
            // Shared handler for inputs whose bound field binding has already updated; it only
            // rebuilds and publishes the rule.
            await TriggerChangeEvent().ConfigureAwait(true);
        }

        /// <summary>
        /// Toggles the selection of a weekday button.
        /// </summary>
        /// <param name="index">Specifies the index of the clicked day button.</param>
        /// <returns>Specifies the functionality for making the button value selected and triggerchange.</returns>
        private async Task OnDayButtonClick(int index)
        {
            // The first pass strips the transient e-active class from every button and counts how
            // many carry e-primary, the selection marker that GetRecurrenceRule reads.
            var selectedDays = 0;
            for (int i = 0; i < buttonCssClass.Length; i++)
            {
                if (buttonCssClass[i].Contains(ACTIVE, StringComparison.Ordinal))
                {
                    buttonCssClass[i] = buttonCssClass[i].Replace(SPACE + ACTIVE, string.Empty, StringComparison.Ordinal);
                }

                if (buttonCssClass[i].Contains(PRIMARY, StringComparison.Ordinal))
                {
                    selectedDays++;
                }
            }

            // A selected day is cleared only if another day remains selected; otherwise the click
            // selects it. With only Monday selected, selectedDays is 1, so clicking Monday keeps
            // it selected and the last selected day cannot be turned off.
            if (buttonCssClass[index].Contains(PRIMARY, StringComparison.Ordinal) && selectedDays > 1)
            {
                buttonCssClass[index] = ROUND;
            }
            else
            {
                // The clicked button also gets e-active, which the next click strips again.
                buttonCssClass[index] = ROUND + SPACE + PRIMARY + SPACE + ACTIVE;
            }

            await TriggerChangeEvent().ConfigureAwait(true);
        }

        /// <summary>
        /// Trigger the TriggerEvent event.
        /// </summary>
        private async Task TriggerChangeEvent()
        {
            // Rebuilds the rule from the current fields, which is null for None. UpdateProperty
            // then syncs Value with its stored copy, and OnChange is raised with the same string
            // afterwards.
            Value = GetRecurrenceRule();
            Value = value = await SfBaseUtils.UpdateProperty(Value, value, ValueChanged).ConfigureAwait(true);
            // OnChange is raised only when a delegate is attached.
            if (Delegates != null && Delegates.OnChange.HasDelegate)
            {
                await Delegates.OnChange.InvokeAsync(new RecurrenceEditorChangeEventArgs() { Value = Value }).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Updates the day values based on the current culture
        /// </summary>
        private void UpdateDayValues()
        {
            // Called once during initialization. It rotates the names, labels and day options by
            // FirstDayOfWeek and creates one attribute dictionary per button, holding the full
            // rotated day name as title and a button type that keeps it from submitting a form.
            daysName = RotateDayName(daysName);
            daysButtonLabels = RotateDayName(daysButtonLabels);
            daysData = RotateDay(daysData);
            for (var i = 0; i < daysName.Length; i++)
            {
                dayButtonAttributes.Add(new Dictionary<string, object>() { { TITLE, daysName[i] }, { "type", "button" } });
            }
        }

        /// <summary>
        /// Set the frequency dropdown data based on the frequencies list.
        /// </summary>
        private void SetFrequencyData()
        {
            // Filters only when fewer frequencies are given than there are options; a full list
            // leaves all options. Entries follow the order of the Frequencies list, because each
            // RepeatType is used as an index into frequencyTempData.
            if (Frequencies != null && Frequencies.Count < frequencyTempData.Count)
            {
                var frequencyDropData = new List<DropDownFields>();
                for (int index = 0; index < Frequencies.Count; index++)
                {
                    frequencyDropData.Add(frequencyTempData[(int)Frequencies[index]]);
                }

                frequencyData = frequencyDropData;
            }
        }

        /// <summary>
        /// Set the end types dropdown data based on the endTypes list.
        /// </summary>
        private void SetEndTypesData()
        {
            // Same filtering for end types: the EndTypes order decides the dropdown order, and its
            // first entry becomes the default end in OnInitializedAsync.
            if (EndTypes != null && EndTypes.Count < endData.Count)
            {
                var endTypeDropData = new List<DropDownFields>();
                for (int index = 0; index < EndTypes.Count; index++)
                {
                    endTypeDropData.Add(endData[(int)EndTypes[index]]);
                }

                endTypesData = endTypeDropData;
            }
        }

        /// <summary>
        /// Specifies the rotate day name.
        /// </summary>
        /// <param name="dayName">Specifies the day name.</param>
        /// <returns>Returns the day name rotated.</returns>
        private string[] RotateDayName(string[] dayName)
        {
            // Each pass moves the first element to the end, so the result starts at input index
            // FirstDayOfWeek. With FirstDayOfWeek 1, Sunday to Saturday becomes Monday to Saturday
            // followed by Sunday.
            for (int index = 0; index < FirstDayOfWeek; index++)
            {
                dayName = dayName.Skip(1).Concat(dayName.Take(1)).ToArray();
            }

            // Selections are stored by button position, which no longer matches after rotation, so
            // every e-primary marker is removed here and callers re-mark the start day afterwards.
            for (int index = 0; index < buttonCssClass.Length; index++)
            {
                if (buttonCssClass[index].Contains(PRIMARY, StringComparison.Ordinal))
                {
                    buttonCssClass[index] = buttonCssClass[index].Replace(SPACE + "e-primary", string.Empty, StringComparison.Ordinal);
                }
            }

            return dayName;
        }

        /// <summary>
        /// Specifies the rotate day.
        /// </summary>
        /// <param name="dayName">Specifies the day name.</param>
        /// <returns>Returns the day name rotated.</returns>
        private List<DropDownFields> RotateDay(List<DropDownFields> dayName)
        {
            // List version of the same rotation, without touching button state. A new list is
            // returned and the input keeps its original order, which tempDaysData depends on.
            for (int index = 0; index < FirstDayOfWeek; index++)
            {
                dayName = dayName.Skip(1).Concat(dayName.Take(1)).ToList();
            }

            return dayName;
        }
        #region Public methods
        /// <summary>
        /// Specifies the setter for the particular recurrence rule.
        /// </summary>
        /// <param name="rule">Specifies the recurrence rule value.
        /// .</param>
        /// <param name="startDate">Specifies the start date.</param>
        /// <returns>.</returns>
        public void SetRecurrenceRule(string rule, DateTime? startDate = null)
        {
            // An empty rule is turned into a None rule so the rest of the method still runs and
            // ends in the no-repeat state.
            if (string.IsNullOrEmpty(rule))
            {
                rule = "FREQ=" + NONE + COLON;
            }

            var recurrence = new Recurrence();
            // Parses the rule into a Recurrence whose fields are read below; each block checks its
            // field for null or empty before using it.
            recurrence.Initialize(rule, Intl.GetCulture(null).DateTimeFormat.FirstDayOfWeek);

            // A rule whose frequency is not among the offered Frequencies is not loaded: the
            // sections are hidden and the method returns with all other fields unchanged. The enum
            // is matched ignoring case, so an upper-case FREQ value still parses.
            if (Frequencies != null && !string.IsNullOrEmpty(recurrence.freq) && !Frequencies.Contains((RepeatType)System.Enum.Parse(typeof(RepeatType), recurrence.freq, true)))
            {
                isNever = true;
                return;
            }

            // Title-casing with a fixed culture turns WEEKLY into Weekly to match the constants
            // whatever the user's culture; a missing FREQ falls back to None.
            var info = new CultureInfo("en-US", false).TextInfo;
            frequencyValue = info.ToTitleCase(info.ToLower(recurrence.freq));
            frequencyValue = string.IsNullOrEmpty(frequencyValue) ? NONE : frequencyValue;

            OnFrequencyValueChange();
            // On the first parse, date-based defaults are seeded from StartDate first so the
            // rule's own parts can overwrite them below.
            if (isFirst)
            {
                OnStartDate();
            }

            // weeklyByDay holds the BYDAY part with its key, such as BYDAY=MO,WE, so the text
            // after '=' is split into codes. All buttons are cleared first, then each code is
            // marked at its index in the rotated daysData, which is also its button index.
            if (!string.IsNullOrEmpty(recurrence.weeklyByDay))
            {
                buttonCssClass = new string[] { ROUND, ROUND, ROUND, ROUND, ROUND, ROUND, ROUND };
                var weeklyDays = recurrence.weeklyByDay.Split('=')[1].Split(',');
                for (var index = 0; index < weeklyDays.Length; index++)
                {
                    var day = weeklyDays[index];
                    var dayIndex = daysData.FindIndex(x => x.Value == day);
                    buttonCssClass[dayIndex] = ROUND + SPACE + PRIMARY;
                }
            }

            // Non-positive intervals are ignored and the current interval is kept.
            if (recurrence.interval > 0)
            {
                intervalCount = recurrence.interval;
            }

            // The month is copied as a string and the day-of-month option is chosen; a BYSETPOS
            // part further down overrides that choice.
            if (!string.IsNullOrEmpty(recurrence.byMonth) || !string.IsNullOrEmpty(recurrence.byMonthCount))
            {
                monthNameValue = recurrence.byMonthCount;
                radioButtonValue = DAYVALUE;
            }

            if (!string.IsNullOrEmpty(recurrence.byMonthDay) || !string.IsNullOrEmpty(recurrence.byMonthDayCount))
            {
                // The day count must parse as an integer, or int.Parse throws and the rest of the
                // rule is not applied.
                monthDateValue = int.Parse(recurrence.byMonthDayCount, CultureInfo.InvariantCulture);
                radioButtonValue = DAYVALUE;
            }

            // End type priority is COUNT, then UNTIL, then Never; the count string must parse as
            // an integer.
            isCount = isUntil = false;
            if (!string.IsNullOrEmpty(recurrence.count))
            {
                endCount = int.Parse(recurrence.count, CultureInfo.InvariantCulture);
                endValue = COUNT.ToUpperInvariant();
                isCount = true;
            }
            else if (!string.IsNullOrEmpty(recurrence.until) || !string.IsNullOrEmpty(recurrence.untilValue))
            {
                endValue = UNTIL.ToUpperInvariant();
                // Read with the same pattern that GetRecurrenceRule writes, then converted with
                // ToUniversalTime and cut to its date part for the date picker.
                endDate = DateTime.ParseExact(recurrence.untilValue, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
                endDate = endDate.ToUniversalTime().Date;
                isUntil = true;
            }
            else
            {
                endValue = NEVER.ToUpperInvariant();
            }

            // Checked after the day-of-month block, so a rule carrying BYSETPOS ends in the
            // by-position option with the parsed position.
            if (!string.IsNullOrEmpty(recurrence.bySetPos) || !string.IsNullOrEmpty(recurrence.bySetPosCount))
            {
                radioButtonValue = POSITIONVALUE;
                monthPositionValue = int.Parse(recurrence.bySetPosCount, CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(recurrence.byDay) || !string.IsNullOrEmpty(recurrence.byDayValue))
            {
                // The weekday code for the by-position option is copied as it stands into the day
                // dropdown's value.
                dayNameValue = recurrence.byDayValue;
            }

            // This method can be called from outside the component's own event handlers, so a
            // re-render is requested explicitly.
            StateHasChanged();
        }

        /// <summary>
        /// Generate the RFC 5545 compliant rule from the UI inputs.
        /// .
        /// </summary>
        /// <returns>Returns the recurrence rule.</returns>
        public string GetRecurrenceRule()
        {
            // Builds the rule in a fixed order with ';' after every part: FREQ, BYDAY for weekly,
            // INTERVAL, COUNT or UNTIL, then the monthly or yearly day parts. Example: weekly with
            // Monday and Wednesday selected, interval 2 and count 5 gives
            // FREQ=WEEKLY;BYDAY=MO,WE;INTERVAL=2;COUNT=5;.
            string rule = FREQ + EQUAL + frequencyValue.ToUpper(CultureInfo.InvariantCulture) + COLON;
            if (frequencyValue == WEEKLY)
            {
                var byDay = BYDAY + EQUAL;
                // Selected days are read from the e-primary marker in button order, which is the
                // rotated order, so codes appear in display order; with Monday first, Sunday is
                // listed last.
                for (int index = 0; index < buttonCssClass.Length; index++)
                {
                    if (buttonCssClass[index].Contains(PRIMARY, StringComparison.Ordinal))
                    {
                        byDay += daysData[index].Value + COMMA;
                    }
                }

                // The trailing comma left by the loop is trimmed before the separator is added.
                rule += byDay.TrimEnd(',') + COLON;
            }

            rule += INTERVAL + EQUAL + intervalCount.ToString() + COLON;
            // COUNT takes precedence over UNTIL when both flags are set.
            if (isCount)
            {
                rule += COUNT.ToUpper(CultureInfo.InvariantCulture) + EQUAL + endCount.ToString() + COLON;
            }
            else if (isUntil)
            {
                isCount = false;
                // The until date is clamped to no earlier than the later of MinDate and the start
                // date, and no later than MaxDate. If the start date is after the chosen end date,
                // endDate becomes the start date; the clamped value is written back to endDate, so
                // the picker shows it too.
                if (endDate < MinDate || endDate < StartDate)
                {
                    endDate = StartDate < MinDate ? MinDate : StartDate;
                }
                else if (endDate > MaxDate)
                {
                    endDate = MaxDate;
                }

                // The rule stores the last second of the until day: adding one day and subtracting
                // one second turns that date into 23:59:59 of the same day, with T and Z written
                // literally.
                rule += UNTIL.ToUpper(CultureInfo.InvariantCulture) + EQUAL + endDate.Date.AddDays(1).AddSeconds(-1).ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture) + COLON;
            }

            // Day-of-month option: BYMONTHDAY for monthly and yearly, plus BYMONTH for yearly;
            // yearly on the 15th of month 3 adds BYMONTHDAY=15;BYMONTH=3;. Daily and weekly rules
            // get nothing here even though the radio value is set.
            if (radioButtonValue == DAYVALUE)
            {
                if (frequencyValue == YEARLY || frequencyValue == MONTHLY)
                {
                    rule += BYMONTHDAY + EQUAL + monthDateValue.ToString() + COLON;
                    if (frequencyValue == YEARLY)
                    {
                        rule += BYMONTH + EQUAL + monthNameValue + COLON;
                    }
                }
            }
            else if (radioButtonValue == POSITIONVALUE)
            {
                // By-position option: the weekday code and its position, plus the month for
                // yearly; the last Friday of month 11 adds BYDAY=FR;BYSETPOS=-1;BYMONTH=11;.
                if (frequencyValue == YEARLY || frequencyValue == MONTHLY)
                {
                    rule += BYDAY + EQUAL + dayNameValue + COLON;
                    rule += BYSETPOS + EQUAL + monthPositionValue.ToString() + COLON;
                    if (frequencyValue == YEARLY)
                    {
                        rule += BYMONTH + EQUAL + monthNameValue + COLON;
                    }
                }
            }

            // For None the built string is discarded and null is returned, which callers publish
            // as the Value.
            if (frequencyValue == NONE)
            {
                rule = null;
            }

            return rule;
        }

        /// <summary>
        /// Generate English text for the passed recurrence rule.
        /// </summary>
        /// <param name="recurrenceRule">Specifies the recurrence rule value.</param>
        /// <returns>.</returns>
        public string GetRuleSummary(string recurrenceRule)
        {
            // Text generation is left entirely to Recurrence, with the injected localizer
            // supplying the wording; the editor's current state is not used.
            var recurrence = new Recurrence();
            return recurrence.GetRuleSummary(recurrenceRule, Localizer);
        }

        /// <summary>
        /// Generate DateTime Collection for the passed recurrence rule.
        /// </summary>
        /// <param name="startDate">Specifies the start date.</param>
        /// <param name="rule">Specifies the recurrence rule value.</param>
        /// <param name="excludeDate">Specifies the recurrence rule value.</param>
        /// <param name="maximumCount">specifies the maximum recurrence dates count.</param>
        /// <param name="viewDate">specifies the view start date.</param>
        /// <returns>.</returns>
        public List<DateTime> GetRecurrenceDates(DateTime startDate, string rule, string excludeDate = null, int? maximumCount = null, DateTime? viewDate = null)
        {            
            // A fresh Recurrence expands the given rule, with the exclusions, view date and
            // maximum count passed through. Apart from FirstDayOfWeek the editor's state is not
            // read, and startDate fills two argument positions.
            var recurrence = new Recurrence();
            return recurrence.GetRecurrenceDates(rule, excludeDate, FirstDayOfWeek, startDate, null, startDate, viewDate, maximumCount).ToList();
        }

        /// <summary>
        /// Sets the end date of the recurrence and switches the end type to until.
        /// </summary>
        /// <param name="endDate">Specifies the end date.</param>
        public void UpdateRuleUntilDate(DateTime endDate)
        {
            // Only the fields change: Value is not rebuilt and no re-render is requested, so the
            // new date reaches the rule on the next GetRecurrenceRule call, where it is clamped to
            // the allowed range.
            this.endDate = endDate;
            endValue = UNTIL.ToUpperInvariant();
            isUntil = true;
        }
        #endregion
    }   
}
