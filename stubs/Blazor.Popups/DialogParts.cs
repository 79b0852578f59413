// Stand-in for the maker's dialog library: the event holder, animation and position settings
// placed inside a dialog, and the dialog's event arguments.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Popups
{
    // Hands its handlers to the dialog it is placed in.
    public class DialogEvents : ComponentBase
    {
        [CascadingParameter]
        private SfDialog Dialog { get; set; }

        [Parameter]
        public EventCallback<BeforeOpenEventArgs> OnOpen { get; set; }

        [Parameter]
        public EventCallback<BeforeCloseEventArgs> OnClose { get; set; }

        [Parameter]
        public EventCallback<CloseEventArgs> Closed { get; set; }

        protected override void OnInitialized()
        {
            if (Dialog != null)
            {
                Dialog.Events = this;
            }
        }
    }

    // The stand-in dialog opens without animation; the setting is accepted.
    public class DialogAnimationSettings : ComponentBase
    {
        [Parameter]
        public DialogEffect Effect { get; set; }
    }

    // The stand-in dialog is always centred; the setting is accepted.
    public class DialogPositionData : ComponentBase
    {
        [Parameter]
        public string X { get; set; }

        [Parameter]
        public string Y { get; set; }
    }

    public enum DialogEffect
    {
        None,
        Zoom
    }

    public class BeforeOpenEventArgs
    {
        public bool Cancel { get; set; }
    }

    public class BeforeCloseEventArgs
    {
        public bool Cancel { get; set; }

        public string ClosedBy { get; set; }

        public bool IsInteracted { get; set; }
    }

    public class CloseEventArgs
    {
    }
}
