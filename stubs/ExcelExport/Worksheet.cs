// Stand-in for the maker's Excel export library: a worksheet held in memory as columns (index, width) and
// rows of cells (index, value, style); Workbook.Save writes it out.
using System.Collections.Generic;

namespace Syncfusion.ExcelExport
{
    /// <summary>
    /// One sheet of a workbook.
    /// </summary>
    public class Worksheet
    {
        internal Worksheet(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        public ColumnCollection Columns { get; } = new ColumnCollection();

        public RowCollection Rows { get; } = new RowCollection();
    }

    /// <summary>
    /// A column's settings.
    /// </summary>
    public class Column
    {
        /// <summary>
        /// 1-based column number.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Width in pixels; 0 keeps the default width.
        /// </summary>
        public double Width { get; set; }
    }

    /// <summary>
    /// One row of cells.
    /// </summary>
    public class Row
    {
        /// <summary>
        /// 1-based row number.
        /// </summary>
        public int Index { get; set; }

        public CellCollection Cells { get; } = new CellCollection();
    }

    /// <summary>
    /// One cell of a row.
    /// </summary>
    public class Cell
    {
        /// <summary>
        /// 1-based column number.
        /// </summary>
        public int Index { get; set; }

        public object Value { get; set; }

        public CellStyle CellStyle { get; } = new CellStyle();
    }

    /// <summary>
    /// The columns of a sheet; Add appends one numbered after the last.
    /// </summary>
    public class ColumnCollection
    {
        internal List<Column> Items { get; } = new List<Column>();

        public Column this[int index] => Items[index];

        public Column Add()
        {
            var column = new Column { Index = Items.Count + 1 };
            Items.Add(column);
            return column;
        }
    }

    /// <summary>
    /// The rows of a sheet; Add appends one numbered after the last.
    /// </summary>
    public class RowCollection
    {
        internal List<Row> Items { get; } = new List<Row>();

        public Row Add()
        {
            var row = new Row { Index = Items.Count + 1 };
            Items.Add(row);
            return row;
        }
    }

    /// <summary>
    /// The cells of a row; Add appends one numbered after the last.
    /// </summary>
    public class CellCollection
    {
        internal List<Cell> Items { get; } = new List<Cell>();

        public Cell this[int index] => Items[index];

        public Cell Add()
        {
            var cell = new Cell { Index = Items.Count + 1 };
            Items.Add(cell);
            return cell;
        }
    }
}
