/*
 * Builds an xlsx or CSV workbook from schedule events and sends it to the browser for download.
 * InitializeExcelExport resolves the options and the event list. ProcessWorkBook then writes
 * columns, one header row and one row per event, lets the ExcelExporting handler inspect or
 * cancel, and saves. ColIndex, RowIndex and IsCsvExport are instance state shared by these steps,
 * so they hold meaning only within one export call.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.ExcelExport;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

#nullable disable
namespace Syncfusion.Blazor.Schedule.Internal
{
internal class ExcelExport<TValue>
{
    public ExcelExport(SfSchedule<TValue> baseParent)
    {
        Parent = baseParent;
    }

    private SfSchedule<TValue> Parent { get; set; }

    /// <summary>
    /// Export event details to Excel.
    /// </summary>
    /// <param name="excelExportOptions">Excel Export Options.</param>
    /// <returns>Task.</returns>
    public async Task InitializeExcelExport(ExportOptions excelExportOptions)
    {
        var exportFields = GetFields(excelExportOptions);
        string exportName = excelExportOptions != null && excelExportOptions.FileName != null ? excelExportOptions.FileName : "Schedule";
        bool includeOccurrences = excelExportOptions != null && excelExportOptions.IncludeOccurrences;
        // IsCsvExport must be set before dateFormat is chosen and before ProcessWorkBook runs. The
        // default pattern, the Save format and the file extension all read it.
        IsCsvExport = excelExportOptions != null && excelExportOptions.ExportType == ExcelFormat.Csv ? true : false;
        // Without a DateFormat, CSV gets a date-only pattern and xlsx a date-and-time pattern. For
        // example, a 14:30 start shows as 2:30 PM under the xlsx default.
        string dateFormat = excelExportOptions != null && excelExportOptions.DateFormat != null ? excelExportOptions.DateFormat : this.IsCsvExport ? "MM-dd-yyyy" : "MM/dd/yyyy h:mm tt";
        List<TValue> data;
        // CustomData must be a List<TValue> or the cast throws. With IncludeOccurrences the
        // parent's EventBase processes it; otherwise it is exported as given. Without CustomData,
        // the parent's EventsData is used, or, with occurrences, the events EventBase returns for
        // no date range.
        if (excelExportOptions != null && excelExportOptions.CustomData != null)
        {
            data = !includeOccurrences ? (List<TValue>)excelExportOptions.CustomData : this.Parent.EventBase.GetProcessedEvents((List<TValue>)excelExportOptions.CustomData);
        }
        else
        {
            data = !includeOccurrences ? this.Parent.EventsData : await this.Parent.EventBase.GetEvents(null, null, true);
        }

        string name = exportName + (IsCsvExport ? ".csv" : ".xlsx");
        await ProcessWorkBook(exportFields, name, dateFormat, data);
    }

    private async Task ProcessWorkBook(List<ExportFieldInfo> fields, string name, string dateFormat, List<TValue> eventCollection)
    {
        using (Workbook workbook = new Workbook())
        {
            Worksheet sheet = workbook.Worksheets[0];
            // Columns and the header must come first: GetHeaderContent resets RowIndex to 1, and
            // the loop increments it before each event, so the first event lands on row 2.
            this.GetHeaderColumns(sheet, fields);
            this.GetHeaderContent(sheet, fields);
            if (eventCollection != null && eventCollection.Count > 0)
            {
                for (int i = 0; i < eventCollection.Count; i++)
                {
                    this.RowIndex++;
                    this.SetRowCellValues(sheet, fields, dateFormat, eventCollection[i], this.RowIndex);
                }
            }

            ExcelExportEventArgs eventArgs = new ExcelExportEventArgs()
            {
                Worksheet = sheet,
                Cancel = false
            };
            // The handler receives the filled worksheet and can set Cancel to stop the save; with
            // no handler, Cancel stays false and the file is saved.
            if (Parent.Delegates?.ExcelExporting.HasDelegate == true)
            {
                await Parent.Delegates.ExcelExporting.InvokeAsync(eventArgs);
            }

            if (eventArgs.Cancel == false)
            {
                sheet = eventArgs.Worksheet;
                using (MemoryStream stream = new MemoryStream())
                {
                    // Save writes CSV when IsCsvExport is true and xlsx otherwise. The bytes reach
                    // the browser as a base64 string together with the file name.
                    workbook.Save(stream, this.IsCsvExport);
                    await Parent.InvokeMethod("sfBlazor.Schedule.exportSave", name, Convert.ToBase64String(stream.ToArray()));
                }
            }
        }
    }

    /// <summary>
    /// Defines the ColIndex.
    /// </summary>
#pragma warning disable SA1300
    private int ColIndex { get; set; }
#pragma warning restore SA1300

    /// <summary>
    /// Defines the RowIndex.
    /// </summary>
#pragma warning disable SA1300
    private int RowIndex { get; set; }
#pragma warning restore SA1300

    /// <summary>
    /// Defines the IsCsvExport.
    /// </summary>
#pragma warning disable SA1300
    private bool IsCsvExport { get; set; }
#pragma warning restore SA1300

    /// <summary>
    /// Adds one column per field with a one-based Index. A field whose Name is exactly "Id" is 50
    /// wide; every other field is 150.
    /// </summary>
    private void GetHeaderColumns(Worksheet workSheet, List<ExportFieldInfo> fields)
    {
        this.ColIndex = 0;
        foreach (var field in fields)
        {
            workSheet.Columns.Add();
            workSheet.Columns[this.ColIndex].Index = this.ColIndex + 1;
            workSheet.Columns[this.ColIndex].Width = field.Name == "Id" ? 50 : 150;
            this.ColIndex++;
        }
    }

    private void GetHeaderContent(Worksheet workSheet, List<ExportFieldInfo> fields)
    {
        this.RowIndex = 1;
        var row = workSheet.Rows.Add();
        row.Index = this.RowIndex;
        for (int i = 0; i < fields.Count; i++)
        {
            row.Cells.Add();
            row.Cells[i].Index = i + 1;
            row.Cells[i].Value = fields[i].Text;
            row.Cells[i].CellStyle.FontSize = 9;
            row.Cells[i].CellStyle.Borders.All.Color = "#E0E0E0";
            row.Cells[i].CellStyle.Bold = true;
        }
    }

    private void SetRowCellValues(
        Worksheet workSheet,
        List<ExportFieldInfo> fields,
        string dateFormat,
        TValue eventData,
        int index)
    {
        var row = workSheet.Rows.Add();
        row.Index = index;
        for (int i = 0; i < fields.Count; i++)
        {
            row.Cells.Add();
            row.Cells[i].Index = i + 1;
            // Each cell starts with the value the parent reads for the field's Name from the
            // event; only the mapped Id column is right-aligned.
            row.Cells[i].Value = this.Parent.GetValue(fields[i].Name, eventData);
            row.Cells[i].CellStyle.FontSize = 10;
            if (fields[i].Name == this.Parent.EventFields.Id)
            {
                row.Cells[i].CellStyle.HAlign = HAlignType.Right;
            }

            // Mapped start and end values are reparsed as DateTime with the current culture and
            // rewritten as text in dateFormat, which is also set as the cell's number format.
            if (fields[i].Name == this.Parent.EventFields.StartTime || fields[i].Name == this.Parent.EventFields.EndTime)
            {
                var cellValue = Convert.ToDateTime(row.Cells[i].Value, System.Globalization.CultureInfo.CurrentCulture);
                row.Cells[i].Value = cellValue.ToString(dateFormat, System.Globalization.CultureInfo.CurrentCulture);
                row.Cells[i].CellStyle.FontSize = 9;
                row.Cells[i].CellStyle.HAlign = HAlignType.Right;
                row.Cells[i].CellStyle.NumberFormat = dateFormat;
            }
        }
    }

    /// <summary>
    /// Fields are chosen in this order of precedence: FieldsInfo as given; else each Fields name,
    /// used as both key and header; else one field per public property of the parent's EventFields,
    /// named after that property.
    /// </summary>
    private List<ExportFieldInfo> GetFields(ExportOptions excelExportOptions)
    {
        if (excelExportOptions?.FieldsInfo != null)
        {
            return excelExportOptions.FieldsInfo;
        }

        var exportFields = new List<ExportFieldInfo>();
        if (excelExportOptions?.Fields != null)
        {
            foreach (var prop in excelExportOptions.Fields)
            {
                exportFields.Add(new ExportFieldInfo { Name = prop, Text = prop });
            }

            return exportFields;
        }

        var props = Parent.EventFields.GetType().GetProperties();
        foreach (var prop in props)
        {
            exportFields.Add(new ExportFieldInfo { Name = prop.Name, Text = prop.Name });
        }

        return exportFields;
    }
}
}
