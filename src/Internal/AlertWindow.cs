/*
 * Shows a modal scheduler alert or confirmation dialog whose title, message and buttons all depend
 * on the string in WindowType. A caller sets WindowType, and for recurring deletes the parent's
 * CurrentAction, then calls CallStateHasChanged, which adds the dialog to the render tree, makes
 * it visible and picks its CSS class. Opening and closing raise the parent's OnPopupOpen and
 * OnPopupClose handlers, and either handler can cancel. Those event args carry alertType, which is
 * set as a side effect while the buttons render. Each button hides the dialog, writes
 * parent.CurrentAction and then opens the editor, deletes through CrudModule or re-runs the
 * editor's save.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Popups;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// dialog
    /// </summary>
    public class AlertWindow<TValue> : ComponentBase
    {
        /// <summary>
        /// View options
        /// </summary>
        [Parameter]
        public ActiveView ActiveViewOptions { get; set; }

        /// <summary>
        /// css class of the dialog
        /// </summary>
        private string dialogClass { get; set; } = "e-quick-dialog";

        /// <summary>
        /// The parent instance instance for provide event fields, view properties and bind data collection
        /// based on resource setting.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> parent { get; set; }

        /// <summary>
        /// Window type
        /// </summary>
        internal string WindowType {get; set; }

        /// <summary>
        /// internal declaration for render
        /// </summary>
        internal bool RenderDialog {get; set; }

        /// <summary>
        /// Denotes current action
        /// </summary>
        internal CurrentAction CurrentAction { get; set; }

        /// <summary>
        /// Denotes alert type
        /// </summary>
        private PopupType alertType { get; set; }

        /// <summary>
        /// Denotes display dialog
        /// </summary>
        internal bool Visibility {get; set; }

        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        /// <summary>
        /// Nothing renders until RenderDialog is true. Sequence numbers are fixed literals, so each
        /// child component keeps the same position across renders.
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
                // Writes the dialog's own visibility changes back into Visibility, so the next
                // render does not pass back a stale true.
                builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { Visibility = value; }));
                builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialogBuilder =>
                {
                    dialogBuilder.OpenComponent<DialogAnimationSettings>(8);
                    dialogBuilder.AddAttribute(9, "Effect", DialogEffect.Zoom);
                    dialogBuilder.CloseComponent();

                    dialogBuilder.OpenComponent<DialogPositionData>(10);
                    dialogBuilder.AddAttribute(11, "X", "center");
                    dialogBuilder.AddAttribute(12, "Y", "center");
                    dialogBuilder.CloseComponent();

                    dialogBuilder.OpenComponent<DialogEvents>(13);
                    // OnOpen and OnClose are wired to handlers that forward to the parent's popup
                    // events and copy back their Cancel flag.
                    dialogBuilder.AddAttribute(14, "OnOpen", EventCallback.Factory.Create<BeforeOpenEventArgs>(this, OnDialogOpen));
                    dialogBuilder.AddAttribute(15, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, OnDialogClose));
                    dialogBuilder.CloseComponent();

                    dialogBuilder.OpenComponent<DialogTemplates>(16);
                    // Header and Content are method groups that read WindowType each time the
                    // dialog renders its templates.
                    dialogBuilder.AddAttribute(17, "Header", (RenderFragment)RenderHeader);
                    dialogBuilder.AddAttribute(18, "Content", (RenderFragment)RenderContent);
                    dialogBuilder.CloseComponent();

                    dialogBuilder.OpenComponent<DialogButtons>(19);
                    dialogBuilder.AddAttribute(20, "ChildContent", (RenderFragment)RenderButtons);
                    dialogBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Every validation-style type shares the generic alert title, and Delete and
        /// RecurrenceDelete share the delete title; SeriesChangeAlert gets the alert title too.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder builder)
        {
            switch (WindowType)
            {
                case "StartEndError":
                case "InvalidDateError":
                case "SameDayAlert":
                case "WrongPattern":
                case "OverlapAlert":
                case "SeriesChangeAlert":
                case "CreateError":
                case "BlockAlert":
                    builder.AddContent(21, Localizer.GetText("Schedule_Alert"));
                    break;
                case "RecurrenceDelete":
                case "Delete":
                    builder.AddContent(22, Localizer.GetText("Schedule_DeleteTitle"));
                    break;
                case "MultiDelete":
                    builder.AddContent(23, Localizer.GetText("Schedule_DeleteMultipleEvent"));
                    break;
                case "RecurrenceEdit":
                    builder.AddContent(24, Localizer.GetText("Schedule_EditTitle"));
                    break;
            }
        }

        /// <summary>
        /// RecurrenceDelete reuses the edit-content text, so both recurrence prompts show the same
        /// message.
        /// </summary>
        private void RenderContent(RenderTreeBuilder builder)
        {
            switch (WindowType)
            {
                case "StartEndError":
                    builder.AddContent(25, Localizer.GetText("Schedule_StartEndError"));
                    break;
                case "InvalidDateError":
                    builder.AddContent(26, Localizer.GetText("Schedule_InvalidDateError"));
                    break;
                case "SameDayAlert":
                    builder.AddContent(27, Localizer.GetText("Schedule_SameDayAlert"));
                    break;
                case "Delete":
                    builder.AddContent(28, Localizer.GetText("Schedule_DeleteContent"));
                    break;
                case "MultiDelete":
                    builder.AddContent(29, Localizer.GetText("Schedule_DeleteMultipleContent"));
                    break;
                case "WrongPattern":
                    builder.AddContent(30, Localizer.GetText("Schedule_WrongPattern"));
                    break;
                case "SeriesChangeAlert":
                    builder.AddContent(31, Localizer.GetText("Schedule_SeriesChangeAlert"));
                    break;
                case "BlockAlert":
                    builder.AddContent(32, Localizer.GetText("Schedule_BlockAlert"));
                    break;
                case "CreateError":
                    builder.AddContent(33, Localizer.GetText("Schedule_CreateError"));
                    break;
                case "RecurrenceDelete":
                case "RecurrenceEdit":
                    builder.AddContent(34, Localizer.GetText("Schedule_EditContent"));
                    break;
                case "OverlapAlert":
                    builder.AddContent(35, Localizer.GetText("Schedule_Overlap"));
                    break;
            }
        }

        /// <summary>
        /// Besides rendering buttons, this records the alert type later sent to the popup events.
        /// Example: "BlockAlert" sets ValidationAlert and renders one OK button starting at
        /// sequence 40.
        /// </summary>
        private void RenderButtons(RenderTreeBuilder builder)
        {
            switch (WindowType)
            {
                case "StartEndError":
                case "InvalidDateError":
                case "SameDayAlert":
                case "WrongPattern":
                case "OverlapAlert":
                case "CreateError":
                case "BlockAlert":
                    // Of the seven types in this group, only StartEndError, InvalidDateError and
                    // BlockAlert count as ValidationAlert. WrongPattern, SameDayAlert,
                    // OverlapAlert and CreateError become RecurrenceValidationAlert.
                    if (WindowType == "StartEndError" || WindowType == "InvalidDateError" || WindowType == "BlockAlert")
                    {
                        alertType = PopupType.ValidationAlert;
                    }
                    else
                    {
                        alertType = PopupType.RecurrenceValidationAlert;
                    }
                    AddDialogButton(builder, 40, EventCallback.Factory.Create<MouseEventArgs>(this, OnDialogButtonCloseClick), Localizer.GetText("Schedule_Ok"), true, "e-quick-alertok e-flat e-quick-dialog-alert-btn");
                    break;
                case "MultiDelete":
                case "Delete":
                    // Delete and MultiDelete both send the delete button to OnDeleteClick, which
                    // tells single, multiple and recurring deletes apart.
                    alertType = PopupType.DeleteAlert;
                    AddDialogButton(builder, 45, EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteClick), Localizer.GetText("Schedule_Delete"), true, "e-quick-alertok e-flat e-quick-dialog-delete");
                    AddDialogButton(builder, 50, EventCallback.Factory.Create<MouseEventArgs>(this, OnDialogButtonCloseClick), Localizer.GetText("Schedule_Cancel"), false, "e-quick-alertcancel e-flat e-quick-dialog-cancel");
                    break;
                case "SeriesChangeAlert":
                    alertType = PopupType.RecurrenceValidationAlert;
                    // Yes passes ignoreOccurrence false and No passes true; the flag is stored on
                    // the parent before the editor save runs again.
                    AddDialogButton(builder, 55, EventCallback.Factory.Create<MouseEventArgs>(this, e => { OnSeriesAlertClick(e, false); }), Localizer.GetText("Schedule_Yes"), true, "e-quick-alertok e-flat e-quick-dialog-alert-btn");
                    AddDialogButton(builder, 60, EventCallback.Factory.Create<MouseEventArgs>(this, e => { OnSeriesAlertClick(e, true); }), Localizer.GetText("Schedule_No"), false, "e-quick-alertok e-flat e-quick-alertcancel");
                    AddDialogButton(builder, 65, EventCallback.Factory.Create<MouseEventArgs>(this, OnDialogButtonCloseClick), Localizer.GetText("Schedule_Cancel"), false, "e-flat e-quick-dialog-cancel");
                    break;
                case "RecurrenceEdit":
                    alertType = PopupType.RecurrenceAlert;
                    AddDialogButton(builder, 70, EventCallback.Factory.Create<MouseEventArgs>(this, OnEditOcurrenceClick), Localizer.GetText("Schedule_EditEvent"), true, "e-quick-alertok e-flat e-quick-dialog-occurrence-event");
                    // The following-events button appears only when AllowEditFollowingEvents is
                    // on, the same condition that widens the dialog class in CallStateHasChanged.
                    if (parent.EventSettings.AllowEditFollowingEvents)
                    {
                        AddDialogButton(builder, 75, EventCallback.Factory.Create<MouseEventArgs>(this, OnEditFollowingClick), Localizer.GetText("Schedule_EditFollowingEvent"), false, "e-quick-alertfollowing e-flat e-quick-dialog-following-events");
                    }
                    AddDialogButton(builder, 80, EventCallback.Factory.Create<MouseEventArgs>(this, OnEditSeriesClick), Localizer.GetText("Schedule_EditSeries"), false, "e-flat e-quick-alertcancel e-quick-dialog-series-event");
                    break;
                case "RecurrenceDelete":
                    alertType = PopupType.RecurrenceAlert;
                    AddDialogButton(builder, 85, EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteOcurrenceClick), Localizer.GetText("Schedule_DeleteEvent"), true, "e-quick-alertok e-flat e-quick-dialog-occurrence-event");
                    if (parent.EventSettings.AllowEditFollowingEvents)
                    {
                        // The delete-following button reuses the Schedule_EditFollowingEvent text
                        // key.
                        AddDialogButton(builder, 90, EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteFollowingClick), Localizer.GetText("Schedule_EditFollowingEvent"), false, "e-quick-alertfollowing e-flat e-quick-dialog-following-events");
                    }
                    AddDialogButton(builder, 95, EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteSeriesClick), Localizer.GetText("Schedule_DeleteSeries"), false, "e-flat e-quick-alertcancel e-quick-dialog-series-event");
                    break;
            }
        }

        /// <summary>
        /// Uses five consecutive sequence numbers from sequence through sequence+4, which is why
        /// callers space their starts by five (40, 45 … 95). For sequence 45 that is 45 for the
        /// component, 46 OnClick, 47 Content, 48 IsPrimary and 49 CssClass. Number 48 is simply
        /// unused when the button is not primary.
        /// </summary>
        private static void AddDialogButton(RenderTreeBuilder builder, int sequence, EventCallback<MouseEventArgs> onClick, string content, bool isPrimary, string cssClass)
        {
            builder.OpenComponent<DialogButton>(sequence);
            builder.AddAttribute(sequence + 1, "OnClick", onClick);
            builder.AddAttribute(sequence + 2, "Content", content);
            if (isPrimary)
            {
                builder.AddAttribute(sequence + 3, "IsPrimary", true);
            }
            builder.AddAttribute(sequence + 4, "CssClass", cssClass);
            builder.CloseComponent();
        }

        /// <summary>
        /// The entry point for showing the dialog. WindowType must already be set, because the CSS
        /// class is chosen from it before the re-render is requested.
        /// </summary>
        internal void CallStateHasChanged()
        {
            RenderDialog = Visibility = true;
            if (parent.EventSettings.AllowEditFollowingEvents && (WindowType == "RecurrenceEdit" || WindowType == "RecurrenceDelete"))
            {
                dialogClass = "e-quick-dialog e-following-events-dialog";
            }
            else
            {
                dialogClass = "e-quick-dialog";
            }
            this.StateHasChanged();
        }

        private async Task OnDialogOpen(BeforeOpenEventArgs args)
        {
            // The overlap list is passed only when the active view disallows overlapping events;
            // otherwise OverlapCollection is null.
            PopupOpenEventArgs<TValue> popupArgs = new PopupOpenEventArgs<TValue>
            {
                Type = alertType,
                Data = parent.ActiveEventData.Event,
                OverlapCollection = !this.parent.ActiveViewOptions.AllowOverlap ? parent.overlapAppointments : null,
            };
            await SfBaseUtils.InvokeEvent(parent.Delegates?.OnPopupOpen, popupArgs);
            // If a handler cancels, the open is cancelled and RenderDialog is cleared, so the
            // dialog leaves the tree on the next render.
            args.Cancel = popupArgs.Cancel;
            if (popupArgs.Cancel)
            {
                RenderDialog = false;                
            }
        }

        private async Task OnDialogClose(BeforeCloseEventArgs args)
        {
             // Any close whose ClosedBy is not exactly "User Action" marks the parent's action as
             // Cancel before the close event is raised. Button-driven closes keep the action their
             // handler already set.
             if (args.ClosedBy != "User Action")
            {
                parent.CurrentAction = CurrentAction.Cancel;
            }
            PopupCloseEventArgs<TValue> popupArgs = new PopupCloseEventArgs<TValue>
            {
                Type = alertType,
                Data = parent.ActiveEventData.Event,
                CurrentAction = parent.CurrentAction,
            };

            await SfBaseUtils.InvokeEvent(parent.Delegates?.OnPopupClose, popupArgs);
            args.Cancel = popupArgs.Cancel;
            // A cancelled close keeps the dialog rendered; an uncancelled one removes it from the
            // tree.
            if(!popupArgs.Cancel)
            {
                RenderDialog = false;
            }
        }

        /// <summary>
        /// Only Visibility is cleared here, so RenderDialog is still true when passed to
        /// OnEventSave. The editor save runs only when an editor window reference exists.
        /// </summary>
        private void OnSeriesAlertClick(MouseEventArgs args, bool ignoreOccurrence)
        {
            Visibility = false;
            parent.UIStateValues.IsIgnoreOccurrence = ignoreOccurrence;

            if (parent.EditorWindowRef != null)
            {
                parent.EditorWindowRef.OnEventSave(RenderDialog, false);
            }
        }

        /// <summary>
        /// Shared by OK and Cancel buttons: it hides the dialog and records Cancel so the close
        /// event reports it.
        /// </summary>
        private void OnDialogButtonCloseClick(MouseEventArgs args)
        {
            Visibility = false;
            parent.CurrentAction = CurrentAction.Cancel;
        }

        /// <summary>
        /// The editor receives a timezone-processed clone of the active event, so edits do not
        /// touch the stored occurrence until saved.
        /// </summary>
        private async Task OnEditOcurrenceClick(MouseEventArgs args)
        {
            Visibility = false;
            parent.CurrentAction = CurrentAction.EditOccurrence;
            await parent.OpenEditorAsync(parent.CrudModule.ProcessTimezone(ScheduleUtils.CloneData(parent.ActiveEventData.Event), false, true, false), CurrentAction.EditOccurrence);
        }

        private async Task OnEditFollowingClick(MouseEventArgs args)
        {
            Visibility = false;
            parent.CurrentAction = CurrentAction.EditFollowingEvents;
            // Follows the same clone path as single-occurrence editing; only the action passed to
            // the editor differs.
            await parent.OpenEditorAsync(parent.CrudModule.ProcessTimezone(ScheduleUtils.CloneData(parent.ActiveEventData.Event), false, true, false), CurrentAction.EditFollowingEvents);
        }

        private async Task OnEditSeriesClick(MouseEventArgs args)
        {
            Visibility = false;
            this.parent.CurrentAction = CurrentAction.EditSeries;
            // Series editing opens the parent event found by GetParentEvent rather than a clone of
            // the occurrence, with the first ProcessTimezone flag set to true.
            await parent.OpenEditorAsync(parent.CrudModule.ProcessTimezone(parent.CrudModule.GetParentEvent(parent.ActiveEventData.Event, true), true, true, false), CurrentAction.EditSeries);
        }

        private async Task OnDeleteOcurrenceClick(MouseEventArgs args)
        {
            Visibility = false;
            parent.CurrentAction = CurrentAction.DeleteOccurrence;
            // The active event is wrapped in a one-item list, and the action value tells
            // DeleteEvents which part of the series to remove.
            await parent.CrudModule?.DeleteEvents(new List<TValue>() { parent.ActiveEventData.Event }, CurrentAction.DeleteOccurrence);
        }

        private async Task OnDeleteFollowingClick(MouseEventArgs args)
        {
            Visibility = false;
            parent.CurrentAction = CurrentAction.DeleteFollowingEvents;
            await parent.CrudModule?.DeleteEvents(new List<TValue>() { parent.ActiveEventData.Event }, CurrentAction.DeleteFollowingEvents);
        }

        private async Task OnDeleteSeriesClick(MouseEventArgs args)
        {
            Visibility = false;
            parent.CurrentAction = CurrentAction.DeleteSeries;
            await parent.CrudModule?.DeleteEvents(new List<TValue>() { parent.ActiveEventData.Event }, CurrentAction.DeleteSeries);
        }

        /// <summary>
        /// For a recurring event, meaning a non-empty recurrence rule, this dispatches on the
        /// CurrentAction the parent already holds. If that action is none of the three delete
        /// kinds, nothing happens and the dialog stays visible. Non-recurring events are deleted
        /// directly, as the whole EventCollection for MultiDelete or the single active event
        /// otherwise.
        /// </summary>
        private async Task OnDeleteClick(MouseEventArgs args)
        {
            if (!string.IsNullOrEmpty(parent.GetValue(parent.EventFields.RecurrenceRule, parent.ActiveEventData.Event)?.ToString()))
            {
                switch (parent.CurrentAction)
                {
                    case CurrentAction.DeleteSeries:
                        await this.OnDeleteSeriesClick(args);
                        break;
                    case CurrentAction.DeleteOccurrence:
                        await this.OnDeleteOcurrenceClick(args);
                        break;
                    case CurrentAction.DeleteFollowingEvents:
                        await this.OnDeleteFollowingClick(args);
                        break;
                }
            }
            else
            {
                Visibility = false;
                // Sets Delete before calling CrudModule so anything reading the parent's action
                // during the delete sees a plain delete.
                parent.CurrentAction = CurrentAction.Delete;
                if (WindowType == "MultiDelete")
                {
                    parent.CrudModule?.DeleteEvents(parent.ActiveEventData.EventCollection);
                }
                else
                {
                    parent.CrudModule?.DeleteEvents(new List<TValue>() { parent.ActiveEventData.Event });
                }
            }
        }
    }
}
