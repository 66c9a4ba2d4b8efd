// Stand-in for Microsoft.Office.Interop.Excel.Worksheet and Range: the cells of an NPOI sheet.
// Rows and columns count from 1 in Excel and from 0 in NPOI.
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlInsertShiftDirection
    {
        xlShiftToRight = -4161,
        xlShiftDown = -4121
    }

    public class Worksheet
    {
        private readonly ISheet sheet;

        public Worksheet(ISheet sheet)
        {
            this.sheet = sheet;
            Rows = new Range(sheet, -1, -1);
        }

        public Range Rows { get; private set; }

        /// <summary>
        /// The single cell named by Cell1, such as "B4".
        /// </summary>
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            CellReference reference = new CellReference((string)Cell1);
            return new Range(sheet, reference.Row, reference.Col);
        }
    }

    public class Range
    {
        private readonly ISheet sheet;
        private readonly int row;
        private readonly int column;

        public Range(ISheet sheet, int row, int column)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        /// <summary>
        /// Rows[n, missing]: the whole row n.
        /// </summary>
        public Range this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(sheet, (int)RowIndex - 1, -1); }
        }

        /// <summary>
        /// A leading apostrophe stores the rest as text; numbers are stored as numbers.
        /// </summary>
        public object Value2
        {
            set
            {
                IRow r = sheet.GetRow(row) ?? sheet.CreateRow(row);
                ICell cell = r.GetCell(column) ?? r.CreateCell(column);
                if (value is int || value is double)
                    cell.SetCellValue(System.Convert.ToDouble(value));
                else
                {
                    string text = System.Convert.ToString(value);
                    cell.SetCellValue(text.StartsWith("'") ? text.Substring(1) : text);
                }
            }
        }

        /// <summary>
        /// Inserts an empty row here; this row and those below move down one.
        /// </summary>
        public object Insert(object Shift, object CopyOrigin)
        {
            if (row <= sheet.LastRowNum)
                sheet.ShiftRows(row, sheet.LastRowNum, 1);
            sheet.CreateRow(row);
            return true;
        }
    }
}
