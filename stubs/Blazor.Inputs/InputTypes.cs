// Stand-in for the maker's input library: the float-label setting and the change arguments of
// the numeric box.
namespace Syncfusion.Blazor.Inputs
{
    public enum FloatLabelType
    {
        Never,
        Always,
        Auto
    }

    public class ChangeEventArgs<T>
    {
        public T Value { get; set; }

        public T PreviousValue { get; set; }

        public bool IsInteracted { get; set; }
    }
}
