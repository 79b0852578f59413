// Stand-in for the maker's Excel export library: a workbook with one sheet that saves itself as a real
// .xlsx file (through ClosedXML: values, column widths, font size, bold, number format, alignment, border
// colour) or as RFC 4180 CSV text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;

namespace Syncfusion.ExcelExport
{
    /// <summary>
    /// A workbook; a new one holds one empty sheet.
    /// </summary>
    public class Workbook : IDisposable
    {
        public Workbook()
        {
            Worksheets.Items.Add(new Worksheet("Sheet1"));
        }

        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

        /// <summary>
        /// Writes the workbook to the stream: CSV of the first sheet when isCsv is true, otherwise .xlsx.
        /// The stream is left open.
        /// </summary>
        public void Save(Stream stream, bool isCsv)
        {
            if (isCsv)
            {
                SaveCsv(Worksheets[0], stream);
            }
            else
            {
                SaveXlsx(stream);
            }
        }

        public void Dispose()
        {
            // Everything is held in memory; nothing to release.
        }

        private void SaveXlsx(Stream stream)
        {
            using (var book = new XLWorkbook())
            {
                foreach (var sheet in Worksheets.Items)
                {
                    var target = book.Worksheets.Add(sheet.Name);
                    foreach (var column in sheet.Columns.Items)
                    {
                        if (column.Width > 0)
                        {
                            // Pixels to Excel's character widths (about 7 pixels per character).
                            target.Column(column.Index).Width = column.Width / 7;
                        }
                    }

                    foreach (var row in sheet.Rows.Items)
                    {
                        foreach (var cell in row.Cells.Items)
                        {
                            var xlCell = target.Cell(row.Index, cell.Index);
                            xlCell.Value = ToXlValue(cell.Value);
                            ApplyStyle(xlCell.Style, cell.CellStyle);
                        }
                    }
                }

                book.SaveAs(stream);
            }
        }

        private static XLCellValue ToXlValue(object value)
        {
            switch (value)
            {
                case null:
                    return Blank.Value;
                case string text:
                    return text;
                case bool flag:
                    return flag;
                case DateTime date:
                    return date;
                case DateTimeOffset offset:
                    return offset.DateTime;
                case TimeSpan time:
                    return time;
                case byte or sbyte or short or ushort or int or uint or long or ulong or float or double or decimal:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                default:
                    return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }

        private static void ApplyStyle(IXLStyle target, CellStyle style)
        {
            if (style.FontSize > 0)
            {
                target.Font.FontSize = style.FontSize;
            }

            target.Font.Bold = style.Bold;
            if (!string.IsNullOrEmpty(style.NumberFormat))
            {
                // Excel writes the .NET AM/PM designator "tt" as "AM/PM".
                target.NumberFormat.Format = style.NumberFormat.Replace("tt", "AM/PM");
            }

            if (style.HAlign == HAlignType.Right)
            {
                target.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
            }

            if (!string.IsNullOrEmpty(style.Borders.All.Color))
            {
                target.Border.OutsideBorder = XLBorderStyleValues.Thin;
                target.Border.OutsideBorderColor = XLColor.FromHtml(style.Borders.All.Color);
            }
        }

        private static void SaveCsv(Worksheet sheet, Stream stream)
        {
            var rows = new Dictionary<int, Row>();
            foreach (var row in sheet.Rows.Items)
            {
                rows[row.Index] = row;
            }

            int lastRow = rows.Count > 0 ? rows.Keys.Max() : 0;
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, leaveOpen: true))
            {
                for (int r = 1; r <= lastRow; r++)
                {
                    var fields = new List<string>();
                    if (rows.TryGetValue(r, out Row row))
                    {
                        foreach (var cell in row.Cells.Items)
                        {
                            while (fields.Count < cell.Index)
                            {
                                fields.Add(string.Empty);
                            }

                            fields[cell.Index - 1] = Quote(CsvText(cell));
                        }
                    }

                    writer.Write(string.Join(",", fields));
                    writer.Write("\r\n");
                }
            }
        }

        private static string CsvText(Cell cell)
        {
            string format = cell.CellStyle.NumberFormat;
            switch (cell.Value)
            {
                case null:
                    return string.Empty;
                case DateTime date when !string.IsNullOrEmpty(format):
                    return date.ToString(format, CultureInfo.CurrentCulture);
                case DateTimeOffset offset when !string.IsNullOrEmpty(format):
                    return offset.ToString(format, CultureInfo.CurrentCulture);
                default:
                    return Convert.ToString(cell.Value, CultureInfo.CurrentCulture);
            }
        }

        private static string Quote(string text)
        {
            if (text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return text;
            }

            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }

    /// <summary>
    /// The sheets of a workbook.
    /// </summary>
    public class WorksheetCollection
    {
        internal List<Worksheet> Items { get; } = new List<Worksheet>();

        public Worksheet this[int index] => Items[index];
    }
}
