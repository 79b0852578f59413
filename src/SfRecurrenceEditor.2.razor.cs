/*
 * Lets a user build a recurrence rule string such as "FREQ=WEEKLY;BYDAY=MO;INTERVAL=1;" through a
 * repeat dropdown, an interval box, weekday toggle buttons, month options and end options, and
 * reads an existing rule back into those controls. The private fields hold the editor state.
 * OnInitializedAsync and SetRecurrenceRule fill them, OnParametersSetAsync adjusts them when
 * parameters change, and the two-way bindings in BuildRenderTree update them as the user edits.
 * Each control's change handler then calls TriggerChangeEvent, which rebuilds the string with
 * GetRecurrenceRule, pushes it through Value/ValueChanged and raises the OnChange delegate. The
 * weekday lists are rotated by FirstDayOfWeek, so index i of buttonCssClass, daysName, daysData
 * and dayButtonAttributes all refer to the same displayed day.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Buttons;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="SfRecurrenceEditor"/> is a component used to create and edit the complex recurrence rules for recurrent events.
    /// </summary>
    /// <remarks>
    /// It provides various options to configure and update daily, weekly, monthly and yearly recurrences.
    /// </remarks>
    public class SfRecurrenceEditor : SfBaseComponent
    {
       /// <summary>
       /// Frequency strings are compared against SelectedType.ToString() and against the
       /// title-cased FREQ part of a parsed rule, so they must read exactly like those names;
       /// GetRecurrenceRule upper-cases them for output.
       /// </summary>
       private const string NEVER = "Never";
       private const string NONE = "None";
       private const string DAILY = "Daily";
       private const string WEEKLY = "Weekly";
       private const string MONTHLY = "Monthly";
       private const string YEARLY = "Yearly";
       /// <summary>
       /// Upper-cased, these become the end-type dropdown values ("UNTIL", "COUNT"), which is why
       /// comparisons against them ignore case.
       /// </summary>
       private const string UNTIL = "Until";
       private const string COUNT = "Count";
       /// <summary>
       /// Two-letter weekday codes written into BYDAY; daysData starts with them in Sunday-first
       /// order, matching the DayOfWeek numbering.
       /// </summary>
       private const string SUNDAY = "SU";
       private const string MONDAY = "MO";
       private const string TUESDAY = "TU";
       private const string WEDNESDAY = "WE";
       private const string THURSDAY = "TH";
       private const string FRIDAY = "FR";
       private const string SATURDAY = "SA";
       private const string TITLE = "title";
       private const string COMMA = ",";
       /// <summary>
       /// Despite its name, this holds the ";" that closes every rule part.
       /// </summary>
       private const string COLON = ";";
       private const string SPACE = " ";
       private const string EQUAL = "=";
       /// <summary>
       /// The leading space lets this suffix be appended to recurrenceClass and later removed with
       /// Replace without leaving a double space.
       /// </summary>
       private const string RTL = " e-rtl";
       private const string ROUND = "e-round";
       /// <summary>
       /// A button whose class contains this marker counts as a selected weekday in
       /// GetRecurrenceRule and OnDayButtonClick.
       /// </summary>
       private const string PRIMARY = "e-primary";
       private const string ACTIVE =  "e-active";
       /// <summary>
       /// The two radio button values: DAYVALUE makes monthly/yearly rules use BYMONTHDAY, and
       /// POSITIONVALUE makes them use BYDAY plus BYSETPOS.
       /// </summary>
       private const string DAYVALUE = "day";
       private const string POSITIONVALUE = "dayPos";
       /// <summary>
       /// Keys written into the generated rule; the output order is FREQ, optional BYDAY for
       /// weekly, INTERVAL, optional COUNT or UNTIL, then the month parts.
       /// </summary>
       private const string BYMONTHDAY = "BYMONTHDAY";
       private const string INTERVAL = "INTERVAL";
       private const string BYDAY = "BYDAY";
       private const string BYSETPOS = "BYSETPOS";
       private const string BYMONTH = "BYMONTH";
       private const string FREQ = "FREQ";
       /// <summary>
       /// Root element classes; OnInitializedAsync and OnParametersSetAsync add or remove the RTL
       /// suffix here.
       /// </summary>
       private string recurrenceClass = "e-control e-recurrenceeditor e-lib";
       /// <summary>
       /// OnFrequencyValueChange switches this between e-form-left (daily) and e-form-right
       /// (weekly, monthly, yearly).
       /// </summary>
       private string endOnClassList = "e-input-wrapper-side e-end-on e-form-left";
       /// <summary>
       /// One CSS class string per weekday button, in displayed order; "e-primary" inside an entry
       /// marks that day as selected, and GetRecurrenceRule maps entry i to daysData[i].Value.
       /// </summary>
       private string[] buttonCssClass = { "e-round", "e-round", "e-round", "e-round", "e-round", "e-round", "e-round" };
       /// <summary>
       /// Per-button attribute sets (title and type). UpdateDayValues appends them once, and a
       /// FirstDayOfWeek change rewrites their titles in place by index.
       /// </summary>
       private List<Dictionary<string, object>> dayButtonAttributes = new List<Dictionary<string, object>>();
       /// <summary>
       /// Stays true until OnStartDate has run once, so the start-date defaults are seeded on the
       /// first frequency pick or rule load only.
       /// </summary>
       private bool isFirst = true;
       /// <summary>
       /// Section visibility flags that OnFrequencyValueChange recomputes from frequencyValue;
       /// BuildRenderTree reads them to decide which controls to render.
       /// </summary>
       private bool isNever;
       private bool isDaily;
       private bool isWeekly;
       private bool isMonthly;
       private bool isYearly;
       /// <summary>
       /// End-mode flags; when both are true GetRecurrenceRule emits COUNT, because it checks
       /// isCount first.
       /// </summary>
       private bool isUntil;
       private bool isCount;
       /// <summary>
       /// daysName holds the localized day names in display order, while tempDaysName keeps the
       /// unrotated Sunday-first names so later rotations can start again from them.
       /// </summary>
       private string[] daysName;
       private string[] tempDaysName;
       /// <summary>
       /// Snapshots of the parameters taken at initialization; OnParametersSetAsync compares the
       /// live parameters against them to detect changes.
       /// </summary>
       private bool enableRtl;
       private int firstDayOfWeek;
       private List<RepeatType> frequencies;
       private List<EndType> endTypes;
       private RepeatType selectedType;
       private DateTime startDate;
       /// <summary>
       /// Last known Value, kept equal to Value after each update so that rules raised by the
       /// editor itself are not seen as outside changes.
       /// </summary>
       private string value;
       /// <summary>
       /// Localized unit label ("weeks", "months" and so on) shown beside the interval box;
       /// OnFrequencyValueChange sets it.
       /// </summary>
       private string RepeatValue { get; set; }
       [Inject]
       private ISyncfusionStringLocalizer Localizer { get; set; }
       /// <summary>
       /// Month option radio state, compared against DAYVALUE or POSITIONVALUE in
       /// GetRecurrenceRule.
       /// </summary>
       private string radioButtonValue = POSITIONVALUE;
       /// <summary>
       /// Selected frequency as one of the NONE/DAILY/WEEKLY/MONTHLY/YEARLY strings, bound to the
       /// repeat dropdown.
       /// </summary>
       private string frequencyValue = NONE;
       /// <summary>
       /// Starts as "NEVER", matching the upper-cased values in endData.
       /// </summary>
       private string endValue = NEVER.ToUpperInvariant();
       /// <summary>
       /// Weekday code used in BYDAY for monthly/yearly position rules.
       /// </summary>
       private string dayNameValue = SUNDAY;
       /// <summary>
       /// Month number kept as a string ("1" to "12") because it is the value type of monthNameData
       /// and is written into BYMONTH unchanged.
       /// </summary>
       private string monthNameValue = "1";
       private int intervalCount = 1;
       /// <summary>
       /// BYSETPOS value: 1 to 4 for first to fourth, or -1 for last, matching monthPositionData.
       /// </summary>
       private int monthPositionValue = 1;
       private int monthDateValue = 1;
       /// <summary>
       /// COUNT value used when the end type is Count; the count box limits it to 1..999.
       /// </summary>
       private int endCount = 10;
       /// <summary>
       /// UNTIL date; OnStartDate resets it to 60 days after StartDate, and GetRecurrenceRule
       /// clamps it to MinDate/StartDate/MaxDate.
       /// </summary>
       private DateTime endDate = DateTime.Now;
       /// <summary>
       /// frequencyTempData is the full frequency list in fixed order; frequencyData is what the
       /// dropdown shows, possibly filtered by Frequencies.
       /// </summary>
       private List<DropDownFields> frequencyTempData = new List<DropDownFields>();
       private List<DropDownFields> frequencyData = new List<DropDownFields>();
       private List<DropDownFieldsMonth> monthPositionData = new List<DropDownFieldsMonth>();
       /// <summary>
       /// tempDaysData keeps the unrotated Sunday-first weekday list; daysData is the rotated copy
       /// used for display and for mapping button indexes.
       /// </summary>
       private List<DropDownFields> tempDaysData = new List<DropDownFields>();
       private List<DropDownFields> daysData = new List<DropDownFields>();
       /// <summary>
       /// endData is the full Never/Until/Count list; endTypesData is what the end dropdown shows,
       /// possibly filtered by EndTypes.
       /// </summary>
       private List<DropDownFields> endData = new List<DropDownFields>();
       private List<DropDownFields> endTypesData = new List<DropDownFields>();
       private List<DropDownFields> monthNameData = new List<DropDownFields>();
       /// <summary>
       /// Gets or sets the maximum value that should be displayed
       /// in calendar.
       /// </summary>
       [Parameter]
       public DateTime MaxDate { get; set; } = new DateTime(2099, 12, 31);

       /// <summary>
       /// Gets or sets the mminimum value that should be displayed
       /// in calendar.
       /// </summary>
       [Parameter]
       public DateTime MinDate { get; set; } = new DateTime(1900, 01, 01);

       /// <summary>
       /// Gets or sets the start date value of RecurrenceEditor.
       /// </summary>
       [Parameter]
       public DateTime StartDate { get; set; } = DateTime.Now;
       /// <summary>
       /// Event callbacks; TriggerChangeEvent invokes OnChange after every rule rebuild when it has
       /// a delegate.
       /// </summary>
       internal RecurrenceEditorEvents Delegates { get; set; }
       /// <summary>
       /// Derives the visibility flags, end-section placement and interval label from
       /// frequencyValue. For NONE no case matches, so endOnClassList and RepeatValue keep their
       /// previous values; only isNever becomes true, and BuildRenderTree then hides everything but
       /// the repeat dropdown.
       /// </summary>
       private void OnFrequencyValueChange()
       {
           // When changing the recurrence frequency between daily, weekly, monthly, yearly and never, element properties are updated.
            this.isNever = this.frequencyValue == NONE;
            this.isWeekly = this.frequencyValue == WEEKLY;
            this.isYearly = this.frequencyValue == YEARLY;
            this.isMonthly = this.frequencyValue == MONTHLY;
            this.isDaily = this.frequencyValue == DAILY;
            // Weekly, monthly and yearly render an extra section on the left (day buttons or month
            // options), so the end options move to the right; daily has no such section and keeps
            // them on the left.
            switch (this.frequencyValue)
            {
                case WEEKLY:
                case MONTHLY:
                case YEARLY:
                    this.endOnClassList = "e-input-wrapper-side e-end-on e-form-right";
                    break;
                case DAILY:
                    this.endOnClassList = "e-input-wrapper-side e-end-on e-form-left";
                    break;
            }

            // set repeat interval label based on the selected index
            switch (this.frequencyValue)
            {
                case WEEKLY:
                    this.RepeatValue = this.Localizer.GetText("RecurrenceEditor_Weeks");
                    break;
                case MONTHLY:
                    this.RepeatValue = this.Localizer.GetText("RecurrenceEditor_Months");
                    break;
                case YEARLY:
                    this.RepeatValue = this.Localizer.GetText("RecurrenceEditor_Years");
                    break;
                case DAILY:
                    this.RepeatValue = this.Localizer.GetText("RecurrenceEditor_Days");
                    break;
            }
        }
       /// <summary>
       /// Seeds the month, weekday, position, day-of-month and end-date defaults from StartDate.
       /// The local int named StartDate holds a week number, while this.StartDate is still the
       /// property.
       /// </summary>
       private void OnStartDate()
       {
            // following code used to updated repeat week/month/date button as changing the start date in recurrence editor.
            this.monthNameValue = this.StartDate.Month.ToString(CultureInfo.InvariantCulture);
            // Default until date: for StartDate 2024-05-15 this gives 2024-07-14.
            this.endDate = this.StartDate.AddDays(60);
            // First day of StartDate's month, used as the reference for counting which occurrence
            // of its weekday StartDate is.
            DateTime date = new DateTime(this.StartDate.Year, this.StartDate.Month, 1);
            CultureInfo cul = CultureInfo.CurrentCulture;
            int StartDate = cul.Calendar.GetWeekOfYear(this.StartDate, CalendarWeekRule.FirstDay, (DayOfWeek)this.FirstDayOfWeek);
            int date1 = cul.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, (DayOfWeek)this.FirstDayOfWeek);
            // Weeks between StartDate and the 1st, counted with FirstDayOfWeek as the week start;
            // four or more gives -1 (last), and zero or less gives 1.
            this.monthPositionValue = (StartDate - date1) >= 4 ? -1 : ((StartDate - date1) <= 0 ? 1 : StartDate - date1);
            // When StartDate's weekday is not before the 1st's weekday, the 1st's week already
            // holds an occurrence of that weekday, so one is added. Example with Sunday start:
            // 2024-05-15 (Wednesday) is 2 weeks after the week of Wednesday 2024-05-01, and the
            // extra 1 gives position 3, the third Wednesday (1st, 8th, 15th). For Friday
            // 2024-05-31 the count becomes 5, which maps to -1, the last Friday.
            if (this.StartDate.DayOfWeek >= date.DayOfWeek)
            {
                StartDate = StartDate + 1;
                this.monthPositionValue = (StartDate - date1) >= 5 ? -1 : StartDate - date1;
            }
            // Converts StartDate's weekday into the rotated display index; adding Count keeps the
            // value non-negative. Example: Wednesday (3) with FirstDayOfWeek 1 gives (7+3-1)%7 =
            // 2, which is WE in the list rotated to start on Monday; Sunday (0) with
            // FirstDayOfWeek 1 gives 6, the last button.
            int day = (daysData.Count + ((int)this.StartDate.DayOfWeek - this.FirstDayOfWeek)) % daysData.Count;
            this.dayNameValue = this.daysData[day].Value;
            // Marks the start date's weekday button as selected, so a weekly rule has a BYDAY day
            // from the start.
            this.buttonCssClass[day] = "e-round e-primary";
            this.monthDateValue = this.StartDate.Day;
            // The month options default to "on day N" with N taken from StartDate.Day.
            this.radioButtonValue = DAYVALUE;
            // Marks the defaults as seeded so later frequency changes do not overwrite the user's
            // choices.
            this.isFirst = false;
       }
        /// <summary>
        /// ValueChange handler of the repeat dropdown; it works from frequencyValue as the
        /// dropdown's ValueChanged binding sets it.
        /// </summary>
        private async Task OnFrequencyChange()
        {
            // A cleared dropdown is treated as Never, so the flags hide the detail sections and
            // GetRecurrenceRule returns null.
            if (string.IsNullOrEmpty(this.frequencyValue))
            {
                this.frequencyValue = NONE;
            }

            // The first frequency pick seeds the start-date defaults before the flags and rule are
            // derived.
            if (this.isFirst)
            {
                this.OnStartDate();
            }

            this.OnFrequencyValueChange();
            await TriggerChangeEvent();
        }

        /// <summary>
        /// End dropdown handler; it reads the new value from the event args, and the check ignores
        /// case because the dropdown values are upper-cased. For "NEVER" both flags become false
        /// and no end part is emitted.
        /// </summary>
        private async Task OnEndValueChange(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, DropDownFields> args)
        {
            // when changing the recurrence end type in dropdown, following property is changed and below method called to update the display function
            this.isUntil = args.Value.Equals(UNTIL, StringComparison.OrdinalIgnoreCase);
            this.isCount = args.Value.Equals(COUNT, StringComparison.OrdinalIgnoreCase);
            await TriggerChangeEvent();
        }

        /// <summary>
        /// The month dropdown's ValueChanged binding has already updated monthNameValue, so only
        /// the rule needs rebuilding.
        /// </summary>
        private async Task OnMonthNameChange()
        {
            // when changing the selected month, following code called to update the rrule value
            await TriggerChangeEvent();
        }

        /// <summary>
        /// Shared by the position and weekday dropdowns; picking either one selects the position
        /// radio so the rule switches to BYDAY plus BYSETPOS.
        /// </summary>
        private async Task OnDropDownChange()
        {
            // when changing the week position and week day in dropdown, following code used to update the rrule value and UI
            this.radioButtonValue = POSITIONVALUE;
            await TriggerChangeEvent();
        }

        /// <summary>
        /// Editing the day number selects the day radio so the rule switches to BYMONTHDAY.
        /// </summary>
        private async Task OnMonthDateChange()
        {
            // when changing the monthly date in numeric textbox, following code used to update the rrule value and UI
            this.radioButtonValue = DAYVALUE;
            await TriggerChangeEvent();
        }

        /// <summary>
        /// Shared handler for the interval box, both radio buttons, the until date picker and the
        /// count box, whose bindings already hold the new values.
        /// </summary>
        private async Task OnValueChange()
        {
            await TriggerChangeEvent();
        }

        /// <summary>
        /// Toggles the weekday button at the displayed index. A selected button is cleared only if
        /// another day stays selected. Example: with only MO selected, clicking MO keeps it
        /// selected; with MO and FR selected, clicking MO resets it to "e-round".
        /// </summary>
        private async Task OnDayButtonClick(int index)
        {
            // when changing the week button, following code used to update the rrule value and UI
            int primaryCount = 0;
            for (int i = 0; i < buttonCssClass.Length; i++)
            {
                // Removes the e-active marker from every button, so after this click only the
                // clicked button carries it.
                if (buttonCssClass[i].Contains(ACTIVE, StringComparison.Ordinal))
                {
                    buttonCssClass[i] = buttonCssClass[i].Replace(SPACE + ACTIVE, string.Empty, StringComparison.Ordinal);
                }

                // Counts the selected days before the toggle, which decides whether the clicked
                // day may be deselected.
                if (buttonCssClass[i].Contains(PRIMARY, StringComparison.Ordinal))
                {
                    primaryCount++;
                }
            }
            if ((buttonCssClass[index].Contains(PRIMARY, StringComparison.Ordinal) && primaryCount > 1))
            {
                buttonCssClass[index] = ROUND;
            }
            else
            {
                buttonCssClass[index] = "e-round e-primary e-active";
            }
            await TriggerChangeEvent();
        }

        /// <summary>
        /// Rebuilds the rule from the current fields, pushes it through ValueChanged and then
        /// notifies the OnChange delegate with the same string. A Never frequency produces null
        /// here.
        /// </summary>
        private async Task TriggerChangeEvent()
        {
            Value = GetRecurrenceRule();
            // The rebuilt rule goes through SfBaseUtils.UpdateProperty together with the previous
            // snapshot and ValueChanged, and the result becomes Value.
            this.Value = await SfBaseUtils.UpdateProperty<string>(this.Value, value, ValueChanged);
            // Keeps the snapshot equal to Value, which OnParametersSetAsync compares against when
            // parameters arrive again.
            this.value = this.Value;
            if (this.Delegates?.OnChange.HasDelegate == true)
            {
                await this.Delegates.OnChange.InvokeAsync(new RecurrenceEditorChangeEventArgs { Value = this.Value });
            }
        }

        /// <summary>
        /// Rotates the day names and weekday list to FirstDayOfWeek and builds one attribute set
        /// per button. The attribute entries are appended, so their indexes line up with
        /// buttonCssClass after this single run at initialization; later rotations rewrite the
        /// titles in place.
        /// </summary>
        private void UpdateDayValues()
        {
            this.daysName = this.RotateDayName(this.daysName);
            this.daysData = this.RotateDay(this.daysData);
            for (int i = 0; i < this.daysName.Length; i++)
            {
                this.dayButtonAttributes.Add(new Dictionary<string, object>() { { TITLE, this.daysName[i] }, { "type", "button" } });
            }
        }
        /// <summary>
        /// Narrows the repeat dropdown to the frequencies listed in Frequencies, in the order
        /// given. Each enum's integer value is used as an index into frequencyTempData, whose
        /// entries run None, Daily, Weekly, Monthly, Yearly. When Frequencies is null or has as
        /// many entries as the full list, frequencyData is not touched.
        /// </summary>
        private void SetFrequencyData()
        {
            if (Frequencies != null && Frequencies.Count < this.frequencyTempData.Count)
            {
                List<DropDownFields> dropdownlist = new List<DropDownFields>();
                for (int i = 0; i < Frequencies.Count; i++)
                {
                    dropdownlist.Add(this.frequencyTempData[(int)Frequencies[i]]);
                }
                this.frequencyData = dropdownlist;
            }
        }

        /// <summary>
        /// Same filtering for the end dropdown, indexing endData (Never, Until, Count) by each
        /// EndType's integer value; otherwise endTypesData is left unchanged.
        /// </summary>
        private void SetEndTypesData()
        {
            if (EndTypes != null && EndTypes.Count < this.endData.Count)
            {
                List<DropDownFields> dropdownlist = new List<DropDownFields>();
                for (int i = 0; i < EndTypes.Count; i++)
                {
                    dropdownlist.Add(this.endData[(int)EndTypes[i]]);
                }
                this.endTypesData = dropdownlist;
            }
        }


        /// <summary>
        /// Rotates the names left once per step of FirstDayOfWeek. Example: 1 turns
        /// Sunday..Saturday into Monday..Saturday, Sunday; 8 has the same effect as 1, and zero or
        /// a negative value leaves the order as it is. A new array is built, so the array passed in
        /// keeps its order.
        /// </summary>
        private string[] RotateDayName(string[] dayName)
        {
            for (int index = 0; index < FirstDayOfWeek; index++)
            {
                dayName = dayName.Skip(1).Concat(dayName.Take(1)).ToArray();
            }

            // Clears every weekday selection, because the old selection indexes no longer match
            // the new order; OnStartDate or SetRecurrenceRule marks days again afterwards.
            for (int index = 0; index < buttonCssClass.Length; index++)
            {
                if (buttonCssClass[index].Contains(PRIMARY, StringComparison.Ordinal))
                {
                    buttonCssClass[index] = buttonCssClass[index].Replace(SPACE + PRIMARY, string.Empty, StringComparison.Ordinal);
                }
            }

            return dayName;
        }

        /// <summary>
        /// Rotates the weekday list the same number of steps as RotateDayName, so daysData[i] stays
        /// aligned with daysName[i] and buttonCssClass[i]. ToList builds a new list, so
        /// tempDaysData keeps its Sunday-first order.
        /// </summary>
        private List<DropDownFields> RotateDay(List<DropDownFields> dayName)
        {
            for (int index = 0; index < FirstDayOfWeek; index++)
            {
                dayName = dayName.Skip(1).Concat(dayName.Take(1)).ToList<DropDownFields>();
            }
            return dayName;
        }

         /// <summary>
         /// Builds the localized data lists, applies the Frequencies/EndTypes filters and rotation,
         /// then either loads an existing Value into the controls or derives defaults from
         /// SelectedType and StartDate. The order matters: the lists must exist before the filters
         /// index into them, and daysData must be rotated before OnStartDate or SetRecurrenceRule
         /// map weekdays to button indexes.
         /// </summary>
         protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Keep local copies so we can detect parameter changes during later lifecycle calls
            this.firstDayOfWeek = this.FirstDayOfWeek;
            this.frequencies = this.Frequencies;
            this.endTypes = this.EndTypes;
            this.enableRtl = this.EnableRtl;
            this.startDate = this.StartDate;
            this.value = this.Value;
            this.selectedType = this.SelectedType;
            // Initialize a recurrence editor with CSS class
            if (this.EnableRtl || this.SyncfusionService.options.EnableRtl)
            {
                this.recurrenceClass += RTL;
            }
            // Initialize recurrence editor
            CultureInfo culture = Intl.GetCulture(null);
            // DayNames follows DayOfWeek order (Sunday first), which the SUNDAY..SATURDAY codes
            // below rely on.
            this.daysName = this.tempDaysName = culture.DateTimeFormat.DayNames;
            string[] monthNames = culture.DateTimeFormat.MonthNames;
            // Both fields start as the same full list; SetFrequencyData may later point
            // frequencyData at a filtered copy. The entry order is what the enum-to-index cast in
            // SetFrequencyData depends on.
            this.frequencyTempData = this.frequencyData = new List<DropDownFields>()
            {
                new DropDownFields() { Value = NONE, Text = this.Localizer.GetText("RecurrenceEditor_Never") }, new DropDownFields() { Value = DAILY, Text = this.Localizer.GetText("RecurrenceEditor_Daily") }, new DropDownFields() { Value = WEEKLY, Text = this.Localizer.GetText("RecurrenceEditor_Weekly") }, new DropDownFields() { Value = MONTHLY, Text = this.Localizer.GetText("RecurrenceEditor_Monthly") }, new DropDownFields() { Value = YEARLY, Text = this.Localizer.GetText("RecurrenceEditor_Yearly") },
            };
            // Position values double as BYSETPOS values; -1 stands for the last occurrence, the
            // same value OnStartDate produces.
            this.monthPositionData = new List<DropDownFieldsMonth>()
            {
                new DropDownFieldsMonth { Value = 1, Text = this.Localizer.GetText("RecurrenceEditor_First") }, new DropDownFieldsMonth { Value = 2, Text = this.Localizer.GetText("RecurrenceEditor_Second") }, new DropDownFieldsMonth { Value = 3, Text = this.Localizer.GetText("RecurrenceEditor_Third") }, new DropDownFieldsMonth { Value = 4, Text = this.Localizer.GetText("RecurrenceEditor_Fourth") }, new DropDownFieldsMonth { Value = -1, Text = this.Localizer.GetText("RecurrenceEditor_Last") },
            };
            // Sunday-first pairs of weekday code and localized name; tempDaysData keeps this order
            // while daysData is rotated.
            this.tempDaysData = this.daysData = new List<DropDownFields>()
            {
                new DropDownFields() { Value = SUNDAY, Text = this.tempDaysName[0] }, new DropDownFields() { Value = MONDAY, Text = this.tempDaysName[1] }, new DropDownFields() { Value = TUESDAY, Text = tempDaysName[2] }, new DropDownFields() { Value = WEDNESDAY, Text = this.tempDaysName[3] }, new DropDownFields() { Value = THURSDAY, Text = this.tempDaysName[4] }, new DropDownFields() { Value = FRIDAY, Text = this.tempDaysName[5] }, new DropDownFields() { Value = SATURDAY, Text = this.tempDaysName[6] },
            };
            // Upper-cased values so endValue, the end dropdown and the case-insensitive checks all
            // agree.
            this.endData = this.endTypesData = new List<DropDownFields>()
            {
                new DropDownFields() { Value = NEVER.ToUpperInvariant(), Text = this.Localizer.GetText("RecurrenceEditor_Never") }, new DropDownFields() { Value = UNTIL.ToUpperInvariant(), Text = this.Localizer.GetText("RecurrenceEditor_Until") }, new DropDownFields() { Value = COUNT.ToUpperInvariant(), Text = this.Localizer.GetText("RecurrenceEditor_Count") },
            };
            // Month values are "1" to "12", the same form OnStartDate produces with
            // StartDate.Month.ToString.
            this.monthNameData = new List<DropDownFields>()
            {
                new DropDownFields() { Value = "1", Text = monthNames[0] }, new DropDownFields() { Value = "2", Text = monthNames[1] }, new DropDownFields() { Value = "3", Text = monthNames[2] }, new DropDownFields() { Value = "4", Text = monthNames[3] }, new DropDownFields() { Value = "5", Text = monthNames[4] }, new DropDownFields() { Value = "6", Text = monthNames[5] }, new DropDownFields() { Value = "7", Text = monthNames[6] }, new DropDownFields() { Value = "8", Text = monthNames[7] }, new DropDownFields() { Value = "9", Text = monthNames[8] }, new DropDownFields() { Value = "10", Text = monthNames[9] }, new DropDownFields() { Value = "11", Text = monthNames[10] }, new DropDownFields() { Value = "12", Text = monthNames[11] },
            };
            // call this methods to update days
            this.UpdateDayValues();
            // Filters are applied after the full lists exist and before any fallback picks the
            // first offered entry.
            this.SetFrequencyData();
            this.SetEndTypesData();
            // Starts from the SelectedType enum name, which matches one of the frequency
            // constants.
            this.frequencyValue = this.SelectedType.ToString();
            // Following code set the configuration provided in Property panel to the UI.
            if (!string.IsNullOrEmpty(this.Value))
            {
                // An existing rule drives the controls; SetRecurrenceRule also seeds the
                // start-date defaults while isFirst is still true.
                this.SetRecurrenceRule(this.Value, this.StartDate);
            }
            else
            {
                // When SelectedType is not among the offered frequencies, the first entry of the
                // filtered list is used instead.
                if (Frequencies != null && !Frequencies.Contains(SelectedType))
                {
                    this.frequencyValue = this.frequencyData?.First()?.Value;
                }
                if (!string.IsNullOrEmpty(this.frequencyValue))
                {
                    this.OnFrequencyValueChange();
                }
                // With EndTypes set, the first offered end type becomes the initial one, and its
                // flags are set so the matching date or count control renders.
                if (EndTypes != null)
                {
                    this.endValue = this.endTypesData?.First()?.Value;
                    if (this.endValue != null)
                    {
                        this.isUntil = this.endValue.Equals(UNTIL, StringComparison.OrdinalIgnoreCase);
                        this.isCount = this.endValue.Equals(COUNT, StringComparison.OrdinalIgnoreCase);
                    }
                }
                // For any frequency other than None, the start-date defaults are seeded and an
                // initial rule is written into Value directly, without going through ValueChanged
                // or OnChange.
                if (!string.IsNullOrEmpty(this.SelectedType.ToString()))
                {
                    if (this.SelectedType.ToString() != NONE)
                    {
                        this.OnStartDate();
                        this.Value = this.GetRecurrenceRule();
                    }
                }
            }
        }

        /// <summary>
        /// Compares each tracked parameter with its snapshot, stores the result of
        /// NotifyPropertyChanges as the new snapshot, then rebuilds only the state tied to the
        /// parameters listed in PropertyChanges.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Detect parameter changes and update visual state accordingly
            this.selectedType = NotifyPropertyChanges<RepeatType>(nameof(SelectedType), SelectedType, selectedType);
            this.firstDayOfWeek = NotifyPropertyChanges<int>(nameof(FirstDayOfWeek), FirstDayOfWeek, firstDayOfWeek);
            this.frequencies = NotifyPropertyChanges<List<RepeatType>>(nameof(Frequencies), Frequencies, frequencies);
            this.endTypes = NotifyPropertyChanges<List<EndType>>(nameof(EndTypes), EndTypes, endTypes);
            this.enableRtl = NotifyPropertyChanges<bool>(nameof(EnableRtl), EnableRtl, enableRtl);
            // Value is only checked for change here; its snapshot is synced on the next line
            // together with Value.
            NotifyPropertyChanges<string>(nameof(Value), Value, value);
            this.Value = this.value = await SfBaseUtils.UpdateProperty<string>(this.Value, value, ValueChanged);
            if (this.PropertyChanges.Count > 0)
            {
                if (this.PropertyChanges.ContainsKey(nameof(this.Frequencies)))
                {
                    this.SetFrequencyData();
                }
                if (this.PropertyChanges.ContainsKey(nameof(this.EndTypes)))
                {
                    this.SetEndTypesData();
                }
                // A new first day restarts from the unrotated copies, so the rotation is not
                // stacked on the previous one. Example: changing from 1 to 2 rotates the
                // Sunday-first lists by 2, not the Monday-first lists by 2 more.
                if (this.PropertyChanges.ContainsKey(nameof(this.FirstDayOfWeek)))
                {
                    this.daysName = this.tempDaysName;
                    this.daysData = this.tempDaysData;
                    this.daysName = this.RotateDayName(this.daysName);
                    for (int i = 0; i < this.daysName.Length; i++)
                    {
                        // Button titles are rewritten by index so they follow the new order
                        // without adding more attribute sets.
                        this.dayButtonAttributes[i][TITLE] = this.daysName[i];
                    }
                    this.daysData = this.RotateDay(this.daysData);
                    // Reselects the start date's weekday in the new order, because RotateDayName
                    // cleared all selections. This also resets the month, position, day-of-month
                    // and until defaults from StartDate.
                    this.OnStartDate();
                }
                if (this.PropertyChanges.ContainsKey(nameof(this.EnableRtl)))
                {
                    // Toggles the RTL suffix: it is removed if present, otherwise appended.
                    this.recurrenceClass = this.recurrenceClass.Contains(RTL, StringComparison.Ordinal) ? this.recurrenceClass.Replace(RTL, string.Empty, StringComparison.Ordinal) : this.recurrenceClass + RTL;
                }
                if (this.PropertyChanges.ContainsKey(nameof(this.SelectedType)))
                {
                    // A new SelectedType changes the dropdown selection only; the flags and Value
                    // are not recomputed here.
                    this.frequencyValue = this.SelectedType.ToString();
                }
            }
        }

        /// <summary>
        /// Specifies contents for the component.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Gets or sets the CSS class to be added to root element of recurrenceeditor element.
        /// </summary>
        [Parameter]
        public string CssClass { get; set; }
        /// <summary>
        /// Gets or sets the date format that should be applied to end date in recurrenceeditor.
        /// </summary>
        [Parameter]
        public string DateFormat { get; set; }
        /// <summary>
        /// Indicates the state of enableRtl.
        /// </summary>
        [Parameter]
        public bool EnableRtl { get; set; }
        /// <summary>
        /// Specifies the first day of the week. The value ranges from 0 (typically Sunday) to 6 (Saturday)
        /// .
        /// </summary>
        [Parameter]
        public int FirstDayOfWeek { get; set; }
        /// <summary>
        /// Gets or sets the collection of RepeatType choices
        /// in recurrenceeditor element.
        /// </summary>
        [Parameter]
        public List<RepeatType> Frequencies { get; set; }
        /// <summary>
        /// Gets or sets the collection of EndType choices
        /// in recurrenceeditor element.
        /// </summary>
        [Parameter]
        public List<EndType> EndTypes { get; set; }
        /// <summary>
        /// Gets or sets the selected value in recurrenceeditor element.
        /// </summary>
        [Parameter]
        public RepeatType SelectedType { get; set; }
        /// <summary>
        /// Gets or sets the recurrence rule in recurrenceeditor element.
        /// </summary>
        [Parameter]
        public string Value { get; set; }

        /// <summary>
        /// Two-way binding callback for Value, invoked through SfBaseUtils.UpdateProperty whenever
        /// the editor rebuilds the rule.
        /// </summary>
        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        /// <summary>
        /// Used to set the recurrence rule.
        /// </summary>
        /// <param name="rule">Specifies the recurrence rule.</param>
        /// <param name="startDate">Specifies the start date.</param>
        public void SetRecurrenceRule(string rule, DateTime? startDate = null)
        {
            // When initializing the recurrence editor, this method is called to update UI element based on the configuration values.
            if (string.IsNullOrEmpty(rule)) 
            { 
                // An empty rule loads as a Never frequency.
                rule = "FREQ=None;"; 
            }

            Recurrence recurrence = new Recurrence();
            // The Recurrence object parses the rule with the culture's first day of week, and the
            // parsed parts are read from its fields below.
            recurrence.Initialize(rule, Intl.GetCulture(null).DateTimeFormat.FirstDayOfWeek);
            // A rule whose frequency is not among the offered Frequencies only switches the editor
            // to Never and leaves the other fields as they were; Enum.Parse ignores case, so
            // "WEEKLY" matches Weekly.
            if (Frequencies != null && !string.IsNullOrEmpty(recurrence.freq) && !Frequencies.Contains(Enum.Parse<RepeatType>(recurrence.freq, true)))
            {
                this.isNever = true;
                return;
            }
            TextInfo txtInfo = new CultureInfo("en-US", false).TextInfo;
            // Normalises the parsed FREQ to the constants' casing, e.g. "WEEKLY" becomes "weekly"
            // and then "Weekly"; the fixed en-US culture keeps the result independent of the
            // current culture.
            this.frequencyValue = txtInfo.ToTitleCase(txtInfo.ToLower(recurrence.freq));
            this.frequencyValue = string.IsNullOrEmpty(this.frequencyValue) ? NONE : this.frequencyValue;
            this.OnFrequencyValueChange();
            // Seeds start-date defaults first, so the rule parts parsed below override them.
            if (isFirst) 
            { 
                this.OnStartDate(); 
            }
            if (!string.IsNullOrEmpty(recurrence.weeklyByDay))
            {
                // All buttons are reset before the parsed days are marked, so only the days in the
                // rule stay selected.
                this.buttonCssClass = new string[] { ROUND, ROUND, ROUND, ROUND, ROUND, ROUND, ROUND };
                // The text after '=' is split on commas, so a value of the form BYDAY=MO,FR yields
                // MO and FR.
                string[] days = recurrence.weeklyByDay.Split('=')[1].Split(',');
                for (int i = 0; i < days.Length; i++)
                {
                    string day = days[i];
                    // Looks the code up in the rotated daysData so the marked button matches the
                    // displayed order.
                    int index = this.daysData.FindIndex((x => x.Value == day));
                    this.buttonCssClass[index] = "e-round e-primary";
                }
            }
            // A missing or zero interval keeps the current interval count.
            if (recurrence.interval > 0) 
            { 
                this.intervalCount = recurrence.interval; 
            }
            // Either the BYMONTH key or its value sets the month and selects the day radio; a
            // later BYSETPOS switches the radio to position.
            if (!string.IsNullOrEmpty(recurrence.byMonth) || !string.IsNullOrEmpty(recurrence.byMonthCount))
            {
                this.monthNameValue = recurrence.byMonthCount;
                this.radioButtonValue = DAYVALUE;
            }
            if (!string.IsNullOrEmpty(recurrence.byMonthDay) || !string.IsNullOrEmpty(recurrence.byMonthDayCount))
            {
                // BYMONTHDAY's value becomes the day number, parsed with the invariant culture.
                this.monthDateValue = int.Parse(recurrence.byMonthDayCount, CultureInfo.InvariantCulture);
                this.radioButtonValue = DAYVALUE;
            }
            // COUNT takes precedence over UNTIL; a rule with neither ends as Never.
            if (!string.IsNullOrEmpty(recurrence.count))
            {
                this.endCount = int.Parse(recurrence.count, CultureInfo.InvariantCulture);
                this.endValue = COUNT.ToUpperInvariant();
                this.isCount = true;
                this.isUntil = false;
            }
            else if (!string.IsNullOrEmpty(recurrence.until) || !string.IsNullOrEmpty(recurrence.untilValue))
            {
                this.endValue = UNTIL.ToUpperInvariant();
                // The until value must match the exact yyyyMMddTHHmmssZ layout that
                // GetRecurrenceRule writes.
                this.endDate = DateTime.ParseExact(recurrence.untilValue, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
                // Only the date part is kept, after ToUniversalTime, since GetRecurrenceRule
                // re-expands it to the end of that day.
                this.endDate = this.endDate.ToUniversalTime().Date;
                this.isUntil = true;
                this.isCount = false;
            }
            else
            {
                this.endValue = NEVER.ToUpperInvariant();
                this.isUntil = false;
                this.isCount = false;
            }
            // Runs after the BYMONTHDAY check, so a rule with BYSETPOS ends up on the position
            // radio.
            if (!string.IsNullOrEmpty(recurrence.bySetPos) || !string.IsNullOrEmpty(recurrence.bySetPosCount))
            {
                this.radioButtonValue = POSITIONVALUE;
                this.monthPositionValue = int.Parse(recurrence.bySetPosCount, CultureInfo.InvariantCulture);
            }
            // The BYDAY value sets the weekday used with BYSETPOS.
            if (!string.IsNullOrEmpty(recurrence.byDay) || !string.IsNullOrEmpty(recurrence.byDayValue))
            {
                this.dayNameValue = recurrence.byDayValue;
            }
            // A re-render is requested, since this public method can be called from outside the
            // component's own event handling.
            this.StateHasChanged();
        }
        /// <summary>
        /// Used to get the recurrence rule.
        /// </summary>
        /// <returns>Get the recurrence rule.</returns>
        public string GetRecurrenceRule()
        {
            // this method return the recurrence rule based on selected value.
            string recurrenceRule;
            // Builds the rule part by part from the fields. Example: Weekly with MO and FR
            // selected, interval 2 and count 5 gives
            // "FREQ=WEEKLY;BYDAY=MO,FR;INTERVAL=2;COUNT=5;".
            recurrenceRule = FREQ + EQUAL + this.frequencyValue.ToUpper(CultureInfo.InvariantCulture) + COLON;
            if (this.frequencyValue == WEEKLY)
            {
                string days = BYDAY + EQUAL;
                // Walks the buttons in display order, so BYDAY lists days starting from
                // FirstDayOfWeek.
                for (int i = 0; i < this.buttonCssClass.Length; i++)
                {
                    if (this.buttonCssClass[i].Contains(PRIMARY, StringComparison.Ordinal))
                    {
                        days += this.daysData[i].Value + COMMA;
                    }
                }

                // Drops the comma after the last day; if no button is selected this leaves
                // "BYDAY=;".
                recurrenceRule = recurrenceRule + days.TrimEnd(',') + COLON;
            }
            // INTERVAL is written for every frequency, including daily.
            recurrenceRule = recurrenceRule + INTERVAL + EQUAL + this.intervalCount.ToString() + COLON;
            if (this.isCount)
            {
                // include recurrence in Count format
                recurrenceRule = recurrenceRule + COUNT.ToUpper(CultureInfo.InvariantCulture) + EQUAL + this.endCount.ToString() + COLON;
            }
            else if (this.isUntil)
            {
                // include recurrence in Until format
                this.isCount = false;
                // Before MinDate or StartDate, the until date moves to the later of StartDate and
                // MinDate; after MaxDate it moves to MaxDate. The corrected value is stored back,
                // so the date picker shows it too.
                if (this.endDate < this.MinDate || this.endDate < this.StartDate) 
                { 
                    this.endDate = this.StartDate < this.MinDate ? this.MinDate : this.StartDate; 
                }
                else if (this.endDate > this.MaxDate) 
                { 
                    this.endDate = this.MaxDate; 
                }
                // Uses the last second of the chosen day, so an end date of 2024-06-30 is written
                // as 20240630T235959Z and that day's occurrence is included.
                recurrenceRule = recurrenceRule + UNTIL.ToUpper(CultureInfo.InvariantCulture) + EQUAL + this.endDate.Date.AddDays(1).AddSeconds(-1).ToString(format: "yyyyMMddTHHmmssZ", provider: CultureInfo.InvariantCulture) + COLON;
            }
            // include recurrence in date format
            if (this.radioButtonValue == DAYVALUE)
            {
                if (this.frequencyValue == YEARLY || this.frequencyValue == MONTHLY)
                {
                    // Monthly by day gives e.g. "BYMONTHDAY=15;"; yearly also appends BYMONTH,
                    // e.g. "BYMONTHDAY=15;BYMONTH=5;".
                    recurrenceRule = recurrenceRule + BYMONTHDAY + EQUAL + this.monthDateValue.ToString() + COLON;
                    {
                        if (this.frequencyValue == YEARLY)
                        {
                            recurrenceRule = recurrenceRule + BYMONTH + EQUAL + this.monthNameValue + COLON;
                        }
                    }
                }
            }
            // include recurrence in week day format
            else if (this.radioButtonValue == POSITIONVALUE)
            {
                if (this.frequencyValue == YEARLY || this.frequencyValue == MONTHLY)
                {
                    // Position form, e.g. the third Wednesday: "BYDAY=WE;BYSETPOS=3;", with
                    // "BYMONTH=5;" appended for yearly.
                    recurrenceRule = recurrenceRule + BYDAY + EQUAL + this.dayNameValue + COLON;
                    recurrenceRule = recurrenceRule + BYSETPOS + EQUAL + this.monthPositionValue.ToString() + COLON;
                    {
                        if (this.frequencyValue == YEARLY)
                        {
                            recurrenceRule = recurrenceRule + BYMONTH + EQUAL + this.monthNameValue + COLON;
                        }
                    }
                }
            }
            // Never yields null instead of a rule string, which is what Value receives.
            if (this.frequencyValue == NONE)
            {
                recurrenceRule = null;
            }

            return recurrenceRule;
        }
        /// <summary>
        /// Used to get the summary for the recurrence rule.
        /// </summary>
        /// <param name="recurrenceRule">Specifies the recurrence rule.</param>
        /// <returns>Get the recurrence summary.</returns>
        public string GetRuleSummary(string recurrenceRule)
        {
            // The summary text is produced by Recurrence using this component's localizer.
            Recurrence recurrence = new Recurrence();
            return recurrence.GetRuleSummary(recurrenceRule, this.Localizer);
        }

        /// <summary>
        /// Used to get the recurrence dates for the end date.
        /// </summary>
        /// <param name="startDate">Specifies the start date.</param>
        /// <param name="rule">Specifies the recurrence rule.</param>
        /// <param name="excludeDate">Specifies the occurence date to be excluded.</param>
        /// <param name="maximumCount">Specifies the maximum count.</param>
        /// <param name="viewDate">Specifies the view date.</param>
        /// <returns>Returns the recurrent dates.</returns>
        public List<DateTime> GetRecurrenceDates(DateTime startDate, string rule, string excludeDate = null, int? maximumCount = null, DateTime? viewDate = null)
        {
            // Calculate the recurrent dates based on recurrence rule
            return new Recurrence().GetRecurrenceDates(rule, excludeDate, FirstDayOfWeek, startDate, null, startDate, viewDate, maximumCount).ToList();
        }

        /// <summary>
        /// Switches the end mode to Until with the given date but does not rebuild Value or raise
        /// events; the date takes effect, clamped, at the next GetRecurrenceRule. isCount is not
        /// cleared here, and GetRecurrenceRule checks isCount first.
        /// </summary>
        public void UpdateRuleUntilDate(DateTime endDate)
        {
            this.endDate = endDate;
            this.endValue = UNTIL.ToUpperInvariant();
            this.isUntil = true;
        }

        /// <summary>
        /// Renders the editor inside a CascadingValue of this component so ChildContent can reach
        /// it. The sequence numbers are fixed literals, so conditional sections keep stable
        /// identities across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfRecurrenceEditor>>(0);
            // The cascaded value is the editor instance itself.
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(3, ChildContent);
                contentBuilder.AddMarkupContent(4, "\r\n    ");
                contentBuilder.OpenElement(5, "div");
                // CssClass is appended after a space, so a null CssClass leaves only a trailing
                // space.
                contentBuilder.AddAttribute(6, "class", recurrenceClass + " " + CssClass);
                contentBuilder.OpenElement(7, "div");
                contentBuilder.AddAttribute(8, "class", "e-editor");

                // repeat type
                contentBuilder.OpenElement(9, "div");
                contentBuilder.AddAttribute(10, "class", "e-input-wrapper e-form-left");
                contentBuilder.OpenComponent<SfDropDownList<string, DropDownFields>>(11);
                contentBuilder.AddComponentParameter(12, "FloatLabelType", FloatLabelType.Always);
                contentBuilder.AddComponentParameter(13, "Placeholder", Localizer.GetText("RecurrenceEditor_Repeat"));
                contentBuilder.AddComponentParameter(14, "DataSource", frequencyData);
                contentBuilder.AddComponentParameter(15, "EnableRtl", EnableRtl);
                contentBuilder.AddComponentParameter(16, "Value", frequencyValue);
                // The binding updates frequencyValue, and the ValueChange event below routes to
                // OnFrequencyChange, which recomputes the flags and the rule.
                contentBuilder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, (string newValue) => frequencyValue = newValue));
                contentBuilder.AddComponentParameter(18, "ValueExpression", (Expression<Func<string>>)(() => frequencyValue));
                contentBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<DropDownListFieldSettings>(20);
                    childBuilder.AddComponentParameter(21, "Value", "Value");
                    childBuilder.AddComponentParameter(22, "Text", "Text");
                    childBuilder.CloseComponent();
                    childBuilder.AddMarkupContent(23, "\r\n                    ");
                    childBuilder.OpenComponent<DropDownListEvents<string, DropDownFields>>(24);
                    childBuilder.AddComponentParameter(25, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, DropDownFields>>(this, OnFrequencyChange));
                    childBuilder.CloseComponent();
                }));
                contentBuilder.CloseComponent();
                contentBuilder.CloseElement();

                // With Never selected, only the repeat dropdown renders.
                if (!isNever)
                {
                    string repeatEveryText = Localizer.GetText("RecurrenceEditor_RepeatEvery");
                    string endText = Localizer.GetText("RecurrenceEditor_End");

                    // repeat interval
                    contentBuilder.OpenElement(26, "div");
                    contentBuilder.AddAttribute(27, "class", "e-input-wrapper e-interval e-form-right");
                    contentBuilder.OpenElement(28, "table");
                    contentBuilder.AddAttribute(29, "class", "e-recurrence-table e-repeat-content-wrapper");
                    contentBuilder.AddAttribute(30, "role", "none");
                    contentBuilder.OpenElement(31, "tbody");
                    contentBuilder.OpenElement(32, "tr");
                    contentBuilder.OpenElement(33, "td");
                    contentBuilder.OpenComponent<SfNumericTextBox<int>>(34);
                    contentBuilder.AddComponentParameter(35, "FloatLabelType", FloatLabelType.Always);
                    contentBuilder.AddComponentParameter(36, "Placeholder", repeatEveryText);
                    contentBuilder.AddComponentParameter(37, "HtmlAttributes", new Dictionary<string, object>() { { TITLE, repeatEveryText } });
                    contentBuilder.AddComponentParameter(38, "EnableRtl", EnableRtl);
                    // Interval limited to 1..999, and Format "#" shows it as a plain integer.
                    contentBuilder.AddComponentParameter(39, "Max", 999);
                    contentBuilder.AddComponentParameter(40, "Min", 1);
                    contentBuilder.AddComponentParameter(41, "Format", "#");
                    contentBuilder.AddComponentParameter(42, "Value", intervalCount);
                    contentBuilder.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<int>(this, (int newValue) => intervalCount = newValue));
                    contentBuilder.AddComponentParameter(44, "ValueExpression", (Expression<Func<int>>)(() => intervalCount));
                    contentBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(childBuilder =>
                    {
                        childBuilder.OpenComponent<NumericTextBoxEvents<int>>(46);
                        childBuilder.AddComponentParameter(47, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ChangeEventArgs<int>>(this, OnValueChange));
                        childBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();
                    contentBuilder.AddMarkupContent(48, "\r\n                                ");
                    contentBuilder.OpenElement(49, "td");
                    contentBuilder.OpenElement(50, "span");
                    contentBuilder.AddAttribute(51, "class", "e-repeat-content");
                    // Unit label that OnFrequencyValueChange sets for the chosen frequency.
                    contentBuilder.AddContent(52, RepeatValue);
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();

                    // weekly day buttons
                    if (isWeekly)
                    {
                        contentBuilder.OpenElement(53, "div");
                        contentBuilder.AddAttribute(54, "class", "e-input-wrapper-side e-days e-form-left");
                        contentBuilder.OpenElement(55, "div");
                        contentBuilder.AddAttribute(56, "class", "e-week-expander-label");
                        contentBuilder.AddContent(57, Localizer.GetText("RecurrenceEditor_On"));
                        contentBuilder.CloseElement();
                        // One toggle button per weekday in display order, styled from
                        // buttonCssClass at the same index.
                        for (int i = 0; i < buttonCssClass.Length; i++)
                        {
                            // A copy of i is taken for the click lambda; capturing i directly
                            // would hand every button the final loop value of 7.
                            int dayIndex = i;
                            contentBuilder.OpenComponent<SfButton>(58);
                            contentBuilder.AddComponentParameter(59, "CssClass", buttonCssClass[i]);
                            contentBuilder.AddMultipleAttributes(60, dayButtonAttributes[i]);
                            // Shows only the first character of the localized day name, with the
                            // full name as the button title from dayButtonAttributes.
                            contentBuilder.AddComponentParameter(61, "Content", daysName[i][0].ToString());
                            // The click passes the displayed index, which OnDayButtonClick uses on
                            // buttonCssClass.
                            contentBuilder.AddComponentParameter(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDayButtonClick(dayIndex)));
                            contentBuilder.AddComponentParameter(63, "IsToggle", true);
                            contentBuilder.CloseComponent();
                        }
                        contentBuilder.CloseElement();
                    }

                    // monthly and yearly options
                    if (isMonthly || isYearly)
                    {
                        string onDayText = Localizer.GetText("RecurrenceEditor_OnDay");
                        string monthExpanderText = Localizer.GetText("RecurrenceEditor_MonthExpander");
                        contentBuilder.OpenElement(64, "div");
                        contentBuilder.AddAttribute(65, "class", "e-input-wrapper-side e-non-week e-form-left");
                        contentBuilder.OpenElement(66, "div");
                        contentBuilder.AddAttribute(67, "class", "e-month-expander-label");
                        contentBuilder.AddContent(68, Localizer.GetText("RecurrenceEditor_On"));
                        contentBuilder.CloseElement();
                        // The month picker is shown for yearly only, since monthly rules carry no
                        // BYMONTH.
                        if (isYearly)
                        {
                            contentBuilder.OpenElement(69, "div");
                            contentBuilder.AddAttribute(70, "class", "e-year-expander");
                            contentBuilder.OpenComponent<SfDropDownList<string, DropDownFields>>(71);
                            // The aria-label is the display name of the currently selected month.
                            contentBuilder.AddComponentParameter(72, "HtmlAttributes", new Dictionary<string, object>() { { "aria-label", monthNameData.Find(x => x.Value == monthNameValue).Text } });
                            contentBuilder.AddComponentParameter(73, "DataSource", monthNameData);
                            contentBuilder.AddComponentParameter(74, "EnableRtl", EnableRtl);
                            contentBuilder.AddComponentParameter(75, "Value", monthNameValue);
                            contentBuilder.AddComponentParameter(76, "ValueChanged", EventCallback.Factory.Create<string>(this, (string newValue) => monthNameValue = newValue));
                            contentBuilder.AddComponentParameter(77, "ValueExpression", (Expression<Func<string>>)(() => monthNameValue));
                            contentBuilder.AddAttribute(78, "ChildContent", (RenderFragment)(childBuilder =>
                            {
                                childBuilder.OpenComponent<DropDownListFieldSettings>(79);
                                childBuilder.AddComponentParameter(80, "Value", "Value");
                                childBuilder.AddComponentParameter(81, "Text", "Text");
                                childBuilder.CloseComponent();
                                childBuilder.AddMarkupContent(82, "\r\n                                    ");
                                childBuilder.OpenComponent<DropDownListEvents<string, DropDownFields>>(83);
                                childBuilder.AddComponentParameter(84, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, DropDownFields>>(this, OnMonthNameChange));
                                childBuilder.CloseComponent();
                            }));
                            contentBuilder.CloseComponent();
                            contentBuilder.CloseElement();
                        }
                        contentBuilder.OpenElement(85, "div");
                        contentBuilder.AddAttribute(86, "class", "e-month-expander");
                        contentBuilder.OpenElement(87, "table");
                        contentBuilder.AddAttribute(88, "class", "e-recurrence-table e-month-expand-wrapper");
                        contentBuilder.AddAttribute(89, "role", "none");
                        contentBuilder.OpenElement(90, "tbody");

                        // by month day
                        contentBuilder.OpenElement(91, "tr");
                        contentBuilder.OpenElement(92, "td");
                        contentBuilder.OpenElement(93, "div");
                        contentBuilder.AddAttribute(94, "class", "e-input-wrapper e-month-expander-checkbox-wrapper");
                        // Both radio buttons share the name "monthType" and bind Checked to
                        // radioButtonValue, so exactly one of DAYVALUE and POSITIONVALUE is
                        // active.
                        contentBuilder.OpenComponent<SfRadioButton<string>>(95);
                        contentBuilder.AddComponentParameter(96, "EnableRtl", EnableRtl);
                        contentBuilder.AddComponentParameter(97, "Name", "monthType");
                        contentBuilder.AddComponentParameter(98, "Value", DAYVALUE);
                        contentBuilder.AddComponentParameter(99, "HtmlAttributes", new Dictionary<string, object>() { { TITLE, monthExpanderText } });
                        contentBuilder.AddComponentParameter(100, "Label", onDayText);
                        // Changing the radio rebuilds the rule, switching between the BYMONTHDAY
                        // and BYDAY/BYSETPOS forms.
                        contentBuilder.AddComponentParameter(101, "ValueChange", EventCallback.Factory.Create<ChangeArgs<string>>(this, OnValueChange));
                        contentBuilder.AddComponentParameter(102, "Checked", radioButtonValue);
                        contentBuilder.AddComponentParameter(103, "CheckedChanged", EventCallback.Factory.Create<string>(this, (string newValue) => radioButtonValue = newValue));
                        contentBuilder.AddComponentParameter(104, "CheckedExpression", (Expression<Func<string>>)(() => radioButtonValue));
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                        contentBuilder.AddMarkupContent(105, "\r\n                                        ");
                        contentBuilder.OpenElement(106, "td");
                        contentBuilder.AddAttribute(107, "colspan", "2");
                        contentBuilder.OpenElement(108, "div");
                        contentBuilder.AddAttribute(109, "class", "e-input-wrapper e-monthday-element");
                        contentBuilder.OpenComponent<SfNumericTextBox<int>>(110);
                        contentBuilder.AddComponentParameter(111, "EnableRtl", EnableRtl);
                        contentBuilder.AddComponentParameter(112, "HtmlAttributes", new Dictionary<string, object>() { { "aria-label", onDayText }, { TITLE, Localizer.GetText("RecurrenceEditor_On") } });
                        // Day of month limited to 1..31.
                        contentBuilder.AddComponentParameter(113, "Max", 31);
                        contentBuilder.AddComponentParameter(114, "Min", 1);
                        contentBuilder.AddComponentParameter(115, "Format", "#");
                        contentBuilder.AddComponentParameter(116, "Value", monthDateValue);
                        contentBuilder.AddComponentParameter(117, "ValueChanged", EventCallback.Factory.Create<int>(this, (int newValue) => monthDateValue = newValue));
                        contentBuilder.AddComponentParameter(118, "ValueExpression", (Expression<Func<int>>)(() => monthDateValue));
                        contentBuilder.AddAttribute(119, "ChildContent", (RenderFragment)(childBuilder =>
                        {
                            childBuilder.OpenComponent<NumericTextBoxEvents<int>>(120);
                            // Editing the day number also selects the day radio, through
                            // OnMonthDateChange.
                            childBuilder.AddComponentParameter(121, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ChangeEventArgs<int>>(this, OnMonthDateChange));
                            childBuilder.CloseComponent();
                        }));
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                        contentBuilder.AddMarkupContent(122, "\r\n                                    ");

                        // by week position and week day
                        contentBuilder.OpenElement(123, "tr");
                        contentBuilder.OpenElement(124, "td");
                        contentBuilder.OpenElement(125, "div");
                        contentBuilder.AddAttribute(126, "class", "e-input-wrapper e-month-expander-checkbox-wrapper");
                        contentBuilder.OpenComponent<SfRadioButton<string>>(127);
                        contentBuilder.AddComponentParameter(128, "EnableRtl", EnableRtl);
                        contentBuilder.AddComponentParameter(129, "Name", "monthType");
                        contentBuilder.AddComponentParameter(130, "Value", POSITIONVALUE);
                        contentBuilder.AddComponentParameter(131, "HtmlAttributes", new Dictionary<string, object>() { { TITLE, monthExpanderText } });
                        contentBuilder.AddComponentParameter(132, "ValueChange", EventCallback.Factory.Create<ChangeArgs<string>>(this, OnValueChange));
                        contentBuilder.AddComponentParameter(133, "Checked", radioButtonValue);
                        contentBuilder.AddComponentParameter(134, "CheckedChanged", EventCallback.Factory.Create<string>(this, (string newValue) => radioButtonValue = newValue));
                        contentBuilder.AddComponentParameter(135, "CheckedExpression", (Expression<Func<string>>)(() => radioButtonValue));
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                        contentBuilder.AddMarkupContent(136, "\r\n                                        ");
                        contentBuilder.OpenElement(137, "td");
                        contentBuilder.OpenElement(138, "div");
                        contentBuilder.AddAttribute(139, "class", "e-input-wrapper e-week-position");
                        contentBuilder.OpenComponent<SfDropDownList<int, DropDownFieldsMonth>>(140);
                        contentBuilder.AddComponentParameter(141, "HtmlAttributes", new Dictionary<string, object>() { { "aria-label", Localizer.GetText("RecurrenceEditor_" + monthPositionData.Find(x => x.Value == monthPositionValue).Text) } });
                        contentBuilder.AddComponentParameter(142, "DataSource", monthPositionData);
                        contentBuilder.AddComponentParameter(143, "EnableRtl", EnableRtl);
                        contentBuilder.AddComponentParameter(144, "Value", monthPositionValue);
                        contentBuilder.AddComponentParameter(145, "ValueChanged", EventCallback.Factory.Create<int>(this, (int newValue) => monthPositionValue = newValue));
                        contentBuilder.AddComponentParameter(146, "ValueExpression", (Expression<Func<int>>)(() => monthPositionValue));
                        contentBuilder.AddAttribute(147, "ChildContent", (RenderFragment)(childBuilder =>
                        {
                            childBuilder.OpenComponent<DropDownListFieldSettings>(148);
                            childBuilder.AddComponentParameter(149, "Value", "Value");
                            childBuilder.AddComponentParameter(150, "Text", "Text");
                            childBuilder.CloseComponent();
                            childBuilder.AddMarkupContent(151, "\r\n                                                    ");
                            childBuilder.OpenComponent<DropDownListEvents<int, DropDownFieldsMonth>>(152);
                            // Selecting a position also selects the position radio, through
                            // OnDropDownChange.
                            childBuilder.AddComponentParameter(153, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<int, DropDownFieldsMonth>>(this, OnDropDownChange));
                            childBuilder.CloseComponent();
                        }));
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                        contentBuilder.AddMarkupContent(154, "\r\n                                        ");
                        contentBuilder.OpenElement(155, "td");
                        contentBuilder.OpenElement(156, "div");
                        contentBuilder.AddAttribute(157, "class", "e-input-wrapper e-day-position");
                        contentBuilder.OpenComponent<SfDropDownList<string, DropDownFields>>(158);
                        // daysData is the rotated weekday list, so the options follow
                        // FirstDayOfWeek.
                        contentBuilder.AddComponentParameter(159, "HtmlAttributes", new Dictionary<string, object>() { { "aria-label", daysData.Find(x => x.Value == dayNameValue).Text } });
                        contentBuilder.AddComponentParameter(160, "DataSource", daysData);
                        contentBuilder.AddComponentParameter(161, "EnableRtl", EnableRtl);
                        contentBuilder.AddComponentParameter(162, "Value", dayNameValue);
                        contentBuilder.AddComponentParameter(163, "ValueChanged", EventCallback.Factory.Create<string>(this, (string newValue) => dayNameValue = newValue));
                        contentBuilder.AddComponentParameter(164, "ValueExpression", (Expression<Func<string>>)(() => dayNameValue));
                        contentBuilder.AddAttribute(165, "ChildContent", (RenderFragment)(childBuilder =>
                        {
                            childBuilder.OpenComponent<DropDownListFieldSettings>(166);
                            childBuilder.AddComponentParameter(167, "Value", "Value");
                            childBuilder.AddComponentParameter(168, "Text", "Text");
                            childBuilder.CloseComponent();
                            childBuilder.AddMarkupContent(169, "\r\n                                                    ");
                            childBuilder.OpenComponent<DropDownListEvents<string, DropDownFields>>(170);
                            // The weekday dropdown shares OnDropDownChange with the position
                            // dropdown.
                            childBuilder.AddComponentParameter(171, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, DropDownFields>>(this, OnDropDownChange));
                            childBuilder.CloseComponent();
                        }));
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();
                    }

                    // end options
                    contentBuilder.OpenElement(172, "div");
                    // Left or right placement comes from OnFrequencyValueChange.
                    contentBuilder.AddAttribute(173, "class", endOnClassList);
                    contentBuilder.OpenElement(174, "div");
                    contentBuilder.AddAttribute(175, "class", "e-input-wrapper e-end-on-left");
                    contentBuilder.OpenComponent<SfDropDownList<string, DropDownFields>>(176);
                    contentBuilder.AddComponentParameter(177, "FloatLabelType", FloatLabelType.Always);
                    contentBuilder.AddComponentParameter(178, "Placeholder", Localizer.GetText("RecurrenceEditor_End"));
                    contentBuilder.AddComponentParameter(179, "HtmlAttributes", new Dictionary<string, object>() { { "aria-label", endText } });
                    contentBuilder.AddComponentParameter(180, "DataSource", endTypesData);
                    contentBuilder.AddComponentParameter(181, "EnableRtl", EnableRtl);
                    contentBuilder.AddComponentParameter(182, "Value", endValue);
                    contentBuilder.AddComponentParameter(183, "ValueChanged", EventCallback.Factory.Create<string>(this, (string newValue) => endValue = newValue));
                    contentBuilder.AddComponentParameter(184, "ValueExpression", (Expression<Func<string>>)(() => endValue));
                    contentBuilder.AddAttribute(185, "ChildContent", (RenderFragment)(childBuilder =>
                    {
                        childBuilder.OpenComponent<DropDownListFieldSettings>(186);
                        childBuilder.AddComponentParameter(187, "Value", "Value");
                        childBuilder.AddComponentParameter(188, "Text", "Text");
                        childBuilder.CloseComponent();
                        childBuilder.AddMarkupContent(189, "\r\n                            ");
                        childBuilder.OpenComponent<DropDownListEvents<string, DropDownFields>>(190);
                        // Routes end-type changes to OnEndValueChange, which sets isUntil/isCount
                        // and rebuilds the rule.
                        childBuilder.AddComponentParameter(191, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, DropDownFields>>(this, OnEndValueChange));
                        childBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();
                    // The date picker renders only for Until; its Min and Max match the limits
                    // GetRecurrenceRule clamps to.
                    if (isUntil)
                    {
                        contentBuilder.OpenElement(192, "div");
                        contentBuilder.AddAttribute(193, "class", "e-input-wrapper e-end-on-date");
                        contentBuilder.OpenComponent<SfDatePicker<DateTime>>(194);
                        contentBuilder.AddComponentParameter(195, "Min", MinDate);
                        contentBuilder.AddComponentParameter(196, "Max", MaxDate);
                        contentBuilder.AddComponentParameter(197, "InputAttributes", new Dictionary<string, object>() { { TITLE, Localizer.GetText("RecurrenceEditor_Until") } });
                        contentBuilder.AddComponentParameter(198, "EnableRtl", EnableRtl);
                        contentBuilder.AddComponentParameter(199, "Format", DateFormat);
                        contentBuilder.AddComponentParameter(200, "FirstDayOfWeek", FirstDayOfWeek);
                        contentBuilder.AddComponentParameter(201, "Value", endDate);
                        contentBuilder.AddComponentParameter(202, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, (DateTime newValue) => endDate = newValue));
                        contentBuilder.AddComponentParameter(203, "ValueExpression", (Expression<Func<DateTime>>)(() => endDate));
                        contentBuilder.AddAttribute(204, "ChildContent", (RenderFragment)(childBuilder =>
                        {
                            childBuilder.OpenComponent<DatePickerEvents<DateTime>>(205);
                            // A picked date rebuilds the rule through OnValueChange, where the
                            // clamping is applied.
                            childBuilder.AddComponentParameter(206, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs<DateTime>>(this, OnValueChange));
                            childBuilder.CloseComponent();
                        }));
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                    }
                    // The count box renders only for Count and is limited to 1..999.
                    if (isCount)
                    {
                        string countText = Localizer.GetText("RecurrenceEditor_Count");
                        contentBuilder.OpenElement(207, "div");
                        contentBuilder.AddAttribute(208, "class", "e-input-wrapper e-end-on-count");
                        contentBuilder.OpenComponent<SfNumericTextBox<int>>(209);
                        contentBuilder.AddComponentParameter(210, "EnableRtl", EnableRtl);
                        contentBuilder.AddComponentParameter(211, "HtmlAttributes", new Dictionary<string, object>() { { "aria-label", countText }, { TITLE, countText } });
                        contentBuilder.AddComponentParameter(212, "Max", 999);
                        contentBuilder.AddComponentParameter(213, "Min", 1);
                        contentBuilder.AddComponentParameter(214, "Format", "#");
                        contentBuilder.AddComponentParameter(215, "Value", endCount);
                        contentBuilder.AddComponentParameter(216, "ValueChanged", EventCallback.Factory.Create<int>(this, (int newValue) => endCount = newValue));
                        contentBuilder.AddComponentParameter(217, "ValueExpression", (Expression<Func<int>>)(() => endCount));
                        contentBuilder.AddAttribute(218, "ChildContent", (RenderFragment)(childBuilder =>
                        {
                            childBuilder.OpenComponent<NumericTextBoxEvents<int>>(219);
                            childBuilder.AddComponentParameter(220, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ChangeEventArgs<int>>(this, OnValueChange));
                            childBuilder.CloseComponent();
                        }));
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                    }
                    contentBuilder.CloseElement();
                }
                contentBuilder.CloseElement();
                contentBuilder.CloseElement();
            }));
            // Closes the CascadingValue opened at the start of the render tree.
            builder.CloseComponent();
        }
    }
}
