// Stand-in for the maker's drop-down library: the field settings, events and templates placed
// inside a drop-down list or multi-select, and their event arguments and options.
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Inputs;

namespace Syncfusion.Blazor.DropDowns
{
    // Names the item properties that give an option's text and value.
    public class DropDownListFieldSettings : ComponentBase
    {
        [CascadingParameter]
        private IChildHost Host { get; set; }

        [Parameter]
        public string Text { get; set; }

        [Parameter]
        public string Value { get; set; }

        protected override void OnInitialized() => Host?.Register(this);
    }

    public class DropDownListEvents<TValue, TItem> : ComponentBase
    {
        [CascadingParameter]
        private IChildHost Host { get; set; }

        [Parameter]
        public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }

        protected override void OnInitialized() => Host?.Register(this);
    }

    public class DropDownListTemplates<TItem> : ComponentBase
    {
        [CascadingParameter]
        private IChildHost Host { get; set; }

        [Parameter]
        public RenderFragment<TItem> ItemTemplate { get; set; }

        [Parameter]
        public RenderFragment NoRecordsTemplate { get; set; }

        protected override void OnInitialized() => Host?.Register(this);
    }

    public class MultiSelectFieldSettings : ComponentBase
    {
        [CascadingParameter]
        private IChildHost Host { get; set; }

        [Parameter]
        public string Text { get; set; }

        [Parameter]
        public string Value { get; set; }

        protected override void OnInitialized() => Host?.Register(this);
    }

    public class MultiSelectEvents<TValue, TItem> : ComponentBase
    {
        [CascadingParameter]
        private IChildHost Host { get; set; }

        [Parameter]
        public EventCallback<MultiSelectChangeEventArgs<TValue>> ValueChange { get; set; }

        [Parameter]
        public EventCallback<BeforeOpenEventArgs> OnOpen { get; set; }

        [Parameter]
        public EventCallback<PopupEventArgs> OnClose { get; set; }

        protected override void OnInitialized() => Host?.Register(this);
    }

    public class MultiSelectTemplates<TItem> : ComponentBase
    {
        [CascadingParameter]
        private IChildHost Host { get; set; }

        [Parameter]
        public RenderFragment<TItem> ItemTemplate { get; set; }

        protected override void OnInitialized() => Host?.Register(this);
    }

    /// <summary>
    /// This stub carries only Value, ItemData and IsInteracted; the library's arguments also give
    /// the previous item data.
    /// </summary>
    public class ChangeEventArgs<TValue, TItem>
    {
        public TValue Value { get; set; }

        public TItem ItemData { get; set; }

        public bool IsInteracted { get; set; }
    }

    public class MultiSelectChangeEventArgs<T>
    {
        public T Value { get; set; }

        public bool IsInteracted { get; set; }
    }

    // Raised when the multi-select list takes the focus.
    public class BeforeOpenEventArgs
    {
    }

    // Raised when the multi-select list loses the focus.
    public class PopupEventArgs
    {
    }

    /// <summary>
    /// This stub defines only Contains; the library's FilterType also has StartsWith and EndsWith.
    /// </summary>
    public enum FilterType
    {
        Contains
    }

    /// <summary>
    /// This stub defines only Box; the library's VisualMode also has Default, Delimiter and
    /// CheckBox.
    /// </summary>
    public enum VisualMode
    {
        Box
    }
}
