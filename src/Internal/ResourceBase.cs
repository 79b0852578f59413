/*
 * Builds the resource grouping model for a schedule. It loads each configured resource's data,
 * keeps the resources the active view groups by, and builds a tree of resource header cells from
 * them. That tree is flattened into header rows with column spans, either resource-first or
 * date-first. A second flattening produces a depth-first list of tree rows with expand and
 * collapse state, and a virtual window (StartIndex, RenderedCount) slices that list or the last
 * column level. The calls build on each other in order: BindResourcesData fills
 * Parent.ResourceCollection, SetResourceCollection copies the grouped subset,
 * GenerateResourceLevels builds ResourceTreeLevel and LastResourceLevel, and CreateResourceColumn,
 * scrolling and SetResourceValues then read those lists.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Data;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the ResourceBase class.
    /// </summary>
    /// <typeparam name="T">Define the type of the schedule event or IEnumerable.</typeparam>
    public class ResourceBase<T>
    {
#pragma warning disable 1591
        /// <summary>
        /// Resources taking part in grouping for the active view, in grouping order; a resource's
        /// position here is its tree level, so GroupOrder[i], ResourceLevelIndex and
        /// FindIndexInData all count against this list.
        /// </summary>
        internal List<Resource> ResourceCollection { get; set; } = new List<Resource>();
        /// <summary>
        /// Size of the virtual window in rows or columns; 30 until SetRenderedCount sets it to 60
        /// for horizontal scrolling or to VirtualResourceCount when that is given.
        /// </summary>
        internal int RenderedCount { get; set; } = 30;
#pragma warning restore 1591

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceBase{T}"/> ResourceBase class.
        /// </summary>
        /// <param name="parent">Specifies the parent.</param>
        public ResourceBase(SfSchedule<T> parent)
        {
            // All view options, the active view and the loaded resources are read through this
            // parent, so the instance holds only derived grouping state.
            Parent = parent;
        }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets the <c>ResourceTreeLevel</c> of the ResourceBase.
        /// </summary>
#pragma warning disable 1591
        internal List<CellData> ResourceTreeLevel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets the <c>LastResourceLevel</c> of the ResourceBase.
        /// </summary>
        internal List<CellData> LastResourceLevel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets the <c>RenderedResource</c> of the ResourceBase.
        /// </summary>
        internal List<CellData> RenderedResource { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets the <c>ExpandedResources</c> of the ResourceBase.
        /// </summary>
        internal List<CellData> ExpandedResources { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets the <c>StartIndex</c> of the ResourceBase.
        /// </summary>
        internal int StartIndex { get; set; }

        /// <summary>
        /// Decides in ContentUpdate whether a scroll moves across columns of the last column level
        /// or reloads rows, and doubles RenderedCount in SetRenderedCount.
        /// </summary>
        internal bool isHorizontalScroll { get; set; }

#pragma warning restore 1591

        /// <summary>
        /// Owning scheduler, used for view options, field lookup through GetObject, rendering
        /// callbacks and delegates.
        /// </summary>
        private SfSchedule<T> Parent { get; set; }

        /// <summary>
        /// Initializes the resource data with specified data and properties.
        /// </summary>
        /// <returns>Returns a task that represents the completion of the operation.</returns>
#pragma warning disable 1591
        public async Task BindResourcesData()
        {
            // The list is replaced before loading, so binding again does not append a second copy
            // of each resource.
            Parent.ResourceCollection = new List<Resource>();
            foreach (IScheduleResources resource in Parent.ScheduleResources)
            {
                // Resources are awaited one at a time, so Parent.ResourceCollection keeps the
                // declaration order of Parent.ScheduleResources.
                await AddResourceCollection(resource);
            }
        }
#pragma warning restore 1591

        internal async Task AddResourceCollection(IScheduleResources resource)
        {
            // The `as` cast yields null when the data is not an IEnumerable<object>; such
            // resources are skipped, and so are empty ones, which moves every later resource up
            // one level.
            var data = await resource.GetData() as IEnumerable<object>;
            if (data != null && data.Any())
            {
                Parent.ResourceCollection.Add(GetResourceModel(resource, data));
            }
        }

        /// <summary>
        /// Copies the field mappings of the configured resource and attaches the loaded records as
        /// DataSource, so later code needs only this Resource model.
        /// </summary>
        private static Resource GetResourceModel(IScheduleResources resource, IEnumerable<object> resourceData)
        {
            return new Resource()
            {
                Field = resource.Field,
                Title = resource.Title,
                Name = resource.Name,
                AllowMultiple = resource.AllowMultiple,
                DataSource = resourceData,
                IdField = resource.IdField,
                TextField = resource.TextField,
                GroupIDField = resource.GroupIDField,
                ColorField = resource.ColorField,
                StartHourField = resource.StartHourField,
                EndHourField = resource.EndHourField,
                WorkDaysField = resource.WorkDaysField,
                ExpandedField = resource.ExpandedField,
                CssClassField = resource.CssClassField,
                ResourceDetails = resource.ResourceDetails
            };
        }

        /// <summary>
        /// Sets the resource collection.
        /// </summary>
#pragma warning disable 1591
        public void SetResourceCollection()
        {
            // Built separately and copied in at the end, so ResourceCollection keeps its list
            // instance while its contents change.
            List<Resource> tempCollection = new List<Resource>();
            ResourceCollection.Clear();

            // When the view names resources to group by, only those that are named and were loaded
            // are taken, in the order of Group.Resources; with Group.Resources {"Rooms","Owners"}
            // and Owners declared first, Rooms still becomes level 0. Unknown names are skipped.
            if (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length > 0 && Parent.ResourceCollection.Count > 0)
            {
                foreach (var resource in Parent.ActiveViewOptions.Group.Resources)
                {
                    var index = Parent.ResourceCollection.FindIndex((e) => e.Name == resource);
                    if (index >= 0)
                    {
                        tempCollection.Add(Parent.ResourceCollection[index]);
                    }
                }
            }
            else if (Parent.ResourceCollection.Count > 0)
            {
                // Without group names, every loaded resource groups in declaration order; this
                // aliases the parent list, but the loop below copies its items.
                tempCollection = Parent.ResourceCollection;
            }

            // Appending item by item leaves ResourceCollection a separate list, even when
            // tempCollection aliases the parent's list.
            foreach (Resource res in tempCollection)
            {
                ResourceCollection.Add(res);
            }
        }

        /// <summary>
        /// Generates resource level cells based on the provided inner dates, and optionally for timeline views.
        /// </summary>
        /// <param name="innerDates">The list of CellData representing inner dates.</param>
        /// <param name="isTimeLine">Value indicates whether headers are generated for timeline views.</param>
        /// <returns>A list of lists of CellData representing resource levels.</returns>
        internal List<List<CellData>> GenerateResourceLevels(List<CellData> innerDates, bool isTimeLine = false)
        {
            // Stays empty; timeline views get no header rows from here, only the side effects of
            // building the tree.
            List<List<CellData>> headerLevels = new List<List<CellData>>();
            // One slot per resource level, each holding the sibling lists of cells created at that
            // level in creation order; GenerateHeaderLevels walks it from the deepest level up.
            var resTreeGroup = new List<List<CellData>>[ResourceCollection.Count];
            var resourceHeaderData = ResourceCollection.ToList();
            // Collects the date cells of every leaf in leaf order; the local function below
            // captures and reassigns it.
            var lastColumnDates = new List<CellData>();
            // Creation of Tree for the resources.
            ResourceTreeLevel = CreateResourceTree(resourceHeaderData, 0).ToList();
            // The tree is built before this return runs, so ResourceTreeLevel and resTreeGroup are
            // filled even for timeline views.
            return isTimeLine ? headerLevels : GenerateHeaderLevels(resTreeGroup, lastColumnDates, innerDates);

            // Recursive builder: the first resource in the list is the current level, and for each
            // of its records the rest of the list is built as that record's children; it returns
            // the cells of the current level.
            List<CellData> CreateResourceTree(List<Resource> resources, int index, Resource? prevResource = null, object? prevResourceData = null, List<string>? prevOrder = null)
            {
                var td = new List<CellData>();
                // An empty list ends the recursion, so cells at the deepest level get an empty
                // Child list.
                Resource resource = resources.Count > 0 ? resources.First() : null;
                if (resource != null)
                {
                    List<object> groupIdData;
                    // Filter the resource data based on prevResourceData and GroupIDField if ByGroupID is enabled. Otherwise, assign all data.
                    if (prevResourceData != null && Parent.ActiveViewOptions.Group.ByGroupID)
                    {
                        // With ByGroupID, only child records whose GroupIDField equals the parent
                        // record's IdField value are kept; a parent with id 1 keeps only children
                        // whose group id is 1.
                        object id = Parent.GetObject(prevResource.IdField, prevResourceData);
                        groupIdData = FilterResourcesByGroupId(resource, resource.GroupIDField, id);
                    }
                    else
                    {
                        // Without ByGroupID, every record appears under every parent, giving a
                        // cross product: 2 parents and 3 children give 6 leaves.
                        groupIdData = resource.DataSource.ToList();
                    }

                    for (int i = 0; i < groupIdData.Count; i++)
                    {
                        // The path of ids from the root to this record; each record gets a fresh
                        // list, so sibling paths do not share items.
                        var order = new List<string>();
                        if (prevOrder != null && prevOrder.Count > 0)
                        {
                            order.AddRange(prevOrder);
                        }

                        var resData = groupIdData[i];
                        // Ids are stored as strings, and later lookups compare them with the
                        // ToString of the IdField value.
                        var id = Parent.GetObject(resource.IdField, resData).ToString();
                        if (id != null)
                        {
                            order.Add(id);
                        }

                        // reduce the remaining resources by one iteration
                        var remResources = resources.ToList();
                        // Drops the current resource from the copy so the recursive call works on
                        // the next level.
                        if (remResources.Count > 0)
                        {
                            remResources.RemoveAt(0);
                        }

                        // Children are built before this cell, so their resTreeGroup entries are
                        // added before this level's sibling list.
                        var child = CreateResourceTree(remResources, index + 1, resource, groupIdData[i], order);

                        // Create gaps when the resource tree level is class level (the single resource has been rendered in the month and timeline views).
                        if (index != 0 || child.Count != 0 || ResourceCollection.Count <= 1)
                        {
                            // The enclosing check drops a top-level record that has no children
                            // when more than one resource groups, for example a parent with no
                            // matching child records under ByGroupID.
                            var headerDates = new List<CellData>();
                            var renderDates = Parent.ActiveView.RenderDates;
                            int[] workDays = [];
                            // Date columns are made only for leaves, and each leaf gets its own
                            // set, so lastColumnDates grows by one set of date cells per leaf.
                            if (index + 1 == ResourceCollection.Count)
                            {
                                // Work days, start hour and end hour come from the leaf's record
                                // through the field names of its resource.
                                var resWorkDays = (int[])Parent.GetObject(resource.WorkDaysField, resData);
                                var resStartHour = Parent.GetObject(resource.StartHourField, resData);
                                var resEndHour = Parent.GetObject(resource.EndHourField, resData);
                                if (resWorkDays != null && resWorkDays.Length > 0)
                                {
                                    // A leaf with its own work days gets its own render dates and
                                    // date slots, so leaves can span different numbers of columns.
                                    renderDates = Parent.ActiveView.GenerateRenderDates(resWorkDays);
                                    workDays = resWorkDays;
                                    headerDates = Parent.ActiveView.GetDateSlots(renderDates, resWorkDays, Parent.WorkHours.Start, Parent.WorkHours.End);
                                }
                                else
                                {
                                    workDays = Parent.ActiveViewOptions.WorkDays;
                                    // Clones keep the GroupOrder and hours stamped in
                                    // GenerateCustomHours from reaching the shared innerDates
                                    // cells or another leaf's columns.
                                    headerDates = innerDates.Select(x => x.Clone() as CellData).ToList();
                                }

                                // Hours are overwritten only where the record supplies them;
                                // otherwise the cells keep the hours they already carry.
                                var headerDatesWithCustomHours = GenerateCustomHours(headerDates, resStartHour != null ? resStartHour.ToString() : null, resEndHour != null ? resEndHour.ToString() : null, order);

                                // Appending in leaf order lets GenerateHeaderLevels assign each
                                // consecutive run of these cells to one leaf.
                                lastColumnDates = lastColumnDates.Concat(headerDatesWithCustomHours).ToList();
                            }

                            // A missing CSS class or expanded value leaves the cell without a
                            // class, and treats it as expanded.
                            var cssClass = Parent.GetObject(resource.CssClassField, resData);
                            var isExpanded = Parent.GetObject(resource.ExpandedField, resData);
                            // When grouping by date each resource takes one column under each
                            // date; otherwise a leaf spans its date cells, and a parent's value
                            // here is 0 because headerDates is empty, until GenerateHeaderLevels
                            // sums its children.
                            CellData resTd = new CellData()
                            {
                                Type = ElementType.ResourceHeader,
                                ClassName = new List<string> { "e-resource-cells" },
                                ResourceLevelIndex = index,
                                GroupOrder = order,
                                Resource = resource,
                                ResourceData = resData,
                                ColSpan = Parent.ActiveViewOptions.Group.ByDate ? 1 : headerDates.Count,
                                RenderDates = renderDates,
                                WorkDays = workDays,
                                CssClass = cssClass != null ? cssClass.ToString() : null,
                                Child = child,
                                IsExpanded = isExpanded == null || (bool)isExpanded
                            };

                            // Only records that pass the gap check become cells, so td can hold
                            // fewer cells than groupIdData has records.
                            td.Add(resTd);
                        }
                    }

                    // Created on first visit so each level gets a slot even when all of its cells
                    // are filtered out.
                    if (resTreeGroup[index] == null)
                    {
                        resTreeGroup[index] = new List<List<CellData>>();
                    }

                    // Only non-empty sibling lists are stored; GenerateHeaderLevels pairs the k-th
                    // stored list at level i+1 with the k-th cell at level i.
                    if (td.Count > 0)
                    {
                        resTreeGroup[index].Add(td);
                    }

                    return td;
                }

                // Reached only when no resource is left.
                return new List<CellData>();
            }
        }

        /// <summary>
        /// An exact, case-sensitive "equal" filter on one field, run through DataOperations over
        /// the resource's records and copied into a new list.
        /// </summary>
        private static List<object> FilterResourcesByGroupId(Resource resource, string field, object id)
        {
            List<Syncfusion.Blazor.Data.WhereFilter> queryFilter = new List<Syncfusion.Blazor.Data.WhereFilter>();
            queryFilter.Add(new Syncfusion.Blazor.Data.WhereFilter { Field = field, value = id, IgnoreCase = false, Operator = "equal" });
            return DataOperations.PerformFiltering(resource.DataSource, queryFilter, "and").ToList();
        }

        /// <summary>
        /// Changes the given cells in place and returns the same list; every cell gets the same
        /// groupOrder instance, and hours change only when a value is given.
        /// </summary>
        private static List<CellData> GenerateCustomHours(List<CellData> renderDates, string? startHour, string? endHour, List<string>? groupOrder = null)
        {
            var dates = renderDates;
            foreach (var date in dates)
            {
                if (startHour != null)
                {
                    date.StartHour = ScheduleUtils.GetStartEndTime(startHour);
                }
                if (endHour != null)
                {
                    date.EndHour = ScheduleUtils.GetStartEndTime(endHour);
                }
                if (groupOrder != null)
                {
                    date.GroupOrder = groupOrder;
                }
            }

            return dates;
        }

        /// <summary>
        /// Turns the tree into header rows: it fills parent column spans from the bottom up, then
        /// lays out either resource rows above date cells, or a date row above resource rows
        /// repeated per date.
        /// </summary>
        private List<List<CellData>> GenerateHeaderLevels(List<List<CellData>>[] resTreeGroup, List<CellData> lastColumnDates, List<CellData> headerDates)
        {
            // One row per resource level, indexed by ResourceLevelIndex.
            var dateHeaderLevels = new List<CellData>[ResourceCollection.Count];

            // Update the ColSpan of each resource using its child's ColSpan, the sum of child's ColSpan determines the number of columns a resource headers spans.
            for (int i = resTreeGroup.Length - 1; i >= 0; i--)
            {
                // Counts cells across all sibling lists at level i, which is the index of the
                // matching child list at level i+1.
                var position = 0;
                foreach (var item in resTreeGroup[i])
                {
                    foreach (var resTd in item)
                    {
                        // check if a child level exits to compute the ColSpan
                        if (i + 1 >= 0 && i + 1 < resTreeGroup.Length)
                        {
                            // A cell whose child list is missing is skipped entirely: it keeps its
                            // ColSpan, gets no GroupIndex, is not added to a row, and does not
                            // advance position.
                            if (resTreeGroup.ElementAtOrDefault(i + 1) == null || resTreeGroup[i + 1].ElementAtOrDefault(position) == null)
                            {
                                continue;
                            }

                            // This block runs only below the deepest level; leaves keep the
                            // ColSpan set when they were created.
                            var childTRList = resTreeGroup[i + 1][position];
                            var childColSpan = 0;
                            foreach (var childTd in childTRList)
                            {
                                var groupId = Parent.GetObject(childTd.Resource.GroupIDField, childTd.ResourceData);
                                var id = Parent.GetObject(resTd.Resource.IdField, resTd.ResourceData);
                                // Without ByGroupID every child in the list counts; with it only
                                // children whose group id equals this cell's id. With 2 parents, 3
                                // leaves each and 7 date columns per leaf, each parent spans 21.
                                if (!Parent.ActiveViewOptions.Group.ByGroupID || (Parent.ActiveViewOptions.Group.ByGroupID && groupId.Equals(id)))
                                {
                                    // ColSpan is stored loosely typed, so it is converted with the
                                    // invariant culture before adding.
                                    childColSpan += Convert.ToInt32(childTd.ColSpan, CultureInfo.InvariantCulture);
                                }
                            }

                            resTd.ColSpan = childColSpan;
                        }

                        // GroupIndex is the cell's position within its level; for leaves it is the
                        // group index used by the rest of the scheduler.
                        resTd.GroupIndex = position;
                        position++;

                        var index = Convert.ToInt32(resTd.ResourceLevelIndex, CultureInfo.InvariantCulture);
                        // Levels are visited from the deepest up, but each row is filled left to
                        // right.
                        dateHeaderLevels[index] = dateHeaderLevels[index] ?? new List<CellData>();
                        dateHeaderLevels[index].Add(resTd);
                    }
                }
            }

            // Keeps a copy of the leaf row; CreateResourceColumn later replaces it with the
            // flattened tree rows.
            LastResourceLevel = dateHeaderLevels[dateHeaderLevels.Length - 1].ToList();
            // Resource-first layout, and also a horizontal TimelineYear view even when grouping by
            // date: resource rows come first, then all date cells.
            if (!Parent.ActiveViewOptions.Group.ByDate || (Parent.CurrentView == View.TimelineYear && Parent.ActiveViewOptions.Orientation == Orientation.Horizontal))
            {
                // Each leaf claims ColSpan consecutive date cells; leaves with ColSpan 7 tag cells
                // 0–6 with group 0 and cells 7–13 with group 1. lastColumnDates must hold at least
                // the sum of the leaf spans.
                int index = 0;
                foreach (var resTd in LastResourceLevel)
                {
                    for (int j = 0; j < resTd.ColSpan; j++)
                    {
                        lastColumnDates[index].GroupIndex = resTd.GroupIndex;
                        lastColumnDates[index].ResourceData = resTd.ResourceData;
                        index++;
                    }
                }
                var levels = dateHeaderLevels.ToList();
                levels.Add(lastColumnDates);
                return levels;
            }

            // Date-first layout: one row per resource level, each holding a copy of that level for
            // every date.
            var dateHeaderLevelsByDate = new List<CellData>[ResourceCollection.Count];
            var levelsByDate = dateHeaderLevels.ToList();
            // Hiding non-working days drops columns per leaf, so that layout is built separately.
            if (Parent.ActiveViewOptions.Group.HideNonWorkingDays)
            {
                return GenerateByDateHeaderLevels(dateHeaderLevelsByDate, levelsByDate, headerDates);
            }

            // The sum of the top level's spans; when grouping by date leaves span 1, so 2 parents
            // with 3 leaves each give 6, and each date header spans 6 columns.
            int colSpan = 0;
            foreach (var resTd in levelsByDate.First())
            {
                colSpan += Convert.ToInt32(resTd.ColSpan, CultureInfo.InvariantCulture);
            }
            var daysHeaderLevel = new List<CellData>();
            // The date cells are changed in place and reused as the top row.
            foreach (var date in headerDates)
            {
                date.ColSpan = colSpan;
                daysHeaderLevel.Add(date);
                for (var j = 0; j < levelsByDate.Count; j++)
                {
                    // Clones keep the per-date Date, hours and WorkDays from reaching the copies
                    // under other dates; ResourceData is read from the source cell.
                    List<CellData> dateTdCollection = levelsByDate[j].Select(x => x.Clone() as CellData).ToList();
                    if (j == levelsByDate.Count - 1)
                    {
                        for (var dateindex = 0; dateindex < dateTdCollection.Count; dateindex++)
                        {
                            dateTdCollection[dateindex].ResourceData = levelsByDate[j][dateindex].ResourceData;
                            // The leaf record's work days win; otherwise the date cell's work days
                            // apply.
                            dateTdCollection[dateindex].WorkDays = (Parent.GetObject(dateTdCollection[dateindex].Resource.WorkDaysField, dateTdCollection[dateindex].ResourceData) as int[]) ?? date.WorkDays;
                            // Stamps this date on the leaf copy, and takes the record's hours or
                            // falls back to the date's hours.
                            SetResourceDetails(dateTdCollection[dateindex], date.Date, date.StartHour, date.EndHour);
                        }
                    }
                    else
                    {
                        for (var dateindex = 0; dateindex < dateTdCollection.Count; dateindex++)
                        {
                            dateTdCollection[dateindex].ResourceData = levelsByDate[j][dateindex].ResourceData;
                        }
                    }

                    if (dateHeaderLevelsByDate[j] == null)
                    {
                        dateHeaderLevelsByDate[j] = new List<CellData>();
                    }

                    // With 7 dates and 6 leaves the leaf row ends up with 42 cells, each group's
                    // copies in date order.
                    dateHeaderLevelsByDate[j] = dateHeaderLevelsByDate[j].Concat(dateTdCollection).ToList();
                }
            }

            var newLevels = dateHeaderLevelsByDate.ToList();
            // The date row goes first, so level 0 holds dates and levels 1 to n hold resources.
            newLevels.Insert(0, daysHeaderLevel);
            return newLevels;
        }

        /// <summary>
        /// Date-first layout without non-working days: a leaf gets a column under a date only when
        /// it works on that weekday, and parent cells for the date grow by one per working leaf.
        /// </summary>
        private List<List<CellData>> GenerateByDateHeaderLevels(List<CellData>[] dateHeaderLevels, List<List<CellData>> levels, List<CellData> headerDates)
        {
            var daysHeaderLevel = new List<CellData>();
            // The leaf row; its index doubles as the key of levelsStateManager and matches
            // LastResourceLevel positions.
            var bottomLevel = levels.Last();
            // Directory that holds a list of DateTime values for each LastLevel resource group.
            var levelsStateManager = new Dictionary<int, List<DateTime>>();

            // Header dates are taken in order, which fixes the left-to-right order of every row
            // built here.
            foreach (var headerDate in headerDates)
            {
                // Number of leaves working on this date; it becomes the date header's span.
                int tdCount = 0;
                // To pass the WorkDays value.
                for (var bottomLevelIndex = 0; bottomLevelIndex < bottomLevel.Count; bottomLevelIndex++)
                {
                    CellData bottomLevelTd = bottomLevel[bottomLevelIndex];
                    // DayOfWeek counts from Sunday as 0; for a Saturday (6), a leaf working 1–5 is
                    // skipped and a leaf working 1–6 gets a column.
                    if (((bottomLevelTd.WorkDays != null && bottomLevelTd.WorkDays.Contains((int)headerDate.Date.Value.DayOfWeek))) || (bottomLevelTd.WorkDays == null && Parent.ActiveViewOptions.WorkDays.Contains((int)headerDate.Date.Value.DayOfWeek)))
                    {
                        // A clone per date, so stamping the date and hours does not change the
                        // source leaf or its copies under other dates.
                        var resTd = bottomLevelTd.Clone() as CellData;
                        if (resTd != null)
                        {
                            SetResourceDetails(resTd, headerDate.Date, headerDate.StartHour, headerDate.EndHour);
                        }

                        // Each level below the leaf row gets its matching ancestor cell for this
                        // date, so resource rows stay aligned with the leaf columns.
                        for (var levelIndex = 0; levelIndex < levels.Count; levelIndex++)
                        {
                            if (dateHeaderLevels[levelIndex] == null)
                            {
                                dateHeaderLevels[levelIndex] = new List<CellData>();
                            }

                            // At the leaf row the column is added and the leaf's dates for this
                            // weekday are recorded.
                            if (levelIndex == levels.Count - 1)
                            {
                                if (!levelsStateManager.TryGetValue(bottomLevelIndex, out var dates))
                                {
                                    dates = new List<DateTime>();
                                    levelsStateManager[bottomLevelIndex] = dates;
                                }

                                // Every render date on the same weekday is added; over a two-week
                                // range a Monday header adds both Mondays.
                                var workingDates = resTd.RenderDates.FindAll(x => x.DayOfWeek == headerDate.Date.Value.DayOfWeek).ToList();
                                dates.AddRange(workingDates);

                                dateHeaderLevels[levelIndex].Add(resTd);
                                tdCount++;
                            }
                            else
                            {
                                // Movable and fixed resource group or single resource.
                                var filteredResource = levels[levelIndex].FirstOrDefault(x => x.GroupOrder[levelIndex] == resTd.GroupOrder[levelIndex]);
                                // The first cell of this level whose path id at this level matches
                                // the leaf's path is taken as the leaf's ancestor.
                                if (filteredResource != null)
                                {
                                    // Updated the ColSpan value for an existing resource cell (movable and fixed resource).
                                    int index = dateHeaderLevels[levelIndex].FindIndex(x => x.Date == headerDate.Date && x.GroupIndex == filteredResource.GroupIndex);
                                    // An existing cell for this ancestor and date is widened by
                                    // one, otherwise a new cell with span 1 is made; a parent with
                                    // two leaves working Monday ends with one Monday cell spanning
                                    // 2.
                                    if (index > -1)
                                    {
                                        var td = dateHeaderLevels[levelIndex][index];

                                        // A null span stays null.
                                        td.ColSpan = (td.ColSpan != null) ? (td.ColSpan + 1) : null;
                                    }
                                    // Create a cell for a resource with its dates, colSpan, and resourceData (for fixed and movable resource groups).
                                    else
                                    {
                                        // A clone carries this date so the same ancestor gets
                                        // separate cells for each date.
                                        CellData? tr = filteredResource.Clone() as CellData;
                                        if (tr != null)
                                        {
                                            tr.Date = headerDate.Date;
                                            tr.ColSpan = 1;

                                            dateHeaderLevels[levelIndex].Add(tr);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // A date on which no leaf works gets no header cell at all.
                if (tdCount != 0)
                {
                    // Add resource headers in allow non-working days based on the same colspan as no-resource view's date headers.
                    headerDate.ColSpan = tdCount;
                    daysHeaderLevel.Add(headerDate);
                }
            }

            // Update each resource cell's dates from level 0 to LastResourceLevel (Resource headers works only till LastResourceLevel).
            for (int i = 0; i < LastResourceLevel.Count; i++)
            {
                // Leaves that work on no header date have no entry and keep their RenderDates.
                if (levelsStateManager.TryGetValue(i, out var dates))
                {
                    // Dates were gathered weekday by weekday, so they are sorted by time before
                    // being stored.
                    LastResourceLevel[i].RenderDates = dates.OrderBy(x => x.Ticks).ToList();
                }
            }

            // Same shape as the other date-first result: the date row first, then the resource
            // rows.
            var newLevels = dateHeaderLevels.ToList();
            newLevels.Insert(0, daysHeaderLevel);
            return newLevels;
        }

        /// <summary>
        /// Sets resource details for a specific cell, including date, start hour, and end hour.
        /// If resource-specific details are unavailable, use the provided fallback values.
        /// </summary>
        /// <param name="resTd">An instance of CellData representing a resource cell.</param>
        /// <param name="date">The date to be set for the resource.</param>
        /// <param name="startHour">The fallback start hour in case the resource-specific value is unavailable.</param>
        /// <param name="endHour">The fallback end hour in case the resource-specific value is unavailable.</param>
        private void SetResourceDetails(CellData resTd, DateTime? date, DateTime? startHour, DateTime? endHour)
        {
            // Resource-specific hours win, and the given values are used only when the record
            // leaves the field empty.
            resTd.Date = date;
            var resStartHour = Parent.GetObject(resTd.Resource.StartHourField, resTd.ResourceData);
            var resEndHour = Parent.GetObject(resTd.Resource.EndHourField, resTd.ResourceData);
            resTd.StartHour = resStartHour != null ? ScheduleUtils.GetStartEndTime(resStartHour.ToString()) : startHour;
            resTd.EndHour = resEndHour != null ? ScheduleUtils.GetStartEndTime(resEndHour.ToString()) : endHour;
        }

        /// <summary>
        /// Creates the resource column.
        /// </summary>
#pragma warning restore 1591
        /// <param name="index">Specifies the index.</param>
        /// <param name="isRefresh">Specifies the isrefresh.</param>
        public void CreateResourceColumn(int? index = null, bool isRefresh = true)
        {
            // Passing isRefresh false keeps the current rows and only reapplies the window and
            // classes.
            if (isRefresh)
            {
                // Rebuilds the flattened rows, toggling the row at index when one is given.
                RenderedResource = GenerateResourceTreeData(index);
            }
            // With virtual scrolling only expanded rows count, and only a window of them is shown.
            if (Parent.ActiveViewOptions.AllowVirtualScrolling)
            {
                SetExpandedResources();
                // With 100 expanded rows, StartIndex 40 and RenderedCount 30, rows 40–69 render;
                // with 30 or fewer rows all render.
                RenderedResource = ExpandedResources.Count > RenderedCount ? ExpandedResources.Skip(StartIndex).Take(RenderedCount).ToList() : ExpandedResources;
            }

            // Adds the level class and indent that HideResourceRows relies on.
            UpdateResourceData();

            // Hide child levels based on row header index, if ResourceCollection has more than one data
            HideResourceRows();
        }

        /// <summary>
        /// Walks the flattened rows; a collapsed row keeps its own place but skips its descendants
        /// by InternalFields.Count, so a collapsed row 3 with Count 4 makes row 8 the next one
        /// visited. The class list is reset, and UpdateResourceData adds the level class back.
        /// </summary>
        private void SetExpandedResources()
        {
            List<CellData> expandedResources = new List<CellData>();
            for (int i = 0; i < LastResourceLevel.Count; i++)
            {
                var classCount = LastResourceLevel[i].InternalFields.Count;
                LastResourceLevel[i].ClassName = new List<string> { "e-resource-cells" };
                expandedResources.Add(LastResourceLevel[i]);
                if (!LastResourceLevel[i].IsExpanded && classCount > 0)
                {
                    i += classCount;
                }
            }

            ExpandedResources = expandedResources;
        }

        /// <summary>
        /// Marks descendants of collapsed parent rows hidden instead of removing them; it checks
        /// the e-parent-node class, so it must run after UpdateResourceData.
        /// </summary>
        private void HideResourceRows()
        {
            if (ResourceCollection.Count > 1)
            {
                for (int i = 0; i < LastResourceLevel.Count; i++)
                {
                    bool expanded = LastResourceLevel[i].IsExpanded;
                    if (LastResourceLevel[i].ClassName.Contains("e-parent-node") && !expanded)
                    {
                        // The Count rows directly after a parent are its descendants in
                        // depth-first order.
                        for (int j = i + 1; j <= i + LastResourceLevel[i].InternalFields.Count; j++)
                        {
                            LastResourceLevel[j].InternalFields.HiddenRowClass = "e-hidden";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the multi-level resource headers.
        /// </summary>
        /// <param name="clickedIndex">Specifies the clicked index.</param>
#pragma warning disable 1591
        internal List<CellData> GenerateResourceTreeData(int? clickedIndex = null)
        {
            List<CellData> resTreeColl = new List<CellData>();
            // Shared by every root, so row numbers keep counting from one root to the next.
            int groupIndex = 0;

            for (int k = 0; k < ResourceTreeLevel.Count; k++)
            {
                // Starts at 1 for each root and counts every row visited under it; under ByGroupID
                // a root uses it as its row span.
                int levelCount = 1;
                // Dictionary to store level data with unique parent node level ID and expanded child node count.
                Dictionary<int?, int> dict = new Dictionary<int?, int>();
                // The root's ResourceLevelIndex is the starting depth key, 0 for top-level cells.
                TreeHandler(ResourceTreeLevel[k], 0, ResourceTreeLevel[k].ResourceLevelIndex);

                void TreeHandler(CellData resource, int index, int? levelId)
                {
                    // Only the row whose running number equals clickedIndex changes state.
                    if (clickedIndex != null && clickedIndex == groupIndex)
                    {
                        resource.IsExpanded = !resource.IsExpanded;
                    }

                    // Keyed by depth; the search is depth first, and each entry is removed before
                    // a sibling at that depth adds its own.
                    if (!Parent.ActiveViewOptions.Group.ByGroupID && resource.Child != null && resource.Child.Count > 0)
                    {
                        dict.Add(levelId, resource.Child.Count);
                    }

                    // A new row cell, so changing classes or the window does not touch the tree;
                    // it takes the view's work days when the resource has none.
                    var tdObj = new CellData
                    {
                        Type = ElementType.ResourceHeader,
                        ClassName = new List<string> { "e-resource-cells" },
                        GroupOrder = resource.GroupOrder,
                        Resource = resource.Resource,
                        ResourceLevelIndex = index,
                        ResourceData = resource.ResourceData,
                        InternalFields = new ResourceInternalFields(),
                        GroupIndex = groupIndex,
                        IsExpanded = resource.IsExpanded,
                        WorkDays = resource.WorkDays != null && resource.WorkDays.Length > 0 ? resource.WorkDays : Parent.ActiveViewOptions.WorkDays
                    };

                    resTreeColl.Add(tdObj);
                    // Counted before recursing, so a parent's number comes before its children's.
                    groupIndex++;

                    // One plus the number of direct children.
                    var spannedLevel = 1;
                    for (int i = 0; i < resource.Child?.Count; i++)
                    {
                        var data = resource.Child[i];
                        TreeHandler(data, index + 1, levelId + 1);
                        spannedLevel++;
                        levelCount++;
                    }

                    var nestedLevelCount = spannedLevel;
                    // Assigning the colspan for child nodes.
                    if (resource.Child == null || resource.Child.Count == 0)
                    {
                        // Leaves get Count 0.
                        nestedLevelCount = 1;
                    }
                    // Assigning the colspan for parent node at the root level when grouping is set to `ByGroupID`.
                    else if (resource.ResourceLevelIndex == 0 && Parent.ActiveViewOptions.Group.ByGroupID)
                    {
                        // A root under ByGroupID counts every descendant row; lower parents under
                        // ByGroupID count only their direct children.
                        nestedLevelCount = levelCount;
                    }
                    // Assigning the colspan for parent node when grouping is not set to `ByGroupID`.
                    else if (!Parent.ActiveViewOptions.Group.ByGroupID)
                    {
                        if (levelId != 0)
                        {
                            // Store the parent node child level count in a dictionary using the parent node level ID and the sum of all the child node's expanded child nodes' count.
                            dict[levelId - 1] = dict[levelId - 1] + dict[levelId];
                        }

                        // Direct children plus descendants already added; the entry is then
                        // cleared for the next sibling.
                        nestedLevelCount = dict[levelId] + 1;
                        dict.Remove(levelId);
                    }

                    tdObj.InternalFields.Count = nestedLevelCount - 1;
                    // The icon class follows the possibly toggled expanded state.
                    tdObj.InternalFields.TreeIconClass = tdObj.IsExpanded ? "e-resource-tree-icon e-resource-collapse" : "e-resource-tree-icon e-resource-expand";
                }
            }

            // LastResourceLevel now holds every tree row in depth-first order, not only leaves;
            // later window, hide and header-text logic indexes this list.
            LastResourceLevel = resTreeColl;

            return resTreeColl;
        } 
#pragma warning restore 1591

        /// <summary>
        /// Updates the resource data.
        /// </summary>
        private void UpdateResourceData()
        {
            // The level comes from the resource name; the deepest level gets e-child-node and all
            // others e-parent-node.
            for (int i = 0; i < RenderedResource.Count; i++)
            {
                int index = FindIndexInData(RenderedResource[i].Resource.Name);
                string levelClass = index == ResourceCollection.Count - 1 ? "e-child-node" : "e-parent-node";
                ScheduleUtils.AddOrSkip(RenderedResource[i].ClassName, levelClass);

                // Update tree icon and padding value
                RenderedResource[i].InternalFields.IconLeft = (index * 25).ToString() + "px";
            }
        }

        /// <summary>
        /// Linear search by name; -1 for an unknown name, which gives an IconLeft of "-25px".
        /// </summary>
        private int FindIndexInData(string name)
        {
            for (int i = 0; i < ResourceCollection.Count; i++)
            {
                if (ResourceCollection[i].Name == name)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Render resource header text.
        /// </summary>
#pragma warning disable 1591
        public List<string> RenderResourceHeaderText()
        {
            // Returns the text of each record on the path of the current group row, one entry per
            // level.
            List<string> data = new List<string>();
            if (Parent.UIStateValues.GroupIndex >= Parent.ResourceBase.LastResourceLevel.Count)
            {
                // An out-of-range index, for example after the rows shrink, falls back to the
                // first row.
                Parent.UIStateValues.GroupIndex = 0;
            }
            var td = LastResourceLevel[Parent.UIStateValues.GroupIndex];
            for (var i = 0; i < td.GroupOrder.Count; i++)
            {
                // Level i of the path maps to the i-th grouped resource, and its record is found
                // by string id.
                Resource resource = ResourceCollection[i];
                var resourceData = resource.DataSource.FirstOrDefault(resData => Parent.GetObject(resource.IdField, resData).ToString() == td.GroupOrder[i]);
                data.Add((string)Parent.GetObject(resource.TextField, resourceData));
            }

            return data;
        }
#pragma warning restore 1591

        /// <summary>
        /// Build the resource tree
        /// </summary>
#pragma warning disable 1591
        public List<ResourceDetails> ResourceTree()
        {
            // A tree of ResourceDetails whose ids mark the path: roots are "1", "2", and the first
            // child of root 2 is "2-1".
            List<ResourceDetails> result = new List<ResourceDetails>();
            if (ResourceTreeLevel == null)
            {
                return result;
            }
            for (int i = 0; i < ResourceTreeLevel.Count; i++)
            {
                result.Add(TreeHandler(ResourceTreeLevel[i], 0, (i + 1).ToString(CultureInfo.InvariantCulture)));
            }

            ResourceDetails TreeHandler(CellData resource, int index, string levelId)
            {
                // Depth picks the resource that supplies the text field.
                var info = ResourceCollection[index];
                var item = new ResourceDetails
                {
                    ResourceId = levelId,
                    ResourceName = (string)Parent.GetObject(info.TextField, resource.ResourceData),
                    ResourceData = resource.ResourceData,
                    Index = index,
                    GroupIndex = resource.GroupIndex,
                };

                // Only parents get a child list and are marked expanded; a leaf is selected only
                // when its GroupIndex is 0.
                if (resource.Child.Count > 0)
                {
                    item.Expanded = true;
                    item.ResourceChild = new List<ResourceDetails>();
                }

                // Numbers children from 1 within each parent.
                var groupIndex = 1;
                foreach (var data in resource.Child)
                {
                    item.ResourceChild.Add(TreeHandler(data, index + 1, levelId + "-" + groupIndex.ToString()));
                    groupIndex++;
                }

                // to avoid multiple selection while nodes are expanded.
                item.Selected = resource.Child.Count == 0 && resource.GroupIndex == 0;
                return item;
            }

            return result;
        }
#pragma warning restore 1591

        /// <summary>
        /// Sets resource values.
        /// </summary>
        /// <param name="eventObj">Specifies the eventobj.</param>
        /// <param name="groupIndex">Specifies the groupindex value.</param>
#pragma warning disable 1591
        public void SetResourceValues(T eventObj, int? groupIndex = null)
        {
            // Without an explicit index, adaptive mode uses the current group and other modes use
            // group 0.
            if (groupIndex == null)
            {
                groupIndex = Parent.UIStateValues.IsGroupAdaptive ? Parent.UIStateValues.GroupIndex : 0;
            }

            if ((Parent.ActiveViewOptions.Group.Resources is not null) && (Parent.ActiveViewOptions.Group.Resources.Length != 0))
            {
                // The row's path gives one id per level; ids ["1","3"] set the first resource's
                // field from record 1 and the second's from record 3.
                List<string> groupOrder = LastResourceLevel[groupIndex.Value].GroupOrder;
                for (var i = 0; i < ResourceCollection.Count; i++)
                {
                    var field = ResourceCollection[i].Field;
                    object resourceData;
                    // A shorter path, such as a parent row's, sets only the levels it has.
                    if (groupOrder.Count > i && groupOrder[i] != null)
                    {
                        resourceData = ResourceCollection[i].DataSource.FirstOrDefault(resData => Parent.GetObject(ResourceCollection[i].IdField, resData).ToString() == groupOrder[i]);
                        UpdateResourceValues(eventObj, i, resourceData, field);
                    }
                }

                // Grouped values are final; the ungrouped default below is skipped.
                return;
            }
            // Without grouping, the first record of each resource is used.
            if (Parent.ResourceCollection.Count > 0)
            {
                for (var i = 0; i < ResourceCollection.Count; i++)
                {
                    var field = ResourceCollection[i].Field;
                    var resourceData = ResourceCollection[i].DataSource.FirstOrDefault();
                    UpdateResourceValues(eventObj, i, resourceData, field);
                }
            }
        } 
#pragma warning restore 1591

        /// <summary>
        /// Writes the record's id into the event's field; dynamic objects are set by name and plain
        /// objects by reflection.
        /// </summary>
        private void UpdateResourceValues(T eventObj, int index, object resourceData, string field)
        {
            var type = eventObj?.GetType();
            var resValue = Parent.GetObject(ResourceCollection[index].IdField, resourceData);
            // A multi-value resource in a group that allows editing stores the id as a one-element
            // array.
            if (ResourceCollection[index].AllowMultiple && Parent.ActiveViewOptions.Group.AllowGroupEdit)
            {
                if (type == typeof(ExpandoObject) || (type != null && type.IsSubclassOf(typeof(DynamicObject))))
                {
                    eventObj.SetValueToIDynamicMetaObject(field, resValue);
                }
                else
                {
                    var propertyInfo = type.GetProperty(field);
                    // Activator with an array type and length 1 makes an array of one element, so
                    // an int[] property receives new int[1] holding the id.
                    var array = (Array?)Activator.CreateInstance(propertyInfo.PropertyType, 1);
                    array?.SetValue(resValue, 0);
                    type.GetProperty(field)?.SetValue(eventObj, array);
                }
            }
            else
            {
                if (type == typeof(ExpandoObject) || (type != null && type.IsSubclassOf(typeof(DynamicObject))))
                {
                    eventObj.SetValueToIDynamicMetaObject(field, resValue);
                }
                else
                {
                    // A type without the property is left unchanged because of the
                    // null-conditional calls.
                    type?.GetProperty(field)?.SetValue(eventObj, resValue);
                }
            }
        }

        /// <summary>
        /// Displays the spinner loader and triggers an appropriate update based on resource loading when scrolling.
        /// </summary>
        /// <param name="index">The new starting index of the section whose resource value is to be fetched.</param>
        /// <param name="updateHeight">If true calculates the row height.</param>
        /// <returns>Task.</returns>
#pragma warning disable 1591
        public async Task ContentUpdate(int index, bool updateHeight = false)
        {
            // The previous start is kept, so an unchanged window can be undone.
            int startIndex = StartIndex;
            StartIndex = index;
            if (isHorizontalScroll)
            {
                // Taken after StartIndex changes, so it is the window at the new position.
                var lastLevelCol = GetLastColLevels();
                // When the first and last visible items match ExpandedResources by date when
                // grouping by date, or by group index otherwise, nothing new came into view, so
                // the old start is restored and rendering is skipped.
                if ((Parent.ActiveViewOptions.Group.ByDate &&
                    lastLevelCol.First().Date.Value.Date == ExpandedResources.First().Date.Value.Date &&
                    lastLevelCol.Last().Date.Value.Date == ExpandedResources.Last().Date.Value.Date) ||
                    (!Parent.ActiveViewOptions.Group.ByDate &&
                    lastLevelCol.First().GroupIndex == ExpandedResources.First().GroupIndex &&
                    lastLevelCol.Last().GroupIndex == ExpandedResources.Last().GroupIndex))
                {
                    StartIndex = startIndex;
                    return;
                }

                // Spinner and start handler first, then a re-render of the active view, then the
                // stop handler, which reloads event data.
                await this.TriggerScrollStartEvent();
                await Parent.ActiveView.CallStateHasChanged();
                await this.TriggerScrollStopEvent();
            }
            else
            {
                await this.TriggerScrollStartEvent();
                // A vertical scroll rebuilds the content, then stop handling, then the script
                // callback with updateHeight, then clears the resource-scroll flag.
                await Parent.UpdateContent();
                await this.TriggerScrollStopEvent();
                await Parent.InvokeMethod("sfBlazor.Schedule.scrollContentReady", Parent.dataId, updateHeight);
                Parent.IsResourceScroll = false;
            }
        }
#pragma warning restore 1591

        private async Task TriggerScrollStartEvent()
        {
            // The spinner shows even when no start handler is set.
            await Parent.ShowSpinnerAsync();
            if (this.Parent.Delegates?.OnVirtualScrollStart != null)
            {
                // EndDate is one tick before the midnight after the last render date, so the whole
                // last day is covered.
                ScrollEventArgs<T> args = new ScrollEventArgs<T>
                {
                    StartDate = Parent.ActiveView.RenderDates.FirstOrDefault(),
                    EndDate = Parent.ActiveView.RenderDates.LastOrDefault().AddDays(1).AddTicks(-1),
                    StartIndex = RenderedResource.First().GroupIndex.Value,
                    EndIndex = RenderedResource.Last().GroupIndex.Value,
                    ResourceData = RenderedResource.Select(x => x.ResourceData).ToList()
                };
                await this.Parent.Delegates.OnVirtualScrollStart.InvokeAsync(args);
            }
        }

        private async Task TriggerScrollStopEvent()
        {
            // Stays null unless a stop handler runs and sets EventData.
            IEnumerable<T> eventData = null;
            if (this.Parent.Delegates?.OnVirtualScrollStop != null)
            {
                ScrollEventArgs<T> args = new ScrollEventArgs<T>
                {
                    StartDate = Parent.ActiveView.RenderDates.FirstOrDefault(),
                    EndDate = Parent.ActiveView.RenderDates.LastOrDefault().AddDays(1).AddTicks(-1),
                    StartIndex = RenderedResource.First().GroupIndex.Value,
                    EndIndex = RenderedResource.Last().GroupIndex.Value,
                    ResourceData = RenderedResource.Select(x => x.ResourceData).ToList()
                };
                await this.Parent.Delegates.OnVirtualScrollStop.InvokeAsync(args);
                eventData = args.EventData;
            }

            // With lazy loading, events from the handler feed the view directly; otherwise the
            // data manager is refreshed. Without lazy loading, the view redraws with no new data.
            if (Parent.ActiveViewOptions.EnableLazyLoading)
            {
                if (eventData != null && Parent.ActiveView != null)
                {
                    await Parent.ActiveView.DataReady((IEnumerable<object>)eventData);
                }
                else
                {
                    await Parent.EventBase.RefreshDataManager();
                }
            }
            else
            {
                await Parent.ActiveView.DataReady(null);
            }
        }

        /// <summary>
        /// Pads the path to one entry per grouped resource; three resources and path ["1"] give
        /// ["1", null, null].
        /// </summary>
        internal List<object> GetGroupOrder(CellData resource)
        {
            var groupOrder = new List<object>();
            for (var i = 0; i < Parent.ResourceBase.ResourceCollection.Count; i++)
            {
                var resId = resource.GroupOrder.Count <= i ? null : resource.GroupOrder[i];
                groupOrder.Add(resId);
            }

            return groupOrder;
        }

        /// <summary>
        /// Matches the rendered resources and header rows to the columns now visible in the last
        /// column level.
        /// </summary>
        internal void SetRenderedResource(List<List<CellData>> levels)
        {
            var lastLevel = GetLastColLevels();
            var expandedResources = new List<CellData>();
            var startEndIndexDictionary = new Dictionary<string, int>();
            if (Parent.ActiveViewOptions.Group.ByDate)
            {
                // Date-first: the top-row dates within the visible date range replace row 0.
                expandedResources = Parent.ActiveView.colLevels.First().Where(x => lastLevel.First().Date <= x.Date && x.Date <= lastLevel.Last().Date).ToList();
                startEndIndexDictionary = this.GetStartEndIndex(Parent.ActiveView.colLevels.First(), expandedResources.First(), expandedResources.Last());
                // In month views and views without a time scale, render dates are limited to the
                // visible weekdays.
                if (Parent.CurrentView == View.Month || (Parent.CurrentView != View.Month && !Parent.ActiveViewOptions.TimeScale.Enable))
                {
                    var dates = expandedResources.Select(x => x.Date.Value.DayOfWeek).ToList();
                    var renderDates = Parent.ActiveView.RenderDates.FindAll(x => dates.IndexOf(x.DayOfWeek) >= 0);
                    Parent.ResourceBase.RenderedResource.ForEach(x => x.RenderDates = renderDates);
                }
                // update the headerdates
                levels[0] = expandedResources;
            }
            else
            {
                // Resource-first: leaf cells whose GroupIndex lies in the visible range replace
                // the second-last row, since the last row holds dates.
                expandedResources = LastResourceLevel.Where(x => lastLevel.First().GroupIndex <= x.GroupIndex && x.GroupIndex <= lastLevel.Last().GroupIndex).ToList();
                startEndIndexDictionary = this.GetStartEndIndex(LastResourceLevel, expandedResources.First(), expandedResources.Last());
                RenderedResource = expandedResources;
                levels[levels.Count - 2] = expandedResources;
            }
            // update the start and end index manually to ensure a stable rendered resources.  
            this.StartIndex = startEndIndexDictionary["startIndex"];
            // Outside the month view the last row is sliced by offsets; start 14 and end 28 keep
            // 14 cells.
            if (Parent.CurrentView != View.Month)
            {
                levels[levels.Count - 1] = Parent.ActiveView.colLevels.Last().Skip(startEndIndexDictionary["startIndex"]).Take(startEndIndexDictionary["endIndex"] - startEndIndexDictionary["startIndex"]).ToList();
                this.ExpandedResources = levels[levels.Count - 1];
            }
            else
            {
                this.ExpandedResources = expandedResources;
            }
        }

        /// <summary>
        /// Sums ColSpan to find the column offset of firstItem and the offset just past lastItem.
        /// With spans of 7, first group 2 and last group 3 give 14 and 28; when first equals last,
        /// end is start plus its span. &amp;&amp; binds tighter than ||, so each test reads
        /// (!byDate &amp;&amp; …) || (byDate &amp;&amp; …).
        /// </summary>
        private Dictionary<string, int> GetStartEndIndex(List<CellData> cellData, CellData firstItem, CellData lastItem)
        {
            var dict = new Dictionary<string, int>();
            var pos = 0;
            var byDate = Parent.ActiveViewOptions.Group.ByDate;

            foreach (var cellLevelItem in cellData)
            {
                // find the start index.
                if (!byDate && cellLevelItem.GroupIndex == firstItem.GroupIndex || (byDate && cellLevelItem.Date == firstItem.Date))
                {
                    dict.Add("startIndex", pos);
                    // find the end index.
                    if (!byDate && firstItem.GroupIndex == lastItem.GroupIndex || (byDate && firstItem.Date == lastItem.Date))
                    {
                        dict.Add("endIndex", pos + cellLevelItem.ColSpan.Value);
                        break;
                    }
                }
                else if (!byDate && cellLevelItem.GroupIndex == lastItem.GroupIndex || (byDate && cellLevelItem.Date == lastItem.Date))
                {
                    dict.Add("endIndex", pos + cellLevelItem.ColSpan.Value);
                    break;
                }
                pos += cellLevelItem.ColSpan.Value;
            }
            return dict;
        }

        private List<CellData> GetLastColLevels()
        {
            // The whole last row is returned when it fits; otherwise RenderedCount cells from
            // StartIndex.
            var lastColLevel = this.Parent.ActiveView.colLevels.Last();
            if (lastColLevel.Count <= this.RenderedCount)
            {
                return lastColLevel;
            }
            return lastColLevel.Skip(StartIndex).Take(RenderedCount).ToList();
        }

        internal void SetRenderedCount()
        {
            // Horizontal scrolling shows twice as many items; VirtualResourceCount overrides both
            // defaults.
            this.RenderedCount = this.isHorizontalScroll ? 60 : 30;

            if (this.Parent.ActiveViewOptions.VirtualResourceCount.HasValue)
            {
                this.RenderedCount = this.Parent.ActiveViewOptions.VirtualResourceCount.Value;
            }
        }
    }
}
