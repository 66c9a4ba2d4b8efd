/*
 * Wraps an NPOI HSSF (.xls) workbook loaded from an existing file. Callers write string cells into
 * whichever sheet is active, optionally with a row height and one of four preset fonts. Everything
 * is saved back to the same path only when Dispose is called. CreateWorkbook makes the initial
 * file that the constructors open. The nested Image class inserts pictures into a workbook,
 * sharing one drawing patriarch per sheet name across all its instances, and also saves only on
 * Dispose. SetActiveSheet decides which sheet both Write and the sheet-less picture overload
 * target.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using System.IO;
using System.Drawing;
namespace SealManamer.Helper
{
    public class Excel
    {
        /// <summary>
        /// Path read in the constructor and later overwritten by WriteToFile.
        /// </summary>
        private string fileName;
        public HSSFWorkbook Workbook { get; set; }
        #region ctor
        public Excel(List<string> SheetNames ,string fileName)
        {
            this.fileName = fileName;
            
            // The file must already exist (FileMode.Open). The sheets named here are appended
            // after any sheets it already holds, with no check for names already present.
            Workbook =new HSSFWorkbook(new FileStream(fileName, FileMode.Open,FileAccess.ReadWrite,FileShare.ReadWrite));
            foreach (string name in SheetNames)
            {
                Workbook.CreateSheet(name);
            }
        }

        public Excel(string fileName)
        {
            this.fileName = fileName;
            Workbook = new HSSFWorkbook(new FileStream(fileName, FileMode.Open,FileAccess.ReadWrite,FileShare.ReadWrite));
            // A workbook with no sheets gets one, so GetSheetAt(ActiveSheetIndex) in Write has a
            // sheet to return.
            if (Workbook.NumberOfSheets <= 0)
            {
                Workbook.CreateSheet("Sheet1");
            }
        }
        #endregion
        /// <summary>
        /// Builds a fresh workbook with the given sheets and writes it to fileName, replacing any
        /// existing file. An empty list writes a workbook with no sheets, which the single-argument
        /// constructor later fills in.
        /// </summary>
        public static void CreateWorkbook(List<string> SheetNames, string fileName)
        {
            HSSFWorkbook Workbook = new HSSFWorkbook();
            foreach (string name in SheetNames)
            {
                Workbook.CreateSheet(name);
            }
            FileStream fs = new FileStream(fileName, FileMode.Create);
            Workbook.Write(fs);
            fs.Close();
        }
        #region Cell Style
        public void Write(int row, int cell, string content)
        {
            ISheet sheet = Workbook.GetSheetAt(Workbook.ActiveSheetIndex);
            
            // Existing rows are reused so their other cells survive, but CreateCell still replaces
            // any cell already at that column, dropping its old value and style.
            IRow ph = sheet.GetRow(row);
            if (ph == null)
            {
                sheet.CreateRow(row).CreateCell(cell).SetCellValue(content);
            }
            else
            {
                sheet.GetRow(row).CreateCell(cell).SetCellValue(content);
            }
            
            
        }

        public void Write(int row, int cell, int height ,string content)
        {
            ISheet sheet = Workbook.GetSheetAt(Workbook.ActiveSheetIndex);

            IRow ph = sheet.GetRow(row);
            if (ph == null)
            {
                sheet.CreateRow(row).CreateCell(cell).SetCellValue(content);
                // Height is set after the row exists, and the int is taken as points, e.g. 30
                // gives a 30-point row.
                sheet.GetRow(row).HeightInPoints = height;
            }
            else
            {
                sheet.GetRow(row).CreateCell(cell).SetCellValue(content);
                sheet.GetRow(row).HeightInPoints = height;
            }


        }

        public void Write(int row, int cell, string content,string name)
        {
            ISheet sheet = Workbook.GetSheetAt(Workbook.ActiveSheetIndex);
            IRow ph = sheet.GetRow(row);

            ICell excel_cel;
            // A newly created row gets 64 points and an existing one 44, so any later write to the
            // same row through this overload resets it to 44.
            if (ph == null)
            {
                excel_cel = sheet.CreateRow(row).CreateCell(cell);
                excel_cel.SetCellValue(content);
                sheet.GetRow(row).HeightInPoints = 64.0f;
            }
            else
            {
                excel_cel = sheet.GetRow(row).CreateCell(cell);
                excel_cel.SetCellValue(content);
                sheet.GetRow(row).HeightInPoints = 44.0f;
            }
            
            

            // A new style and font are created on every call. Names other than the four below keep
            // the default font and column width but still get centred alignment.
            ICellStyle cellStyle = Workbook.CreateCellStyle();
            IFont font = Workbook.CreateFont();
            if (name == "name1")
            {
                font.FontHeightInPoints = 12;
                font.Color = NPOI.HSSF.Util.HSSFColor.Blue.Index;
                font.FontName = "黑体";
                // Column widths are in 1/256 of a character: 640 is 2.5 characters, 5120 is 20,
                // 5400 about 21 and 27000 about 105.
                sheet.SetColumnWidth(cell, 640);
            }
            if (name == "name2")
            {
                font.FontHeightInPoints = 12;
                font.Color =NPOI.HSSF.Util.HSSFColor.Black.Index;
                font.FontName = "黑体";
                sheet.SetColumnWidth(cell, 5120);
            }
            if (name == "info")
            {
                font.FontHeightInPoints = 11;
                font.Color = NPOI.HSSF.Util.HSSFColor.Black.Index;
                font.FontName = "黑体";
                sheet.SetColumnWidth(cell, 5400);
            }

            if (name == "infoLong")
            {
                font.FontHeightInPoints = 11;
                font.Color = NPOI.HSSF.Util.HSSFColor.Black.Index;
                font.FontName = "黑体";
                sheet.SetColumnWidth(cell, 27000);
            }
            cellStyle.Alignment = HorizontalAlignment.Center;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.SetFont(font);
            excel_cel.CellStyle = cellStyle;
        }

        /// <summary>
        /// Makes the sheet active, so that Write and the image helpers, which follow
        /// ActiveSheetIndex, go to it.
        /// </summary>
        public void SetActiveSheet(int index)
        {
            Workbook.SetActiveSheet(index);
        }

        /// <summary>
        /// FileMode.Create truncates the file, so the saved workbook replaces its former contents
        /// entirely.
        /// </summary>
        private void WriteToFile()
        {
            FileStream fs = new FileStream(fileName, FileMode.Create);
            Workbook.Write(fs);
            fs.Close();
        }
        #endregion

        /// <summary>
        /// Saving happens only here; edits made through Write stay in memory until this is called.
        /// </summary>
        public void Dispose()
        {
            WriteToFile();
        }

        public class Image
        {
            /// <summary>
            /// One patriarch per sheet name, created with the first picture and reused afterwards.
            /// Because it is static, entries are shared by all Image instances and persist until
            /// CleanImg empties them.
            /// </summary>
            static Dictionary<string, HSSFPatriarch> patriarchs;
           
            /// <summary>
            /// Workbook that receives the pictures; when this is the same object as Excel.Workbook,
            /// either Dispose saves the pictures.
            /// </summary>
            private HSSFWorkbook Workbook;

            private string fileName;
            static Image()
            {
                patriarchs = new Dictionary<string, HSSFPatriarch>();
            }
            public Image(HSSFWorkbook Workbook, string fileName)
            {
                this.Workbook = Workbook;
                this.fileName = fileName;
            }

            public static void CleanImg()
            {
                patriarchs.Clear();
            }
            public void InsertIntoPicture(byte[] image, Point startRowCol, Point endRowCol)
            {
                ISheet sheet = Workbook.GetSheetAt(Workbook.ActiveSheetIndex);
                InsertPicture(sheet, image, startRowCol, endRowCol);
            }
            /// <summary>
            /// Looks the sheet up by name instead of following the active sheet.
            /// </summary>
            public void InsertIntoPicture(string sheetname, byte[] image, Point startRowCol, Point endRowCol)
            {
                ISheet sheet = Workbook.GetSheet(sheetname);
                InsertPicture(sheet, image, startRowCol, endRowCol);
            }
            private void InsertPicture(ISheet Sheet, byte[] image, Point startRowCol, Point endRowCol)
            {
                // The bytes are registered as JPEG whatever their actual format.
                int pictureIdx = Workbook.AddPicture(image, NPOI.SS.UserModel.PictureType.JPEG);

                string sheetname = Workbook.GetSheetName(Workbook.GetSheetIndex(Sheet));
                // Lookup is by sheet name alone, so a same-named sheet in another workbook is
                // given the cached patriarch until CleanImg is called.
                if (!patriarchs.Keys.Contains(sheetname))
                {
                    patriarchs.Add(sheetname, (HSSFPatriarch)Sheet.CreateDrawingPatriarch());
                }
                HSSFPatriarch patriarch = patriarchs[sheetname];
                // X is the column and Y the row, with zero offsets inside cells. For example,
                // start (1,2) and end (3,5) put the top-left corner at column 1, row 2 and the
                // bottom-right at the top-left edge of column 3, row 5, covering columns 1–2 and
                // rows 2–4.
                HSSFClientAnchor anchor = new HSSFClientAnchor(0, 0, 0, 0, startRowCol.X, startRowCol.Y, endRowCol.X, endRowCol.Y);

                patriarch.CreatePicture(anchor, pictureIdx);
            }

            private void WriteToFile()
            {
                FileStream fs = new FileStream(fileName, FileMode.Create);
                Workbook.Write(fs);
                fs.Close();
            }
            public void Dispose()
            {
                WriteToFile();
            }
        }

    }
}
