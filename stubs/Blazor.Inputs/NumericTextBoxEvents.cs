// Stand-in for the maker's input library: declares the ValueChange handler of the numeric text
// box it is placed in.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Inputs
{
    public class NumericTextBoxEvents<TValue> : ComponentBase
    {
        [CascadingParameter]
        private SfNumericTextBox<TValue> Parent { get; set; }

        [Parameter]
        public EventCallback<ChangeEventArgs<TValue>> ValueChange { get; set; }

        protected override void OnInitialized()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }
    }
}
