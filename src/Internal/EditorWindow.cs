/*
 * Shows a modal dialog for creating and editing schedule appointments, and turns its Save, Delete
 * and Cancel actions into changes on the parent schedule. OpenEditorServer builds a working copy
 * of the event, records the current action and shows the dialog. OnDialogOpen raises the
 * popup-open delegate and sets up the editor content. OnEventSave validates the input and hides
 * the dialog; OnDialogClose then normalizes the form data, raises the popup-close delegate and
 * runs ProcessCrudActions, whose true result keeps the dialog open. Resource-grouped saves go
 * through ResourceSaveEvent, SetResourceEvent and SetAppointmentValues, with shared flags such as
 * currentAction, isCrudAction, IsDisabled and IsEnterKey.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Buttons;
using System.Text.Json;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// The EditorWindow component is used to perform various CRUD operations on the SfSchedule events.
    /// </summary>
    public class EditorWindow<TValue> : ComponentBase
    {
        /// <summary>
        /// View settings for the editor. TimeScale.Interval divided by TimeScale.SlotCount gives
        /// the default slot duration, and Group.Resources decides whether a clicked cell starts
        /// from resource group data.
        /// </summary>
        [Parameter]
        public ActiveView ActiveViewOptions { get; set; }
        [Inject]
        private ISyncfusionStringLocalizer? Localizer { get; set; }
        /// <summary>
        /// Cascading schedule that owns this editor. Almost every member dereferences it with the
        /// null-forgiving operator, so the component only works when rendered inside the schedule.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue>? parent { get; set; }
        /// <summary>
        /// Bound to the dialog's Visible parameter. OpenEditorServer sets it to true; save, delete
        /// and cancel set it to false; VisibleChanged writes back any change the dialog makes
        /// itself.
        /// </summary>
        internal bool Dialogvisibility { get; set; }
        /// <summary>
        /// Set from OpenEditorServer's optional argument, falling back to RepeatType.None when that
        /// argument is null.
        /// </summary>
        internal RepeatType RepeatType { get; set; }
        /// <summary>
        /// Edit context over the working copy. OnEventSave validates it, and its Model is read as
        /// the current form data when the dialog closes and during validation.
        /// </summary>
        internal EditContext? AppointmentContext;
        /// <summary>
        /// Captured reference to the rendered editor body. It stays null until the content has
        /// rendered once, which is why OnDialogOpen checks it before use.
        /// </summary>
        internal EditorContent<TValue>? EditorContentRef;
        /// <summary>
        /// Working copy shown in the dialog. It is passed to the header and footer templates and to
        /// EditorContent as EventData.
        /// </summary>
        private TValue? appointmentData { get; set; }
        /// <summary>
        /// Holds the event instance passed in for an edit; appointmentData receives a CloneData
        /// copy of it.
        /// </summary>
        private TValue? clonedAppointmentData { get; set; }
        /// <summary>
        /// Computed in OnDialogOpen from the add or edit permission and the view's Readonly flag;
        /// disables the footer Save button.
        /// </summary>
        private bool saveDisabled { get; set; }
        /// <summary>
        /// For new events the extra e-disable class makes the footer Delete button look disabled;
        /// edit actions restore the plain class.
        /// </summary>
        private string deleteBtnCss { get; set; } = "e-event-delete";
        /// <summary>
        /// The action the editor was opened for. ProcessCrudActions can switch it to Save while
        /// handling an occurrence edit.
        /// </summary>
        private CurrentAction currentAction { get; set; }
        // specifies, it is the cell click event
        private bool cellClickAction { get; set; }
        /// <summary>
        /// Set to true once OnEventSave accepts a save. OnDialogClose runs the CRUD step only while
        /// it is true; cancel and user-interacted closes reset it.
        /// </summary>
        private bool isCrudAction { get; set; }
        /// <summary>
        /// Snapshot of the working data taken when the editor opens. ProcessCrudActions reads the
        /// pre-edit recurrence rule and ids from it, and EditOccurrenceValidation locates the
        /// occurrence by its start time.
        /// </summary>
        private TValue? originalEvent { get; set; }
        /// <summary>
        /// Disables the dialog buttons while a save or delete is in progress. It is cleared again
        /// when a save is rejected or a close finishes without CRUD.
        /// </summary>
        private bool IsDisabled { get; set; }
        /// <summary>
        /// Set by OnKeyDown for an Enter press that must be ignored. The next save, delete or
        /// cancel handler treats it as a veto and clears it.
        /// </summary>
        private bool IsEnterKey { get; set; }
        /// <summary>
        /// Set when a popup-open handler cancels. BuildRenderTree then emits nothing until
        /// OpenEditorServer resets the flag.
        /// </summary>
        private bool isPopupCancel { get; set; }
        /// <summary>
        /// Raised by SetResourceEvent when the resource-expanded events would overlap.
        /// ProcessCrudActions shows the overlap alert and clears it.
        /// </summary>
        private bool isOverlap { get; set; }

        /// <summary>
        /// Builds the dialog. The header varies with the header template and adaptive mode, the
        /// body is always EditorContent, and the footer is either the footer template or Delete,
        /// Save and Cancel buttons. The sequence numbers are fixed per call site so the renderer
        /// can diff frames; they must stay unique and must not be computed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A cancelled popup-open leaves the render tree empty, so no dialog exists until the
            // next OpenEditorServer call.
            if (isPopupCancel)
                return;
            builder.OpenComponent<SfDialog>(0);
            builder.AddComponentParameter(1, "ID", parent!.ID + "_dialog_wrapper");
            builder.AddComponentParameter(2, "CssClass", "e-schedule-dialog");
            // Routes key presses to OnKeyDown, which only records Enter presses that the button
            // handlers must then ignore.
            builder.AddComponentParameter(3, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDown));
            builder.AddComponentParameter(4, "MinHeight", "300px");
            builder.AddComponentParameter(5, "IsModal", true);
            builder.AddComponentParameter(6, "Width", "500px");
            // Adaptive mode hides the close icon because the adaptive header carries its own back
            // icon, which calls OnCancel.
            builder.AddComponentParameter(7, "ShowCloseIcon", !parent.IsAdaptive);
            builder.AddComponentParameter(8, "Height", "Auto");
            builder.AddComponentParameter(9, "EnableRtl", parent.EnableRtl);
            builder.AddComponentParameter(10, "Visible", Dialogvisibility);
            // Keeps Dialogvisibility in step when the dialog changes its own visibility, so the
            // next render does not reopen it.
            builder.AddComponentParameter(11, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { Dialogvisibility = value; }));
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogAnimationSettings>(13);
                dialogBuilder.AddComponentParameter(14, "Effect", DialogEffect.Zoom);
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogEvents>(16);
                // Both before-open and before-close are hooked; OnDialogOpen and OnDialogClose
                // copy the schedule delegates' Cancel result into these arguments to block the
                // transition.
                dialogBuilder.AddComponentParameter(17, "OnOpen", EventCallback.Factory.Create<Popups.BeforeOpenEventArgs>(this, OnDialogOpen));
                dialogBuilder.AddComponentParameter(18, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, OnDialogClose));
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogTemplates>(20);
                dialogBuilder.AddAttribute(21, "Header", (RenderFragment)(headerBuilder =>
                {
                    // The header has four layouts: template plus adaptive without a footer
                    // template gives back icon, template and save icon; any other template case
                    // shows the template alone; adaptive without a template shows back, title,
                    // save and a delete icon for edits; otherwise only the title.
                    var templates = ((ISchedule)parent).ScheduleTemplates;
                    if (templates.EditorHeaderTemplate != null)
                    {
                        // Footer buttons are only rendered outside adaptive mode, so in this case
                        // the header icons are the only way to save or go back.
                        if (parent.IsAdaptive && templates.EditorFooterTemplate == null)
                        {
                            headerBuilder.OpenElement(22, "div");
                            headerBuilder.AddAttribute(23, "class", "e-title-header");
                            headerBuilder.OpenElement(24, "div");
                            headerBuilder.AddAttribute(25, "class", "e-back-icon e-icons");
                            headerBuilder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                            headerBuilder.CloseElement();
                            headerBuilder.OpenElement(28, "div");
                            headerBuilder.AddContent(29, templates.EditorHeaderTemplate(appointmentData!));
                            headerBuilder.CloseElement();
                            headerBuilder.OpenElement(31, "div");
                            headerBuilder.AddAttribute(32, "class", "e-save-icon e-icons");
                            // The header icon passes IsDisabled as isPrevent, so a tap while a
                            // save is already in progress is rejected at once by OnEventSave.
                            headerBuilder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnEventSave(false, IsDisabled)));
                            headerBuilder.CloseElement();
                            headerBuilder.CloseElement();
                            return;
                        }
                        headerBuilder.OpenElement(34, "div");
                        headerBuilder.AddAttribute(35, "class", "e-title-header");
                        headerBuilder.AddContent(36, templates.EditorHeaderTemplate(appointmentData!));
                        headerBuilder.CloseElement();
                        return;
                    }
                    if (parent.IsAdaptive)
                    {
                        headerBuilder.OpenElement(37, "div");
                        headerBuilder.AddAttribute(38, "class", "e-title-header");
                        headerBuilder.OpenElement(39, "div");
                        headerBuilder.AddAttribute(40, "class", "e-back-icon e-icons");
                        headerBuilder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                        headerBuilder.CloseElement();
                        headerBuilder.OpenElement(43, "div");
                        headerBuilder.AddAttribute(44, "class", "e-title-text");
                        // The title text comes from the localizer, with a "new" key for Add and an
                        // "edit" key for every other action.
                        if (currentAction == CurrentAction.Add)
                            headerBuilder.AddContent(45, Localizer!.GetText("Schedule_NewEvent"));
                        else
                            headerBuilder.AddContent(46, Localizer!.GetText("Schedule_EditEvent"));
                        headerBuilder.CloseElement();
                        headerBuilder.OpenElement(48, "div");
                        headerBuilder.AddAttribute(49, "class", "e-save-icon e-icons");
                        headerBuilder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnEventSave(false, IsDisabled)));
                        headerBuilder.CloseElement();
                        // The delete icon appears only for existing events, since a new event has
                        // nothing to delete yet.
                        if (currentAction != CurrentAction.Add)
                        {
                            headerBuilder.OpenElement(51, "div");
                            headerBuilder.AddAttribute(52, "class", "e-delete-icon e-icons");
                            // The mouse arguments are dropped because OnEventDelete takes no
                            // parameters.
                            headerBuilder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => { OnEventDelete(); }));
                            headerBuilder.CloseElement();
                        }
                        headerBuilder.CloseElement();
                        return;
                    }
                    headerBuilder.OpenElement(54, "div");
                    headerBuilder.AddAttribute(55, "class", "e-title-text");
                    if (currentAction == CurrentAction.Add)
                        headerBuilder.AddContent(56, Localizer!.GetText("Schedule_NewEvent"));
                    else
                        headerBuilder.AddContent(57, Localizer!.GetText("Schedule_EditEvent"));
                    headerBuilder.CloseElement();
                }));
                // The body always renders EditorContent with the working copy and action. Its
                // captured reference is later read and written by OnDialogOpen, OnDialogClose and
                // the validation methods for times, all-day, timezone and recurrence values.
                dialogBuilder.AddAttribute(58, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<EditorContent<TValue>>(59);
                    // IsFirst mirrors parent.IsEditor, which OnDialogOpen sets to true after the
                    // first open that is not cancelled.
                    contentBuilder.AddComponentParameter(60, "IsFirst", parent.IsEditor);
                    contentBuilder.AddComponentParameter(61, "ActiveViewOptions", ActiveViewOptions);
                    contentBuilder.AddComponentParameter(62, "EventData", appointmentData);
                    contentBuilder.AddComponentParameter(63, "CurrentAction", currentAction);
                    contentBuilder.AddComponentReferenceCapture(64, value => EditorContentRef = (EditorContent<TValue>)value);
                    contentBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();

                // Exactly one footer source is used outside adaptive mode: the footer template
                // when it is set, otherwise the button set below. In adaptive mode without a
                // template, neither is rendered.
                if (((ISchedule)parent).ScheduleTemplates.EditorFooterTemplate != null)
                {
                    dialogBuilder.OpenComponent<DialogTemplates>(65);
                    dialogBuilder.AddAttribute(66, "FooterTemplate", (RenderFragment)(footerBuilder =>
                    {
                        footerBuilder.AddContent(67, ((ISchedule)parent).ScheduleTemplates.EditorFooterTemplate(appointmentData!));
                    }));
                    dialogBuilder.CloseComponent();
                }
                if (!parent.IsAdaptive && ((ISchedule)parent).ScheduleTemplates.EditorFooterTemplate == null)
                {
                    dialogBuilder.OpenComponent<DialogButtons>(68);
                    dialogBuilder.AddAttribute(69, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.OpenComponent<DialogButton>(70);
                        buttonBuilder.AddComponentParameter(71, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnEventDelete));
                        // Delete is disabled while busy, when deleting is not allowed, or when the
                        // view is read-only. New events also get the e-disable class through
                        // deleteBtnCss.
                        buttonBuilder.AddComponentParameter(72, "Disabled", IsDisabled || !parent.EventSettings.AllowDeleting || parent.ActiveViewOptions.Readonly);
                        buttonBuilder.AddComponentParameter(73, "Content", Localizer!.GetText("Schedule_DeleteButton"));
                        buttonBuilder.AddComponentParameter(74, "CssClass", deleteBtnCss);
                        buttonBuilder.CloseComponent();

                        buttonBuilder.OpenComponent<DialogButton>(76);
                        // Unlike the header save icon, the footer Save passes false for isPrevent;
                        // its Disabled flag already blocks clicks while busy.
                        buttonBuilder.AddComponentParameter(77, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnEventSave(false, false)));
                        // saveDisabled comes from OnDialogOpen, which checks permissions per
                        // action.
                        buttonBuilder.AddComponentParameter(78, "Disabled", IsDisabled || saveDisabled);
                        buttonBuilder.AddComponentParameter(79, "Content", Localizer!.GetText("Schedule_SaveButton"));
                        buttonBuilder.AddComponentParameter(80, "IsPrimary", true);
                        buttonBuilder.AddComponentParameter(81, "CssClass", "e-event-save e-primary");
                        buttonBuilder.CloseComponent();

                        buttonBuilder.OpenComponent<DialogButton>(83);
                        buttonBuilder.AddComponentParameter(84, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancel));
                        buttonBuilder.AddComponentParameter(85, "Disabled", IsDisabled);
                        buttonBuilder.AddComponentParameter(86, "Content", Localizer!.GetText("Schedule_CancelButton"));
                        buttonBuilder.AddComponentParameter(87, "CssClass", "e-event-cancel");
                        buttonBuilder.CloseComponent();
                    }));
                    dialogBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Entry point that opens the editor. activeData may be an event of type TValue (edit), a
        /// CellClickEventArgs (new event from a cell) or anything else whose ToString yields TValue
        /// JSON. A null activeData throws at the GetType call.
        /// </summary>
        internal async Task OpenEditorServer(object? activeData, CurrentAction action, RepeatType? repeatType = null)
        {
            // A null repeatType becomes RepeatType.None.
            RepeatType = repeatType ?? RepeatType.None;
            currentAction = action;

            // activeData is IScheduleEvent
            if (activeData!.GetType() == typeof(TValue))
            {
                // activeData is not null.
                clonedAppointmentData = (TValue)activeData;
                // The editor binds to the CloneData result, while clonedAppointmentData keeps the
                // instance that was passed in.
                appointmentData = ScheduleUtils.CloneData<TValue>(clonedAppointmentData);
            }
            // activeData is CellClickEventArgs
            else if (activeData!.GetType() == typeof(CellClickEventArgs))
            {
                CellClickEventArgs cellData = (CellClickEventArgs)activeData;

                // In a grouped view with a built last resource level, the event starts from the
                // group data at the cell's GroupIndex, so resource fields arrive filled in.
                // Otherwise a new TValue is created, which requires a parameterless constructor.
                if (ActiveViewOptions.Group.Resources?.Length > 0 && (parent!.ResourceBase?.LastResourceLevel?.Count > 0))
                {
                    ResourceDetails<TValue> resData = parent.GetResourceByIndex(cellData.GroupIndex);
                    appointmentData = resData.GroupData;
                }
                else
                {
                    // Current cell data is saved
                    appointmentData = Activator.CreateInstance<TValue>();
                }
                // GroupData can be null; the cell's times are then not applied and the later null
                // checks skip the snapshot and the EditContext.
                if (appointmentData != null)
                {
                    // The cell's start, end and all-day values are written to whichever properties
                    // EventFields maps those roles to.
                    ScheduleUtils.SetValue(cellData.StartTime, parent!.EventFields.StartTime, appointmentData);
                    ScheduleUtils.SetValue(cellData!.EndTime, parent.EventFields.EndTime, appointmentData);
                    ScheduleUtils.SetValue(cellData!.IsAllDay, parent.EventFields.IsAllDay, appointmentData);
                }
            }
            // IEditEventInfo
            else
            {
                // For other inputs, ToString must produce JSON for TValue. A JSON null leaves
                // appointmentData null, so no EditContext is created for this open.
                appointmentData = JsonSerializer.Deserialize<TValue>(activeData.ToString()!);
            }

            // Per-action preparation. Add applies field defaults and trims the all-day end. The
            // edit actions trim only when the end falls at midnight. Any other action leaves
            // cellClickAction and deleteBtnCss as they were.
            switch (currentAction)
            {
                case CurrentAction.Add:
                    cellClickAction = true;
                    deleteBtnCss = "e-event-delete e-disable";
                    // Configured defaults for subject, location and description are applied only
                    // when they are non-null, so a blank new event keeps its existing values
                    // otherwise.
                    if (parent!.EventSettings.ScheduleField.FieldSubject.Default != null)
                        ScheduleUtils.SetValue<string>(parent!.EventSettings.ScheduleField.FieldSubject.Default, parent.EventFields.Subject, appointmentData!);
                    if (parent.EventSettings.ScheduleField.FieldLocation.Default != null)
                        ScheduleUtils.SetValue<string>(parent.EventSettings.ScheduleField.FieldLocation.Default, parent.EventFields.Location, appointmentData!);
                    if (parent.EventSettings.ScheduleField.FieldDescription.Default != null)
                        ScheduleUtils.SetValue<string>(parent.EventSettings.ScheduleField.FieldDescription.Default, parent.EventFields.Description, appointmentData!);
                    if (appointmentData != null)
                        TrimAllDay(appointmentData);
                    break;
                case CurrentAction.Save:
                case CurrentAction.EditOccurrence:
                case CurrentAction.EditSeries:
                case CurrentAction.EditFollowingEvents:
                    cellClickAction = false;
                    deleteBtnCss = "e-event-delete";
                    // An end at 00:00 marks an end that falls on a day boundary. TrimAllDay
                    // changes it only for all-day events, for example showing 1 Mar 00:00 to 3 Mar
                    // 00:00 as ending on 2 Mar. Convert.ToDateTime(null) gives DateTime.MinValue,
                    // whose hour and minute are both zero.
                    DateTime endTimeValue = Convert.ToDateTime(parent!.GetValue(parent!.EventFields.EndTime, appointmentData!));
                    if (endTimeValue.Hour == 0 && endTimeValue.Minute == 0) TrimAllDay(appointmentData!);
                    break;
            }
            // The snapshot is taken after trimming, so originalEvent holds times in the same
            // editor form the user sees.
            if (appointmentData != null)
            {
                originalEvent = ScheduleUtils.CloneData<TValue>(appointmentData);
                AppointmentContext = new EditContext(appointmentData!);
            }
            Dialogvisibility = true;
            //Enable the quick event editor, Assigns the popup open and resets the is cancel value.
            isPopupCancel = false;
            IsDisabled = false;
            // InvokeAsync runs StateHasChanged on the renderer's synchronization context, because
            // this method can be called from outside a component event.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Handles the dialog's before-open. It raises OnPopupOpen with type Editor; a handler may
        /// cancel or, for new events, change Duration. It then computes saveDisabled and, when not
        /// cancelled, copies all-day, timezone and duration settings into the editor body.
        /// </summary>
        private async Task OnDialogOpen(Popups.BeforeOpenEventArgs args)
        {
            PopupOpenEventArgs<TValue> popupArgs = new PopupOpenEventArgs<TValue>() { Type = PopupType.Editor, Data = appointmentData! };
            // The default duration for a cell click is the minutes per slot, for example Interval
            // 60 with SlotCount 2 gives 30.
            if (cellClickAction)
                popupArgs.Duration = Convert.ToInt32(ActiveViewOptions.TimeScale.Interval / ActiveViewOptions.TimeScale.SlotCount);
            if (parent!.Delegates?.OnPopupOpen is not null)
                await SfBaseUtils.InvokeEvent(parent!.Delegates?.OnPopupOpen, popupArgs);
            // IsEditor becomes true only for opens that are not cancelled; the next render passes
            // it to EditorContent as IsFirst.
            if (!popupArgs.Cancel) parent.IsEditor = true;
            // New events need AllowAdding and edits need AllowEditing; a read-only view disables
            // Save in both cases.
            saveDisabled = cellClickAction ? (!parent.EventSettings.AllowAdding || parent.ActiveViewOptions.Readonly) : (!parent.EventSettings.AllowEditing || parent.ActiveViewOptions.Readonly);
            args.Cancel = popupArgs.Cancel;
            // A cancelled open sets isPopupCancel, so BuildRenderTree drops the dialog from the
            // tree.
            if (popupArgs.Cancel)
            {
                isPopupCancel = popupArgs.Cancel;
            }
            else if (EditorContentRef != null)
            {
                parent!.CurrentAction = currentAction;
                // When a quick info popup is present it is closed through JS interop, so the two
                // popups are not open together.
                if (parent!.QuickPopupRef != null)
                {
                    // Close the quick info popup if it is open.
                    await parent.InvokeMethod("sfBlazor.Schedule.closeQuickInfoPopup", parent.dataId);
                }
                // In adaptive mode without active event data, the JS beforeOpenEditor routine runs
                // before the editor shows.
                if (parent.IsAdaptive && parent!.ActiveEventData.Event == null)
                {
                    await parent.InvokeMethod("sfBlazor.Schedule.beforeOpenEditor", parent.dataId);
                }
                // The all-day flag comes from the working copy and AllDayChange applies it to the
                // editor's controls.
                EditorContentRef.AllDayValue = Convert.ToBoolean(parent.GetValue(parent!.EventFields.IsAllDay, appointmentData!));
                string? startTimezoneVal = parent.GetValue(parent.EventFields.StartTimezone, appointmentData!)?.ToString();
                // The timezone section is turned on only for edits whose start timezone is
                // non-empty; new events always start with it off.
                EditorContentRef.TimezoneValue = currentAction != CurrentAction.Add && !String.IsNullOrEmpty(startTimezoneVal);
                EditorContentRef.AllDayChange(EditorContentRef.AllDayValue);
                // New events use the possibly handler-adjusted Duration, while edits use the plain
                // slot length.
                EditorContentRef.TimeDuration = Convert.ToInt32(cellClickAction ? popupArgs.Duration : ActiveViewOptions.TimeScale.Interval / ActiveViewOptions.TimeScale.SlotCount);
                // When a handler changed Duration and an editor template is used, the end moves to
                // start plus Duration; for example a 30-minute slot, Duration 60 and a start of
                // 09:00 give an end of 10:00.
                if (cellClickAction && popupArgs.Duration != ActiveViewOptions.TimeScale.Interval / ActiveViewOptions.TimeScale.SlotCount && ((ISchedule)parent).ScheduleTemplates.EditorTemplate != null)
                    EditorContentRef.EndTimeValue = EditorContentRef.StartTimeValue.AddMinutes(popupArgs.Duration); ;
            }
        }

        /// <summary>
        /// Handles the dialog's before-close for every kind of close. It prepares form data, raises
        /// OnPopupClose, and runs ProcessCrudActions only when a save was accepted. Setting
        /// args.Cancel to true keeps the dialog open, which is how a rejected save stays visible.
        /// </summary>
        private async Task OnDialogClose(BeforeCloseEventArgs args)
        {
            // Any close other than one reported as "User Action" is recorded on the schedule as a
            // cancel before the close event is raised.
            if (args.ClosedBy != "User Action") parent!.CurrentAction = CurrentAction.Cancel;
            // When IsInteracted is true, isCrudAction becomes false so no CRUD runs; otherwise it
            // keeps the value set by OnEventSave or OnCancel.
            isCrudAction = args.IsInteracted ? !args.IsInteracted : isCrudAction;
            TValue formData = ScheduleUtils.CloneData<TValue>((TValue)AppointmentContext!.Model);
            // With the default editor body and a footer template, resource fields are filled from
            // ResourceCollection: ResourceValue wins over the existing field. AllowMultiple fields
            // keep typed int, string, Guid or long arrays and wrap single values in an object
            // array.
            if (parent!.ScheduleTemplates.EditorTemplate == null && parent.ScheduleTemplates.EditorFooterTemplate != null && parent.ResourceCollection?.Count > 0)
            {
                for (int i = 0; i < parent.ResourceCollection.Count; i++)
                {
                    object resourceValue = parent.ResourceCollection[i].ResourceValue ?? parent.GetValue(parent.ResourceCollection[i].Field, formData);
                    if (parent.ResourceCollection[i].AllowMultiple)
                        ScheduleUtils.SetValue<object>((resourceValue is int[] || resourceValue is string[] || resourceValue is Guid[] || resourceValue is long[]) ? resourceValue : new object[] { resourceValue }, parent!.ResourceCollection[i].Field, formData!);
                    else
                        ScheduleUtils.SetValue<object>(resourceValue, parent.ResourceCollection[i].Field, formData!);
                }
            }
            // All-day saves are widened to whole days, the inverse of TrimAllDay. For example 5
            // Mar 10:00 to 6 Mar 15:00 becomes 5 Mar 00:00 to 7 Mar 00:00. The direct casts
            // require both fields to hold DateTime values.
            if (isCrudAction && Convert.ToBoolean(parent!.GetValue(parent.EventFields.IsAllDay, formData)))
            {
                DateTime startTime = (DateTime)parent.GetValue(parent.EventFields.StartTime, formData);
                DateTime endTime = (DateTime)parent.GetValue(parent.EventFields.EndTime, formData);
                if (formData != null)
                {
                    ScheduleUtils.SetValue<DateTime>(startTime.Date, parent.EventFields.StartTime, formData!);
                    ScheduleUtils.SetValue<DateTime>(endTime.Date.AddDays(1), parent.EventFields.EndTime, formData!);
                }
            }
            // The schedule's error results and position are cleared before the close event is
            // raised.
            parent.ErrorResult.Clear();
            parent.Position.Clear();
            PopupCloseEventArgs<TValue> popupArgs = new PopupCloseEventArgs<TValue>() { Type = PopupType.Editor, Data = formData!, CurrentAction = parent.CurrentAction };
            // A null subject is replaced with the localized placeholder title, so saved events
            // always carry a subject.
            if (parent.GetValue(parent.EventFields.Subject, popupArgs.Data) == null)
            {
                string text = Localizer!.GetText("Schedule_AddTitle");
                if (popupArgs.Data != null)
                    ScheduleUtils.SetValue<string>(text, parent.EventFields.Subject, popupArgs.Data);
            }
            await SfBaseUtils.InvokeEvent(parent.Delegates?.OnPopupClose, popupArgs);
            // Alert Open
            args.Cancel = popupArgs.Cancel;
            // CRUD runs only when the handler did not cancel and a save was accepted. A true
            // result from ProcessCrudActions means rejected: it cancels the close and leaves
            // isCrudAction true for the next attempt, while false lets the dialog close.
            if (!popupArgs.Cancel && isCrudAction)
            {
                try
                {
                    isCrudAction = args.Cancel = await ProcessCrudActions(ScheduleUtils.CloneData<TValue>(popupArgs.Data));
                }
                catch (Exception e)
                {
                    // Any exception during CRUD keeps the dialog open and re-enables its buttons,
                    // so the user can retry or cancel.
                    isCrudAction = args.Cancel = true;
                    IsDisabled = false;
                }
            }
            else IsDisabled = false;
        }

        /// <summary>
        /// Accepts or rejects a save request; the CRUD step itself happens later, in OnDialogClose.
        /// isIgnore is passed on to skip recurrence validation, and isPrevent forces a rejection.
        /// An accepted save sets isCrudAction and hides the dialog; isIgnore callers also get an
        /// explicit re-render.
        /// </summary>
        internal async Task OnEventSave(bool isIgnore = false, bool isPrevent = false)
        {
            // In adaptive mode the buttons are disabled at once, before validation, to block
            // repeated header taps.
            if (parent!.IsAdaptive) IsDisabled = true;
            // A pending Enter flag or failing EditContext validators reject the save.
            // ProcessEventValidation, which may show an alert, runs only when both checks pass.
            isPrevent = isPrevent || IsEnterKey || !AppointmentContext!.Validate();
            if (!isPrevent)
                isPrevent = await ProcessEventValidation(isIgnore);
            // On rejection both flags are reset first, so IsDisabled ends up false and the buttons
            // are enabled again.
            if (isPrevent || parent!.IsPreventSave)
            {
                IsEnterKey = isPrevent = false;
                IsDisabled = isPrevent;
                return;
            }
            IsDisabled = isCrudAction = true;
            Dialogvisibility = false;
            if (isIgnore)
                await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Returns the placeholder value for a resource field's type: boxed int 0 for int and long,
        /// Guid.Empty for Guid, and null for any other type or a null type.
        /// </summary>
        private object? GetDefaultResourceType(Type resType)
        {
            if (resType == typeof(int) || resType == typeof(long))
                return 0;
            else if (resType == typeof(Guid))
                return default(Guid);
            return null;
        }

        /// <summary>
        /// Looks up the property named resourceField on TValue by reflection; a missing property
        /// gives a null type and therefore a null value. It writes that value into eventData and
        /// returns it for the caller's type dispatch.
        /// </summary>
        private object? SetDefaultResValue(string resourceField, TValue? eventData)
        {
            // Resource type
            Type? resType = typeof(TValue).GetProperty(resourceField)?.PropertyType ?? null;
            // create specific resource type's default value, if resource data type is not available
            object? resDefaultType = GetDefaultResourceType(resType!);
            if (eventData != null)
                ScheduleUtils.SetValue<object>(resDefaultType!, resourceField, eventData!);
            return resDefaultType;
        }

        /// <summary>
        /// Picks the resource level and value to save under, then hands off to SetResourceEvent
        /// with the matching element type. It starts at the last level; when IsResourceAvailable is
        /// true for that value, it walks up the levels to find one where it is false. Without an
        /// editor template it may save the event unchanged instead.
        /// </summary>
        private async Task ResourceSaveEvent(TValue eventData, CurrentAction action)
        {
            Resource lastResourceData = parent!.ResourceCollection.Last();
            object resValue = lastResourceData.ResourceValue;
            // resLevelIndex marks the deepest level whose value applies; SetResourceEvent clears
            // every level below it to default.
            int resLevelIndex = parent.ResourceCollection.Count - 1;
            // To find resources which don't have any resource data
            if (ScheduleUtils.IsResourceAvailable(resValue))
            {
                // Without an editor template, the last field receives its type's placeholder
                // value. With a template, the value the template wrote into the event is used.
                resValue = parent.ScheduleTemplates.EditorTemplate == null ? SetDefaultResValue(lastResourceData.Field!, eventData) : parent.GetValue(lastResourceData.Field!, eventData);
                //To find if the data is from bottom-up level or not
                bool isBottomUpResData = parent.ScheduleTemplates.EditorTemplate != null && ScheduleUtils.IsResourceAvailable(resValue);
                // The walk upward starts at the second-to-last level and stops at the first level
                // where IsResourceAvailable is false. Without a template, each passed level's
                // field is reset to its placeholder value.
                if ((parent.ResourceCollection.Count > 1) && ((parent.ScheduleTemplates.EditorTemplate == null) || isBottomUpResData))
                {
                    for (resLevelIndex = parent.ResourceCollection.Count - 2; resLevelIndex >= 0; resLevelIndex--)
                    {
                        lastResourceData = parent.ResourceCollection[resLevelIndex];
                        resValue = (parent.ScheduleTemplates.EditorTemplate == null) ? lastResourceData.ResourceValue : parent.GetValue(lastResourceData.Field!, eventData);
                        // To find if the current level resource has data or not
                        if (!ScheduleUtils.IsResourceAvailable(resValue))
                            break;
                        // create specific resource type's default value, if resource data type is not available
                        if (parent.ScheduleTemplates.EditorTemplate == null)
                            resValue = SetDefaultResValue(lastResourceData.Field!, eventData);
                    }
                }
                // To save the event for the unmapped resource
                if (ScheduleUtils.IsResourceAvailable(resValue) && parent.ScheduleTemplates.EditorTemplate == null)
                {
                    await parent.CrudModule?.SaveEvent(eventData, action);
                    return;
                }
            }
            // The value is normalized to an array by its runtime type; for example 3 becomes int[]
            // { 3 }. Values of any other type, null included, match no branch and nothing is
            // saved.
            if (resValue is int || resValue is int[])
            {
                int[] resourceValue = new int[] { };
                resourceValue = (resValue is int) ? new int[] { ((int)resValue) } : (int[])resValue;
                await SetResourceEvent<int>(resourceValue, lastResourceData!, eventData, resLevelIndex, action);
            }
            else if (resValue is string || resValue is string[])
            {
                string[] resourceValue = new string[] { };
                resourceValue = resValue is string ? new string[] { ((string)resValue) } : (string[])resValue;
                await SetResourceEvent<string>(resourceValue, lastResourceData!, eventData, resLevelIndex, action);
            }
            else if (resValue is Guid || resValue is Guid[])
            {
                Guid[] resourceValue = new Guid[] { };
                resourceValue = resValue is Guid ? new Guid[] { ((Guid)resValue) } : (Guid[])resValue;
                await SetResourceEvent<Guid>(resourceValue, lastResourceData!, eventData, resLevelIndex, action);
            }
            else if (resValue is long || resValue is long[])
            {
                long[] resourceValue = new long[] { };
                resourceValue = resValue is long ? new long[] { (long)resValue } : (long[])resValue;
                await SetResourceEvent<long>(resourceValue, lastResourceData!, eventData, resLevelIndex, action);
            }
        }

        /// <summary>
        /// Writes resource ids into the event and saves it. With AllowGroupEdit, one event carries
        /// the whole resourceData array in the last level's field and is added or saved. Otherwise
        /// one or more events are built per entry of resourceData, checked for overlap as a set,
        /// and added together.
        /// </summary>
        private async Task SetResourceEvent<T>(T[] resourceData, Resource lastResourceData, TValue eventData, int resLevelIndex, CurrentAction? action = null)
        {
            List<TValue> appointmentCollection = new List<TValue>();
            List<CellData>? lastLevel = parent!.ResourceBase!.LastResourceLevel;
            TValue? tempEvent = ScheduleUtils.CloneData<TValue>(eventData);
            //Event save for all resource group
            if (parent.ActiveViewOptions.Group.AllowGroupEdit)
            {
                for (int levelIndex = 0; levelIndex < parent.ResourceCollection.Count; levelIndex++)
                {
                    if (levelIndex > resLevelIndex)
                    {
                        // Levels deeper than resLevelIndex are cleared to default(T), for example
                        // null for string and 0 for int.
                        ScheduleUtils.SetValue<T>(default(T)!, parent.ResourceCollection[levelIndex].Field, tempEvent!);
                    }
                    else
                    {
                        object resObj = parent.ResourceCollection[levelIndex].ResourceValue ?? parent.GetValue(parent.ResourceCollection[levelIndex].Field!, eventData);
                        if (parent.ResourceCollection[levelIndex].AllowMultiple)
                            ScheduleUtils.SetValue<T[]>(resObj is int[] || resObj is string[] || resObj is Guid[] || resObj is long[] ? (T[])resObj : new T[] { (T)resObj }, parent.ResourceCollection[levelIndex].Field, tempEvent!);
                        else
                            ScheduleUtils.SetValue<T>((T)resObj, parent.ResourceCollection[levelIndex].Field, tempEvent!);
                    }
                }
                // A fresh id is set first; for edits it is overwritten with the original id before
                // SaveEvent, so only Add keeps the new id.
                ScheduleUtils.SetValue<object>(parent.EventBase!.GetMaxEventId(0), parent.EventFields.Id, tempEvent!);
                ScheduleUtils.SetValue<T[]>(resourceData, lastResourceData.Field!, tempEvent!);
                appointmentCollection.Add(tempEvent!);
                if (currentAction == CurrentAction.Add)
                    await parent.CrudModule!.AddEvents(appointmentCollection!);
                else
                {
                    ScheduleUtils.SetValue<object>(parent.GetValue(parent.EventFields.Id, eventData)!, parent.EventFields.Id, tempEvent!);
                    await parent.CrudModule!.SaveEvent(tempEvent!, currentAction);
                }
            }
            else
            {
                //Event save for selected resource group
                for (int k = 0; k < resourceData.Length; k++)
                {
                    List<TValue> events = new List<TValue>();
                    // Grouping by group id: find the resource record whose IdField equals this id
                    // and skip ids that have none. Then take the GroupOrder of the last-level cell
                    // that has the same id and group id, or of the first matching cell when the
                    // group id is null. First() requires at least one matching cell.
                    if (parent.ActiveViewOptions.Group.ByGroupID && lastLevel?.Count > 0)
                    {
                        var index = lastResourceData.DataSource!.ToList().IndexOf(lastResourceData.DataSource!.ToList().FirstOrDefault(data => parent.GetObject(lastResourceData.IdField!, data).Equals(resourceData[k])));
                        if (index < 0)
                            continue;
                        var groupId = parent.GetObject(lastResourceData.GroupIDField!, lastResourceData.DataSource!.ToList()[index]);
                        var lastLevelValues = lastLevel.Where(data => object.Equals(parent.GetObject(lastResourceData.IdField!, data.ResourceData), resourceData[k])).ToList();
                        var currentData = groupId == null ? lastLevelValues.First().GroupOrder : lastLevelValues.FirstOrDefault(data => object.Equals(parent.GetObject(lastResourceData.GroupIDField!, data.ResourceData), groupId))?.GroupOrder;
                        for (int levelIndex = 0; levelIndex < parent.ResourceBase!.ResourceCollection.Count; levelIndex++)
                        {
                            string fld = parent.ResourceBase.ResourceCollection[levelIndex].Field!;
                            if (levelIndex > resLevelIndex)
                            {
                                if (tempEvent != null)
                                    ScheduleUtils.SetValue<T>(default(T)!, fld, tempEvent!);
                            }
                            else
                            {
                                // GroupOrder entries are converted to T by level index; for
                                // example GroupOrder ["1", "4"] with int T gives 1 for level 0 and
                                // 4 for level 1. Guid values go through Guid.Parse, since
                                // Convert.ChangeType does not handle Guid.
                                var resValue = (typeof(T) == typeof(Guid)) ? (T)(object)Guid.Parse(currentData![levelIndex]) : (T)Convert.ChangeType(currentData![levelIndex], typeof(T));
                                if (tempEvent != null)
                                    ScheduleUtils.SetValue<T>(resValue, fld, tempEvent!);
                            }
                        }
                        // Grouped ids are complete at this point, so the bottom-up pass below is
                        // skipped for this id.
                        List<TValue> addEvents = await this.SetAppointmentValues<T>(k, resourceData, events, tempEvent!, eventData, action);
                        appointmentCollection.AddRange(addEvents);
                        continue;
                    }
                    // To update for bottom-up level
                    for (int levelIndex = 0; levelIndex < (parent.ResourceBase!.ResourceCollection.Count - 1); levelIndex++)
                    {
                        if (parent.ScheduleTemplates.EditorTemplate != null) break;
                        string fld = parent.ResourceCollection[levelIndex].Field!;
                        object resObj = parent.ResourceCollection[levelIndex].ResourceValue!;
                        T[] currResValue = (resObj is int[] || resObj is string[] || resObj is Guid[] || resObj is long[]) ? (T[])resObj : new T[] { (T)resObj };
                        if (currResValue.Length > 1)
                        {
                            for (int i = 0; i < currResValue.Length; i++)
                            {
                                var clonedData = ScheduleUtils.CloneData<TValue>(tempEvent!);
                                if (clonedData != null)
                                {
                                    ScheduleUtils.SetValue<T>(currResValue[i], fld, clonedData!);
                                    ScheduleUtils.SetValue<object>(resourceData[k], lastResourceData.Field!, clonedData);
                                    events.Add(clonedData!);
                                }
                            }
                        }
                        else if (events.Count == 0)
                        {
                            if (tempEvent != null)
                                ScheduleUtils.SetValue<T>(currResValue.First(), fld, tempEvent!);
                            if (tempEvent != null)
                                ScheduleUtils.SetValue<object>(resourceData[k], lastResourceData.Field!, tempEvent!);
                        }
                        else
                        {
                            for (int j = 0; j < events.Count; j++)
                                ScheduleUtils.SetValue<T>(currResValue.First(), fld, events[j]);
                        }
                    }

                    // The last field gets the current id only when resLevelIndex is the last
                    // level; otherwise it is cleared. tempEvent is reused for every k, and
                    // SetAppointmentValues adds clones, so earlier results keep their own values.
                    if ((parent.ResourceCollection.Count - 1) == resLevelIndex && tempEvent != null)
                        ScheduleUtils.SetValue<object>(resourceData[k], lastResourceData.Field!, tempEvent!);
                    else if (tempEvent != null)
                        ScheduleUtils.SetValue<T>(default(T)!, parent.ResourceCollection.Last().Field!, tempEvent!);
                    List<TValue> addEventData = await this.SetAppointmentValues<T>(k, resourceData, events, tempEvent!, eventData, action);
                    appointmentCollection.AddRange(addEventData);
                }
                //Save into datasource
                if (appointmentCollection?.Count > 0)
                {
                    if (!parent.ActiveViewOptions.AllowOverlap && await parent.EventBase!.IsOverlapRange(appointmentCollection!))
                    {
                        isOverlap = true;
                        return;
                    }
                    await parent.CrudModule!.AddEvents(appointmentCollection!);
                }
            }
        }

        /// <summary>
        /// Assigns ids to the events built for one resource id and returns the ones to add. For
        /// Save on the last resource index, the first built event, or tempEvent, takes the original
        /// event's id and goes through SaveEvent. The remaining events get ids from GetMaxEventId,
        /// called with the loop or resource index, and are returned as clones.
        /// </summary>
        private async Task<List<TValue>> SetAppointmentValues<T>(int resourceId, T[] resourceData, List<TValue> eventColl, TValue? tempEvent, TValue eventData, CurrentAction? action = null)
        {
            List<TValue> eventCollection = new List<TValue>();
            // Only the final resource id replaces the edited event. For example, with resourceData
            // {1, 2, 3} and no clones, ids 1 and 2 become new events and 3 is saved under the
            // original id.
            if (action == CurrentAction.Save && resourceId == (resourceData.Length - 1))
            {
                if (eventColl.Count > 0)
                {
                    if (eventColl.Count > 0)
                        ScheduleUtils.SetValue<object>(parent!.GetValue(parent.EventFields.Id, eventData)!, parent.EventFields.Id, eventColl[0]);
                    for (int i = 1; i < eventColl.Count; i++)
                    {
                        ScheduleUtils.SetValue<object>(parent.EventBase!.GetMaxEventId(resourceId), parent.EventFields.Id, eventColl[i]);
                        eventCollection.Add(ScheduleUtils.CloneData<TValue>(eventColl[i]));
                        await parent.CrudModule!.SaveEvent(eventColl[0], currentAction);
                    }
                }
                else
                {
                    if (tempEvent != null)
                        ScheduleUtils.SetValue<object>(parent.GetValue(parent.EventFields.Id, eventData)!, parent.EventFields.Id, tempEvent);
                    await parent.CrudModule!.SaveEvent(tempEvent!, currentAction);
                }
            }
            else
            {
                if (eventColl.Count > 0)
                {
                    for (int i = 0; i < eventColl.Count; i++)
                    {
                        ScheduleUtils.SetValue<object>(parent!.EventBase!.GetMaxEventId(i), parent.EventFields.Id, eventColl[i]);
                        eventCollection.Add(ScheduleUtils.CloneData<TValue>(eventColl[i]));
                    }
                }
                else if (tempEvent != null)
                {
                    ScheduleUtils.SetValue<object>(parent!.EventBase!.GetMaxEventId(resourceId), parent.EventFields.Id, tempEvent);
                    eventCollection.Add(ScheduleUtils.CloneData<TValue>(tempEvent));
                }
            }
            return eventCollection;
        }

        /// <summary>
        /// Commits the form data. It returns true when the save is rejected, which keeps the dialog
        /// open, and false otherwise, including read-only events that are skipped. Existing events
        /// that are not being added take the update path with overlap and recurrence handling;
        /// anything else is added as a new event.
        /// </summary>
        private async Task<bool> ProcessCrudActions(TValue eventData)
        {
            string? eventId = parent!.GetValue(parent.EventFields.Id, eventData)?.ToString();
            // eveId starts equal to eventId and may be redirected to the recurrence parent's id
            // for occurrence validation.
            string? eveId = parent.GetValue(parent.EventFields.Id, eventData)?.ToString();
            if (!String.IsNullOrEmpty(eventId) && currentAction != CurrentAction.Add)
            {
                // editedData is the snapshot from opening time, so recurrence checks use the rule
                // and ids the event had before editing.
                TValue editedData = originalEvent;
                // Don't process save & change crud action, if the current event is readonly
                if (Convert.ToBoolean(parent.GetValue(parent.EventFields.IsReadonly, eventData)))
                {
                    return false;
                }
                else if (!parent.ActiveViewOptions.AllowOverlap && await parent.EventBase!.IsOverlapRange(new List<TValue?>() { eventData }))
                {
                    await parent.EventBase!.ShowOverlapAlert();
                    IsDisabled = false;
                    return true;
                }
                // Event has recurrence properties
                else if (!String.IsNullOrEmpty(parent.GetValue(parent.EventFields.RecurrenceRule, editedData)?.ToString()))
                {
                    // Occurrence edit: when the original's RecurrenceID equals the current id, the
                    // data gets a new id so it is stored as its own event. Otherwise validation
                    // uses the original's RecurrenceID and the action becomes Save for the rest of
                    // this commit.
                    if (currentAction == CurrentAction.EditOccurrence)
                    {
                        string? occuranceRecId = parent.GetValue(parent.EventFields.RecurrenceID, editedData)?.ToString();
                        if (occuranceRecId == eventId && eventData != null)
                        {
                            ScheduleUtils.SetValue<object>(parent.EventBase!.GetMaxEventId(0), parent.EventFields.Id, eventData);
                        }
                        else
                        {
                            eveId = occuranceRecId;
                            currentAction = CurrentAction.Save;
                        }
                        // Show alert when editing an event differs from its occurrence
                        if (parent.EnableRecurrenceValidation && eveId != null && EditOccurrenceValidation(eveId, eventData!, originalEvent!))
                        {
                            parent.AlertWindowRef!.WindowType = "SameDayAlert";
                            parent.AlertWindowRef.CallStateHasChanged();
                            IsDisabled = false;
                            return true;
                        }
                    }
                    object eventIdOrig = parent.GetValue(parent.EventFields.Id, editedData)!;
                    // For a series edit, or when the id read at entry differs from the original's,
                    // RecurrenceID is set to the original id. For a following-events edit with an
                    // unchanged id, the data gets a new id and FollowingID points back to the
                    // original.
                    if (currentAction == CurrentAction.EditSeries || string.Compare(eventId!, eventIdOrig.ToString()) != 0)
                    {
                        if (eventData != null)
                            ScheduleUtils.SetValue<object>(eventIdOrig, parent.EventFields.RecurrenceID, eventData);
                    }
                    else if (currentAction == CurrentAction.EditFollowingEvents)
                    {
                        if (eventData != null)
                        {
                            ScheduleUtils.SetValue<object>(parent.EventBase!.GetMaxEventId(0), parent.EventFields.Id, eventData);
                            ScheduleUtils.SetValue<object>(eventIdOrig, parent.EventFields.FollowingID, eventData);
                        }
                        if (!parent.ActiveViewOptions.AllowOverlap && await parent.EventBase!.IsOverlapRange(new List<TValue?>() { eventData }))
                        {
                            await parent.EventBase!.ShowOverlapAlert();
                            return true;
                        }
                    }
                }
                // Event has no recurrence properties or It has an occurrence
                if (parent.ResourceBase?.ResourceCollection.Count > 0)
                    await ResourceSaveEvent(eventData!, CurrentAction.Save);
                else
                    await parent.CrudModule!.SaveEvent(ScheduleUtils.CloneData<TValue>(eventData)!, currentAction);
            }
            else
            {
                // Add path. The resource route checks overlap inside SetResourceEvent and reports
                // it through isOverlap; the plain route checks overlap here, then assigns a new id
                // and adds the event.
                parent.CurrentAction = CurrentAction.Add;
                if (parent.ResourceBase?.ResourceCollection.Count > 0)
                {
                    await ResourceSaveEvent(eventData!, currentAction);
                    if (isOverlap)
                    {
                        await parent.EventBase!.ShowOverlapAlert();
                        IsDisabled = false;
                        isOverlap = false;
                        return true;
                    }
                }
                else if (!parent.ActiveViewOptions.AllowOverlap && await parent.EventBase!.IsOverlapRange(new List<TValue?>() { eventData }))
                {
                    await parent.EventBase!.ShowOverlapAlert();
                    IsDisabled = false;
                    return true;
                }
                else
                {
                    if (eventData != null)
                        ScheduleUtils.SetValue<object>(parent.EventBase!.GetMaxEventId(0), parent.EventFields.Id, eventData);
                    await parent.CrudModule!.AddEvent(eventData!);
                }
            }
            return false;
        }

        /// <summary>
        /// For all-day events, moves the end back one day when it is at least a day after the
        /// start. This is the inverse of the AddDays(1) in OnDialogClose. For example 1 Mar 00:00
        /// to 3 Mar 00:00 becomes 1 Mar to 2 Mar, while 1 Mar 10:00 to 20:00 stays the same.
        /// </summary>
        private void TrimAllDay(TValue eventData)
        {
            if (Convert.ToBoolean(parent!.GetValue(parent.EventFields.IsAllDay, eventData)))
            {
                DateTime startDateTime = Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, eventData));
                DateTime endDateTime = Convert.ToDateTime(parent.GetValue(parent.EventFields.EndTime, eventData));

                if (startDateTime.Ticks <= endDateTime.AddDays(-1).Ticks)
                {
                    if (eventData != null)
                        ScheduleUtils.SetValue<DateTime>(endDateTime.AddDays(-1), parent.EventFields.EndTime, eventData);
                }
            }
        }

        /// <summary>
        /// Returns the position of the first event whose start time equals the edited event's start
        /// exactly, or -1 when none matches.
        /// </summary>
        private int GetRecurrenceIndex(List<TValue> recurColl, TValue editData)
        {
            int index = -1;
            DateTime editDateTime = Convert.ToDateTime(parent!.GetValue(parent.EventFields.StartTime, editData));
            for (int i = 0; i < recurColl.Count; i++)
            {
                DateTime recDateTime = Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, recurColl[i]));
                if (editDateTime == recDateTime)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        // Returns true when the edited occurrence is not placed between its neighbouring occurrences.
        internal bool EditOccurrenceValidation(string eventId, TValue currentEventData, TValue editedData)
        {
            TValue editedOccurrenceData = editedData;
            // Gathers the generated occurrences of the series plus every stored event whose
            // RecurrenceID string equals eventId. Those stored ones are converted to their
            // appointment timezone, all are trimmed, they are sorted by end time, and the edited
            // occurrence's neighbours are compared with the new times.
            List<TValue> occurrences = parent!.EventBase!.GetOccurrencesById(eventId); // Events based on the recurrence id
            List<TValue> editedOccurnces = parent.EventsData.FindAll(delegate (TValue data) { return String.Compare(Convert.ToString(parent.GetValue(parent.EventFields.RecurrenceID, data)), eventId) == 0; }).ToList();
            // currentEventOrig holds the new form values; it is a clone so that trimming it leaves
            // the data being saved unchanged.
            TValue currentEventOrig = ScheduleUtils.CloneData<TValue>(currentEventData);

            foreach (TValue app in editedOccurnces)
            {
                TValue cloneEditedOccurence = ScheduleUtils.CloneData<TValue>(app);
                string startTZone = Convert.ToString(parent.GetValue(parent.EventFields.StartTimezone, cloneEditedOccurence), CultureInfo.InvariantCulture)!;
                string endTZone = Convert.ToString(parent.GetValue(parent.EventFields.EndTimezone, cloneEditedOccurence), CultureInfo.InvariantCulture)!;
                bool isAllDay = Convert.ToBoolean(parent.GetValue(parent.EventFields.IsAllDay, cloneEditedOccurence), CultureInfo.InvariantCulture);
                DateTime eventStart = Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, cloneEditedOccurence), CultureInfo.InvariantCulture);
                DateTime eventEnd = Convert.ToDateTime(parent.GetValue(parent.EventFields.EndTime, cloneEditedOccurence), CultureInfo.InvariantCulture);
                // Each stored occurrence's times are converted with its own start and end
                // timezones and all-day flag before being written back into the clone.
                eventStart = parent.EventBase!.ConvertTimeToAppointmentTimezone(eventStart, startTZone, endTZone, false, isAllDay);
                eventEnd = parent.EventBase.ConvertTimeToAppointmentTimezone(eventEnd, startTZone, endTZone, false, isAllDay);
                if (cloneEditedOccurence != null)
                {
                    ScheduleUtils.SetValue<DateTime>(eventStart, parent.EventFields.StartTime, cloneEditedOccurence);
                    ScheduleUtils.SetValue<DateTime>(eventEnd, parent.EventFields.EndTime, cloneEditedOccurence);
                }
                occurrences.Add(cloneEditedOccurence);
            }

            // Trimming every entry puts all-day times in the same form as originalEvent, which was
            // trimmed when the editor opened.
            TrimAllDay(currentEventOrig);
            foreach (TValue occurrence in occurrences)
            {
                TrimAllDay(occurrence);
            }

            occurrences = occurrences.OrderBy(x => Convert.ToDateTime(parent.GetValue(parent.EventFields.EndTime, x))).ToList();

            // The occurrence is located by the pre-edit start time; if no entry matches,
            // validation passes.
            int recurenceIndex = GetRecurrenceIndex(occurrences, editedOccurrenceData);

            //Recurrence index validation
            if (recurenceIndex == -1)
                return false;

            DateTime previousRecEnd, previousRecStart, nextRecStart, editStart, editEnd;
            // For the first occurrence only the next neighbour matters. It passes when the new end
            // is before the next start and the new start date is earlier than the next start's
            // date. A lone occurrence always passes.
            if (recurenceIndex == 0)
            {
                if (occurrences[recurenceIndex] != null && occurrences.Count > recurenceIndex + 1)
                {
                    nextRecStart = Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, occurrences[recurenceIndex + 1]));
                    editEnd = Convert.ToDateTime(parent.GetValue(parent.EventFields.EndTime, currentEventOrig));
                    editStart = Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, currentEventOrig));
                    return !((nextRecStart > editEnd) && (editStart.Date < nextRecStart.Date));
                }
                return false;
            }

            // nextRecStart is seeded with the previous start only so it is assigned; it is
            // replaced whenever a next neighbour exists.
            nextRecStart = previousRecStart = Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, occurrences[recurenceIndex - 1]));
            editStart = Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, currentEventOrig));
            previousRecEnd = Convert.ToDateTime(parent.GetValue(parent.EventFields.EndTime, occurrences[recurenceIndex - 1]));
            editEnd = Convert.ToDateTime(parent.GetValue(parent.EventFields.EndTime, currentEventOrig));

            if (occurrences.Count - 1 != recurenceIndex)
            {
                nextRecStart = Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, occurrences[recurenceIndex + 1]));
            }

            // The last occurrence is checked only against the previous one. For example, with
            // daily 09:00 to 10:00 on 1, 2 and 3 Mar, moving the 2 Mar occurrence to 3 Mar 09:00
            // fails, since the next start is not after the new 10:00 end.
            if (occurrences.Count - 1 == recurenceIndex)
                return !((previousRecEnd <= editStart) && (editStart.Date > previousRecStart.Date));
            return !((previousRecEnd <= editStart) && (nextRecStart > editEnd) && (editStart.Date < nextRecStart.Date) && (editStart.Date > previousRecStart.Date));
        }

        /// <summary>
        /// Returns true to block a save after pointing the alert window at the matching message.
        /// With the default editor body it first checks for missing times, start after end, and
        /// cross-timezone order. For all editors it then syncs recurrence and times from the model,
        /// checks overlap and runs recurrence validation.
        /// </summary>
        private async Task<bool> ProcessEventValidation(bool isIgnore)
        {
            string result = string.Empty;
            if (((ISchedule)parent!).ScheduleTemplates.EditorTemplate == null)
            {
                // DateTime.MinValue means a start or end picker holds no date.
                if (EditorContentRef!.StartTimeValue == DateTime.MinValue || EditorContentRef.EndTimeValue == DateTime.MinValue)
                {
                    parent!.AlertWindowRef!.WindowType = "InvalidDateError";
                    parent.AlertWindowRef.CallStateHasChanged();
                    return true;
                }
                if (EditorContentRef.StartTimeValue > EditorContentRef.EndTimeValue)
                {
                    parent!.AlertWindowRef!.WindowType = "StartEndError";
                    parent.AlertWindowRef.CallStateHasChanged();
                    return true;
                }
                DateTime startTime = EditorContentRef.StartTimeValue;
                DateTime endTime = EditorContentRef.EndTimeValue;
                // When the timezone section is on and the two zones differ, the start and end are
                // converted between the zones before their order is compared again.
                if (!EditorContentRef.AllDayValue && EditorContentRef.TimezoneValue && EditorContentRef.StartTimezoneValue != EditorContentRef.EndTimezoneValue)
                {
                    DateTime startDate = parent.EventBase!.ConvertTimeToAppointmentTimezone(startTime!, EditorContentRef.StartTimezoneValue!, EditorContentRef.EndTimezoneValue!, false, false);
                    DateTime endDate = parent.EventBase.ConvertTimeToAppointmentTimezone(endTime!, EditorContentRef.EndTimezoneValue!, EditorContentRef.StartTimezoneValue!, false, false);
                    if (startDate > endDate)
                    {
                        parent!.AlertWindowRef!.WindowType = "StartEndError";
                        parent.AlertWindowRef.CallStateHasChanged();
                        return true;
                    }
                }
            }
            // validation for EditContext
            TValue dataObj = (TValue)AppointmentContext!.Model;
            // From here on the model is the source of truth for both default and template editors.
            // The direct casts require the start and end fields to hold DateTime values.
            EditorContentRef!.RecurrenceValue = parent!.GetValue(parent.EventFields.RecurrenceRule, dataObj)?.ToString();
            EditorContentRef.StartTimeValue = (DateTime)parent!.GetValue(parent.EventFields.StartTime, dataObj)!;
            EditorContentRef.EndTimeValue = (DateTime)parent!.GetValue(parent.EventFields.EndTime, dataObj)!;
            if (!parent.ActiveViewOptions.AllowOverlap && await parent.EventBase!.IsOverlapRange(new List<TValue?>() { dataObj }))
            {
                await parent.EventBase!.ShowOverlapAlert();
                return true;
            }
            if (!String.IsNullOrEmpty(EditorContentRef.RecurrenceValue))
            {
                result = RecurrenceValidation(EditorContentRef.StartTimeValue, EditorContentRef.EndTimeValue, isIgnore);
                bool showAlert = true;
                // A series-change alert is suppressed when the schedule's UI state asks to ignore
                // occurrences.
                if (result == "SeriesChangeAlert" && parent.UIStateValues.IsIgnoreOccurrence)
                {
                    showAlert = false;
                }
                // With recurrence validation enabled, any result shows an alert; with it disabled,
                // only WrongPattern does. For example a CreateError with validation off lets the
                // save continue.
                if (!String.IsNullOrEmpty(result) && showAlert && ((!parent.EnableRecurrenceValidation && result == "WrongPattern") || parent.EnableRecurrenceValidation))
                {
                    parent.AlertWindowRef!.WindowType = result;
                    parent.AlertWindowRef.CallStateHasChanged();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects stored events whose non-null RecurrenceID equals each input event's Id or
        /// FollowingID. For following-events edits it keeps only those starting at or after the
        /// editor's start. Results are concatenated per input, so an event matched by two inputs
        /// appears twice.
        /// </summary>
        private List<TValue> GetEditedOccurrences(List<TValue> deleteFutureEditEventList)
        {
            List<TValue> allEditedCollection = new List<TValue>();
            List<TValue> editedOccurrences = new List<TValue>();
            foreach (var delEvent in deleteFutureEditEventList)
            {
                var eventId = parent!.GetValue(parent.EventFields.Id, delEvent);
                var followingId = parent.GetValue(parent.EventFields.FollowingID, delEvent);
                editedOccurrences = parent.EventsData.Where(app => ((object.Equals(parent.GetValue(parent.EventFields.RecurrenceID, app), eventId)) || object.Equals(parent.GetValue(parent.EventFields.RecurrenceID, app), followingId)) && (!object.Equals(parent.GetValue(parent.EventFields.RecurrenceID, app), null))).ToList();
                if (currentAction == CurrentAction.EditFollowingEvents)
                {
                    editedOccurrences = editedOccurrences.Where(app => Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, app)) >= EditorContentRef!.StartTimeValue).ToList();
                }
                allEditedCollection = allEditedCollection.Concat(editedOccurrences).ToList();
            }
            return allEditedCollection;
        }

        /// <summary>
        /// Walks the chain of events linked by FollowingID, starting from the edited event's id.
        /// Each round takes the first later event, at or after the start for following edits and
        /// strictly after for series edits. It is kept while its id string compares no greater than
        /// the current FollowingID. The loop continues only while exactly one candidate matched and
        /// the chain id stays non-empty.
        /// </summary>
        private List<TValue> GetSeriesEvents()
        {
            TValue? followingEvent;
            List<TValue>? followingEventsData;
            TValue editedData = (TValue)AppointmentContext!.Model;
            List<TValue> deleteEventCollection = new List<TValue>();
            string? delId = parent!.GetValue(parent.EventFields.Id, editedData)?.ToString();
            string? followId = parent.GetValue(parent.EventFields.FollowingID, editedData)?.ToString();
            bool eventsData = currentAction == CurrentAction.EditSeries;
            do
            {
                if (!string.IsNullOrEmpty(followId))
                {
                    if (eventsData == true)
                    {
                        followingEventsData = parent.EventsData.Where(app => object.Equals(parent.GetValue(parent.EventFields.FollowingID, app), delId) && Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, app)) > EditorContentRef!.StartTimeValue).ToList();
                    }
                    else
                    {
                        followingEventsData = parent.EventsData.Where(app => object.Equals(parent.GetValue(parent.EventFields.FollowingID, app), delId) && Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, app)) >= EditorContentRef!.StartTimeValue).ToList();
                    }
                }
                else if (eventsData == true)
                {
                    followingEventsData = parent.EventsData.Where(app => Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, app)) > EditorContentRef!.StartTimeValue).ToList();
                }
                else
                {
                    followingEventsData = parent.EventsData.Where(app => Convert.ToDateTime(parent.GetValue(parent.EventFields.StartTime, app)) >= EditorContentRef!.StartTimeValue).ToList();
                }
                followingEvent = followingEventsData.FirstOrDefault();

                if (followingEvent != null)
                {
                    var followingEventId = parent.GetValue(parent.EventFields.Id, followingEvent)?.ToString();
                    // string.Compare is culture-sensitive and compares ids as text, so for example
                    // "10" sorts before "9".
                    if (string.Compare(followingEventId, followId) <= 0)
                    {
                        deleteEventCollection.Add(followingEvent);
                        delId = followingEventId;
                        followId = parent.GetValue(parent.EventFields.FollowingID, followingEvent)?.ToString();
                    }
                    else
                    {
                        followId = null;
                    }
                }
            }
            while (followingEventsData.Count == 1 && !string.IsNullOrEmpty(followId));
            return deleteEventCollection;
        }

        /// <summary>
        /// Returns the name of the alert window type to show, or an empty string when the rule is
        /// acceptable. With isIgnore set, no checks run and the alert window is told not to render
        /// its dialog.
        /// </summary>
        private string RecurrenceValidation(DateTime StartTime, DateTime EndTime, bool isIgnore)
        {
            // eg.,
            // "FREQ=DAILY;INTERVAL=1;UNTIL=20181102T085959Z" - Daily event
            // "FREQ=WEEKLY;BYDAY=MO,TU,FR;UNTIL=20160214T045959Z;INTERVAL=1" - Weekly Event
            // "FREQ=MONTHLY;INTERVAL=1;UNTIL=20160218T045959Z" - Monthly event
            // "FREQ=YEARLY;INTERVAL=3;UNTIL=20151220T115959Z" - Yearly event
            // "FREQ=WEEKLY;BYDAY=SU,MO,SA;UNTIL=20160131T110023Z;INTERVAL=1"
            object currentEventId;
            string result = string.Empty;
            if (!isIgnore)
            {
                Recurrence recurObj = new Recurrence();
                // The rule is parsed with the first day of the week taken from
                // Intl.GetCulture(null).
                recurObj.Initialize(EditorContentRef!.RecurrenceValue!, Intl.GetCulture(null).DateTimeFormat.FirstDayOfWeek);
                List<TValue>? deleteCollection = new List<TValue>();
                // Series and following-event edits that would touch already-edited occurrences
                // produce SeriesChangeAlert. When the chain walk finds nothing, occurrences of the
                // current event's own id are checked instead.
                if (currentAction == CurrentAction.EditSeries || currentAction == CurrentAction.EditFollowingEvents)
                {
                    List<TValue> deleteFutureEditEventList = GetSeriesEvents();
                    if (deleteFutureEditEventList.Count > 0)
                    {
                        deleteCollection = GetEditedOccurrences(deleteFutureEditEventList);
                    }
                    else
                    {
                        currentEventId = parent!.GetObject(parent.EventFields.Id, (TValue)AppointmentContext!.Model)!;
                        List<TValue> deleteEvent = parent.EventsData.Where(x => object.Equals((parent.GetObject(parent.EventFields.Id, x)), currentEventId)).ToList();
                        deleteCollection = GetEditedOccurrences(deleteEvent);
                    }
                    // A series edit of an event with recurrence exceptions always counts as
                    // affecting edited occurrences.
                    string? recurrenceException = parent!.GetObject(parent.EventFields.RecurrenceException, (TValue)AppointmentContext!.Model)?.ToString();
                    if (currentAction == CurrentAction.EditSeries && !string.IsNullOrEmpty(recurrenceException))
                        deleteCollection.Add((TValue)AppointmentContext!.Model);
                }
                if (deleteCollection != null && deleteCollection.Count > 0)
                    result = "SeriesChangeAlert";
                // An UNTIL date before the start yields WrongPattern, which overrides
                // SeriesChangeAlert because it is assigned later. untilValue must match the exact
                // UTC format or ParseExact throws.
                if ((!string.IsNullOrEmpty(recurObj.until)) && (DateTime.ParseExact(recurObj.untilValue!, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture) < EditorContentRef!.StartTimeValue))
                    result = "WrongPattern";
                if (string.IsNullOrEmpty(result))
                {
                    // The event must be shorter than one repeat interval. For example DAILY with
                    // INTERVAL=1 and a start of 09:00 gives CreateError for an end at 09:00 next
                    // day (24 hours), while an end at 08:00 passes. WEEKLY compares milliseconds
                    // against 604800000, which is one week.
                    switch (recurObj.freq)
                    {
                        case "DAILY":
                            if ((EndTime - StartTime).TotalMilliseconds / (1000 * 60 * 60) >= (recurObj.interval * 24))
                                result = "CreateError";
                            break;
                        case "WEEKLY":
                            if ((EndTime - StartTime).TotalMilliseconds / 604800000 >= (recurObj.interval))
                                result = "CreateError";
                            break;
                        // MONTHLY and YEARLY use calendar arithmetic, so month lengths and leap
                        // years follow AddMonths and AddYears.
                        case "MONTHLY":
                            DateTime begin = EditorContentRef!.StartTimeValue;
                            if (EditorContentRef!.EndTimeValue.Ticks >= begin.AddMonths(recurObj.interval).Ticks)
                                result = "CreateError";
                            break;
                        case "YEARLY":
                            DateTime start = EditorContentRef!.StartTimeValue;
                            if (EditorContentRef!.EndTimeValue.Ticks >= start.AddYears(recurObj.interval).Ticks)
                                result = "CreateError";
                            break;
                    }
                }
            }
            else if (string.IsNullOrEmpty(result))
                parent!.AlertWindowRef!.RenderDialog = false;
            return result;
        }

        /// <summary>
        /// Does not delete anything itself. It switches the schedule's action to the delete
        /// counterpart, hides the editor and points the alert window at the Delete confirmation. A
        /// pending Enter flag makes it return without acting.
        /// </summary>
        private void OnEventDelete()
        {
            if (IsEnterKey)
            {
                IsEnterKey = false;
                return;
            }
            // The mapping reads the action stored on the schedule in OnDialogOpen; Add, Save and
            // any other action map to a plain Delete.
            switch (parent!.CurrentAction)
            {
                case CurrentAction.EditSeries:
                    parent.CurrentAction = CurrentAction.DeleteSeries;
                    break;
                case CurrentAction.EditOccurrence:
                    parent.CurrentAction = CurrentAction.DeleteOccurrence;
                    break;
                case CurrentAction.EditFollowingEvents:
                    parent.CurrentAction = CurrentAction.DeleteFollowingEvents;
                    break;
                default:
                    parent.CurrentAction = CurrentAction.Delete;
                    break;
            }
            Dialogvisibility = false;
            IsDisabled = true;
            parent.AlertWindowRef!.WindowType = "Delete";
            parent.AlertWindowRef.CallStateHasChanged();
        }

        /// <summary>
        /// Marks the schedule action as cancelled and clears isCrudAction, so the close that
        /// follows raises the close event but runs no CRUD.
        /// </summary>
        private void OnCancel()
        {
            if (IsEnterKey)
            {
                IsEnterKey = false;
                return;
            }
            parent!.CurrentAction = CurrentAction.Cancel;
            isCrudAction = false;
            Dialogvisibility = false;
            IsDisabled = true;
        }

        /// <summary>
        /// Only records an Enter press when keyboard interaction is off or the schedule prevents
        /// saving. The handler the press triggers then sees IsEnterKey, skips its work and clears
        /// the flag.
        /// </summary>
        private void OnKeyDown(KeyboardEventArgs args)
        {
            if (args != null && args.Code == "Enter")
            {
                if (!parent!.AllowKeyboardInteraction || parent.IsPreventSave)
                    IsEnterKey = true;
            }
        }
    }
}
