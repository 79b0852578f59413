// Stand-in for the maker's tooltip library: the tooltip's event arguments, animation settings
// and position.
namespace Syncfusion.Blazor.Popups
{
    public class TooltipEventArgs
    {
        public bool Cancel { get; set; }

        // Pointer position, client pixels.
        public double? Left { get; set; }

        public double? Top { get; set; }
    }

    public class AnimationModel
    {
        public TooltipAnimationSettings Close { get; set; }
    }

    public class TooltipAnimationSettings
    {
        public Effect Effect { get; set; }
    }

    public enum Effect
    {
        None
    }

    public enum Position
    {
        BottomRight
    }
}
