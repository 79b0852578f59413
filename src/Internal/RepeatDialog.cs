/*
 * Lets an appointment editor turn recurrence on and off, edit the rule in a modal dialog, and show
 * a readable summary of the saved rule beside the repeat checkbox. The checkbox, the edit button
 * and the dialog all render from a few private fields, so each handler changes those fields and
 * then re-renders. Opening the dialog loads RecurrenceValue into the embedded recurrence editor.
 * Saving reads the rule back, writes it into the appointment model through the parent schedule's
 * editor window, and updates the summary. Closing with no saved rule unchecks the box again, and
 * unchecking clears the rule in the model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using System;
using System.Linq.Expressions;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the RepeatDialog
    /// </summary>
    /// <typeparam name="TValue">Specifies the model class</typeparam> 
    public class RepeatDialog<TValue> : ComponentBase
    {
        /// <summary>
        /// CSS class of the span that holds the edit button. The "e-hide" suffix hides the button
        /// until a non-empty rule is known; the first render, save and uncheck each swap this
        /// value.
        /// </summary>
        private string recContainer = "e-recurrence-container e-hide";

        /// <summary>
        /// Set by the reference capture in the dialog content. Every handler that loads or reads a
        /// rule goes through it.
        /// </summary>
        private SfRecurrenceEditor recRef;

        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        [Parameter]
        public string RecurrenceValue { get; set; }

        [Parameter]
        public  DateTime StartTimeValue { get; set; }

        [CascadingParameter]
        internal SfSchedule<TValue> parent { get; set; }

        /// <summary>
        /// Bound to the dialog's Visible and VisibleChanged pair, so the dialog can write its own
        /// closing back into this field.
        /// </summary>
        private bool repeatDialogvisibility { get; set; }

        /// <summary>
        /// Two-way bound to the checkbox. It starts checked when a rule is supplied.
        /// </summary>
        private bool repeat { get; set; }

        /// <summary>
        /// Text shown beside the checkbox: either the localized repeat label alone, or that label,
        /// a space and the rule summary.
        /// </summary>
        private string repeatLabel { get; set; }

        /// <summary>
        /// Stays true until the box is first unchecked. After that, checking the box again while no
        /// rule is held clears the editor, so leftover input does not reappear.
        /// </summary>
        private bool isFirst = true;

        /// <summary>
        /// One-shot flag. The summary is built after the first render that sees a rule, and the
        /// StateHasChanged that follows does not loop.
        /// </summary>
        private bool isRecurrence = true;

        /// <summary>
        /// Localized base label kept on its own, so the summary can be removed by resetting
        /// repeatLabel to this value.
        /// </summary>
        private string repLabel { get; set; }

        /// <summary>
        /// Renders the repeat checkbox, the edit button and the recurrence dialog
        /// </summary>
        /// <param name="builder">Specifies the render tree builder</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals, which Blazor's render-tree diffing relies on.
            // Keep each one unique and unchanged when adding parameters.
            builder.OpenComponent<SfCheckBox<bool>>(0);
            builder.AddComponentParameter(1, "Name", Localizer.GetText("Schedule_Repeat"));
            builder.AddComponentParameter(2, "CssClass", "e-repeat e-field");
            builder.AddComponentParameter(3, "Label", this.repeatLabel);
            // ValueChange drives opening the dialog and clearing the rule. CheckedChanged and
            // CheckedExpression below form the two-way binding that keeps repeat in step with the
            // box.
            builder.AddComponentParameter(4, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool>>(this, this.OnRepeatChange));
            builder.AddComponentParameter(5, "Checked", this.repeat);
            builder.AddComponentParameter(6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { this.repeat = value; }));
            builder.AddComponentParameter(7, "CheckedExpression", (Expression<Func<bool>>)(() => this.repeat));
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\r\n");
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", this.recContainer);
            builder.OpenComponent<SfButton>(11);
            builder.AddComponentParameter(12, "CssClass", "e-medium e-recurrence-edit-button");
            builder.AddComponentParameter(13, "IconCss", "e-recurrence-edit e-icons");
            builder.AddComponentParameter(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, this.LoadRecurrenceEditor));
            builder.AddComponentParameter(15, "type", "button");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n");
            builder.OpenComponent<SfDialog>(17);
            builder.AddComponentParameter(18, "CssClass", "e-device e-recurrence-dialog");
            builder.AddComponentParameter(19, "IsModal", true);
            builder.AddComponentParameter(20, "Width", "90%");
            builder.AddComponentParameter(21, "ShowCloseIcon", true);
            builder.AddComponentParameter(22, "EnableRtl", this.parent.EnableRtl);
            // Handlers open and close the dialog by setting repeatDialogvisibility and
            // re-rendering.
            builder.AddComponentParameter(23, "Visible", this.repeatDialogvisibility);
            builder.AddComponentParameter(24, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { this.repeatDialogvisibility = value; }));
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogAnimationSettings>(26);
                dialogBuilder.AddComponentParameter(27, "Effect", DialogEffect.Zoom);
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(28, "\r\n    ");
                dialogBuilder.OpenComponent<DialogEvents>(29);
                // OnOpen pushes the held rule into the editor. Closed runs after save, cancel or
                // the close icon, and unchecks the box when no rule has been saved.
                dialogBuilder.AddComponentParameter(30, "OnOpen", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.BeforeOpenEventArgs>(this, this.OnDialogOpen));
                dialogBuilder.AddComponentParameter(31, "Closed", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.CloseEventArgs>(this, this.OnDialogClose));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(32, "\r\n    ");
                dialogBuilder.OpenComponent<DialogTemplates>(33);
                dialogBuilder.AddAttribute(34, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(35, Localizer.GetText("Schedule_Recurrence"));
                }));
                dialogBuilder.AddAttribute(36, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(37, "div");
                    contentBuilder.AddAttribute(38, "class", "e-rec-editor");
                    contentBuilder.OpenComponent<SfRecurrenceEditor>(39);
                    // The editor's initial repeat type comes from the parent's editor window.
                    // StartDate below ties the rule to the appointment start.
                    contentBuilder.AddComponentParameter(40, "SelectedType", this.parent.EditorWindowRef.RepeatType);
                    contentBuilder.AddComponentParameter(41, "EnableRtl", this.parent.EnableRtl);
                    contentBuilder.AddComponentParameter(42, "Value", this.RecurrenceValue);
                    contentBuilder.AddComponentParameter(43, "FirstDayOfWeek", this.parent.ActiveViewOptions.FirstDayOfWeek);
                    contentBuilder.AddComponentParameter(44, "DateFormat", this.parent.DateFormat);
                    contentBuilder.AddComponentParameter(45, "CssClass", this.parent.CssClass);
                    contentBuilder.AddComponentParameter(46, "StartDate", this.StartTimeValue);
                    // recRef is reassigned whenever the editor component instance is captured.
                    contentBuilder.AddComponentReferenceCapture(47, component => { this.recRef = (SfRecurrenceEditor)component; });
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(48, "\r\n    ");
                dialogBuilder.OpenComponent<DialogButtons>(49);
                dialogBuilder.AddAttribute(50, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.OpenComponent<DialogButton>(51);
                    buttonBuilder.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.RepeatSaveDialog));
                    buttonBuilder.AddComponentParameter(53, "Content", Localizer.GetText("Schedule_SaveButton"));
                    buttonBuilder.AddComponentParameter(54, "IsPrimary", true);
                    buttonBuilder.AddComponentParameter(55, "CssClass", "e-save e-primary");
                    buttonBuilder.CloseComponent();
                    buttonBuilder.AddMarkupContent(56, "\r\n        ");
                    buttonBuilder.OpenComponent<DialogButton>(57);
                    buttonBuilder.AddComponentParameter(58, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, this.RepeatCancelDialog));
                    buttonBuilder.AddComponentParameter(59, "Content", Localizer.GetText("Schedule_CancelButton"));
                    buttonBuilder.AddComponentParameter(60, "CssClass", "e-cancel");
                    buttonBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Invoke after component get initialized
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // A rule passed in at startup means the appointment already recurs, so the box starts
            // checked.
            repeat = !string.IsNullOrEmpty(RecurrenceValue);
            this.repLabel = this.repeatLabel = Localizer.GetText("Schedule_Repeat");
        }

        /// <summary>
        /// Invoke after component get rendered
        /// </summary>
        /// <param name="firstRender">Specifies whether this is the first render</param>
        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            // Runs once, on the first render that has a rule. For an appointment opened with an
            // existing rule, the edit button becomes visible and the label becomes the repeat
            // text, a space, and the summary.
            if (!string.IsNullOrEmpty(this.RecurrenceValue) && this.isRecurrence)
            {
                this.isRecurrence = false;
                string recurrenceSummary = new Recurrence().GetRuleSummary(this.RecurrenceValue, Localizer);
                this.recContainer = "e-recurrence-container";
                this.repeatLabel = this.repLabel + " " + recurrenceSummary;
                // The fields changed after rendering, so another render is requested. Because
                // isRecurrence is already false, this branch is skipped on that next pass.
                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Triggers when the repeat Type change
        /// </summary>
        /// <param name="args">Specifies the change event args</param>
        private void OnRepeatChange(ChangeEventArgs<bool> args)
        {
            // Checking the box opens the dialog. The editor is cleared with an empty rule and a
            // default start only when the box was unchecked earlier and no rule is held, so the
            // very first check keeps the editor's initial state.
            if (args.Checked)
            {
                this.repeatDialogvisibility = true;
                if (!this.isFirst && string.IsNullOrEmpty(this.RecurrenceValue))
                {
                    this.recRef.SetRecurrenceRule(string.Empty, default(DateTime));
                }
            }
            else
            {
                // Unchecking hides the edit button and drops the summary. When a rule was held, it
                // also writes an empty rule into the model field named by
                // EventFields.RecurrenceRule.
                this.isFirst = false;
                this.recContainer = "e-recurrence-container e-hide";
                this.repeatLabel = this.repLabel;
                if(!string.IsNullOrEmpty(this.RecurrenceValue))
                {
                    ScheduleUtils.SetValue(string.Empty, this.parent.EventFields.RecurrenceRule, this.parent.EditorWindowRef.AppointmentContext.Model);
                    this.RecurrenceValue = string.Empty;
                }
                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Used to render repeat dialog
        /// </summary>
        private void LoadRecurrenceEditor()
        {
            this.repeatDialogvisibility = true;
        }

        /// <summary>
        /// Triggers when the dialog is open
        /// </summary>
        private void OnDialogOpen()
        {
           // Loads the held rule into the editor each time the dialog opens. Edits abandoned by
           // cancel therefore do not carry over to the next opening.
           this.recRef.SetRecurrenceRule(RecurrenceValue);
        }

        /// <summary>
        /// Triggers when the dialog is close
        /// </summary>
        private void OnDialogClose()
        {
            // An empty rule here means nothing was saved, for example when the box was just
            // checked and the dialog then cancelled. The box is unchecked and the editor reset, so
            // checkbox and editor stay consistent.
            if (string.IsNullOrEmpty(RecurrenceValue))
            {
                this.repeat = false;
                this.recRef.SetRecurrenceRule(string.Empty);
            }
        }

        /// <summary>
        /// Triggers when the repeatsavedialog button click
        /// </summary>
        private void RepeatSaveDialog()
        {
            // The editor's rule becomes the held value and is written straight into the
            // appointment model before the dialog hides.
            this.RecurrenceValue = this.recRef.GetRecurrenceRule();
            ScheduleUtils.SetValue(this.RecurrenceValue, this.parent.EventFields.RecurrenceRule, this.parent.EditorWindowRef.AppointmentContext.Model);
            this.repeatDialogvisibility = false;
            // A non-empty rule shows the edit button and the summary. An empty one returns the
            // component to its unchecked, unlabelled state.
            if (!string.IsNullOrEmpty(this.RecurrenceValue))
            {
                string summary = this.recRef.GetRuleSummary(RecurrenceValue);
                recContainer = "e-recurrence-container";
                repeatLabel = repLabel + " " + summary;
            }
            else
            {
                this.recContainer = "e-recurrence-container e-hide";
                this.repeat = false;
                this.repeatLabel = this.repLabel;
            }
            this.StateHasChanged();
        }

        /// <summary>
        /// Triggers when the repeatClosedialog button click
        /// </summary>
        private void RepeatCancelDialog()
        {
            // Only hides the dialog and leaves RecurrenceValue unchanged, so the Closed handler
            // decides whether the box stays checked.
            this.repeatDialogvisibility = false;
        }
    }
}
