// Stand-in for Microsoft.Office.Interop.Excel.Workbook and Sheets: an .xls file opened with NPOI,
// saved back to the same file.
using System.IO;
using NPOI.HSSF.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbook
    {
        private readonly string fileName;
        private readonly HSSFWorkbook workbook;

        public Workbook(string fileName)
        {
            this.fileName = fileName;
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                workbook = new HSSFWorkbook(fs);
            }
            Sheets = new Sheets(workbook);
        }

        public Sheets Sheets { get; private set; }

        public void Save()
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(fs);
            }
        }

        /// <summary>
        /// Does nothing in this stub, even when SaveChanges is true, unlike Excel, which saves
        /// then; only Save writes the file.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
        }
    }

    public class Sheets
    {
        private readonly HSSFWorkbook workbook;

        public Sheets(HSSFWorkbook workbook)
        {
            this.workbook = workbook;
        }

        /// <summary>
        /// Index counts from 1, as in Excel.
        /// </summary>
        public object get_Item(object Index)
        {
            return new Worksheet(workbook.GetSheetAt((int)Index - 1));
        }
    }
}
