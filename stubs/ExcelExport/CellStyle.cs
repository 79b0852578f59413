// Stand-in for the maker's Excel export library: the look of one cell (font size, bold, number format,
// horizontal alignment, border colour), carried into the .xlsx by Workbook.Save.
namespace Syncfusion.ExcelExport
{
    /// <summary>
    /// Horizontal alignment of a cell's content.
    /// </summary>
    public enum HAlignType
    {
        General,
        Right
    }

    /// <summary>
    /// The style of one cell.
    /// </summary>
    public class CellStyle
    {
        /// <summary>
        /// Font size in points; 0 keeps the default size.
        /// </summary>
        public double FontSize { get; set; }

        public bool Bold { get; set; }

        /// <summary>
        /// A .NET date/number format string (e.g. "MM/dd/yyyy h:mm tt"); null keeps the general format.
        /// </summary>
        public string NumberFormat { get; set; }

        public HAlignType HAlign { get; set; }

        public Borders Borders { get; } = new Borders();
    }

    /// <summary>
    /// The borders of a cell.
    /// </summary>
    public class Borders
    {
        /// <summary>
        /// The four edges together.
        /// </summary>
        public Border All { get; } = new Border();
    }

    /// <summary>
    /// One border line.
    /// </summary>
    public class Border
    {
        /// <summary>
        /// HTML colour such as "#E0E0E0"; null or empty means no border.
        /// </summary>
        public string Color { get; set; }
    }
}
