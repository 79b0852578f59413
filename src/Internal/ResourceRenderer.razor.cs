/*
 * Renders one resource field of the appointment editor as either a multi-select or a single
 * dropdown, bound to the entry at ResourceIndex in the parent's ResourceCollection. OnInitialized
 * captures that entry and builds its option list through OnCreate. OnParametersSet then brings the
 * stored value into the shape the chosen control expects before each render. When grouping by
 * group id is on, a change at one level rebuilds the option lists of the levels after it, keeping
 * only items whose group id field matches the chosen value, and then re-renders the resource row.
 * The parent's collection is the shared state that every level reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// ResourceRenderer is used to represent the schedule resource fields.
    /// </summary>
    public class ResourceRenderer<ResItem, ResValue> : ComponentBase
    {
        /// <summary>
        /// Supplies ResourceCollection, ScheduleResources, ScheduleGroup and the row reference.
        /// Every method reads or writes this component's slot and, with grouping on, the slots
        /// after it.
        /// </summary>
        [CascadingParameter] private ISchedule parent { get; set; }

        [Parameter] public bool IsRefresh { get; set; }

        /// <summary>
        /// Position of this resource in both parent.ResourceCollection and
        /// parent.ScheduleResources, so it must be a valid index into both.
        /// </summary>
        [Parameter] public int ResourceIndex { get; set; }

        /// <summary>
        /// The ResourceCollection entry, captured once in OnInitialized. BuildRenderTree renders
        /// nothing while it is null.
        /// </summary>
        private Resource currentResource { get; set; }

        /// <summary>
        /// Local copy of the selected value that is handed to the control and updated by its
        /// ValueChanged callback. The handlers write it together with the value stored in the
        /// collection.
        /// </summary>
        private ResValue resourceValue { get; set; }

        /// <summary>
        /// This field and textField are copied from the resource so the item template can read each
        /// item's swatch colour and label.
        /// </summary>
        private string colorField { get; set; }

        private string textField { get; set; }

        private void OnMultiSelectOpen(BeforeOpenEventArgs args)
        {
            // Stays true between the popup's OnOpen and OnClose events, so the parent sees the
            // flag only while the multi-select list is open.
            parent.IsPreventSave = true;
        }

        private void OnMultiSelectClose(PopupEventArgs args)
        {
            parent.IsPreventSave = false;
        }

        /// <summary>
        /// Only user-made changes are handled. The selected values are stored for this level and,
        /// with grouping on, each later level's options are rebuilt from them.
        /// </summary>
        private async Task OnMultiselectChange(MultiSelectChangeEventArgs<ResValue> args)
        {
            if (args.IsInteracted)
            {
                // The selected values are stored in reverse order. A null or non-array value is
                // stored as null.
                Array temp = args.Value as Array;
                if (temp != null)
                {
                    Array.Reverse(temp);
                }
                parent.ResourceCollection[ResourceIndex].ResourceValue = temp;
                // Cascading needs a following level, grouping by group id, and a non-null
                // selection.
                if (ResourceIndex + 1 < parent.ScheduleResources.Count && parent.ScheduleGroup != null && parent.ScheduleGroup.ByGroupID && args.Value != null)
                {
                    for (int i = ResourceIndex; i < parent.ScheduleResources.Count; i++)
                    {
                        if (i + 1 < parent.ScheduleResources.Count)
                        {
                            var totalItems = new List<object>() as IEnumerable<object>;
                            // Each following level is filtered by the value or values held by the
                            // level directly above it.
                            Array tempVal = parent.ResourceCollection[i].ResourceValue as Array ?? new[] { parent.ResourceCollection[i].ResourceValue };
                            IEnumerable<object> bindingDataSource = parent.ResourceCollection[i + 1]?.DataSource;

                            // For each selected value, the child items whose group id string
                            // equals that value's string are unioned into the result, so items
                            // already collected are not added twice. For example, selections 1 and
                            // 2 against children with group ids 1, 2 and 3 keep the items with ids
                            // 1 and 2. A level with no DataSource ends up with an empty list, and
                            // one with no matching child keeps its full DataSource, as at creation.
                            for (int r = 0; r < tempVal.Length; r++)
                            {
                                totalItems = bindingDataSource is not null ? totalItems.Union(bindingDataSource.ToList().FindAll(d => DataUtil.GetObject(parent.ResourceCollection[i + 1]?.GroupIDField, d)?.ToString() == tempVal.GetValue(r)?.ToString())).ToList() : totalItems;
                            }
                            parent.ResourceCollection[i + 1].ResourceDataSource = totalItems.Any() ? totalItems : bindingDataSource ?? totalItems;
                            // Toggling, rather than setting true, makes the flag differ from its
                            // previous value on every change.
                            parent.ScheduleResources[i + 1].IsRefresh = !parent.ScheduleResources[i + 1].IsRefresh;
                        }
                    }

                    // Re-renders the row that hosts every resource field, so the rebuilt lists
                    // appear.
                    await parent.ResourceRowRef.CallStateHasChanged();
                }
            }
        }

        /// <summary>
        /// Single-select counterpart. It stores the chosen value, then either cascades to the
        /// following levels or, without cascading, substitutes the first item's id when the change
        /// carries no item data.
        /// </summary>
        private async Task OnDropDownChange(ChangeEventArgs<ResValue, ResItem> args)
        {
            if (args.IsInteracted)
            {
                parent.ResourceCollection[ResourceIndex].ResourceValue = resourceValue = args.Value;

                if (ResourceIndex + 1 < parent.ScheduleResources.Count && parent.ScheduleGroup != null && parent.ScheduleGroup.ByGroupID && args.ItemData != null)
                {
                    // Level i+1 is filtered by the value now stored on level i, which the previous
                    // pass may have just set. A choice at level 0 therefore carries on through
                    // levels 1, 2 and so on.
                    for (int i = ResourceIndex; i < parent.ScheduleResources.Count; i++)
                    {
                        if (i + 1 < parent.ScheduleResources.Count)
                        {
                            IEnumerable<object> bindingDataSource = parent.ResourceCollection[i + 1]?.DataSource;
                            parent.ResourceCollection[i + 1].ResourceDataSource = parent.ResourceCollection[i + 1]?.DataSource.ToList().FindAll(d => DataUtil.GetObject(parent.ResourceCollection[i + 1]?.GroupIDField, d)?.ToString() == parent.ResourceCollection[i].ResourceValue?.ToString());

                            // If no child matches, the level falls back to its full DataSource
                            // instead of an empty list.
                            if (parent.ResourceCollection[i + 1].ResourceDataSource?.Count() == 0 && bindingDataSource != null)
                            {
                                parent.ResourceCollection[i + 1].ResourceDataSource = bindingDataSource;
                            }

                            // When ScheduleUtils.IsResourceAvailable reports true for the child's
                            // current value, that value is kept. Otherwise the value becomes the
                            // IdField of the first item in the child's rebuilt list.
                            parent.ResourceCollection[i + 1].ResourceValue = ScheduleUtils.IsResourceAvailable(parent.ResourceCollection[i + 1].ResourceValue) ? parent.ResourceCollection[i + 1].ResourceValue : (ResValue)DataUtil.GetObject(parent.ScheduleResources[i + 1]?.IdField, parent.ResourceCollection[i + 1]?.ResourceDataSource?.First());
                            parent.ScheduleResources[i + 1].IsRefresh = !parent.ScheduleResources[i + 1].IsRefresh;
                        }

                    }

                    await parent.ResourceRowRef.CallStateHasChanged();
                }
                else
                {
                    // Without cascading, a change with null ItemData stores the IdField of this
                    // level's first item in place of args.Value.
                    parent.ResourceCollection[ResourceIndex].ResourceValue = resourceValue = args.ItemData != null ? args.Value : (ResValue)DataUtil.GetObject(parent.ScheduleResources[ResourceIndex].IdField, parent.ResourceCollection[ResourceIndex].ResourceDataSource?.First());
                }
            }
        }

        /// <summary>
        /// Brings the stored value into the array form the multi-select binds to, writing it both
        /// to the collection and to resourceValue.
        /// </summary>
        private void OnComplete()
        {
            if (ScheduleUtils.IsResourceAvailable(parent.ResourceCollection[ResourceIndex].ResourceValue))
            {
                // When ScheduleUtils.IsResourceAvailable reports true for the stored value, it is
                // cleared to null instead of converted.
                parent.ResourceCollection[ResourceIndex].ResourceValue = null;
            }
            else if (parent.ResourceCollection[ResourceIndex].ResourceValue is Array)
            {
                parent.ResourceCollection[ResourceIndex].ResourceValue = resourceValue = (ResValue)parent.ResourceCollection[ResourceIndex].ResourceValue;
            }
            else
            {
                // A single scalar is wrapped in a one-element array of its own type by way of its
                // string form. For example, an int 5 becomes "5" and then int[] { 5 }, and a
                // string becomes string[]. Values of any other type are left unchanged.
                string[] temp = new string[] { parent.ResourceCollection[ResourceIndex].ResourceValue.ToString() };

                if (parent.ResourceCollection[ResourceIndex].ResourceValue is int)
                {
                    parent.ResourceCollection[ResourceIndex].ResourceValue = resourceValue = (ResValue)(object)Array.ConvertAll(temp, int.Parse);
                }
                else if (parent.ResourceCollection[ResourceIndex].ResourceValue is string)
                {
                    parent.ResourceCollection[ResourceIndex].ResourceValue = resourceValue = (ResValue)(object)temp;
                }
                else if (parent.ResourceCollection[ResourceIndex].ResourceValue is Guid)
                {
                    parent.ResourceCollection[ResourceIndex].ResourceValue = resourceValue = (ResValue)(object)Array.ConvertAll(temp, Guid.Parse);
                }
                else if (parent.ResourceCollection[ResourceIndex].ResourceValue is long)
                {
                    parent.ResourceCollection[ResourceIndex].ResourceValue = resourceValue = (ResValue)(object)Array.ConvertAll(temp, long.Parse);
                }
            }
        }

        /// <summary>
        /// Builds this level's option list from the resource's DataSource, materialised as a list
        /// of ResItem.
        /// </summary>
        private void OnCreate()
        {
            parent.ResourceCollection[ResourceIndex].ResourceDataSource = currentResource.DataSource?.Cast<ResItem>().ToList() as IEnumerable<object>;
            // With grouping by group id, every level after the first offers only items whose group
            // id field matches the value held by the level before it.
            if (ResourceIndex > 0 && parent.ScheduleGroup != null && parent.ScheduleGroup.ByGroupID)
            {
                var previousResValue = parent.ResourceCollection[ResourceIndex - 1].ResourceValue;
                var group = parent.ResourceCollection[ResourceIndex].ResourceDataSource as IEnumerable<ResItem>;
                var bindingDataSource = group?.Cast<ResItem>().ToList();
                // A multi-select parent holds an array, so an item is kept when its group id
                // string equals any of the parent's value strings. For example, parent values 1
                // and 3 keep children whose group id is "1" or "3".
                if (previousResValue is Array)
                {
                    List<string> values = new List<string>();
                    Array resValues = previousResValue as Array;
                    for (int i = 0; i < resValues?.Length; i++)
                    {
                        values.Add(resValues.GetValue(i)?.ToString());
                    }

                    parent.ResourceCollection[ResourceIndex].ResourceDataSource = bindingDataSource?.FindAll(d => values.Contains(DataUtil.GetObject(currentResource.GroupIDField, d)?.ToString())) as IEnumerable<object>;
                }
                else
                {
                    parent.ResourceCollection[ResourceIndex].ResourceDataSource = bindingDataSource?.FindAll(d => DataUtil.GetObject(currentResource.GroupIDField, d)?.ToString() == previousResValue?.ToString()) as IEnumerable<object>;
                }

                // An empty match falls back to the unfiltered DataSource, so a parent with no
                // matching children still leaves the full list.
                if (parent.ResourceCollection[ResourceIndex].ResourceDataSource?.Count() == 0)
                {
                    parent.ResourceCollection[ResourceIndex].ResourceDataSource = parent.ResourceCollection[ResourceIndex].DataSource;
                }
            }
        }
        /// <summary>
        /// Order matters here: OnCreate reads currentResource and the previous level's value, so
        /// the entry must be captured first. Blazor calls this method before the first
        /// OnParametersSet.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            this.currentResource = parent.ResourceCollection[ResourceIndex];
            colorField = currentResource.ColorField;
            textField = currentResource.TextField;
            OnCreate();
            // A single-select value is cast to ResValue up front. Multi-select values are left for
            // OnComplete to convert.
            if (!currentResource.AllowMultiple && parent.ResourceCollection[ResourceIndex].ResourceValue != null)
            {
                parent.ResourceCollection[ResourceIndex].ResourceValue = resourceValue = (ResValue)parent.ResourceCollection[ResourceIndex].ResourceValue;
            }
        }

        /// <summary>
        /// Runs whenever the parent supplies parameters, so the stored value and the option list
        /// are re-read on every parent render.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            if (parent.ResourceCollection?.Count > 0)
            {
                // A single-select with a value just adopts it. A multi-select, or a single-select
                // with no value, goes through OnComplete.
                if (!parent.ResourceCollection[ResourceIndex].AllowMultiple && (parent.ResourceCollection[ResourceIndex].ResourceValue != null))
                {
                    this.resourceValue = (ResValue)parent.ResourceCollection[ResourceIndex].ResourceValue;
                }
                else
                {
                    this.OnComplete();
                }

                // Re-materialises the option list as a List of ResItem, also when a change at an
                // earlier level has rebuilt it as a list of objects.
                parent.ResourceCollection[ResourceIndex].ResourceDataSource = parent.ResourceCollection[ResourceIndex].ResourceDataSource?.Cast<ResItem>().ToList() as IEnumerable<object>;
            }
        }

        /// <summary>
        /// Renders nothing until OnInitialized has captured the resource and the collection has
        /// entries.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (currentResource == null || !(parent.ResourceCollection?.Count > 0))
            {
                return;
            }

            // Multi-select path: box-mode chips with an always-floating label, the resource title
            // as placeholder, and the filtered list as options.
            if (currentResource.AllowMultiple)
            {
                // The numeric arguments are fixed sequence numbers that Blazor uses to match
                // elements between renders, and the two branches use separate ranges.
                builder.OpenComponent<SfMultiSelect<ResValue, ResItem>>(0);
                builder.AddAttribute(1, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
                builder.AddAttribute(2, "Mode", VisualMode.Box);
                builder.AddAttribute(3, "Placeholder", currentResource.Title);
                builder.AddAttribute(4, "DataSource", parent.ResourceCollection[ResourceIndex].ResourceDataSource as IEnumerable<ResItem>);
                builder.AddAttribute(5, "PopupHeight", "230px");
                builder.AddAttribute(6, "Value", resourceValue);
                // ValueChanged and ValueExpression together form the two-way binding that writes
                // the control's selection back into resourceValue.
                builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<ResValue>(this, value => { resourceValue = value; }));
                builder.AddAttribute(8, "ValueExpression", (Expression<Func<ResValue>>)(() => resourceValue));
                builder.AddAttribute(9, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<MultiSelectFieldSettings>(10);
                    childBuilder.AddAttribute(11, "Text", currentResource.TextField);
                    childBuilder.AddAttribute(12, "Value", currentResource.IdField);
                    childBuilder.CloseComponent();
                    // These events connect the popup open/close flag and the change handler that
                    // cascades to later levels.
                    childBuilder.OpenComponent<MultiSelectEvents<ResValue, ResItem>>(14);
                    childBuilder.AddAttribute(15, "OnOpen", EventCallback.Factory.Create<BeforeOpenEventArgs>(this, OnMultiSelectOpen));
                    childBuilder.AddAttribute(16, "OnClose", EventCallback.Factory.Create<PopupEventArgs>(this, OnMultiSelectClose));
                    childBuilder.AddAttribute(17, "ValueChange", EventCallback.Factory.Create<MultiSelectChangeEventArgs<ResValue>>(this, OnMultiselectChange));
                    childBuilder.CloseComponent();
                    childBuilder.OpenComponent<MultiSelectTemplates<ResItem>>(19);
                    // Each option shows a colour swatch, whose background colour is emitted
                    // through the data-sf-style attribute, followed by the item's text.
                    childBuilder.AddAttribute(20, "ItemTemplate", (RenderFragment<ResItem>)(context => itemBuilder =>
                    {
                        itemBuilder.OpenElement(21, "div");
                        itemBuilder.AddAttribute(22, "class", "e-resource-template");
                        itemBuilder.OpenElement(23, "div");
                        itemBuilder.AddAttribute(24, "class", "e-resource-color");
                        itemBuilder.AddAttribute(25, "data-sf-style", "background-color:" + DataUtil.GetObject(colorField, context)?.ToString());
                        itemBuilder.CloseElement();
                        itemBuilder.OpenElement(27, "div");
                        itemBuilder.AddAttribute(28, "class", "e-resource-text");
                        itemBuilder.AddContent(29, DataUtil.GetObject(textField, context));
                        itemBuilder.CloseElement();
                        itemBuilder.CloseElement();
                    }));
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            // Single-select path: the same data, binding and template as above, plus an aria-label
            // carrying the title, with OnDropDownChange handling changes.
            builder.OpenComponent<SfDropDownList<ResValue, ResItem>>(30);
            builder.AddAttribute(31, "FloatLabelType", Syncfusion.Blazor.Inputs.FloatLabelType.Always);
            builder.AddAttribute(32, "DataSource", parent.ResourceCollection[ResourceIndex].ResourceDataSource as IEnumerable<ResItem>);
            builder.AddAttribute(33, "Placeholder", currentResource.Title);
            builder.AddAttribute(34, "PopupHeight", "230px");
            builder.AddAttribute(35, "HtmlAttributes", new Dictionary<string, object>() { { "aria-label", currentResource.Title } });
            builder.AddAttribute(36, "Value", resourceValue);
            builder.AddAttribute(37, "ValueChanged", EventCallback.Factory.Create<ResValue>(this, value => { resourceValue = value; }));
            builder.AddAttribute(38, "ValueExpression", (Expression<Func<ResValue>>)(() => resourceValue));
            builder.AddAttribute(39, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<DropDownListFieldSettings>(40);
                childBuilder.AddAttribute(41, "Value", currentResource.IdField);
                childBuilder.AddAttribute(42, "Text", currentResource.TextField);
                childBuilder.CloseComponent();
                childBuilder.OpenComponent<DropDownListEvents<ResValue, ResItem>>(44);
                childBuilder.AddAttribute(45, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<ResValue, ResItem>>(this, OnDropDownChange));
                childBuilder.CloseComponent();
                childBuilder.OpenComponent<DropDownListTemplates<ResItem>>(47);
                childBuilder.AddAttribute(48, "ItemTemplate", (RenderFragment<ResItem>)(context => itemBuilder =>
                {
                    itemBuilder.OpenElement(49, "div");
                    itemBuilder.AddAttribute(50, "class", "e-resource-template");
                    itemBuilder.OpenElement(51, "div");
                    itemBuilder.AddAttribute(52, "class", "e-resource-color");
                    itemBuilder.AddAttribute(53, "data-sf-style", "background-color:" + DataUtil.GetObject(colorField, context)?.ToString());
                    itemBuilder.CloseElement();
                    itemBuilder.OpenElement(55, "div");
                    itemBuilder.AddAttribute(56, "class", "e-resource-text");
                    itemBuilder.AddContent(57, DataUtil.GetObject(textField, context));
                    itemBuilder.CloseElement();
                    itemBuilder.CloseElement();
                }));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
