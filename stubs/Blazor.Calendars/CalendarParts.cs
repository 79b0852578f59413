// Stand-in for the maker's calendar library: the event holders placed inside the calendar and
// the date pickers, their event arguments, and the calendar levels.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Calendars
{
    public class CalendarEvents<TValue> : ComponentBase
    {
        [CascadingParameter]
        private SfCalendar<TValue> Parent { get; set; }

        [Parameter]
        public EventCallback<ChangedEventArgs<TValue>> ValueChange { get; set; }

        protected override void OnInitialized()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }
    }

    public class DatePickerEvents<TValue> : ComponentBase
    {
        [CascadingParameter]
        private SfDatePicker<TValue> Parent { get; set; }

        [Parameter]
        public EventCallback<ChangedEventArgs<TValue>> ValueChange { get; set; }

        protected override void OnInitialized()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }
    }

    // OnOpen/OnClose are raised when the picker's input takes and loses the focus.
    public class DateTimePickerEvents<TValue> : ComponentBase
    {
        [CascadingParameter]
        private SfDateTimePicker<TValue> Parent { get; set; }

        [Parameter]
        public EventCallback<PopupObjectArgs> OnOpen { get; set; }

        [Parameter]
        public EventCallback<PopupObjectArgs> OnClose { get; set; }

        protected override void OnInitialized()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }
    }

    public class ChangedEventArgs<T>
    {
        public T Value { get; set; }

        public bool IsInteracted { get; set; }
    }

    public class PopupObjectArgs
    {
    }

    // Ordered from the finest level to the coarsest.
    public enum CalendarView
    {
        Month,
        Year,
        Decade
    }

    public enum FirstDayOfWeek
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday
    }
}
