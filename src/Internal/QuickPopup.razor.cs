/*
 * Renders the schedule's quick popup, a small dialog shown either for an empty cell or for an
 * existing appointment, and handles its buttons. A cell popup offers a validated subject box, More
 * Details and Save. An event popup shows edit, delete and close buttons with time, recurrence,
 * location, time zone, description and resource rows, and any applicable quick info template
 * replaces a section. CallStateHasChanged reads the internal target members (AppointmentContext,
 * AppointmentData, PopupType, IsTapHold), recomputes IsDisabled, writes helper values into the
 * model and re-renders. The delete and more-details handlers, and Save once the form is valid,
 * close the popup through OnPopupClose first; after a Save, that close adds the model as a new
 * event through the schedule's CRUD module.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// TValue is the appointment model type of the owning SfSchedule; the model shown or created is
    /// read from AppointmentContext.Model and cast to TValue throughout.
    /// </summary>
    public class QuickPopup<TValue> : ComponentBase
    {
        /// <summary>
        /// Index of the resource group of the popup
        /// </summary>
        internal int GroupIndex;

        /// <summary>
        /// cascading parameter placed for caching schedule class with child component quick popup
        /// </summary>
        [CascadingParameter]
        internal SfSchedule<TValue>? parent { get; set; }

        /// <summary>
        /// Gets or Sets options of the active view
        /// </summary>
        [Parameter]
        public ActiveView ActiveViewOptions { get; set; }
        /// <summary>
        /// Supplies every visible string, including the button titles built in OnInitializedAsync,
        /// and is dereferenced without a null check.
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer? Localizer { get; set; }

        /// <summary>
        /// Gets or Sets attributes of the subject
        /// </summary>
        private IDictionary<string, object> subjectAttributes { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Gets or Sets attributes of the more details button
        /// </summary>
        private IDictionary<string, object> moreDetailsAttributes { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Gets or Sets attributes of save button
        /// </summary>
        private IDictionary<string, object> saveAttributes { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Gets or Sets attributes of close button
        /// </summary>
        private IDictionary<string, object> closeButtonAttributes { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Gets or Sets attributes of edit button
        /// </summary>
        private IDictionary<string, object> editButtonAttributes { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Gets or Sets attributes of delete button
        /// </summary>
        private IDictionary<string, object> deleteButtonAttributes { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Gets or Sets flag for crud action
        /// </summary>
        private bool isCrudAction { get; set; }

        /// <summary>
        /// Gets or Sets expression of subject
        /// </summary>
        private Expression<Func<string>>? subjectExp { get; set; }

        /// <summary>
        /// Gets or Sets flag for disabling the inputs
        /// </summary>
        private bool IsDisabled { get; set; }

        /// <summary>
        /// Captured from the ValidationTooltip rendered in RenderSubjectForm, so it is null until a
        /// default cell form has rendered.
        /// </summary>
        internal ValidationTooltip<TValue>? ValidationRef { get; set; }


        /// <summary>
        /// Gets or Sets appointment data of event
        /// </summary>
        internal AppointmentData<TValue>? AppointmentData { get; set; }

        /// <summary>
        /// Gets or Sets flag for tap hold action
        /// </summary>
        internal bool IsTapHold { get; set; }

        /// <summary>
        /// Gets or Sets data of cell and event
        /// </summary>
        internal TValue? EventData { get; set; }

        /// <summary>
        /// Gets or Sets EditContext
        /// </summary>
        internal EditContext? AppointmentContext { get; set; }

        /// <summary>
        /// Gets or Sets subject value
        /// </summary>
        internal string? SubjectValue { get; set; }

        /// <summary>
        /// Gets or Sets the type of the popup
        /// </summary>
        internal string PopupType = "cell";

        /// <summary>
        /// Gets or Sets the list of selected guid
        /// </summary>
        internal List<Guid>? ActiveAppGuids { get; set; }

        /// <summary>
        /// Renders the quick popup of a cell or an event
        /// </summary>
        /// <param name="builder"></param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The adaptive tap-hold layout needs a context and a non-cell popup, and it replaces
            // the normal header, content and footer entirely.
            if (AppointmentContext != null && this.PopupType != "cell" && parent!.IsAdaptive && IsTapHold)
            {
                RenderAdaptivePopup(builder);
                return;
            }

            // Without an edit context there is no model to show, so nothing is rendered.
            if (AppointmentContext == null)
            {
                return;
            }

            TValue model = (TValue)AppointmentContext.Model;
            // Formatted once here and handed to RenderContent for the date and time row.
            string timeDetails = GetTimeDetails(model);
            string resourceText = string.Empty;
            // When no grouping is configured, Resources is null, the lifted comparison null > 0
            // evaluates to false, and hasGroupResources is false.
            bool hasGroupResources = ActiveViewOptions.Group.Resources?.Length > 0;
            // && binds tighter than ||, so text is fetched when grouping is configured, or when
            // the schedule has a resource base with a non-empty collection and the popup is an
            // event. A cell popup with ungrouped resources therefore gets an empty string.
            if (hasGroupResources || parent!.ResourceBase != null && (parent.ResourceCollection?.Count > 0 && this.PopupType == "event"))
            {
                resourceText = parent!.GetResourceText(model, "event");
            }

            // Sequence numbers are fixed per call site and split across the helpers (0-31
            // adaptive, 32-35 here, 36-78 header, 80-158 content, 160-190 footer) so Blazor can
            // diff renders; new markup needs fresh, stable numbers.
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", this.PopupType == "cell" ? "e-cell-popup" : "e-event-popup");
            // Points at the header title span, whose id RenderHeader builds from the same schedule
            // element id, so the two strings must stay identical.
            builder.AddAttribute(34, "aria-labelledby", "Schedule_" + parent!.Element.Id + "_quick_popup");
            builder.AddAttribute(35, "role", "dialog");
            RenderHeader(builder, model);
            builder.AddMarkupContent(79, "\r\n        ");
            RenderContent(builder, model, timeDetails, resourceText, hasGroupResources);
            builder.AddMarkupContent(159, "\r\n        ");
            RenderFooter(builder, model);
            builder.CloseElement();
        }

        /// <summary>
        /// Checks whether a quick info template applies to the given popup type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool IsTemplateApplicable(TemplateType type)
        {
            // A template whose TemplateType is left at its default applies to both cell and event
            // popups; any other value applies only to the matching popup type.
            TemplateType templateType = parent!.QuickInfoTemplates.TemplateType;
            return templateType == type || templateType == default;
        }

        /// <summary>
        /// Renders the popup of the selected events on adaptive tap hold
        /// </summary>
        /// <param name="builder"></param>
        private void RenderAdaptivePopup(RenderTreeBuilder builder)
        {
            // Compact header row for tap-hold selection: close, then the subject or selection
            // count, then edit and delete icon buttons, with no content or footer.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-multiple-event-popup");
            builder.AddAttribute(2, "role", "dialog");
            // More than one selected appointment labels the dialog with the delete text, otherwise
            // with the edit text; ActiveAppGuids must be set before this renders.
            builder.AddAttribute(3, "aria-label", ActiveAppGuids!.Count > 1 ? Localizer!.GetText("Schedule_DeleteEvent") : Localizer!.GetText("Schedule_EditEvent"));
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "e-popup-header");
            builder.OpenComponent<SfButton>(6);
            builder.AddComponentParameter(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPopupClose));
            builder.AddComponentParameter(8, "IconCss", "e-icons e-close-icon");
            builder.AddComponentParameter(9, "CssClass", "e-close e-flat e-round e-small");
            builder.AddComponentParameter(10, "type", "button");
            builder.AddMultipleAttributes(11, closeButtonAttributes);
            builder.CloseComponent();
            builder.AddMarkupContent(12, "\r\n            ");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "e-subject");
            // With three selected ids the text is "(3) " followed by the localized selected-items
            // text; with one or none it shows the appointment's subject.
            builder.AddContent(15, ActiveAppGuids.Count > 1 ? "(" + ActiveAppGuids.Count.ToString() + ") " + Localizer.GetText("Schedule_SelectedItems") : this.AppointmentData!.Subject);
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n            ");
            builder.OpenComponent<SfButton>(17);
            builder.AddComponentParameter(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnMoreDetailsClick));
            // Edit is unavailable while the popup is disabled or the schedule disallows editing;
            // delete below follows the same pattern with AllowDeleting.
            builder.AddComponentParameter(19, "Disabled", IsDisabled || !parent!.EventSettings.AllowEditing);
            builder.AddComponentParameter(20, "type", "button");
            builder.AddComponentParameter(21, "IconCss", "e-icons e-edit-icon");
            builder.AddComponentParameter(22, "CssClass", "e-edit e-flat e-round e-small");
            builder.AddMultipleAttributes(23, editButtonAttributes);
            builder.CloseComponent();
            builder.AddMarkupContent(24, "\r\n            ");
            builder.OpenComponent<SfButton>(25);
            builder.AddComponentParameter(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteClick));
            builder.AddComponentParameter(27, "Disabled", IsDisabled || !parent.EventSettings.AllowDeleting);
            builder.AddComponentParameter(28, "type", "button");
            builder.AddComponentParameter(29, "IconCss", "e-icons e-delete-icon");
            builder.AddComponentParameter(30, "CssClass", "e-delete e-flat e-round e-small");
            builder.AddMultipleAttributes(31, deleteButtonAttributes);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the header of the popup
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="model"></param>
        private void RenderHeader(RenderTreeBuilder builder, TValue model)
        {
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "e-popup-header");
            builder.OpenElement(38, "span");
            builder.AddAttribute(39, "class", "e-popup-header-title-text");
            // This id is the target of the dialog's aria-labelledby in BuildRenderTree, so both
            // must be built the same way.
            builder.AddAttribute(40, "id", "Schedule_" + parent!.Element.Id + "_quick_popup");
            builder.AddContent(41, this.PopupType == "cell" ? Localizer!.GetText("Schedule_NewEvent") : Localizer!.GetText("Schedule_EditEvent"));
            builder.CloseElement();
            if (this.PopupType == "cell")
            {
                // An applicable cell header template replaces only the close-button wrapper; the
                // localized title span above is always rendered.
                if (parent.QuickInfoTemplates.HeaderTemplate != null && IsTemplateApplicable(TemplateType.Cell))
                {
                    builder.AddContent(42, parent.QuickInfoTemplates.HeaderTemplate(model));
                }
                else
                {
                    builder.OpenElement(43, "div");
                    builder.AddAttribute(44, "class", "e-header-icon-wrapper");
                    builder.OpenComponent<SfButton>(45);
                    builder.AddComponentParameter(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPopupClose));
                    builder.AddComponentParameter(47, "IconCss", "e-icons e-close-icon");
                    builder.AddComponentParameter(48, "CssClass", "e-close e-flat e-round e-small");
                    builder.AddComponentParameter(49, "type", "button");
                    builder.AddMultipleAttributes(50, closeButtonAttributes);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            else if (parent.QuickInfoTemplates.HeaderTemplate != null && IsTemplateApplicable(TemplateType.Event))
            {
                // For event popups an applicable header template replaces the icon buttons and the
                // subject row together.
                builder.AddContent(51, parent.QuickInfoTemplates.HeaderTemplate(model));
            }
            else
            {
                // Default event header: edit, delete and close icon buttons, followed by the
                // appointment subject truncated with an ellipsis.
                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "class", "e-header-icon-wrapper");
                builder.OpenComponent<SfButton>(54);
                builder.AddComponentParameter(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnMoreDetailsClick));
                // Both edit and delete honour IsDisabled, which CallStateHasChanged sets from the
                // appointment's and the view's read-only flags.
                builder.AddComponentParameter(56, "Disabled", IsDisabled || !parent.EventSettings.AllowEditing);
                builder.AddComponentParameter(57, "IconCss", "e-icons e-edit-icon");
                builder.AddComponentParameter(58, "CssClass", "e-edit e-flat e-round e-small");
                builder.AddMultipleAttributes(59, editButtonAttributes);
                builder.CloseComponent();
                builder.AddMarkupContent(60, "\r\n                        ");
                builder.OpenComponent<SfButton>(61);
                builder.AddComponentParameter(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteClick));
                builder.AddComponentParameter(63, "Disabled", IsDisabled || !parent.EventSettings.AllowDeleting);
                builder.AddComponentParameter(64, "IconCss", "e-icons e-delete-icon");
                builder.AddComponentParameter(65, "CssClass", "e-delete e-flat e-round e-small");
                builder.AddMultipleAttributes(66, deleteButtonAttributes);
                builder.CloseComponent();
                builder.AddMarkupContent(67, "\r\n                        ");
                builder.OpenComponent<SfButton>(68);
                builder.AddComponentParameter(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPopupClose));
                builder.AddComponentParameter(70, "IconCss", "e-icons e-close-icon");
                builder.AddComponentParameter(71, "CssClass", "e-close e-flat e-round e-small");
                builder.AddMultipleAttributes(72, closeButtonAttributes);
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(73, "\r\n                    ");
                builder.OpenElement(74, "div");
                builder.AddAttribute(75, "class", "e-subject-wrap");
                builder.OpenElement(76, "div");
                builder.AddAttribute(77, "class", "e-subject e-text-ellipsis");
                builder.AddContent(78, this.AppointmentData!.Subject);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the content of the popup
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="model"></param>
        /// <param name="timeDetails"></param>
        /// <param name="resourceText"></param>
        /// <param name="hasGroupResources"></param>
        private void RenderContent(RenderTreeBuilder builder, TValue model, string timeDetails, string resourceText, bool hasGroupResources)
        {
            // Content is chosen in order: cell template or cell form, then event template, then
            // the default event details.
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "e-popup-content");
            if (this.PopupType == "cell")
            {
                if (parent!.QuickInfoTemplates.ContentTemplate != null && IsTemplateApplicable(TemplateType.Cell))
                {
                    builder.AddContent(82, parent.QuickInfoTemplates.ContentTemplate(model));
                }
                else
                {
                    // Default cell content: a table whose first row holds the subject form and
                    // whose second row holds the time and, when grouping is configured, the
                    // resource.
                    builder.OpenElement(83, "table");
                    builder.AddAttribute(84, "class", "e-popup-table");
                    builder.OpenElement(85, "tbody");
                    builder.OpenElement(86, "tr");
                    builder.OpenElement(87, "td");
                    // The form is bound to AppointmentContext itself, so the validators inside
                    // report into the same context that OnEventSave validates.
                    builder.OpenComponent<EditForm>(88);
                    builder.AddComponentParameter(89, "EditContext", AppointmentContext);
                    builder.AddComponentParameter(90, "class", "e-schedule-form e-lib e-formvalidator");
                    // The form's context argument is ignored; the subject form is rendered against
                    // the model captured from BuildRenderTree.
                    builder.AddAttribute(91, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => RenderSubjectForm(formBuilder, model)));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(108, "\r\n                            ");
                    builder.OpenElement(109, "tr");
                    builder.OpenElement(110, "td");
                    builder.OpenElement(111, "div");
                    builder.AddAttribute(112, "class", "e-date-time");
                    builder.AddMarkupContent(113, "<div class=\"e-date-time-icon e-icons\"></div>\r\n                                        ");
                    builder.OpenElement(114, "div");
                    builder.AddAttribute(115, "class", "e-date-time-details e-text-ellipsis");
                    builder.AddContent(116, timeDetails);
                    builder.CloseElement();
                    builder.CloseElement();
                    // Cell popups show resources only under grouping, whereas the event branch
                    // also shows them for ungrouped resource collections.
                    if (hasGroupResources)
                    {
                        builder.OpenElement(117, "div");
                        builder.AddAttribute(118, "class", "e-resource");
                        builder.AddMarkupContent(119, "<div class=\"e-resource-icon e-icons\"></div>\r\n                                            ");
                        builder.OpenElement(120, "div");
                        builder.AddAttribute(121, "class", "e-resource-details e-text-ellipsis");
                        builder.AddContent(122, resourceText);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else if (parent!.QuickInfoTemplates.ContentTemplate != null && IsTemplateApplicable(TemplateType.Event))
            {
                builder.AddContent(123, parent.QuickInfoTemplates.ContentTemplate(model));
            }
            else
            {
                // The recurrence rule is read from the model, while description and time zone come
                // from AppointmentData.ActualAppointment.
                string? recurrenceRule = parent.GetObject(parent.EventFields.RecurrenceRule, model)?.ToString();
                // A missing or empty rule yields an empty summary, which hides the recurrence row
                // below.
                string ruleSummary = !string.IsNullOrEmpty(recurrenceRule) ? new Recurrence().GetRuleSummary(recurrenceRule, Localizer) : string.Empty;
                // A null or empty description or time zone hides its row through the IsNullOrEmpty
                // checks below.
                string? description = Convert.ToString(parent.GetValue(parent.EventFields.Description, this.AppointmentData!.ActualAppointment), CultureInfo.InvariantCulture);
                string? timezone = Convert.ToString(parent.GetValue(parent.EventFields.StartTimezone, this.AppointmentData.ActualAppointment), CultureInfo.InvariantCulture);
                builder.OpenElement(124, "div");
                builder.AddAttribute(125, "class", "e-date-time");
                builder.AddMarkupContent(126, "<div class=\"e-date-time-icon e-icons\"></div>\r\n                        ");
                builder.OpenElement(127, "div");
                builder.AddAttribute(128, "class", "e-date-time-wrapper e-text-ellipsis");
                builder.OpenElement(129, "div");
                builder.AddAttribute(130, "class", "e-date-time-details e-text-ellipsis");
                builder.AddContent(131, timeDetails);
                builder.CloseElement();
                if (!string.IsNullOrEmpty(ruleSummary))
                {
                    builder.OpenElement(132, "div");
                    builder.AddAttribute(133, "class", "e-recurrence-summary e-text-ellipsis");
                    // Capitalizes only the first character, so a summary "every day" shows as
                    // "Every day"; the summary is non-empty here, so Substring(0, 1) always has a
                    // character.
                    builder.AddContent(134, ruleSummary.Substring(0, 1).ToUpper() + ruleSummary.Substring(1));
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                if (!string.IsNullOrEmpty(this.AppointmentData.Location))
                {
                    builder.OpenElement(135, "div");
                    builder.AddAttribute(136, "class", "e-location");
                    builder.AddMarkupContent(137, "<div class=\"e-location-icon e-icons\"></div>\r\n                            ");
                    builder.OpenElement(138, "div");
                    builder.AddAttribute(139, "class", "e-location-details e-text-ellipsis");
                    builder.AddContent(140, this.AppointmentData.Location);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                if (!string.IsNullOrEmpty(timezone))
                {
                    builder.OpenElement(141, "div");
                    builder.AddAttribute(142, "class", "e-time-zone");
                    builder.AddMarkupContent(143, "<div class=\"e-time-zone-icon e-icons\"></div>\r\n                            ");
                    builder.OpenElement(144, "div");
                    builder.AddAttribute(145, "class", "e-time-zone-details e-text-ellipsis");
                    builder.AddContent(146, timezone);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                if (!string.IsNullOrEmpty(description))
                {
                    builder.OpenElement(147, "div");
                    builder.AddAttribute(148, "class", "e-description");
                    builder.AddMarkupContent(149, "<div class=\"e-description-icon e-icons\"></div>\r\n                            ");
                    builder.OpenElement(150, "div");
                    builder.AddAttribute(151, "class", "e-description-details e-text-ellipsis");
                    builder.AddContent(152, description);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                // The same condition BuildRenderTree used to fetch resourceText, so this row
                // appears exactly when that text was fetched.
                if (hasGroupResources || parent.ResourceBase != null && (parent.ResourceCollection?.Count > 0 && this.PopupType == "event"))
                {
                    builder.OpenElement(153, "div");
                    builder.AddAttribute(154, "class", "e-resource");
                    builder.AddMarkupContent(155, "<div class=\"e-resource-icon e-icons\"></div>\r\n                            ");
                    builder.OpenElement(156, "div");
                    builder.AddAttribute(157, "class", "e-resource-details e-text-ellipsis");
                    builder.AddContent(158, resourceText);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the subject input with its validation inside the edit form
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="model"></param>
        private void RenderSubjectForm(RenderTreeBuilder builder, TValue model)
        {
            // DataAnnotationsValidator adds attribute-based validation of the model to the
            // context, and FieldValidator applies the schedule's own subject rules, reporting each
            // result to ApplyFormValidation.
            builder.OpenComponent<DataAnnotationsValidator>(92);
            builder.CloseComponent();
            builder.AddMarkupContent(93, "\r\n                                        ");
            builder.OpenComponent<FieldValidator<TValue>>(94);
            // The async lambda is passed as a void Action, so the validator does not wait for
            // ApplyFormValidation's interop call to finish.
            builder.AddComponentParameter(95, "OnValidated", new Action<ValidationResult>(async args => await ApplyFormValidation(args)));
            // ValidationRules also assigns subjectExp, and it runs before the text box below reads
            // that field, so this order has to be kept.
            builder.AddComponentParameter(96, "ValidationRules", this.ValidationRules(model));
            builder.CloseComponent();
            builder.AddMarkupContent(97, "\r\n                                        ");
            builder.OpenComponent<SfTextBox>(98);
            // The id joins a fixed prefix with the mapped subject field name, so it follows any
            // change to the field mapping.
            builder.AddComponentParameter(99, "ID", "QuickInfo" + parent!.EventFields.Subject);
            builder.AddMultipleAttributes(100, subjectAttributes);
            builder.AddComponentParameter(101, "Placeholder", Localizer!.GetText("Schedule_AddTitle"));
            builder.AddComponentParameter(102, "Value", SubjectValue);
            // Routing through SubjectChanged sends typed text to the model as well as to
            // SubjectValue.
            builder.AddComponentParameter(103, "ValueChanged", EventCallback.Factory.Create<string>(this, SubjectChanged));
            builder.AddComponentParameter(104, "ValueExpression", subjectExp);
            builder.CloseComponent();
            builder.AddMarkupContent(105, "\r\n                                        ");
            builder.OpenComponent<ValidationTooltip<TValue>>(106);
            // Keeps ValidationRef pointing at the tooltip instance from the latest render.
            builder.AddComponentReferenceCapture(107, value => ValidationRef = (ValidationTooltip<TValue>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the footer of the popup
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="model"></param>
        private void RenderFooter(RenderTreeBuilder builder, TValue model)
        {
            // The footer is chosen in order: cell template or Save and More Details, event
            // template, non-adaptive edit and delete, otherwise an empty footer.
            builder.OpenElement(160, "div");
            builder.AddAttribute(161, "class", "e-popup-footer");
            if (this.PopupType == "cell")
            {
                if (parent!.QuickInfoTemplates.FooterTemplate != null && IsTemplateApplicable(TemplateType.Cell))
                {
                    builder.AddContent(162, parent.QuickInfoTemplates.FooterTemplate(model));
                }
                else
                {
                    builder.OpenComponent<SfButton>(163);
                    // More Details on a cell follows only AllowAdding, while Save follows
                    // IsDisabled, which for cells is the inverse of AllowAdding but is also set to
                    // true while a save closes the popup.
                    builder.AddComponentParameter(164, "Disabled", !parent.EventSettings.AllowAdding);
                    builder.AddComponentParameter(165, "type", "button");
                    // Both cell button texts come from the "title" entries built in
                    // OnInitializedAsync.
                    builder.AddComponentParameter(166, "Content", Convert.ToString(moreDetailsAttributes["title"]));
                    builder.AddComponentParameter(167, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnMoreDetailsClick));
                    builder.AddComponentParameter(168, "CssClass", "e-event-details e-text-ellipsis e-flat");
                    builder.CloseComponent();
                    builder.AddMarkupContent(169, "\r\n                    ");
                    builder.OpenComponent<SfButton>(170);
                    builder.AddComponentParameter(171, "Disabled", IsDisabled);
                    builder.AddComponentParameter(172, "type", "button");
                    builder.AddComponentParameter(173, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnEventSave));
                    builder.AddComponentParameter(174, "Content", Convert.ToString(saveAttributes["title"]));
                    builder.AddComponentParameter(175, "IsPrimary", true);
                    builder.AddComponentParameter(176, "CssClass", "e-event-create e-text-ellipsis e-flat");
                    builder.CloseComponent();
                }
            }
            else if (parent!.QuickInfoTemplates.FooterTemplate != null && IsTemplateApplicable(TemplateType.Event))
            {
                builder.AddContent(177, parent.QuickInfoTemplates.FooterTemplate(model));
            }
            else if (!parent.IsAdaptive)
            {
                // Adaptive event popups leave the footer empty; the header already carries the
                // edit and delete buttons.
                builder.OpenComponent<SfButton>(178);
                builder.AddComponentParameter(179, "Disabled", IsDisabled || !parent.EventSettings.AllowEditing);
                builder.AddComponentParameter(180, "type", "button");
                builder.AddComponentParameter(181, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnMoreDetailsClick));
                builder.AddComponentParameter(182, "Content", Convert.ToString(editButtonAttributes["title"]));
                builder.AddComponentParameter(183, "CssClass", "e-event-edit e-text-ellipsis e-flat");
                builder.CloseComponent();
                builder.AddMarkupContent(184, "\r\n                    ");
                builder.OpenComponent<SfButton>(185);
                builder.AddComponentParameter(186, "Disabled", IsDisabled || !parent.EventSettings.AllowDeleting);
                builder.AddComponentParameter(187, "type", "button");
                builder.AddComponentParameter(188, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDeleteClick));
                builder.AddComponentParameter(189, "Content", Convert.ToString(deleteButtonAttributes["title"]));
                builder.AddComponentParameter(190, "CssClass", "e-event-delete e-text-ellipsis e-flat");
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Opens the popup of the clicked appointment, after the click timer.
        /// </summary>
        internal Task OnEventPopupOpen()
        {
            // Casts parent to ISchedule to reach OpenEditor, passing the appointment's UniqueId
            // and the current tap-hold flag.
            return ((ISchedule)parent!).OpenEditor(AppointmentData!.UniqueId, IsTapHold, false);
        }

        /// <summary>
        /// Refreshes the popup state and renders it again
        /// </summary>
        internal void CallStateHasChanged()
        {
            // Setting the disable property for cell and event type
            IsDisabled = this.PopupType == "cell" ? !parent!.EventSettings.AllowAdding : this.AppointmentData!.IsReadonly || parent!.ActiveViewOptions.Readonly;
            // With IsDisabled settled (cells follow AllowAdding, events follow the appointment's
            // or view's read-only flag), the popup type and the model's start and end times are
            // stored back on the model under these property names before re-rendering.
            ScheduleUtils.SetValue<string>(this.PopupType, "ElementType", AppointmentContext!.Model);
            ScheduleUtils.SetValue<DateTime>(Convert.ToDateTime(parent.GetObject(parent.EventFields.StartTime, AppointmentContext.Model)), "StartTimeValue", AppointmentContext.Model);
            ScheduleUtils.SetValue<DateTime>(Convert.ToDateTime(parent.GetObject(parent.EventFields.EndTime, AppointmentContext.Model)), "EndTimeValue", AppointmentContext.Model);
            StateHasChanged();
        }

        /// <summary>
        /// On initiatalization of component
        /// </summary>
        /// <returns></returns>
        protected override async Task OnInitializedAsync()
        {
            // The titles are built once from the localizer; RenderFooter indexes their "title"
            // keys, so the footer relies on this having run first.
            await base.OnInitializedAsync();

            closeButtonAttributes = new Dictionary<string, object> { { "title", Localizer!.GetText("Schedule_Close") } };
            editButtonAttributes = new Dictionary<string, object> { { "title", Localizer.GetText("Schedule_Edit") } };
            deleteButtonAttributes = new Dictionary<string, object> { { "title", Localizer.GetText("Schedule_Delete") } };
            saveAttributes = new Dictionary<string, object> { { "title", Localizer.GetText("Schedule_Save") } };
            moreDetailsAttributes = new Dictionary<string, object> { { "title", Localizer.GetText("Schedule_MoreDetails") } };
            // Classes spread onto the subject text box through AddMultipleAttributes.
            subjectAttributes = new Dictionary<string, object> { { "class", "e-subject e-field e-input" } };
        }
        
        private void SubjectChanged(string newValue)
        {
            SubjectValue = newValue;
            // Writes into the model under the mapped subject field name, so a later save or More
            // Details carries the typed text.
            ScheduleUtils.SetValue<string>(newValue, parent!.EventFields.Subject, AppointmentContext!.Model);
        }

        /// <summary>
        /// Event requested when quick popup has been closed
        /// </summary>
        internal async Task OnPopupClose()
        {
            // Tap-hold is cleared, and the schedule's shared validation error list and position
            // store are emptied before the close event is raised.
            IsTapHold = false;
            parent!.ErrorResult.Clear();
            parent.Position.Clear();
            // Data is the context's model, or default when there is no context; CurrentAction
            // carries the value the calling handler set just before coming here.
            PopupCloseEventArgs<TValue> popupArgs = new() { Type = Syncfusion.Blazor.Schedule.PopupType.QuickInfo, Data = (TValue)AppointmentContext?.Model!, CurrentAction = parent.CurrentAction };
            // The close event is raised only when there is a model; without one, popupArgs.Cancel
            // stays false and the popup closes.
            if (AppointmentContext != null)
            {
                await SfBaseUtils.InvokeEvent<PopupCloseEventArgs<TValue>>(parent.Delegates?.OnPopupClose, popupArgs);
            }

            if (!popupArgs.Cancel)
            {
                // Task.Yield makes the interop close run as a continuation rather than
                // synchronously within the caller.
                await Task.Yield();
                await parent.InvokeMethod("sfBlazor.Schedule.closeQuickInfoPopup", parent.dataId);
                // Only a save sets the flag, and it is cleared before AddEvent runs, so a later
                // close cannot add the same item again.
                if (this.isCrudAction)
                {
                    this.isCrudAction = false;
                    parent.CurrentAction = CurrentAction.Add;
                    await parent.CrudModule?.AddEvent(popupArgs.Data)!;
                }
            }
            else
            {
                // A cancelled close re-enables the inputs, undoing the IsDisabled = true set by
                // OnEventSave so the user can retry.
                IsDisabled = false;
            }
        }

        /// <summary>
        /// Function trigger on more details button click
        /// </summary>
        /// <returns></returns>
        private async Task OnMoreDetailsClick()
        {
            // A read-only event, or a read-only schedule, makes the button do nothing.
            if ((this.PopupType == "event" && this.AppointmentData!.IsReadonly) || parent!.Readonly)
            {
                return;
            }

            this.isCrudAction = false;
            // Events go on as a save and cells as an add; OnPopupClose copies this value into its
            // event args.
            parent.CurrentAction = this.PopupType == "event" ? CurrentAction.Save : CurrentAction.Add;
            await OnPopupClose();
            // Recurring events first open the alert window in RecurrenceEdit mode instead of going
            // straight to the editor.
            if (this.PopupType == "event" && !string.IsNullOrEmpty(this.AppointmentData!.RecurrenceRule))
            {
                parent.AlertWindowRef!.WindowType = "RecurrenceEdit";
                parent.AlertWindowRef.CallStateHasChanged();
            }
            else
            {
                // Non-recurring events and cells open the full editor with the popup's model and
                // the action chosen above.
                await parent.OpenEditorAsync((TValue)AppointmentContext!.Model, parent.CurrentAction);
            }
        }

        /// <summary>
        /// Function trigger on delete button click
        /// </summary>
        /// <returns></returns>
        private async Task OnDeleteClick()
        {
            // Nothing happens for a read-only schedule or appointment; AppointmentData is
            // dereferenced here even for cell popups.
            if (parent!.Readonly || this.AppointmentData!.IsReadonly)
            {
                return;
            }

            this.isCrudAction = false;
            parent.CurrentAction = CurrentAction.Delete;
            await OnPopupClose();
            // A non-empty selection on the schedule's quick popup is handed straight to
            // ProcessDelete; otherwise the alert window opens, in recurrence-delete mode when the
            // appointment has a rule and plain delete mode when it does not.
            if (parent.QuickPopupRef != null && parent.QuickPopupRef.ActiveAppGuids != null && parent.QuickPopupRef.ActiveAppGuids.Count > 0)
            {
                parent.ProcessDelete(parent.QuickPopupRef.ActiveAppGuids);
            }
            else if (!string.IsNullOrEmpty(this.AppointmentData!.RecurrenceRule))
            {
                parent.AlertWindowRef!.WindowType = "RecurrenceDelete";
                parent.AlertWindowRef.CallStateHasChanged();
            }
            else
            {
                parent.AlertWindowRef!.WindowType = "Delete";
                parent.AlertWindowRef.CallStateHasChanged();
            }
        }

        /// <summary>
        /// Function trigger on event save button
        /// </summary>
        /// <returns></returns>
        private async Task OnEventSave()
        {
            // Nothing happens when the form is invalid; the popup stays open.
            if (AppointmentContext!.Validate())
            {
                // Disables the inputs while the popup closes; OnPopupClose re-enables them only if
                // the close is cancelled.
                IsDisabled = true;
                // A null subject is replaced with the localized add-title text so the new event is
                // never stored without one.
                if (parent!.GetObject(parent.EventFields.Subject, AppointmentContext.Model) == null)
                {
                    ScheduleUtils.SetValue<string>(Localizer!.GetText("Schedule_AddTitle"), parent!.EventFields.Subject, AppointmentContext.Model);
                }
                // Assigns the id from GetMaxEventId(0) before OnPopupClose passes the model to
                // AddEvent.
                ScheduleUtils.SetValue<object>(parent.EventBase.GetMaxEventId(0), parent.EventFields.Id, AppointmentContext.Model);
                this.isCrudAction = true;
                parent.CurrentAction = CurrentAction.Add;
                await OnPopupClose();
            }
        }

        /// <summary>
        /// Method to get the time details
        /// </summary>
        /// <param name="eventData"></param>
        /// <returns></returns>
        private string GetTimeDetails(TValue eventData)
        {
            // Cell popups take both times and the all-day flag from the model; event popups keep
            // the model's all-day flag but override start and end with AppointmentData's times.
            DateTime startDate = Convert.ToDateTime(parent!.GetValue(parent.EventFields.StartTime, eventData));
            DateTime endDate = Convert.ToDateTime(parent.GetValue(parent.EventFields.EndTime, eventData));
            bool isAlldayEvent = Convert.ToBoolean(parent.GetValue(parent.EventFields.IsAllDay, eventData));
            if (this.PopupType != "cell")
            {
                startDate = this.AppointmentData!.StartTime;
                endDate = this.AppointmentData!.EndTime;
            }
            string startDateFormat = Intl.GetDateFormat(startDate, "MMMM d, yyyy");
            // An all-day end at exactly midnight is exclusive: an end at 00:00 on the 10th is
            // stepped back one millisecond and displayed as the 9th.
            string endDateFormat = isAlldayEvent && endDate.Hour == 0 && endDate.Minute == 0 ? Intl.GetDateFormat(endDate.AddMilliseconds(-1), "MMMM d, yyyy") : Intl.GetDateFormat(endDate, "MMMM d, yyyy");
            string startDateTime = Intl.GetDateFormat(startDate, parent.FormatedTimeStr);
            string endDateTime = Intl.GetDateFormat(endDate, parent.FormatedTimeStr);

            // dayDifference is 1 when the range crosses midnight yet lasts under 24 hours, such as
            // 22:00 to 02:00 the next day (4 hours); otherwise it is 0.
            int dayDifference = startDate.Date != endDate.Date && ((endDate - startDate).TotalMilliseconds / (60 * 60 * 1000)) < 24 ? 1 : 0;
            string timeDetails = string.Empty;
            if (isAlldayEvent)
            {
                string allDayText = Localizer!.GetText("Schedule_AllDay");
                timeDetails = startDateFormat + " (" + allDayText + ")";
                // All-day ranges longer than one day add the end day, while exactly 24 hours shows
                // only the start day.
                if (((endDate - startDate).TotalMilliseconds / (24 * 60 * 60 * 1000)) > 1)
                {
                    timeDetails = timeDetails + " - " + endDateFormat + " (" + allDayText + ")";
                }
            }
            else if (((endDate - startDate).TotalMilliseconds / (24 * 60 * 60 * 1000) >= 1) || dayDifference > 0)
            {
                // Timed ranges of 24 hours or more, or ones crossing midnight, show date and time
                // on each end, such as a 22:00 start and 02:00 end on separate dates in the
                // schedule's time format.
                timeDetails = startDateFormat + " (" + startDateTime + ") - " + endDateFormat + " (" + endDateTime + ")";
            }
            else
            {
                // A same-day timed range shows one date with a start-to-end time range in
                // brackets.
                timeDetails = startDateFormat + " (" + startDateTime + " - " + endDateTime + ")";
            }
            return timeDetails;
        }

        /// <summary>
        /// This method handles the field validation of appointment form.
        /// </summary>
        /// <param name="result">Contains validation status and message of the form fields</param>
        internal async Task ApplyFormValidation(ValidationResult result)
        {
            // Each failure is appended to the schedule's shared ErrorResult and the field is
            // marked invalid through JS interop.
            if (!result.IsValid)
            {
                parent!.ErrorResult.Add(result);
                await parent.InvokeMethod("sfBlazor.Schedule.validation", parent!.dataId, result.FieldName, true);
            }
            else if (result.IsValid && parent!.ErrorResult.Any(x => x.FieldName == result.FieldName))
            {
                // Find returns the first stored error for this field, which the Any check
                // guarantees exists; the field's entry in Position is removed as well.
                parent.ErrorResult.Remove(parent.ErrorResult.Find(x => x.FieldName == result.FieldName));
                parent.Position.Remove(result.FieldName!);
            }
        }

        /// <summary>
        /// Method to get the validatiion rules for all fields
        /// </summary>
        /// <param name="cellData"></param>
        /// <returns></returns>
        internal IDictionary<string, object> ValidationRules(TValue cellData)
        {
            // Only the subject field gets rules here, keyed by the mapped subject field name.
            IDictionary<string, object> rules = new Dictionary<string, object>();
            var dataValue = System.Linq.Expressions.Expression.Constant(cellData, typeof(TValue));

            if (parent!.EventSettings.ScheduleField.FieldSubject.Validation != null)
            {
                var validationRules = parent.EventSettings.ScheduleField.FieldSubject.Validation;
                rules.Add(parent.EventFields.Subject, validationRules.ToDictionary());
                // Expression.Property throws when TValue has no property with the mapped subject
                // name, and the Func<string> lambda requires that property to be a string.
                var property = System.Linq.Expressions.Expression.Property(dataValue, parent.EventFields.Subject);
                subjectExp = Expression.Lambda<Func<string>>(property);
            }

            // An empty dictionary means the subject has no schedule-level rules, and subjectExp
            // keeps its previous value.
            return rules;
        }
    }
}
