/*
 * Renders one scheduler resource, picked by ResourceIndex from the cascaded ISchedule's
 * ResourceCollection: a multi-select when the resource allows multiple values, otherwise a
 * drop-down list, with each item shown as a color swatch and text. OnInitialized fills the entry's
 * ResourceDataSource through OnCreate. When grouping is by group ID, OnCreate narrows that source
 * to items whose group ID matches the previous resource's value. OnParametersSet keeps the local
 * resourceValue in step with the shared entry, and OnComplete turns scalar multi-select values
 * into arrays. On a user change, the handlers store the value in the shared entry, refilter every
 * later resource's data source, flip their IsRefresh flags and re-render the row through
 * ResourceRowRef.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Data;
using System.Collections.Generic;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// The Resource Renderer component is used to load the scheduler resource based on the resource options.
    /// </summary>
    /// <typeparam name="ResItem">ResourceProperty</typeparam>
    /// <typeparam name="ResValue">ResourceValue</typeparam>
    public class ResourceRenderer<ResItem, ResValue> : ComponentBase
    {
        /// <summary>
        /// Gets or sets the cascaded instance of Scheduler class.
        /// </summary>
        [CascadingParameter]
        private ISchedule parent { get; set; }

        /// <summary>
        /// Gets or sets a value that is toggled to refresh the resource.
        /// </summary>
        [Parameter]
        public bool IsRefresh { get; set; }

        /// <summary>
        /// Gets or sets the index of the resource to render.
        /// </summary>
        [Parameter]
        public int ResourceIndex { get; set; }

        /// <summary>
        /// Set once in OnInitialized from the collection entry at ResourceIndex; BuildRenderTree
        /// renders nothing while it is still null.
        /// </summary>
        private Resource currentResource { get; set; }

        /// <summary>
        /// Local copy of the selected value, bound two-way to the rendered input through Value,
        /// ValueChanged and ValueExpression; the change handlers also write it back into the shared
        /// collection entry.
        /// </summary>
        private ResValue resourceValue { get; set; }

        /// <summary>
        /// Cached name of the item member that holds the swatch color; the item templates read it
        /// with DataUtil.GetObject.
        /// </summary>
        private string colorField { get; set; }

        /// <summary>
        /// Cached name of the item member that supplies the visible item text in the templates.
        /// </summary>
        private string textField { get; set; }

        /// <inheritdoc/>
        protected override void OnInitialized()
        {
            // The order matters: the resource and its field names are resolved first, OnCreate
            // then fills the data source, and only after that is the single-selection value copied
            // in.
            base.OnInitialized();
            currentResource = parent.ResourceCollection[ResourceIndex];
            colorField = currentResource.ColorField;
            textField = currentResource.TextField;
            // OnCreate may read the previous resource's value, so earlier resources are expected
            // to have their values set by the time this one initializes.
            OnCreate();
            // Multi-select values are left untouched here, because OnParametersSet normalizes them
            // through OnComplete right after initialization.
            if (!currentResource.AllowMultiple)
            {
                // Casts the stored value to ResValue, writes it back to the entry and copies it
                // into resourceValue, so both hold the same typed value.
                parent.ResourceCollection[ResourceIndex].ResourceValue = resourceValue = (ResValue)parent.ResourceCollection[ResourceIndex].ResourceValue;
            }
        }

        /// <inheritdoc/>
        protected override void OnParametersSet()
        {
            // This runs again whenever a parameter changes, including the IsRefresh flip that a
            // change handler makes on a later resource.
            base.OnParametersSet();
            // An empty or null collection skips all syncing, and BuildRenderTree then renders
            // nothing either.
            if (parent.ResourceCollection?.Count > 0)
            {
                // A single-select resource with a stored value only needs that value reloaded; a
                // multi-select resource, or one with a null value, goes through OnComplete
                // instead.
                if (!parent.ResourceCollection[ResourceIndex].AllowMultiple && parent.ResourceCollection[ResourceIndex].ResourceValue != null)
                {
                    resourceValue = (ResValue)parent.ResourceCollection[ResourceIndex].ResourceValue;
                }
                else
                {
                    OnComplete();
                }
                // Re-materializes the current data source as a List<ResItem> so that the later
                // casts to IEnumerable<ResItem> in BuildRenderTree succeed, including after a
                // handler has replaced it with a filtered list.
                parent.ResourceCollection[ResourceIndex].ResourceDataSource = parent.ResourceCollection[ResourceIndex].ResourceDataSource?.Cast<ResItem>().ToList() as IEnumerable<object>;
            }
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing is emitted until OnInitialized has resolved the resource and the collection
            // has entries.
            if (currentResource != null)
            {
                if (parent.ResourceCollection?.Count > 0)
                {
                    if (currentResource.AllowMultiple)
                    {
                        // The sequence numbers are fixed constants for each position in the tree,
                        // which lets Blazor's diffing match the same nodes between renders.
                        builder.OpenComponent<SfMultiSelect<ResValue, ResItem>>(0);
                        // The label always floats, and the resource Title serves as its
                        // placeholder text.
                        builder.AddComponentParameter(1, "FloatLabelType", FloatLabelType.Always);
                        builder.AddComponentParameter(2, "Mode", VisualMode.Box);
                        builder.AddComponentParameter(3, "Placeholder", currentResource.Title);
                        builder.AddComponentParameter(4, "DataSource", parent.ResourceCollection[ResourceIndex].ResourceDataSource as IEnumerable<ResItem>);
                        builder.AddComponentParameter(5, "PopupHeight", "230px");
                        builder.AddComponentParameter(6, "Value", resourceValue);
                        // Together with ValueExpression, this binds the selection two-way to
                        // resourceValue, so a user pick updates the field before the next render.
                        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<ResValue>(this, __value => resourceValue = __value));
                        builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<ResValue>>)(() => resourceValue));
                        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)((builder5) =>
                        {
                            builder5.OpenComponent<MultiSelectFieldSettings>(10);
                            // Items are displayed by the resource's TextField and identified by
                            // its IdField, so the selected values are IdField values.
                            builder5.AddComponentParameter(11, "Text", currentResource.TextField);
                            builder5.AddComponentParameter(12, "Value", currentResource.IdField);
                            builder5.CloseComponent();
                            builder5.AddMarkupContent(13, "\r\n            ");
                            builder5.OpenComponent<MultiSelectEvents<ResValue, ResItem>>(14);
                            // Opening and closing the popup toggle the scheduler's IsPreventSave
                            // flag through the two handlers below.
                            builder5.AddComponentParameter(15, "OnOpen", EventCallback.Factory.Create<BeforeOpenEventArgs>(this, OnMultiSelectOpen));
                            builder5.AddComponentParameter(16, "OnClose", EventCallback.Factory.Create<PopupEventArgs>(this, OnMultiSelectClose));
                            builder5.AddComponentParameter(17, "ValueChange", EventCallback.Factory.Create<MultiSelectChangeEventArgs<ResValue>>(this, OnMultiselectChange));
                            builder5.CloseComponent();
                            builder5.AddMarkupContent(18, "\r\n            ");
                            builder5.OpenComponent<MultiSelectTemplates<ResItem>>(19);
                            // Each item renders as a wrapper div holding a color div and a text
                            // div, read from the item through the cached field names.
                            builder5.AddAttribute(20, "ItemTemplate", (RenderFragment<ResItem>)((context) => (builder6) =>
                            {
                                builder6.OpenElement(21, "div");
                                builder6.AddAttribute(22, "class", "e-resource-template");
                                builder6.OpenElement(23, "div");
                                builder6.AddAttribute(24, "class", "e-resource-color");
                                // When colorField resolves to null, the style becomes a bare
                                // "background-color:" with no value.
                                builder6.AddAttribute(25, "style", "background-color:" + DataUtil.GetObject(colorField, context)?.ToString());
                                builder6.CloseElement();
                                builder6.AddMarkupContent(26, "\r\n                        ");
                                builder6.OpenElement(27, "div");
                                builder6.AddAttribute(28, "class", "e-resource-text");
                                builder6.AddContent(29, DataUtil.GetObject(textField, context));
                                builder6.CloseElement();
                                builder6.CloseElement();
                            }));
                            builder5.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }
                    else
                    {
                        // The drop-down branch mirrors the multi-select one but has a single
                        // ValueChange event and no open or close handlers.
                        builder.OpenComponent<SfDropDownList<ResValue, ResItem>>(30);
                        builder.AddComponentParameter(31, "FloatLabelType", FloatLabelType.Always);
                        builder.AddComponentParameter(32, "DataSource", parent.ResourceCollection[ResourceIndex].ResourceDataSource as IEnumerable<ResItem>);
                        builder.AddComponentParameter(33, "Placeholder", currentResource.Title);
                        builder.AddComponentParameter(34, "PopupHeight", "230px");
                        builder.AddComponentParameter(35, "Value", resourceValue);
                        builder.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<ResValue>(this, __value => resourceValue = __value));
                        builder.AddComponentParameter(37, "ValueExpression", (Expression<Func<ResValue>>)(() => resourceValue));
                        builder.AddComponentParameter(38, "ChildContent", (RenderFragment)((builder6) =>
                        {
                            builder6.OpenComponent<DropDownListFieldSettings>(39);
                            // Value and Text map to IdField and TextField here as well, so the
                            // selected value is the item's IdField.
                            builder6.AddComponentParameter(40, "Value", currentResource.IdField);
                            builder6.AddComponentParameter(41, "Text", currentResource.TextField);
                            builder6.CloseComponent();
                            builder6.AddMarkupContent(42, "\r\n            ");
                            builder6.OpenComponent<DropDownListEvents<ResValue, ResItem>>(43);
                            builder6.AddComponentParameter(44, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<ResValue, ResItem>>(this, OnDropDownChange));
                            builder6.CloseComponent();
                            builder6.AddMarkupContent(45, "\r\n            ");
                            builder6.OpenComponent<DropDownListTemplates<ResItem>>(46);
                            builder6.AddAttribute(47, "ItemTemplate", (RenderFragment<ResItem>)((context) => (builder7) =>
                            {
                                builder7.OpenElement(48, "div");
                                builder7.AddAttribute(49, "class", "e-resource-template");
                                builder7.OpenElement(50, "div");
                                builder7.AddAttribute(51, "class", "e-resource-color");
                                // Uses the same swatch and text layout as the multi-select
                                // template, so both kinds of resource look alike in the list.
                                builder7.AddAttribute(52, "style", "background-color:" + DataUtil.GetObject(colorField, context)?.ToString());
                                builder7.CloseElement();
                                builder7.AddMarkupContent(53, "\r\n                        ");
                                builder7.OpenElement(54, "div");
                                builder7.AddAttribute(55, "class", "e-resource-text");
                                builder7.AddContent(56, DataUtil.GetObject(textField, context));
                                builder7.CloseElement();
                                builder7.CloseElement();
                            }));
                            builder6.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }
                }
            }
        }

        /// <summary>
        /// Defines the event which triggers when MultiSelectOpen event has occurred.
        /// </summary>
        /// <param name="args">Array of parameters.</param>
        private void OnMultiSelectOpen(BeforeOpenEventArgs args)
        {
            // IsPreventSave stays true for as long as the multi-select popup is open;
            // OnMultiSelectClose clears it.
            parent.IsPreventSave = true;
        }

        /// <summary>
        /// Defines the event which triggers when MultiSelectClose event has occurred.
        /// </summary>
        /// <param name="args">Array of parameters.</param>
        private void OnMultiSelectClose(PopupEventArgs args)
        {
            // Clears the flag set in OnMultiSelectOpen.
            parent.IsPreventSave = false;
        }

        /// <summary>
        /// Defines the event which triggers when MultiSelect valueChange event has occurred.
        /// </summary>
        /// <param name="args">Array of parameters.</param>
        private async Task OnMultiselectChange(MultiSelectChangeEventArgs<ResValue> args)
        {
            // Changes made from code are ignored; only user interaction triggers storing and
            // cascading.
            if (args.IsInteracted)
            {
                Array selectedValues = args.Value as Array;
                if (selectedValues != null)
                {
                    // Array.Reverse reorders the selected array in place, so the array held by
                    // args.Value is reversed too, since it is the same reference.
                    Array.Reverse(selectedValues);
                }
                // If the value is not an array, the as-cast yields null and null is stored.
                parent.ResourceCollection[ResourceIndex].ResourceValue = selectedValues;
                // Cascading happens only when a later resource exists, grouping is by group ID,
                // and a value was chosen.
                if (ResourceIndex + 1 < parent.ScheduleResources.Count && parent.ScheduleGroup != null && parent.ScheduleGroup.ByGroupID && args.Value != null)
                {
                    // Walks from this resource to the second-to-last one, refiltering level i+1
                    // from level i's stored value, so one change ripples through all lower levels.
                    for (int i = ResourceIndex; i < parent.ScheduleResources.Count; i++)
                    {
                        if (i + 1 < parent.ScheduleResources.Count)
                        {
                            IEnumerable<object> dataSource = new object[0];
                            // A scalar stored value is wrapped in a one-element array, so the
                            // matching loop below handles single and multiple values the same way.
                            Array resValues = parent.ResourceCollection[i].ResourceValue as Array ?? new[] { parent.ResourceCollection[i].ResourceValue };
                            IEnumerable<object> dataCollection = parent.ResourceCollection[i + 1]?.DataSource;
                            for (int j = 0; j < resValues.Length; j++)
                            {
                                if (dataCollection != null)
                                {
                                    // Adds every item of the next level whose group ID, as a
                                    // string, equals the j-th value; Union drops items already
                                    // added. For example, values [1,2] against items with group
                                    // IDs 1, 1, 2, 3 keep the first three items.
                                    dataSource = dataSource.Union(dataCollection.ToList().FindAll(d => DataUtil.GetObject(parent.ResourceCollection[i + 1]?.GroupIDField, d)?.ToString() == resValues.GetValue(j)?.ToString())).ToList();
                                }
                            }
                            // When nothing matches, the next level falls back to its full
                            // DataSource, or to the empty array when that is null.
                            parent.ResourceCollection[i + 1].ResourceDataSource = dataSource.Any() ? dataSource : dataCollection ?? dataSource;
                            // Flipping the flag guarantees a value different from before, whatever
                            // it was.
                            parent.ScheduleResources[i + 1].IsRefresh = !parent.ScheduleResources[i + 1].IsRefresh;
                        }
                    }
                    // Re-renders the resource row once, after all levels are updated, through
                    // ResourceRow.CallStateHasChanged, which runs StateHasChanged via InvokeAsync.
                    await parent.ResourceRowRef.CallStateHasChanged();
                }
            }
        }

        /// <summary>
        /// Defines the event which triggers when DropDownList valueChange event has occurred.
        /// </summary>
        /// <param name="args">Array of parameters.</param>
        private async Task OnDropDownChange(ChangeEventArgs<ResValue, ResItem> args)
        {
            // As with the multi-select, only user-driven changes are handled.
            if (args.IsInteracted)
            {
                // Stores the chosen IdField value both in the shared entry and locally, before the
                // cascade reads the entry back.
                parent.ResourceCollection[ResourceIndex].ResourceValue = resourceValue = args.Value;
                if (ResourceIndex + 1 < parent.ScheduleResources.Count && parent.ScheduleGroup != null && parent.ScheduleGroup.ByGroupID && args.ItemData != null)
                {
                    for (int i = ResourceIndex; i < parent.ScheduleResources.Count; i++)
                    {
                        if (i + 1 < parent.ScheduleResources.Count)
                        {
                            IEnumerable<object> dataCollection = parent.ResourceCollection[i + 1]?.DataSource;
                            // Keeps the next level's items whose group ID string equals level i's
                            // stored value string. For example, a value of 2 keeps items whose
                            // group ID is 2.
                            parent.ResourceCollection[i + 1].ResourceDataSource = dataCollection.ToList().FindAll(d => DataUtil.GetObject(parent.ResourceCollection[i + 1]?.GroupIDField, d)?.ToString() == parent.ResourceCollection[i].ResourceValue?.ToString());
                            // An empty filter result falls back to the full DataSource so the next
                            // list never ends up empty when data exists.
                            if (parent.ResourceCollection[i + 1].ResourceDataSource.Count() == 0 && dataCollection != null)
                            {
                                parent.ResourceCollection[i + 1].ResourceDataSource = dataCollection;
                            }
                            // The next level keeps its current value when
                            // ScheduleUtils.IsResourceAvailable accepts it; otherwise it takes the
                            // IdField of the first item in its new source.
                            parent.ResourceCollection[i + 1].ResourceValue = ScheduleUtils.IsResourceAvailable(parent.ResourceCollection[i + 1].ResourceValue) ? parent.ResourceCollection[i + 1].ResourceValue : (ResValue)DataUtil.GetObject(parent.ScheduleResources[i + 1].IdField, parent.ResourceCollection[i + 1].ResourceDataSource?.First());
                            // Flips the flag on each later resource so that its state differs from
                            // before the change.
                            parent.ScheduleResources[i + 1].IsRefresh = !parent.ScheduleResources[i + 1].IsRefresh;
                        }
                    }
                    await parent.ResourceRowRef.CallStateHasChanged();
                }
                else
                {
                    // With no item data, as when the selection is cleared, the value falls back to
                    // the IdField of the first item in this resource's own source; otherwise the
                    // picked value is used.
                    parent.ResourceCollection[ResourceIndex].ResourceValue = args.ItemData == null ? (ResValue)DataUtil.GetObject(parent.ScheduleResources[ResourceIndex].IdField, parent.ResourceCollection[ResourceIndex].ResourceDataSource?.First()) : args.Value;
                    // Applies the same choice to the local field so the bound input shows it.
                    resourceValue = args.ItemData == null ? (ResValue)DataUtil.GetObject(parent.ScheduleResources[ResourceIndex].IdField, parent.ResourceCollection[ResourceIndex].ResourceDataSource?.First()) : args.Value;
                }
            }
        }
        /// <summary>
        /// Defines the event which triggers when scheduler binding has completed.
        /// </summary>
        private void OnComplete()
        {
            // If ScheduleUtils.IsResourceAvailable accepts the stored value, it is cleared to null
            // and resourceValue is left as it was.
            if (ScheduleUtils.IsResourceAvailable(parent.ResourceCollection[ResourceIndex].ResourceValue))
            {
                parent.ResourceCollection[ResourceIndex].ResourceValue = null;
            }
            else if (parent.ResourceCollection[ResourceIndex].ResourceValue is Array)
            {
                // A value that is already an array is taken over as is and cast to ResValue.
                resourceValue = (ResValue)parent.ResourceCollection[ResourceIndex].ResourceValue;
                parent.ResourceCollection[ResourceIndex].ResourceValue = (ResValue)parent.ResourceCollection[ResourceIndex].ResourceValue;
            }
            else
            {
                // A scalar value is wrapped as a one-string array and then parsed back into an
                // array of its own type. For example, an int 5 becomes "5" and then int[] { 5 },
                // so a multi-select always gets an array value.
                string[] values = new string[] { parent.ResourceCollection[ResourceIndex].ResourceValue.ToString() };
                if (parent.ResourceCollection[ResourceIndex].ResourceValue is int)
                {
                    resourceValue = (ResValue)(object)Array.ConvertAll(values, int.Parse);
                    parent.ResourceCollection[ResourceIndex].ResourceValue = (ResValue)(object)Array.ConvertAll(values, int.Parse);
                }
                else if (parent.ResourceCollection[ResourceIndex].ResourceValue is string)
                {
                    // For strings, the one-element string array is used directly.
                    resourceValue = (ResValue)(object)values;
                    parent.ResourceCollection[ResourceIndex].ResourceValue = (ResValue)(object)values;
                }
                else if (parent.ResourceCollection[ResourceIndex].ResourceValue is Guid)
                {
                    resourceValue = (ResValue)(object)Array.ConvertAll(values, Guid.Parse);
                    parent.ResourceCollection[ResourceIndex].ResourceValue = (ResValue)(object)Array.ConvertAll(values, Guid.Parse);
                }
                else if (parent.ResourceCollection[ResourceIndex].ResourceValue is long)
                {
                    // Any scalar type other than int, string, Guid or long matches no branch and
                    // is left unchanged.
                    resourceValue = (ResValue)(object)Array.ConvertAll(values, long.Parse);
                    parent.ResourceCollection[ResourceIndex].ResourceValue = (ResValue)(object)Array.ConvertAll(values, long.Parse);
                }
            }
        }

        /// <summary>
        /// Defines the event which triggers when scheduler create has completed.
        /// </summary>
        private void OnCreate()
        {
            // Fills the entry's data source from the resource's DataSource as a List<ResItem>; a
            // null DataSource leaves it null.
            parent.ResourceCollection[ResourceIndex].ResourceDataSource = currentResource.DataSource?.Cast<ResItem>().ToList() as IEnumerable<object>;
            // Only a nested level (index above 0) under group-by-ID grouping is filtered by its
            // parent level.
            if (ResourceIndex > 0 && parent.ScheduleGroup != null && parent.ScheduleGroup.ByGroupID)
            {
                // The previous level's value may be a single value or, for a multi-select parent,
                // an array.
                object previousResValue = parent.ResourceCollection[ResourceIndex - 1].ResourceValue;
                var dataCollection = parent.ResourceCollection[ResourceIndex].ResourceDataSource as IEnumerable<ResItem>;
                List<ResItem> dataSource = dataCollection?.Cast<ResItem>().ToList();
                // For an array, the values are compared as strings. For example, a previous value
                // [1,3] yields {"1","3"}, which keeps items whose group ID is "1" or "3".
                if (previousResValue is Array)
                {
                    List<string> values = new List<string>();
                    Array prevValues = (Array)previousResValue;
                    for (int i = 0; i < prevValues?.Length; i++)
                    {
                        values.Add(prevValues.GetValue(i)?.ToString());
                    }
                    parent.ResourceCollection[ResourceIndex].ResourceDataSource = dataSource.FindAll(d => values.Contains(DataUtil.GetObject(currentResource.GroupIDField, d)?.ToString())) as IEnumerable<object>;
                }
                else
                {
                    // A scalar previous value keeps the items whose group ID string equals that
                    // value's string.
                    parent.ResourceCollection[ResourceIndex].ResourceDataSource = dataSource.FindAll(d => DataUtil.GetObject(currentResource.GroupIDField, d)?.ToString() == previousResValue?.ToString()) as IEnumerable<object>;
                }
                // If filtering leaves nothing, the level shows its full DataSource instead of an
                // empty list.
                if (parent.ResourceCollection[ResourceIndex].ResourceDataSource?.Count() == 0)
                {
                    parent.ResourceCollection[ResourceIndex].ResourceDataSource = parent.ResourceCollection[ResourceIndex].DataSource;
                }
            }
        }
    }
}
