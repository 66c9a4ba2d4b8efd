/*
 * A WPF form for recording one use of a seal. On load, five combo boxes are filled from dictionary
 * lookups, and the last values used are put back from stored key/value pairs. The user attaches
 * documents (kept in list and shown in gridAlarm) and photos (kept in bmpPath, either picked from
 * disk or captured by the camera dialog), and the photos are shown six at a time in wrapImgShow.
 * FButtonSignNote_Click then checks the fields, adds any new typed combo text to its dictionary,
 * saves the combo texts as the next defaults, reads every attached file into a SealFileModel and
 * inserts the note. The isLinkGird flag is shared between the preview button and the grid click
 * handler, so that opening a file does not also delete its row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using SealManamer.Helper;
using System.Diagnostics;
using Video;
using System.Drawing;
using Util.Controls;
using SealManamer.Model;
using SealManamer.DBServer;
using SqliteData.Model;
using Origin.Threading;

namespace SealManamer.UI
{
    /// <summary>
    /// UCRegist.xaml 的交互逻辑
    /// </summary>
    public partial class UCRegist : UserControl
    {

        public UCRegist()
        {
            InitializeComponent();

            // InitBindingCombox sets ItemsSource and Text on controls that InitializeComponent
            // creates from the XAML, so it must run after it.
            this.InitBindingCombox();
        }

        /// <summary>
        /// 初始化数据源
        /// </summary>
        private void InitBindingCombox()
        {
            // Each lookup list is also kept in a field, so that registration can later check
            // whether text the user typed is already a known value.
            listSealType = DBServer_Dictionary.GetSealType();
            // Clearing ItemsSource before assigning it again makes the box rebind when this method
            // runs a second time after a registration.
            SealContentCbx.ItemsSource = null;
            SealContentCbx.ItemsSource = listSealType;

            listDepartment = DBServer_Dictionary.GetDepartment();
            DepartmentCbx.ItemsSource = null;
            DepartmentCbx.ItemsSource = listDepartment;

            // The keys "1", "2" and "3" pick applicants, approvers and operators. The same keys
            // are passed to AddSealPerson when a new name is added.
            listApplyer = DBServer_Dictionary.GetSealPerson("1");
            ApplyerCbx.ItemsSource = null;
            ApplyerCbx.ItemsSource = listApplyer;

            listApprover = DBServer_Dictionary.GetSealPerson("2");
            ApproverCbx.ItemsSource = null;
            ApproverCbx.ItemsSource = listApprover;

            listOperator = DBServer_Dictionary.GetSealPerson("3");
            OperatorCbx.ItemsSource = null;
            OperatorCbx.ItemsSource = listOperator;

            // Puts back the values saved at the last registration. CodeKey "1" to "5" match the
            // keys written in FButtonSignNote_Click, and any other key is ignored. Text is set
            // rather than SelectedItem, so a stored value that is no longer in the list still
            // shows.
            List<CodeTempModel> listCodeTempModels = DBServer_Note.GetCodeTempModels();
            if (listCodeTempModels != null && listCodeTempModels.Count > 0)
            {
                foreach (CodeTempModel item in listCodeTempModels)
                {
                    if (item.CodeKey.Equals("1"))
                        SealContentCbx.Text = item.CodeValue;
                    else if (item.CodeKey.Equals("2"))
                        DepartmentCbx.Text = item.CodeValue;
                    else if (item.CodeKey.Equals("3"))
                        ApplyerCbx.Text = item.CodeValue;
                    else if (item.CodeKey.Equals("4"))
                        ApproverCbx.Text = item.CodeValue;
                    else if (item.CodeKey.Equals("5"))
                        OperatorCbx.Text = item.CodeValue;
                }
            }
        }


        /// <summary>
        /// These hold the lists from the most recent InitBindingCombox. They are the reference for
        /// the Contains checks when a note is registered.
        /// </summary>
        List<string> listSealType = new List<string>();
        List<string> listDepartment = new List<string>();
        List<string> listApplyer = new List<string>();
        List<string> listApprover = new List<string>();
        List<string> listOperator = new List<string>();

        /// <summary>
        /// Static and set to true only when a typed value is added to a dictionary; FrmMain sets
        /// it back to false once it has rebuilt the query page.
        /// </summary>
        public static Boolean isChangedFileds = false;//判断是否进行过下拉框值得修改

        /// <summary>
        /// 文档上传
        /// </summary>
        List<SealFileDoc> list = new List<SealFileDoc>();
        /// <summary>
        /// Full paths of the photos, whether picked from disk or saved from the camera. The
        /// Contains checks keep each path unique. The order of this list sets both the display
        /// order and the order in which the photos are saved.
        /// </summary>
        List<string> bmpPath = new List<string>();

        /// <summary>
        /// 登记笔记
        /// </summary>
        private void FButtonSignNote_Click(object sender, RoutedEventArgs e)
        {
            // Receives the parsed count from the TryParse check below.
            int useNumber = 0;
            // Each check shows a message and returns before anything is written to the database.
            // The first empty field in this order is the one reported, and the approver is checked
            // before the applicant.
            if (SealContentCbx.Text.Trim().Equals(""))
            {
                MessageBox.Show("印章类别不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (DepartmentCbx.Text.Trim().Equals(""))
            {
                MessageBox.Show("使用部门不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (ApproverCbx.Text.Trim().Equals(""))
            {
                MessageBox.Show("审批人不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (ApplyerCbx.Text.Trim().Equals(""))
            {
                MessageBox.Show("使用人不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (OperatorCbx.Text.Trim().Equals(""))
            {
                MessageBox.Show("经办人不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (txtUseSealNo.Text.Trim().Equals(""))
            {
                MessageBox.Show("盖章份数不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (dpSignTime.Text.Trim().Equals(""))
            {
                MessageBox.Show("签盖时间不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (txtSignReason.Text.Trim().Equals(""))
            {
                MessageBox.Show("文件名称及事由不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // This runs only after the text is known to be non-empty. "3a" fails here, while "0"
            // and "-1" both parse and are accepted.
            if (!int.TryParse(txtUseSealNo.Text.Trim(), out useNumber))
            {
                MessageBox.Show("请正确输入盖章份数！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // A non-empty Text with SelectedIndex -1 means the user typed into the editable box
            // instead of picking an item. Text that is not in the loaded list is added to the
            // dictionary and raises isChangedFileds. Text that matches an item is selected
            // instead. The same pattern repeats for the four boxes below.
            if (this.SealContentCbx.Text != null && !this.SealContentCbx.Text.Equals("") && this.SealContentCbx.SelectedIndex == -1)
            {
                if (this.listSealType == null || !this.listSealType.Contains(this.SealContentCbx.Text))
                {
                    DBServer_Dictionary.AddSealType(this.SealContentCbx.Text);
                    isChangedFileds = true;
                }
                else
                {
                    this.SealContentCbx.SelectedValue = this.SealContentCbx.Text;
                }
            }
            if (this.DepartmentCbx.Text != null && !this.DepartmentCbx.Text.Equals("") && this.DepartmentCbx.SelectedIndex == -1)
            {
                if (this.listDepartment == null || !this.listDepartment.Contains(this.DepartmentCbx.Text))
                {
                    DBServer_Dictionary.AddDepartment(this.DepartmentCbx.Text);
                    isChangedFileds = true;
                }
                else
                {
                    this.DepartmentCbx.SelectedValue = this.DepartmentCbx.Text;
                }
            }

            if (this.ApplyerCbx.Text != null && !this.ApplyerCbx.Text.Equals("") && this.ApplyerCbx.SelectedIndex == -1)
            {
                if (this.listApplyer == null || !this.listApplyer.Contains(this.ApplyerCbx.Text))
                {
                    // Adds the name under the applicant key, so it appears in ApplyerCbx after the
                    // next InitBindingCombox.
                    DBServer_Dictionary.AddSealPerson("1", this.ApplyerCbx.Text);
                    isChangedFileds = true;
                }
                else
                {
                    this.ApplyerCbx.SelectedValue = this.ApplyerCbx.Text;
                }
            }
            if (this.ApproverCbx.Text != null && !this.ApproverCbx.Text.Equals("") && this.ApproverCbx.SelectedIndex == -1)
            {
                if (this.listApprover == null || !this.listApprover.Contains(this.ApproverCbx.Text))
                {
                    DBServer_Dictionary.AddSealPerson("2", this.ApproverCbx.Text);
                    isChangedFileds = true;
                }
                else
                {
                    this.ApproverCbx.SelectedValue = this.ApproverCbx.Text;
                }
            }
            if (this.OperatorCbx.Text != null && !this.OperatorCbx.Text.Equals("") && this.OperatorCbx.SelectedIndex == -1)
            {
                if (this.listOperator == null || !this.listOperator.Contains(this.OperatorCbx.Text))
                {
                    DBServer_Dictionary.AddSealPerson("3", this.OperatorCbx.Text);
                    isChangedFileds = true;
                }
                else
                {
                    this.OperatorCbx.SelectedValue = this.OperatorCbx.Text;
                }
            }

            //记录当前选中的类型
            DBServer_Note.InsertCodeTempModel(new CodeTempModel() { CodeKey = "1", CodeValue = SealContentCbx.Text.Trim() });
            DBServer_Note.InsertCodeTempModel(new CodeTempModel() { CodeKey = "2", CodeValue = DepartmentCbx.Text.Trim() });
            DBServer_Note.InsertCodeTempModel(new CodeTempModel() { CodeKey = "3", CodeValue = ApplyerCbx.Text.Trim() });
            DBServer_Note.InsertCodeTempModel(new CodeTempModel() { CodeKey = "4", CodeValue = ApproverCbx.Text.Trim() });
            DBServer_Note.InsertCodeTempModel(new CodeTempModel() { CodeKey = "5", CodeValue = OperatorCbx.Text.Trim() });

            // By this point the dictionary additions and the saved defaults are already written.
            // They stay even if a file fails to read below or InsertNote returns false.
            SealNoteModel noteModel = new SealNoteModel();
            // The new id also becomes the NoteId of every file record built below, which ties the
            // files to this note.
            noteModel.NoteId = ObjectId.NewId().ToString();
            noteModel.SealDepartment = DepartmentCbx.Text.Trim();
            noteModel.SealOperator = OperatorCbx.Text.Trim();
            noteModel.SignApplyer = ApplyerCbx.Text.Trim();
            noteModel.SignApprover = ApproverCbx.Text.Trim();
            noteModel.SealType = SealContentCbx.Text.Trim();
            noteModel.SignNumber = useNumber;
            // The attached files are stored as separate SealFileModel records, not through this
            // field.
            noteModel.SignFileName = "";
            noteModel.SignReason = txtSignReason.Text;
            // When the picker text gives no SelectedDate, SignTime stays unset. The "s" format
            // gives a sortable yyyy-MM-ddTHH:mm:ss string.
            if (dpSignTime.SelectedDate.HasValue)
            {
                noteModel.SignTime = dpSignTime.SelectedDate.Value.ToString("s");
            }
            noteModel.CreateTime = DateTime.Now.ToString("s");
            List<SealFileModel> listFiles = new List<SealFileModel>();
            // Documents are stored with FileType "1" and photos with FileType "2". Both keep the
            // order of their lists.
            foreach (SealFileDoc item in list)
            {
                // A document that can no longer be read stops the save, so no note is saved without it.
                try
                {
                    SealFileModel fileData = new SealFileModel();
                    fileData.FileId = ObjectId.NewId().ToString();
                    fileData.FileName = item.FileNameWithOutPath;
                    // FileSize is the byte length of a full read of the file. The content is read
                    // again for SetFileContent.
                    fileData.FileSize = System.IO.File.ReadAllBytes(item.FileName).Length;
                    fileData.FileSuffix = item.Suffix;
                    fileData.FileType = "1";
                    fileData.NoteId = noteModel.NoteId;
                    fileData.CreateTime = DateTime.Now.ToString("s");
                    fileData.SetFileContent(new SealFileDataModel() { FileId = fileData.FileId, FileData = System.IO.File.ReadAllBytes(item.FileName) });
                    listFiles.Add(fileData);
                }
                catch (Exception ee)
                {
                    MessageBox.Show("文档读取失败，请重新上传：" + item.FileName, "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    LogHelper.Log(ee);
                    return;
                }
            }
            // Likewise an unreadable photo stops the save before InsertNote.
            foreach (string path in bmpPath)
            {
                try
                {
                    SealFileModel fileData = new SealFileModel();
                    fileData.FileId = ObjectId.NewId().ToString();
                    // The stored name is the text after the last backslash. GetExtension keeps the
                    // leading dot, for example ".png".
                    fileData.FileName = path.Substring((path.LastIndexOf('\\') + 1));
                    fileData.FileSize = System.IO.File.ReadAllBytes(path).Length;
                    fileData.FileSuffix = System.IO.Path.GetExtension(path);
                    fileData.FileType = "2";
                    fileData.NoteId = noteModel.NoteId;
                    fileData.CreateTime = DateTime.Now.ToString("s");
                    fileData.SetFileContent(new SealFileDataModel() { FileId = fileData.FileId, FileData = System.IO.File.ReadAllBytes(path) });
                    listFiles.Add(fileData);
                }
                catch (Exception ee)
                {
                    MessageBox.Show("照片读取失败，请重新上传：" + path, "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    LogHelper.Log(ee);
                    return;
                }
            }
            // All document and photo records go into the note together, so a single InsertNote
            // call receives them all.
            noteModel.SetSealFiles(listFiles.ToArray());
            // Only on success is the form cleared. If InsertNote returns false, the inputs and
            // attachments stay so the user can try again.
            if (DBServer_Note.InsertNote(noteModel))
            {
                MessageBox.Show("记录登记成功！", "信息提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                FButtonClear_Click(null, null);
            }
            // Runs in both cases. It reloads the lists so newly added values become items. After a
            // successful clear it also refills the combo texts with the defaults just saved.
            this.InitBindingCombox();
        }

        /// <summary>
        /// 上传文档操作
        /// </summary>
        private void FButtonUploadFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();   //选择文件
                openFileDialog.Title = "请选择文件";
                openFileDialog.Filter = "所有文件(*.*)|*.*";                //设置要选择的文件的类型
                openFileDialog.Multiselect = true;
                openFileDialog.FileName = "";
                // ShowDialog returns false when the dialog is cancelled, which leaves the list
                // unchanged.
                if (openFileDialog.ShowDialog() == false) return;
                //获取选择的文件名和文件路径
                string text = "";
                // The chosen paths are joined with ';' and the trailing ';' is removed. The text
                // box shows the joined string, which is split again below.
                foreach (String file in openFileDialog.FileNames)
                {
                    text += file + ";";
                }
                text = text.Substring(0, text.Length - 1);
                tbxDocFile.Text = text;
                if (tbxDocFile.Text.Trim().Equals(""))
                {
                    MessageBox.Show("请先选择上传的文件！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                var seals = tbxDocFile.Text.Trim().Split(';');
                foreach (var item in seals)
                {
                    SealFileDoc doc = new SealFileDoc();
                    doc.FileName = item;
                    doc.FileNameWithOutPath = item.Substring((item.LastIndexOf('\\') + 1));
                    doc.Operator = "删除";
                    doc.OperatorPreview = "查看";
                    // A name with no extension gets an empty suffix.
                    doc.Suffix = System.IO.Path.GetExtension(item);
                    // The size is counted in whole megabytes using integer division. 53,477,375
                    // bytes gives 50 and is accepted, while 53,477,376 bytes gives 51 and is
                    // rejected. A rejected file shows a message and the loop carries on with the
                    // rest.
                    int size = System.IO.File.ReadAllBytes(item).Length / 1024 / 1024;
                    if (size > 50)
                    {
                        MessageBox.Show("该文件过大，暂不支持上传！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        // A path that is already listed is skipped, so picking the same file twice
                        // adds only one row.
                        if (!list.Any(p => p.FileName == item))
                            list.Add(doc);
                    }
                }
                // List<T> raises no change notifications, so the grid is refreshed by clearing and
                // then resetting ItemsSource.
                this.gridAlarm.ItemsSource = null;
                this.gridAlarm.ItemsSource = list;
            }
            catch (Exception ee)
            {
                MessageBox.Show("文档上传失败，请检查文件大小是否太大！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                LogHelper.Log(ee);
            }
        }

        /// <summary>
        /// 删除文档操作
        /// </summary>
        private void DataGridHyperlinkColumn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // FilePreviewBtn_Click sets isLinkGird to false. The click that reaches this
                // handler right after a preview is therefore used up only to reset the flag, and
                // no row is deleted.
                if (isLinkGird)
                {
                    DataGrid dataGrid = sender as DataGrid;
                    SealFileDoc file = dataGrid.SelectedItem as SealFileDoc;
                    // Removes the selected row's document. With nothing selected, SelectedItem is
                    // null and Remove returns false without changing the list.
                    list.Remove(file);
                    this.gridAlarm.ItemsSource = null;
                    this.gridAlarm.ItemsSource = list;

                }
                else
                {
                    isLinkGird = true;
                }
            }
            catch (Exception ee)
            {
                LogHelper.Log(ee);
            }
        }

        /// <summary>
        /// dataGrid中增加序列号
        /// </summary>
        private void gridAlarm_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        ///  文件预览事件
        /// </summary>
        private void FilePreviewBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.Button button = (System.Windows.Controls.Button)sender;
                // The button's ToolTip holds the full path. Process.Start opens the file with the
                // program associated with its type.
                string filename = button.ToolTip.ToString();
                Process.Start(filename);
                // Clearing the flag on both success and failure stops the grid click that follows
                // from deleting the previewed row.
                isLinkGird = false;
            }
            catch
            {
                MessageBox.Show("文件打开失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Error);
                isLinkGird = false;
            }
        }


        /// <summary>
        /// Index in bmpPath of the first photo in the six-photo view. BindImageList resets it to 0,
        /// and the up and down buttons move it.
        /// </summary>
        public int index = 0;
        /// <summary>
        /// True means a grid click deletes the selected row. Only the preview handler sets it to
        /// false, and the next grid click sets it back to true.
        /// </summary>
        private bool isLinkGird = true;
        /// <summary>
        /// 拍照操作事件
        /// </summary>
        private void FButtonTakePhoto_Click_1(object sender, RoutedEventArgs e)
        {

            try
            {
                // The dialog is modal. Each captured image arrives through VideoImageGet_Event
                // while the dialog is open.
                FormVideoAforge video = new FormVideoAforge(true, false, false, 1600, 640, false);
                video.VideoImageGet_Event += video_VideoImageGet_Event;
                video.VideoItemsSource = null;
                video.SignImage = true;
                video.RotateImage = true;
                video.ShowDialog();
            }
            catch (Exception ee)
            {
                LogHelper.Log(ee);
                MessageBox.Show("采集设备异常，请检查相关配置后重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Only mainImage is used. It is written to the temp folder, its path is added to bmpPath,
        /// and the view is rebuilt.
        /// </summary>
        private void video_VideoImageGet_Event(System.Drawing.Image mainImage, System.Drawing.Image subImage, string memo, System.Drawing.Size cutSize)
        {
            // Creates the temp folder if needed, so the Save call below has a folder to write to.
            if (!Directory.Exists(LogHelper.tmpSpacePath)) Directory.CreateDirectory(LogHelper.tmpSpacePath);
            // Names have millisecond resolution, so two captures in the same second keep two files.
            String pathString = LogHelper.tmpSpacePath + "/" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png";
            // The file on disk keeps the capture, and only its path is kept in memory.
            // FButtonSignNote_Click reads the file again when the note is saved.
            mainImage.Save(pathString);
            if (!bmpPath.Contains(pathString))
                bmpPath.Add(pathString);
            BindImageList();
        }

        /// <summary>
        /// 绑定图片加载
        /// </summary>
        private void BindImageList()
        {
            // Every rebuild shows the first page. With 8 photos, 6 are shown and the paging
            // buttons are visible. With 5 photos, all 5 are shown and the buttons are hidden.
            // Exactly 6 photos still shows the buttons.
            index = 0;
            int length = bmpPath.Count > 6 ? 6 : bmpPath.Count;
            wrapImgShow.Children.Clear();
            for (int i = 0; i < length; i++)
            {
                UCImage uc = new UCImage();
                //如果直接传url过去，那么图片就会被锁定，当打开文件夹的时候，无法删除文件!
                uc.SetImgData(GetBytesByImagePath(bmpPath[i]));
                // Clicking a thumbnail asks whether to delete it. The ToolTip holds the path that
                // the delete handler uses to find the entry in bmpPath.
                uc.btnImg.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Uc_MouseLeftButtonDown);
                uc.btnImg.ToolTip = bmpPath[i];
                uc.Margin = new Thickness(30, 10, 0, 0);
                wrapImgShow.Children.Add(uc);
            }
            if (length < 6)
            {
                downBtn.Visibility = System.Windows.Visibility.Hidden;
                upBtn.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                downBtn.Visibility = System.Windows.Visibility.Visible;
                upBtn.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 上传照片操作
        /// </summary>
        private void FButtonUploadImg_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();   //选择文件
                openFileDialog.Title = "请选择文件";
                // The second filter entry lets any file be picked, so a non-image path can reach
                // bmpPath.
                openFileDialog.Filter = "图片文件|*.bmp;*.jpg;*.jpeg;*.png|所有文件|*.*;";                //设置要选择的文件的类型
                openFileDialog.Multiselect = true;
                openFileDialog.FileName = "";
                if (openFileDialog.ShowDialog() == false) return;
                //获取选择的文件名和文件路径
                string text = "";
                foreach (String file in openFileDialog.FileNames)
                {
                    text += file + ";";
                }
                text = text.Substring(0, text.Length - 1);
                tbxImageFile.Text = text;
                if (tbxImageFile.Text.Trim().Equals(""))
                {
                    MessageBox.Show("请先选择上传的图片文件！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                var images = tbxImageFile.Text.Trim().Split(';');
                foreach (var item in images)
                {
                    // The limit here is 1024 whole megabytes, far above the 50 MB limit for
                    // documents.
                    int size = System.IO.File.ReadAllBytes(item).Length / 1024 / 1024;
                    if (size > 1024)
                    {
                        MessageBox.Show("该文件过大，暂不支持上传！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        // A path that is already in the list is not added twice. This keeps the
                        // list unique, which the delete-by-path handler relies on.
                        if (!bmpPath.Contains(item))
                            bmpPath.Add(item);
                    }
                }
                BindImageList();
            }
            catch (Exception ee)
            {
                MessageBox.Show("照片上传失败，请检查文件是否过大！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                LogHelper.Log(ee);
            }
        }

        /// <summary>
        /// 照片选取事件
        /// </summary>
        void Uc_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The sender is the thumbnail's btnImg. Its ToolTip path removes the first matching
            // entry, and the rebuild returns the view to the first page.
            if (System.Windows.MessageBox.Show("确定要删除该照片吗？", "系统提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                System.Windows.Controls.Image img = (System.Windows.Controls.Image)sender;
                bmpPath.Remove(img.ToolTip.ToString());
                BindImageList();
            }
        }

        /// <summary>
        /// 图片显示
        /// </summary>
        public byte[] GetBytesByImagePath(string strFile)   //将图片存储为二进制
        {
            byte[] photo = null;
            // The whole file is read into memory and both streams are closed. The image control
            // then holds only bytes, and the file on disk is not kept locked.
            using (FileStream fs = new FileStream(strFile, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {
                    // The length is cast to int, so the buffer holds the full file only when it is
                    // below the int range.
                    photo = br.ReadBytes((int)fs.Length); // 读取文件中的内容并保存到字节数组中  
                }
            }
            return photo;
        }

        /// <summary>
        /// 照片浏览操作
        /// </summary>
        private void FButtonListUp_Click(object sender, RoutedEventArgs e)
        {
            // Moves the view forward by one photo. With 8 photos, index 1 shows photos 1 to 6 and
            // index 2 shows 2 to 7. Index 3 would need 9, so the message appears and index goes
            // back to 2.
            index++;
            if (index + 6 > bmpPath.Count)
            {
                MessageBox.Show("已经是最后一张了！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk); index--;
            }
            else
            {
                this.wrapImgShow.Children.Clear();
                for (int i = index; i < index + 6; i++)
                {
                    UCImage uc = new UCImage();
                    //如果直接传url过去，那么图片就会被锁定，当打开文件夹的时候，无法删除文件
                    uc.SetImgData(GetBytesByImagePath(bmpPath[i]));
                    uc.btnImg.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Uc_MouseLeftButtonDown);
                    uc.btnImg.ToolTip = bmpPath[i];
                    uc.Margin = new Thickness(30, 10, 0, 0);
                    this.wrapImgShow.Children.Add(uc);
                }
            }
        }

        private void FButtonListDown_Click(object sender, RoutedEventArgs e)
        {
            // Moves the view back by one photo. Stepping below 0 shows a message and restores the
            // index. The loop reads six entries, which holds because BindImageList shows these
            // buttons only when there are at least six photos.
            index--;
            if (index < 0)
            {
                MessageBox.Show("已经是第一张了！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                index++;
            }
            else
            {
                this.wrapImgShow.Children.Clear();
                for (int i = index; i < index + 6; i++)
                {
                    UCImage uc = new UCImage();
                    //如果直接传url过去，那么图片就会被锁定，当打开文件夹的时候，无法删除文件
                    uc.SetImgData(GetBytesByImagePath(bmpPath[i]));
                    uc.btnImg.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Uc_MouseLeftButtonDown);
                    uc.btnImg.ToolTip = bmpPath[i];
                    uc.Margin = new Thickness(30, 10, 0, 0);
                    this.wrapImgShow.Children.Add(uc);
                }
            }
        }

        /// <summary>
        /// 清空操作
        /// </summary>
        private void FButtonClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears the selection in every combo box and the text fields, sets the date to now,
            // and empties both attachment lists and their displays. Photo files saved in the temp
            // folder stay on disk.
            SealContentCbx.SelectedIndex = -1;
            DepartmentCbx.SelectedIndex = -1;
            ApplyerCbx.SelectedIndex = -1;
            ApproverCbx.SelectedIndex = -1;
            txtUseSealNo.Text = "";
            dpSignTime.SelectedDate = DateTime.Now;
            OperatorCbx.SelectedIndex = -1;
            txtSignReason.Text = "";
            tbxDocFile.Text = "";
            gridAlarm.ItemsSource = null;
            list.Clear();
            tbxImageFile.Text = "";
            wrapImgShow.Children.Clear();
            bmpPath.Clear();
        }

        /// <summary>
        /// Opens WinRegister as a modal dialog. Nothing on this form changes after it closes.
        /// </summary>
        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            WinRegister winRegister = new WinRegister();
            winRegister.ShowDialog();
        }


    }
}
