/*
 * Connects a Blazor EditContext to the schedule's Validator by subscribing to its field-change and
 * validation-request events. For each field that has an entry in ValidationRules, it reads the
 * value through parent.GetObject and runs Validator.TryValidate. Each result replaces that field's
 * earlier messages in a ValidationMessageStore tied to the context and is also passed to
 * OnValidated. A validation request checks every field with rules, while an edit checks only the
 * changed field.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
#pragma warning disable CA1050
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// The FieldValidator component allows to create a validation for set of model fields.
    /// </summary>
    public class FieldValidator<TValue> : ComponentBase
    {
        /// <summary>
        /// One validator instance serves all fields; TryValidate fills in the context and the
        /// result by reference.
        /// </summary>
        internal Validator Validator { get; set; } = new Validator();

        /// <summary>
        /// Created in OnInitialized and holds only this component's messages, so clearing it leaves
        /// messages from other sources untouched.
        /// </summary>
        private ValidationMessageStore store;

        /// <inheritdoc />
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Renders the child content unchanged and adds no markup of its own.
            __builder.AddContent(0, ChildContent);
        }

        /// <summary>
        /// Gets or sets the contents of the Field Validator.
        /// </summary>
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Gets or sets the validation rules for field validation.
        /// </summary>
        [Parameter]
        public IDictionary<string, object> ValidationRules { get; set; }

        /// <summary>
        /// Gets or sets the cascaded edit context.
        /// </summary>
        [CascadingParameter]
        public EditContext CurrentEditContext { get; set; }

        /// <summary>
        /// Gets or sets the cascaded Schedule component
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> parent { get; set; }

        /// <summary>
        /// Gets or sets the action to be called when a field is validated.
        /// </summary>
        [Parameter]
        public Action<ValidationResult> OnValidated { get; set; }

        /// <inheritdoc />
        protected override void OnInitialized()
        {
            // CurrentEditContext must be cascaded before initialization, since the store and both
            // subscriptions depend on it.
            store = new ValidationMessageStore(CurrentEditContext);

            CurrentEditContext.OnFieldChanged += ValidateField;
            CurrentEditContext.OnValidationRequested += ValidateRequested;
        }

        /// <summary>
        /// Validates the specified field identifier.
        /// </summary>
        /// <param name="identifier">The field identifier.</param>
        private void ValidateFieldIdentifier(FieldIdentifier identifier)
        {

            var key = identifier.FieldName;

            // The property type is found by reflection and is null when the model has no public
            // property of that name; null is then passed as the type.
            var property = identifier.Model.GetType()?.GetProperty(key);

            var fieldValue = parent.GetObject(key, identifier.Model);

            // Fields without rules are skipped entirely, which leaves their messages untouched and
            // does not raise OnValidated.
            if (!ValidationRules.ContainsKey(key))
            {
                return;
            }

            // The context carries only the rules for this one field.
            ValidationContext validationContext = new ValidationContext() { FieldName = key, ValidationRules = ValidationRules[key] };

            ValidationResult validationStore = new ValidationResult() { FieldName = key };

            Validator.TryValidate(fieldValue, property != null ? property.PropertyType : null, ref validationContext, ref validationStore);

            // Clearing before adding makes re-validation replace stale messages; a valid result
            // leaves the field with no message.
            store.Clear(identifier);

            if (!validationStore.IsValid)
            {
                store.Add(identifier, validationStore.Message);
            }

            // Raised for both valid and invalid results.
            OnValidated?.Invoke(validationStore);
        }

        /// <summary>
        /// Validates the specified edit context by using its field change event arguments.
        /// </summary>
        /// <param name="editContext">The Schedule edit context.</param>
        /// <param name="fieldChangedEventArgs">The field changed arguments.</param>
        internal void ValidateField(object editContext, FieldChangedEventArgs fieldChangedEventArgs)
        {
            var identifier = fieldChangedEventArgs.FieldIdentifier;

            ValidateFieldIdentifier(identifier);
        }

        /// <summary>
        /// Validates the specified edit context by using its validation request event arguments.
        /// </summary>
        /// <param name="editContext">The Schedule edit context.</param>
        /// <param name="validationEventArgs">The validation request arguments.</param>
        private void ValidateRequested(object editContext, ValidationRequestedEventArgs validationEventArgs)
        {
            foreach (var validationRule in ValidationRules)
            {
                // Builds an identifier on the edit context's model for each rule key, so every
                // field that has rules is validated when validation is requested.
                FieldIdentifier identifier = CurrentEditContext.Field(validationRule.Key);

                ValidateFieldIdentifier(identifier);
            }
        }
    }
}
#pragma warning restore CA1050
