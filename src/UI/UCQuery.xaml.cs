/*
 * A WPF control for searching seal usage records by filters, showing them one page at a time in a
 * grid, and exporting the matches to Excel workbooks. The constructor fills the filter combo boxes
 * from dictionary lookups and reads the page size from app settings. The Query, Previous and Next
 * buttons set currentPage and call DoChangePage, which copies the filters into the shared spm
 * model and loads that page. Export reuses the filters that the last page fetch stored in spm. It
 * runs ShowLoading on a background thread, which writes 1000-row workbooks from a template and
 * then hands the result back to the UI thread through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SealManamer.Model;
using SealManamer.Helper;
using SealManamer.DBServer;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using System.Reflection;
using System.IO;
using SealManamer;
using System.Configuration;
using SqliteData.Model;
using ThoughtWorks.QRCode.Codec;
namespace SealManamer.UI
{
    /// <summary>
    /// UCQuery.xaml 的交互逻辑
    /// </summary>
    public partial class UCQuery : UserControl
    {
        /// <summary>
        /// Lets ShowLoading call ExportFinished on the UI thread through Dispatcher.Invoke with the
        /// overall success flag.
        /// </summary>
        private delegate void ExportFinishedDelegate(bool isSuccess);
        public UCQuery()
        {
            InitializeComponent();
            InitData();
            // Replaces the default of 10 with the "PageLine" app setting. It is read after
            // InitData, so the combo boxes are already filled.
            pageLine = Convert.ToInt32(ConfigurationManager.AppSettings["PageLine"]);
            // Wraps ShowLoading so the export handler can start it with BeginInvoke instead of
            // running it on the UI thread.
            ShowLoadingAsyn = new EventHandelShowLoading(ShowLoading);
        }
        #region private variable
        private EventHandelShowLoading ShowLoadingAsyn;
        private List<string> listSealType = new List<string>();
        private List<string> listDepartment = new List<string>();
        private List<string> listApplyer = new List<string>();
        private List<string> listApprover = new List<string>();
        private List<string> listOperator = new List<string>();
        /// <summary>
        /// Stays 0 until the first query sets it to 1. Previous and Next move it, and DoChangePage
        /// may step it back.
        /// </summary>
        private int currentPage = 0;
        private int pageLine = 10;
        /// <summary>
        /// Cleared and refilled on every page load. The same list object stays bound to the grid.
        /// </summary>
        List<SealNoteShow> listShow = new List<SealNoteShow>();
        /// <summary>
        /// Holds the filters from the last DoChangePage call. The background export reads it later.
        /// </summary>
        SealPagingModel spm = new SealPagingModel();
        private List<SealNotePagingDataModel> reports = new List<SealNotePagingDataModel>();
        /// <summary>
        /// Set on the UI thread before the export starts, because the background thread only reads
        /// it.
        /// </summary>
        private string excelTime = "";
        #endregion
        private void InitData()
        {
            listSealType = DBServer_Dictionary.GetSealType();
            // Setting ItemsSource to null first makes the combo box rebind even if the same list
            // instance is assigned again.
            SealContentCbx.ItemsSource = null;
            SealContentCbx.ItemsSource = listSealType;

            listDepartment = DBServer_Dictionary.GetDepartment();
            DepartmentCbx.ItemsSource = null;
            DepartmentCbx.ItemsSource = listDepartment;

            // The same lookup fills the applyer, approver and operator lists. Only the argument
            // passed to GetSealPerson differs.
            listApplyer = DBServer_Dictionary.GetSealPerson("1");
            ApplyerCbx.ItemsSource = null;
            ApplyerCbx.ItemsSource = listApplyer;

            listApprover = DBServer_Dictionary.GetSealPerson("2");
            ApproverCbx.ItemsSource = null;
            ApproverCbx.ItemsSource = listApprover;

            listOperator = DBServer_Dictionary.GetSealPerson("3");
            OperatorCbx.ItemsSource = null;
            OperatorCbx.ItemsSource = listOperator;
        }
        /// <summary>
        /// 预览详情点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridHyperlinkColumn_Click(object sender, RoutedEventArgs e)
        {
            // With no selected row (index -1), a link click does nothing.
            if (gridAlarm.SelectedIndex != -1)
            {
                SealNoteShow info = (SealNoteShow)gridAlarm.SelectedItem;
                DeatilInfo df = new DeatilInfo(info.noteId);
                df.ShowDialog();
            }
        }
        private void gridAlarm_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Numbers rows across pages, not just within the page. For example, on page 2 with
            // pageLine 10, the first row (index 0) shows 11.
            e.Row.Header = (currentPage - 1) * pageLine + e.Row.GetIndex() + 1;
        }

        ///<summary>
        ///查询
        ///</summary>
        ///<param name="sender"></param>
        ///<param name="e"></param>
        private void FButtonQuery_Click(object sender, RoutedEventArgs e)
        {
            // A new query always starts at the first page, whatever page was showing before.
            currentPage = 1;
            DoChangePage();
        }
        /// <summary>
        /// 清楚筛选条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonClear_Click(object sender, RoutedEventArgs e)
        {
            // Only the combo boxes and the reason text are reset. No query runs, so the grid keeps
            // its rows until Query is clicked.
            SealContentCbx.SelectedIndex = -1;
            DepartmentCbx.SelectedIndex = -1;
            ApplyerCbx.SelectedIndex = -1;
            ApproverCbx.SelectedIndex = -1;
            OperatorCbx.SelectedIndex = -1;
            txtSignReason.Text = "";
        }
        /// <summary>
        /// 上一页按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonPreview_Click(object sender, RoutedEventArgs e)
        {
            currentPage -= 1;
            // Keeps the page at 1 or above. Next has no upper bound here, because DoChangePage
            // steps back when a page comes back empty.
            if (currentPage < 1)
                currentPage += 1;
            DoChangePage();
        }
        /// <summary>
        /// 下一页按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonNext_Click(object sender, RoutedEventArgs e)
        {
            currentPage += 1;
            DoChangePage();
        }
        private void DoChangePage()
        {
            spm.CurrentIndex = currentPage;
            spm.PageSize = pageLine;
            // ComboBox.Text is empty when nothing is selected, so an unset filter is sent as an
            // empty string.
            spm.SignApplyer = ApplyerCbx.Text;
            spm.SignApprover = ApproverCbx.Text;
            spm.SealDepartment = DepartmentCbx.Text;
            spm.SealOperator = OperatorCbx.Text;
            spm.SealType = SealContentCbx.Text;
            spm.SignReason = txtSignReason.Text.Trim();
            spm.SignTimeBeginDate = dpSealTimeFrom.SelectedDate;
            // Moves the end to 23:59:59 of the chosen day so that records from that day match. No
            // date picked leaves the end open.
            spm.SignTimeEndDate = dpSealTimeTo.SelectedDate.HasValue ? DateTime.Parse(dpSealTimeTo.SelectedDate.Value.ToString("yyyy-MM-dd 23:59:59")) : (DateTime?)null;
            // If GetNoteList returns null, none of the branches below run, so the grid keeps its
            // previous rows and currentPage keeps its new value.
            SealNotePagingDataModel[] notes = DBServer_Query.GetNoteList(spm);
            // A page past the end goes back to the last page that has rows; when nothing matches,
            // the grid is emptied.
            if (notes != null && notes.Length != 0)
            {
                listShow.Clear();
                foreach (var item in notes)
                {
                    SealNoteShow show = new SealNoteShow();
                    show.noteId = item.NoteId;
                    show.SealApplyer = item.SignApplyer;
                    show.SealApprover = item.SignApprover;
                    show.SealDepartment = item.SealDepartment;
                    show.SealOperator = item.SealOperator;
                    show.SealType = item.SealType;
                    // Only the date part of the sign time is shown. The full time stays in the
                    // query result.
                    show.SignTime = item.SignTime.ToString("yyyy-MM-dd");
                    show.SignNumber = item.SignNumber.ToString();
                    show.Operator = "查看";
                    show.SignReason = item.SignReason;
                    listShow.Add(show);
                }
                // The list does not notify the grid of changes, so clearing ItemsSource and
                // assigning it again makes the grid redraw the refilled rows.
                gridAlarm.ItemsSource = null;
                gridAlarm.ItemsSource = listShow;
            }
            else if (notes != null && currentPage > 1)
            {
                currentPage -= 1;
                // Each recursive call queries again with the page one lower, until a page has rows
                // or page 1 is reached.
                DoChangePage();
            }
            else if (notes != null)
            {
                listShow.Clear();
                gridAlarm.ItemsSource = null;
                gridAlarm.ItemsSource = listShow;
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
                sfd.Filter = "Excel 97-2003 工作簿(*.xls)" + "|*.xls" + "|全部文件(*.*)" + "|*.*";
                sfd.FilterIndex = 0;
                sfd.RestoreDirectory = true;
                // The timestamp serves as the default file name and also names the split files
                // written by ShowLoading.
                string dateName = DateTime.Now.ToString("yyyyMMddHHmmss");
                sfd.FileName = "印章记录报表_" + dateName;
                excelTime = dpSealTimeFrom.SelectedDate.Value.ToString("yyyy-MM-dd") + "至" + dpSealTimeTo.SelectedDate.Value.ToString("yyyy-MM-dd");
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    waitRing.Visibility = System.Windows.Visibility.Visible;
                    // Returns at once. The wait ring stays visible until ExportFinished hides it.
                    ShowLoadingAsyn.BeginInvoke(sfd.FileName, dateName, null, null);
                    
                }


            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                MessageBox.Show("导出失败！" + ex.Message, "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        public delegate void EventHandelShowLoading(string path, string dateName);
        /// <summary>
        /// Runs on a thread-pool thread started by BeginInvoke, so it touches no controls. It reads
        /// spm and excelTime, which were set on the UI thread, and reports back through the
        /// Dispatcher.
        /// </summary>
        public void ShowLoading(string path, string dateName)
        {
            SealNotePagingDataModel[] records = DBServer_Query.GetExportList(spm);
            bool isSuccess = true;
            int totalCount = records.Length;
            int exportNum = 1000;
            string p = "";
            // Splits the export into files of 1000 rows, file i holding rows i*1000 to i*1000+999:
            // with 2500 records, exportCount is 2 and lastCount is 500, giving files _date_0 and
            // _date_1 in the loop and _date_2 with the last 500 after it. With 2000 none follows.
            int exportCount = totalCount / exportNum;
            int lastCount = totalCount % exportNum;
            for (int i = 0; i < exportCount; i++)
            {
                // Split files go into the folder the user chose, but their names come from
                // dateName rather than the chosen file name.
                p = Path.GetDirectoryName(path) + "\\_" + dateName + "_" + i + ".xls";
                reports = records.Skip(i * exportNum).Take(exportNum).ToList();
                // ExportTableExcel is placed before && so it is called for every chunk even after
                // an earlier failure. With isSuccess first, short-circuiting would skip the
                // remaining files.
                isSuccess = ExportTableExcel(p, reports, excelTime) && isSuccess;
            }
            if (exportCount == 0)
            {
                // With fewer than 1000 records (for example 300), a single file is written at the
                // exact path the user chose. With 0 records, that file is the template with only
                // the title and date range filled in.
                p = path;
            }
            else if (lastCount > 0)
            {
                p = Path.GetDirectoryName(path) + "\\_" + dateName + "_" + exportCount + ".xls";
            }
            if (exportCount == 0 || lastCount > 0)
            {
                // Takes the rows after the full chunks. When exportCount is 0, this is every
                // record.
                reports = records.Skip(exportCount * exportNum).ToList();
                isSuccess = ExportTableExcel(p, reports, excelTime) && isSuccess;
            }
            // Invoke blocks the background thread until ExportFinished has run on the UI thread.
            this.Dispatcher.Invoke(new ExportFinishedDelegate(ExportFinished), isSuccess);
        }
        /// <summary>
        /// Hides the wait ring shown by the export handler, then reports one message for all files.
        /// Any exception here is swallowed.
        /// </summary>
        private void ExportFinished(bool isSuccess)
        {
            try
            {
                waitRing.Visibility = System.Windows.Visibility.Collapsed;
                if (isSuccess)
                    MessageBox.Show("导出成功！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                else
                    MessageBox.Show("导出失败！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch
            { }
            
        }
        /// <summary>
        /// Writes one workbook by copying a template to objPath and filling it through Excel
        /// automation. It returns true only if every step up to saving succeeds.
        /// </summary>
        public bool ExportTableExcel(string objPath, List<SealNotePagingDataModel> listSignetUsed, string time)
        {
            Microsoft.Office.Interop.Excel.Application xlapp = null;
            try
            {
                string strSourcePath =Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Temlete\\SignetUsed.db");
                // The copy overwrites any existing file at objPath, so a rerun with the same name
                // replaces the earlier output.
                File.Copy(strSourcePath, objPath, true);
                Microsoft.Office.Interop.Excel.Workbook xlwbook;
                Microsoft.Office.Interop.Excel.Worksheet xlsheet;
                object missing = System.Reflection.Missing.Value;
                xlapp = new Microsoft.Office.Interop.Excel.Application();
                xlwbook = xlapp.Workbooks.Open(objPath, missing, missing,
                missing, missing, missing, missing, missing,
                missing, missing, missing, missing, missing,
                missing, missing);
                xlsheet = (Microsoft.Office.Interop.Excel.Worksheet)xlwbook.Sheets.get_Item(1);
                // Sets the title cell A1 from FrmLogin.corpName and puts the date range text in
                // I2.
                xlsheet.get_Range("A1", missing).Value2 = FrmLogin.corpName + "--印章使用情况登记表";
                xlsheet.get_Range("I2", missing).Value2 = time;
                // Data starts at worksheet row 4 and moves down one row per record.
                int iCell = 4;
                for (int i = 0; i < listSignetUsed.Count; i++)
                {
                    // Once the row passes 18, a row is inserted below the current one, pushing the
                    // template content beneath it down, except for the last two records. For
                    // example, with 20 records, rows 19 to 21 (i = 15 to 17) each insert a row and
                    // rows 22 and 23 do not.
                    if (iCell > 18 && i < listSignetUsed.Count - 2)
                    {
                        Microsoft.Office.Interop.Excel.Range range = xlsheet.Rows[iCell + 1, missing];
                        range.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftDown, missing);
                    }
                    // The leading apostrophe makes Excel store the sequence number as text.
                    // Numbering restarts at 1 in each split file.
                    xlsheet.get_Range("A" + iCell).Value2 = "'" + (i+1).ToString();
                    xlsheet.get_Range("B" + iCell).Value2 = listSignetUsed[i].SealType;
                    xlsheet.get_Range("C" + iCell).Value2 = listSignetUsed[i].SealDepartment;
                    xlsheet.get_Range("D" + iCell).Value2 = listSignetUsed[i].SignApprover;
                    xlsheet.get_Range("E" + iCell).Value2 = listSignetUsed[i].SignReason;
                    xlsheet.get_Range("F" + iCell).Value2 = listSignetUsed[i].SignNumber;
                    xlsheet.get_Range("G" + iCell).Value2 = listSignetUsed[i].SignApplyer;
                    xlsheet.get_Range("H" + iCell).Value2 = listSignetUsed[i].SealOperator;
                    xlsheet.get_Range("I" + iCell).Value2 = listSignetUsed[i].SignTime.ToString("yyyy-MM-dd");
                    iCell++;
                }
                xlwbook.Save();
                xlwbook.Close(missing, missing, missing);
                // The workbook is closed before Excel is quit in the finally block.
                xlapp.Workbooks.Close();
                return true;
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown; the caller carries on with the next file and
                // reports the failure at the end.
                LogHelper.Log(e);
                return false;
            }
            finally
            {
                // Excel is quit whether or not the file was written, so no Excel process is left.
                if (xlapp != null)
                    xlapp.Quit();
            }

        }
    }
}
