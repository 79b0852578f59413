// Stand-in for the maker's button library: the change arguments of the check box and the radio
// button.
namespace Syncfusion.Blazor.Buttons
{
    public class ChangeEventArgs<T>
    {
        public T Checked { get; set; }
    }

    public class ChangeArgs<T>
    {
        public T Value { get; set; }
    }
}
