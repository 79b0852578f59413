/*
 * Renders a modal dialog whose header, body and buttons are all picked by the WindowType string,
 * and turns each button press into a new CurrentAction on the parent scheduler followed by an
 * editor open, a delete, a save or a plain close. Callers either set WindowType and call
 * CallStateHasChanged, or call ShowWebMcpConfirmAsync, which awaits a TaskCompletionSource that
 * the Yes, No or dialog-close handlers complete. RenderButtons also stores alertType while
 * rendering, and the popup open and close events report that stored type. RenderDialog keeps the
 * dialog in the render tree, while Visibility drives whether it is shown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;
using System;
using System.Threading.Tasks;
using static Syncfusion.Blazor.Schedule.Internal.ScheduleUtils;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// The AlertWindow class represents the alert window component in the Blazor Scheduler. 
    /// It is used to display alert messages and validation errors to notify users about conflicts or errors encountered during event creation or modification.
    /// </summary>
    /// <typeparam name="TValue">Specifies the type of data items bound to the Scheduler. Default is an object type, but it can be customized to match the typed data of the Scheduler.</typeparam>
    public class AlertWindow<TValue> : ComponentBase
    {
        /// <summary>
        /// Holds the WebMcp confirmation that is waiting for an answer, so at most one runs at a
        /// time. Whichever handler answers first takes it and nulls the field, so any later handler
        /// finds nothing to complete.
        /// </summary>
        private System.Threading.Tasks.TaskCompletionSource<bool> _webMcpConfirmPending;

        /// <summary>
        /// Specifies the active view options for the Scheduler.
        /// </summary>
        [Parameter] public ActiveView ActiveViewOptions { get; set; }

        /// <summary>
        /// Every handler dereferences this without a null check, so the component only works when
        /// rendered inside the scheduler that cascades it.
        /// </summary>
        [CascadingParameter] private SfSchedule<TValue> parent { get; set; }
        /// <summary>
        /// Selects the header, body and buttons in the three render switches; a value matched by
        /// none of them renders a dialog with an empty header, body and button area.
        /// </summary>
        internal string WindowType { get; set; }
        /// <summary>
        /// Controls whether the SfDialog exists in the render tree at all. It is cleared when the
        /// open event is cancelled or the close event goes through, which removes the dialog.
        /// </summary>
        internal bool RenderDialog { get; set; }
        internal CurrentAction CurrentAction { get; set; }
        /// <summary>
        /// Written by RenderButtons on each render and read by OnDialogOpen and OnDialogClose as
        /// the popup type, so it always reflects the buttons rendered most recently.
        /// </summary>
        private PopupType alertType { get; set; }
        /// <summary>
        /// Recomputed by CallStateHasChanged before each show; the extra following-events class is
        /// added only for recurrence dialogs when following-event editing is enabled.
        /// </summary>
        private string dialogClass { get; set; } = "e-quick-dialog";

        /// <summary>
        /// Bound two-way to the dialog's Visible parameter, so hiding it from a handler closes the
        /// dialog and a close from the dialog's own icon writes false back here.
        /// </summary>
        internal bool Visibility { get; set; }

        /// <summary>
        /// Text shown in the WebMcp body; both this and the command are null when no confirmation
        /// is open.
        /// </summary>
        internal string WebMcpConfirmPrompt { get; set; }
        internal string WebMcpConfirmCommand { get; set; }

        /// <summary>
        /// Returns false at once, without showing anything, if another confirmation is still
        /// pending. Otherwise it shows the dialog and suspends until Yes gives true, or No or any
        /// dialog close gives false.
        /// </summary>
        internal async System.Threading.Tasks.Task<bool> ShowWebMcpConfirmAsync(string command, string prompt)
        {
            if (_webMcpConfirmPending != null)
            {
                return false;
            }

            // RunContinuationsAsynchronously keeps the awaiting caller from resuming inline inside
            // TrySetResult, so a click handler finishes hiding the dialog before the caller
            // continues.
            var tcs = new System.Threading.Tasks.TaskCompletionSource<bool>(
                System.Threading.Tasks.TaskCreationOptions.RunContinuationsAsynchronously);
            _webMcpConfirmPending = tcs;

            WebMcpConfirmCommand = command;
            WebMcpConfirmPrompt = prompt;
            WindowType = "WebMcpConfirm";
            RenderDialog = Visibility = true;
            // Rendering goes through InvokeAsync because this method may be called from outside
            // the renderer's synchronization context.
            await InvokeAsync(StateHasChanged);

            try
            {
                return await tcs.Task;
            }
            finally
            {
                // Cleanup is guarded by reference equality, so it never clears the prompt or hides
                // the dialog of a different request that has since taken the field.
                if (_webMcpConfirmPending == tcs)
                {
                    _webMcpConfirmPending = null;
                    WebMcpConfirmCommand = null;
                    WebMcpConfirmPrompt = null;
                    RenderDialog = Visibility = false;
                    await InvokeAsync(StateHasChanged);
                }
            }
        }

        /// <summary>
        /// Clears the field before completing the task, so the close event raised when the dialog
        /// hides sees no pending request and cannot overwrite the answer with false.
        /// </summary>
        private async Task OnWebMcpAllowClick(MouseEventArgs args)
        {
            var tcs = _webMcpConfirmPending;
            _webMcpConfirmPending = null;
            tcs?.TrySetResult(true);
            Visibility = false;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Same order as the allow handler, but answers false; TrySetResult is a no-op if the task
        /// has already completed.
        /// </summary>
        private async Task OnWebMcpDenyClick(MouseEventArgs args)
        {
            var tcs = _webMcpConfirmPending;
            _webMcpConfirmPending = null;
            tcs?.TrySetResult(false);
            Visibility = false;
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Puts the dialog in the tree and makes it visible, then picks the CSS class. For example,
        /// with AllowEditFollowingEvents true and WindowType "RecurrenceDelete" the class becomes
        /// "e-quick-dialog e-following-events-dialog"; every other combination gives
        /// "e-quick-dialog". It calls StateHasChanged directly, so it must run on the renderer's
        /// synchronization context.
        /// </summary>
        internal void CallStateHasChanged()
        {
            RenderDialog = Visibility = true;
            if (parent.EventSettings.AllowEditFollowingEvents)
            {
                if (WindowType == "RecurrenceEdit" || WindowType == "RecurrenceDelete")
                {
                    dialogClass = "e-quick-dialog e-following-events-dialog";
                }
                else
                {
                    dialogClass = "e-quick-dialog";
                }
            }
            else
            {
                dialogClass = "e-quick-dialog";
            }
            StateHasChanged();
        }

        // Raises OnPopupOpen CallBack before the Dialog is opened.
        private async Task OnDialogOpen(Syncfusion.Blazor.Popups.BeforeOpenEventArgs args)
        {
            // The overlap collection is passed only when the active view disallows overlap;
            // otherwise the handler receives null.
            PopupOpenEventArgs<TValue> popupArgs = new()
            {
                Type = alertType,
                Data = parent.ActiveEventData.Event,
                OverlapCollection = !parent.ActiveViewOptions.AllowOverlap ? parent.overlapAppointments : null,
            };

            await Syncfusion.Blazor.Internal.SfBaseUtils.InvokeEvent(parent.Delegates?.OnPopupOpen, popupArgs);
            // A cancelled open is passed back to the dialog, and it also removes the dialog from
            // the tree, so the next show has to set RenderDialog again.
            args.Cancel = popupArgs.Cancel;
            if (popupArgs.Cancel)
            {
                RenderDialog = false;
            }
        }

        // Raises OnPopupClose CallBack before the Dialog is closed.
        private async Task OnDialogClose(Syncfusion.Blazor.Popups.BeforeCloseEventArgs args)
        {
            // A close while a WebMcp confirmation is still pending, from the close icon or any
            // other path, answers false so that the awaiting caller is never left suspended.
            if (WindowType == "WebMcpConfirm" && _webMcpConfirmPending != null)
            {
                var pending = _webMcpConfirmPending;
                _webMcpConfirmPending = null;
                pending.TrySetResult(false);
            }

            // Unless the dialog reports the close as "User Action", the parent's action is
            // overwritten with Cancel before it is passed to the close event.
            if (args.ClosedBy != "User Action")
            {
                parent.CurrentAction = CurrentAction.Cancel;
            }

            PopupCloseEventArgs<TValue> popupArgs = new()
            {
                Type = alertType,
                Data = parent.ActiveEventData.Event,
                CurrentAction = parent.CurrentAction,
            };
            await Syncfusion.Blazor.Internal.SfBaseUtils.InvokeEvent(parent.Delegates?.OnPopupClose, popupArgs);
            args.Cancel = popupArgs.Cancel;
            // If a handler cancels the close, the dialog stays in the tree; otherwise it is
            // removed.
            if (!popupArgs.Cancel)
            {
                RenderDialog = false;
            }
        }

        // Alert button click for series editing
        private void OnSeriesAlertClick(MouseEventArgs args, bool ignoreOccurrence)
        {
            // Yes passes false and No passes true as the ignore-occurrence flag before the editor
            // saves. If EditorWindowRef is null, nothing is saved and the dialog only hides.
            Visibility = false;
            parent.UIStateValues.IsIgnoreOccurrence = ignoreOccurrence;
            parent.EditorWindowRef?.OnEventSave(RenderDialog, false);
        }

        // Dialog button close button click
        private void OnDialogButtonCloseClick(MouseEventArgs args)
        {
            // Used by the OK and Cancel buttons; it sets no CRUD action, it only marks the action
            // as cancelled.
            Visibility = false;
            parent.CurrentAction = CurrentAction.Cancel;
        }

        // On Edit Occurrence Click
        private async Task OnEditOcurrenceClick(MouseEventArgs args)
        {
            // The editor receives a time-zone-processed clone of the active occurrence, so edits
            // do not touch the displayed event until they are saved.
            Visibility = false;
            parent.CurrentAction = CurrentAction.EditOccurrence;
            await parent.OpenEditorAsync(parent.CrudModule.ProcessTimezone(CloneData(parent.ActiveEventData.Event), false, true, false), CurrentAction.EditOccurrence);
        }

        // On Edit Following Click
        private async Task OnEditFollowingClick(MouseEventArgs args)
        {
            // Same as editing an occurrence, but the editor is opened in following-events mode.
            Visibility = false;
            parent.CurrentAction = CurrentAction.EditFollowingEvents;
            await parent.OpenEditorAsync(parent.CrudModule.ProcessTimezone(CloneData(parent.ActiveEventData.Event), false, true, false), CurrentAction.EditFollowingEvents);
        }

        // On Edit Series Click
        private async Task OnEditSeriesClick(MouseEventArgs args)
        {
            // Unlike the occurrence and following paths, the editor gets the series' parent event
            // from GetParentEvent instead of a clone of the clicked occurrence.
            Visibility = false;
            parent.CurrentAction = CurrentAction.EditSeries;
            await parent.OpenEditorAsync(parent.CrudModule.ProcessTimezone(parent.CrudModule.GetParentEvent(parent.ActiveEventData.Event, true), true, true, false), CurrentAction.EditSeries);
        }

        // On Delete Occurrence Click
        private async Task OnDeleteOcurrenceClick(MouseEventArgs args)
        {
            // Each delete handler hides the dialog, records its action on the parent, and then
            // deletes the single active event in that mode.
            Visibility = false;
            parent.CurrentAction = CurrentAction.DeleteOccurrence;
            await parent.CrudModule?.DeleteEvents([parent.ActiveEventData.Event], CurrentAction.DeleteOccurrence);
        }

        // On Delete Following Click
        private async Task OnDeleteFollowingClick(MouseEventArgs args)
        {
            Visibility = false;
            parent.CurrentAction = CurrentAction.DeleteFollowingEvents;
            await parent.CrudModule?.DeleteEvents([parent.ActiveEventData.Event], CurrentAction.DeleteFollowingEvents);
        }

        // On Delete Series Click
        private async Task OnDeleteSeriesClick(MouseEventArgs args)
        {
            Visibility = false;
            parent.CurrentAction = CurrentAction.DeleteSeries;
            await parent.CrudModule?.DeleteEvents([parent.ActiveEventData.Event], CurrentAction.DeleteSeries);
        }

        // On Delete Click
        private async Task OnDeleteClick(MouseEventArgs args)
        {
            // For a recurring event, the delete mode must already be set in parent.CurrentAction.
            // For example, DeleteSeries routes to OnDeleteSeriesClick. Any other action matches no
            // case, so nothing is deleted and the dialog stays open.
            if (!string.IsNullOrEmpty(parent.GetValue(parent.EventFields.RecurrenceRule, parent.ActiveEventData.Event)?.ToString()))
            {
                switch (parent.CurrentAction)
                {
                    case CurrentAction.DeleteSeries:
                        await OnDeleteSeriesClick(args);
                        break;
                    case CurrentAction.DeleteOccurrence:
                        await OnDeleteOcurrenceClick(args);
                        break;
                    case CurrentAction.DeleteFollowingEvents:
                        await OnDeleteFollowingClick(args);
                        break;
                }
            }
            else
            {
                Visibility = false;
                parent.CurrentAction = CurrentAction.Delete;
                // MultiDelete removes the whole selected EventCollection; the single Delete window
                // removes only the active event.
                if (WindowType == "MultiDelete")
                {
                    parent.CrudModule?.DeleteEvents(parent.ActiveEventData.EventCollection);
                }
                else
                {
                    parent.CrudModule?.DeleteEvents([parent.ActiveEventData.Event]);
                }
            }
        }

        /// <summary>
        /// An instance of the localization interface used for localizing strings within the component.
        /// </summary>
        [Inject] private ISyncfusionStringLocalizer? Localizer { get; set; }

        /// <summary>
        /// The tree is built by hand with fixed sequence numbers per position so Blazor's diff can
        /// match frames across renders; nothing is rendered while RenderDialog is false.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (RenderDialog)
            {
                builder.OpenComponent<SfDialog>(0);
                builder.AddAttribute(1, "CssClass", dialogClass);
                builder.AddAttribute(2, "IsModal", true);
                builder.AddAttribute(3, "ShowCloseIcon", true);
                builder.AddAttribute(4, "EnableRtl", parent.EnableRtl);
                builder.AddAttribute(5, "Visible", Visibility);
                // Writes the dialog's own visibility changes back, keeping Visibility in step when
                // the user closes the dialog with the icon.
                builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => Visibility = value));
                builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialog =>
                {
                    dialog.OpenComponent<DialogAnimationSettings>(0);
                    dialog.AddAttribute(1, "Effect", DialogEffect.Zoom);
                    dialog.CloseComponent();
                    dialog.OpenComponent<DialogPositionData>(2);
                    dialog.AddAttribute(3, "X", "center");
                    dialog.AddAttribute(4, "Y", "center");
                    dialog.CloseComponent();
                    dialog.OpenComponent<DialogEvents>(5);
                    // These handlers receive the before-open and before-close arguments, which is
                    // what lets OnDialogOpen and OnDialogClose cancel the transition.
                    dialog.AddAttribute(6, "OnOpen", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.BeforeOpenEventArgs>(this, OnDialogOpen));
                    dialog.AddAttribute(7, "OnClose", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.BeforeCloseEventArgs>(this, OnDialogClose));
                    dialog.CloseComponent();
                    dialog.OpenComponent<DialogTemplates>(8);
                    dialog.AddAttribute(9, "Header", (RenderFragment)RenderHeader);
                    dialog.AddAttribute(10, "Content", (RenderFragment)RenderContent);
                    dialog.CloseComponent();
                    dialog.OpenComponent<DialogButtons>(11);
                    dialog.AddAttribute(12, "ChildContent", (RenderFragment)RenderButtons);
                    dialog.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        // Dialog header text for the current window type
        private void RenderHeader(RenderTreeBuilder builder)
        {
            // All validation alerts and the WebMcp confirmation share the generic alert title;
            // single and recurrence deletes share the delete title.
            switch (WindowType)
            {
                case "StartEndError":
                case "WebMcpConfirm":
                case "InvalidDateError":
                case "SameDayAlert":
                case "WrongPattern":
                case "OverlapAlert":
                case "SeriesChangeAlert":
                case "CreateError":
                case "BlockAlert":
                    builder.AddContent(0, Localizer.GetText("Schedule_Alert"));
                    break;
                case "RecurrenceDelete":
                case "Delete":
                    builder.AddContent(1, Localizer.GetText("Schedule_DeleteTitle"));
                    break;
                case "MultiDelete":
                    builder.AddContent(2, Localizer.GetText("Schedule_DeleteMultipleEvent"));
                    break;
                case "RecurrenceEdit":
                    builder.AddContent(3, Localizer.GetText("Schedule_EditTitle"));
                    break;
            }
        }

        // Dialog content for the current window type
        private void RenderContent(RenderTreeBuilder builder)
        {
            switch (WindowType)
            {
                case "StartEndError":
                    builder.AddContent(0, Localizer.GetText("Schedule_StartEndError"));
                    break;
                case "InvalidDateError":
                    builder.AddContent(1, Localizer.GetText("Schedule_InvalidDateError"));
                    break;
                case "SameDayAlert":
                    builder.AddContent(2, Localizer.GetText("Schedule_SameDayAlert"));
                    break;
                case "Delete":
                    builder.AddContent(3, Localizer.GetText("Schedule_DeleteContent"));
                    break;
                case "MultiDelete":
                    builder.AddContent(4, Localizer.GetText("Schedule_DeleteMultipleContent"));
                    break;
                case "WrongPattern":
                    builder.AddContent(5, Localizer.GetText("Schedule_WrongPattern"));
                    break;
                case "SeriesChangeAlert":
                    builder.AddContent(6, Localizer.GetText("Schedule_SeriesChangeAlert"));
                    break;
                case "BlockAlert":
                    builder.AddContent(7, Localizer.GetText("Schedule_BlockAlert"));
                    break;
                case "CreateError":
                    builder.AddContent(8, Localizer.GetText("Schedule_CreateError"));
                    break;
                case "RecurrenceDelete":
                case "RecurrenceEdit":
                    builder.AddContent(9, Localizer.GetText("Schedule_EditContent"));
                    break;
                case "OverlapAlert":
                    builder.AddContent(10, Localizer.GetText("Schedule_Overlap"));
                    break;
                // The prompt and command are added as text content, so Blazor encodes them rather
                // than rendering them as markup. The "Tool:" detail line appears only when the
                // command is non-empty.
                case "WebMcpConfirm":
                    builder.OpenElement(11, "div");
                    builder.AddAttribute(12, "class", "e-quick-dialog-body");
                    builder.OpenElement(13, "div");
                    builder.AddAttribute(14, "class", "e-quick-dialog-content");
                    builder.OpenElement(15, "label");
                    builder.AddContent(16, WebMcpConfirmPrompt);
                    builder.CloseElement();
                    builder.CloseElement();
                    if (!string.IsNullOrEmpty(WebMcpConfirmCommand))
                    {
                        builder.OpenElement(17, "div");
                        builder.AddAttribute(18, "class", "e-quick-dialog-detail");
                        builder.OpenElement(19, "small");
                        builder.AddContent(20, "Tool: ");
                        builder.AddContent(21, WebMcpConfirmCommand);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    break;
            }
        }

        // Dialog buttons for the current window type
        private void RenderButtons(RenderTreeBuilder builder)
        {
            // Besides adding buttons, each case sets alertType, which the open and close events
            // then report.
            switch (WindowType)
            {
                case "StartEndError":
                case "InvalidDateError":
                case "SameDayAlert":
                case "WrongPattern":
                case "OverlapAlert":
                case "CreateError":
                case "BlockAlert":
                    // For example, StartEndError gives ValidationAlert, while OverlapAlert or
                    // WrongPattern gives RecurrenceValidationAlert; every type in this group shows
                    // a single OK button.
                    if (WindowType == "StartEndError" || WindowType == "InvalidDateError" || WindowType == "BlockAlert")
                    {
                        alertType = PopupType.ValidationAlert;
                    }
                    else
                    {
                        alertType = PopupType.RecurrenceValidationAlert;
                    }
                    AddDialogButton(builder, 0, EventCallback.Factory.Create<MouseEventArgs>(this, OnDialogButtonCloseClick), Localizer.GetText("Schedule_Ok"), true, "e-quick-alertok e-flat e-quick-dialog-alert-btn");
                    break;
                case "MultiDelete":
                case "Delete":
                    alertType = PopupType.DeleteAlert;
                    AddDialogButton(builder, 1, EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteClick), Localizer.GetText("Schedule_Delete"), true, "e-quick-alertok e-flat e-quick-dialog-delete");
                    AddDialogButton(builder, 2, EventCallback.Factory.Create<MouseEventArgs>(this, OnDialogButtonCloseClick), Localizer.GetText("Schedule_Cancel"), false, "e-quick-alertcancel e-flat e-quick-dialog-cancel");
                    break;
                case "SeriesChangeAlert":
                    alertType = PopupType.RecurrenceValidationAlert;
                    AddDialogButton(builder, 3, EventCallback.Factory.Create<MouseEventArgs>(this, e => OnSeriesAlertClick(e, false)), Localizer.GetText("Schedule_Yes"), true, "e-quick-alertok e-flat e-quick-dialog-alert-btn");
                    AddDialogButton(builder, 4, EventCallback.Factory.Create<MouseEventArgs>(this, e => OnSeriesAlertClick(e, true)), Localizer.GetText("Schedule_No"), false, "e-quick-alertok e-flat e-quick-alertcancel");
                    AddDialogButton(builder, 5, EventCallback.Factory.Create<MouseEventArgs>(this, OnDialogButtonCloseClick), Localizer.GetText("Schedule_Cancel"), false, "e-flat e-quick-dialog-cancel");
                    break;
                case "RecurrenceEdit":
                    alertType = PopupType.RecurrenceAlert;
                    AddDialogButton(builder, 6, EventCallback.Factory.Create<MouseEventArgs>(this, OnEditOcurrenceClick), Localizer.GetText("Schedule_EditEvent"), true, "e-quick-alertok e-flat e-quick-dialog-occurrence-event");
                    // The following-events button appears under the same setting that
                    // CallStateHasChanged uses to widen the dialog with the following-events
                    // class.
                    if (parent.EventSettings.AllowEditFollowingEvents)
                    {
                        AddDialogButton(builder, 7, EventCallback.Factory.Create<MouseEventArgs>(this, OnEditFollowingClick), Localizer.GetText("Schedule_EditFollowingEvent"), false, "e-quick-alertfollowing e-flat e-quick-dialog-following-events");
                    }
                    AddDialogButton(builder, 8, EventCallback.Factory.Create<MouseEventArgs>(this, OnEditSeriesClick), Localizer.GetText("Schedule_EditSeries"), false, "e-flat e-quick-alertcancel e-quick-dialog-series-event");
                    break;
                case "RecurrenceDelete":
                    alertType = PopupType.RecurrenceAlert;
                    AddDialogButton(builder, 9, EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteOcurrenceClick), Localizer.GetText("Schedule_DeleteEvent"), true, "e-quick-alertok e-flat e-quick-dialog-occurrence-event");
                    if (parent.EventSettings.AllowEditFollowingEvents)
                    {
                        // The following-events delete button reuses the edit-following label text
                        // while routing to the delete handler.
                        AddDialogButton(builder, 10, EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteFollowingClick), Localizer.GetText("Schedule_EditFollowingEvent"), false, "e-quick-alertfollowing e-flat e-quick-dialog-following-events");
                    }
                    AddDialogButton(builder, 11, EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteSeriesClick), Localizer.GetText("Schedule_DeleteSeries"), false, "e-flat e-quick-alertcancel e-quick-dialog-series-event");
                    break;
                case "WebMcpConfirm":
                    alertType = PopupType.ValidationAlert;
                    AddDialogButton(builder, 12, EventCallback.Factory.Create<MouseEventArgs>(this, OnWebMcpAllowClick), Localizer.GetText("Schedule_Yes"), true, "e-quick-alertok e-flat e-quick-dialog-alert-btn");
                    AddDialogButton(builder, 13, EventCallback.Factory.Create<MouseEventArgs>(this, OnWebMcpDenyClick), Localizer.GetText("Schedule_No"), false, "e-quick-alertcancel e-flat e-quick-dialog-cancel");
                    break;
            }
        }

        // Renders a single dialog button
        private static void AddDialogButton(RenderTreeBuilder builder, int sequence, EventCallback<MouseEventArgs> onClick, string content, bool isPrimary, string cssClass)
        {
            // The region gives each button its own sequence space, so the inner numbers 0 to 4 can
            // repeat for every button, and the outer number keeps buttons apart when a conditional
            // one is missing.
            builder.OpenRegion(sequence);
            builder.OpenComponent<DialogButton>(0);
            builder.AddAttribute(1, "OnClick", onClick);
            builder.AddAttribute(2, "Content", content);
            // IsPrimary is only added when true and is left out otherwise, so secondary buttons
            // keep the component's default.
            if (isPrimary)
            {
                builder.AddAttribute(3, "IsPrimary", true);
            }
            builder.AddAttribute(4, "CssClass", cssClass);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
