/*
 * Creates a two-sheet .xls workbook with the Excel helper, writes one cell to the second sheet
 * through an instance, and reopens the file with NPOI to check the value, the font and alignment
 * of style "name1", and the column width.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using SealManamer.Helper;
using Xunit;

namespace SealManamer.Tests
{
    public class ExcelTests
    {
        [Fact]
        public void WriteGoesToTheActiveSheetWithTheNamedStyle()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExcelTests.xls");
            Excel.CreateWorkbook(new List<string>() { "第一页", "第二页" }, path);
            Excel excel = new Excel(path);
            // Sheet indexes are zero-based: 1 is "第二页", and row 2 staying absent on sheet 0 shows
            // the write went only to the active sheet.
            excel.SetActiveSheet(1);
            excel.Write(2, 1, "印章", "name1");
            // The file is reopened only after Dispose, so the written cell must be on disk by
            // then.
            excel.Dispose();

            using (FileStream fs = File.OpenRead(path))
            {
                HSSFWorkbook workbook = new HSSFWorkbook(fs);
                Assert.Null(workbook.GetSheetAt(0).GetRow(2));
                ICell cell = workbook.GetSheetAt(1).GetRow(2).GetCell(1);
                Assert.Equal("印章", cell.StringCellValue);
                IFont font = cell.CellStyle.GetFont(workbook);
                Assert.Equal(HSSFColor.Blue.Index, font.Color);
                Assert.Equal("黑体", font.FontName);
                Assert.Equal(HorizontalAlignment.Center, cell.CellStyle.Alignment);
                // NPOI column widths are in 1/256 of a character, so 640 is two and a half
                // characters.
                Assert.Equal(640, workbook.GetSheetAt(1).GetColumnWidth(1));
            }
        }
    }
}
