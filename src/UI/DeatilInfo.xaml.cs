/*
 * Read-only detail window for one seal usage note. Built with a note id, it fills the form from
 * the note and splits the note's attached files into a document grid and an image grid. Clicking a
 * file link fetches its bytes, writes them to a timestamped file under LogHelper.tmpPath and opens
 * it with the default program. That temporary folder is deleted when the window closes.
 */
using SealManamer.DBServer;
using SealManamer.Model;
using SqliteData.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace SealManamer.UI
{
    /// <summary>
    /// DeatilInfo.xaml 的交互逻辑
    /// </summary>
    public partial class DeatilInfo : Window
    {

        /// <summary>
        /// Set only by the id constructor; the parameterless constructor leaves it null and loads
        /// nothing.
        /// </summary>
        public string noteId;
        /// <summary>
        /// Document rows bound to gridAlarm; listImg holds the image rows bound to gridAlarm2.
        /// </summary>
        public List<SealFileDoc> list = new List<SealFileDoc>();
        public List<SealFileDoc> listImg = new List<SealFileDoc>();
        public DeatilInfo()
        {
            InitializeComponent();
        }
        public DeatilInfo(string _noteId)
        {
            InitializeComponent();
            noteId = _noteId;
            InitData();
        }

        private void InitData()
        {
            SealNoteModel model = DBServer_Query.GetSealNoteModelByNoteId(noteId);
            SealContentCbx.Text = model.SealType;
            DepartmentCbx.Text = model.SealDepartment;
            ApplyerCbx.Text = model.SignApplyer;
            ApproverCbx.Text = model.SignApprover;
            OperatorCbx.Text = model.SealOperator;
            txtUseSealNo.Text = model.SignNumber.ToString();
            dpSignTime.Text = model.SignTime.ToString();
            txtSignReason.Text = model.SignReason;

            SealFileModel[] sealfilemodels= DBServer_Query.GetSealFileModelByNoteId(noteId);
            foreach (var file in sealfilemodels)
            {
                SealFileDoc item = new SealFileDoc();
                item.FileId = file.FileId;
                item.FileName = file.FileName;
                item.Operator = "查看";
                item.Suffix = file.FileSuffix;
                // FileType "1" marks a document; any other value, including unknown ones, is
                // treated as an image, so each file lands in exactly one of the two lists.
                item.FileType = file.FileType.Equals("1")? "电子文档" : "电子图片";

                if(item.FileType.Equals("电子文档"))
                    list.Add(item);
                else if (item.FileType.Equals("电子图片"))
                    listImg.Add(item);
            }
            // Clearing ItemsSource first makes the grid rebind even when handed the same list
            // instance.
            this.gridAlarm.ItemsSource = null;
            this.gridAlarm.ItemsSource = list;
            this.gridAlarm2.ItemsSource = null;
            this.gridAlarm2.ItemsSource = listImg;
        }




        private void gridAlarm_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so row headers count from 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void DataGridHyperlinkColumn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var grid = sender as DataGrid;
                // The file is taken from the grid's current selection, so the clicked row must
                // already be selected.
                var item = grid.SelectedItem as SealFileDoc;
                var file = DBServer_Query.GetSealFileDataModelByNoteId(item.FileId);
                if (!System.IO.Directory.Exists(Helper.LogHelper.tmpPath))
                    System.IO.Directory.CreateDirectory(Helper.LogHelper.tmpPath);
                // The name is the current time to the second in yyyyMMddHHmmss form, an
                // underscore, then the stored suffix.
                var path = Helper.LogHelper.tmpPath + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + item.Suffix;
                System.IO.File.WriteAllBytes(path, file.FileData);
                // Starting a file path opens it in the program the system associates with its
                // extension.
                System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                Helper.LogHelper.Log(ex);
                MessageBox.Show("文件打开失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try {
                if (System.IO.Directory.Exists(Helper.LogHelper.tmpPath))
                {
                    // Deletes all extracted files recursively; any failure, such as a file still
                    // open in a viewer, is swallowed so closing goes ahead.
                    System.IO.Directory.Delete(Helper.LogHelper.tmpPath, true);
                }
            } catch { }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (System.IO.Directory.Exists(Helper.LogHelper.tmpPath))
                {
                    System.IO.Directory.Delete(Helper.LogHelper.tmpPath, true);
                }
            }
            catch { }
            // Close raises Window_Closing, which runs the same cleanup again.
            this.Close();
        }

        /// <summary>
        /// 移动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left button is no longer pressed; that exception is
                // ignored.
                DragMove();
            }
            catch { }
        }
    }

}
