/*
 * Runs the program's first screen. It empties the temp and cache folders, fills the login and
 * database fields from app settings and the stored user, and switches between a login grid and a
 * registration grid. Registration checks the inputs, hashes the password, writes the database link
 * settings to the exe config and stores the user through DBServer_Login.Regist. Login reads that
 * stored user and, depending on its UserRemark, checks either the Softdog company name plus the
 * password, or the user name plus the password. A successful login sets the static
 * FrmLogin.corpName, closes this window and opens FrmMain modally.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Configuration;
using System.IO;
using Softdog;

namespace SealManamer.UI
{
    public partial class FrmLoginAddCheck : Window
    {
        #region  构造函数
        public FrmLoginAddCheck()
        {
            // The temp and cache folders are deleted recursively and recreated, so each time this
            // window opens, both start empty.
            InitializeComponent();

            //临时文件夹
            if (System.IO.Directory.Exists(Helper.LogHelper.tmpPath))
                System.IO.Directory.Delete(Helper.LogHelper.tmpPath, true);
            System.IO.Directory.CreateDirectory(Helper.LogHelper.tmpPath);
            //缓存文件夹
            if (System.IO.Directory.Exists(Helper.LogHelper.tmpSpacePath))
                System.IO.Directory.Delete(Helper.LogHelper.tmpSpacePath, true);
            System.IO.Directory.CreateDirectory(Helper.LogHelper.tmpSpacePath);


            SqliteData.Model.SealUserModel usermodel = DBServer.DBServer_Login.GetLoginInfo();
            // The saved name is filled in only when SealDataAccess.isInit is false; a successful
            // registration sets it to false.
            if (usermodel != null && (!SqliteData.SealDataAccess.isInit))
            {
                this.txtUserName.Text = usermodel.UserName;
            }

            

            // DBLinkType "0" leaves linkType unchecked, and "1" checks it and restores the IP and
            // user from the config; any other value keeps the XAML defaults.
            if (ConfigurationManager.AppSettings["DBLinkType"].Equals("0"))
            {
                linkType.IsChecked = false;
            }
            else if (ConfigurationManager.AppSettings["DBLinkType"].Equals("1"))
            {
                linkType.IsChecked = true;
                // These boxes are filled after IsChecked is set, because linkTypeDB_Checked blanks
                // them when linkType becomes checked, if that handler is attached.
                tbxLinKip.Text = ConfigurationManager.AppSettings["DBIP"];
                tbxDBUser.Text = ConfigurationManager.AppSettings["DBUser"];              
            }
            // LoginType "1" hides the password-login radio button and its panel, and "2" shows
            // them; other values keep the XAML defaults.
            if (ConfigurationManager.AppSettings["LoginType"].Equals("1"))
            {
                rbpwdlogin.Visibility = System.Windows.Visibility.Hidden;
                pwdlogin.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (ConfigurationManager.AppSettings["LoginType"].Equals("2"))
            {
                rbpwdlogin.Visibility = System.Windows.Visibility.Visible;
                pwdlogin.Visibility = System.Windows.Visibility.Visible;
            }

            
        }

       
        #endregion

        #region  窗口事件

        /// <summary>
        /// 窗体的拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException when the left button is not down, so the
            // state check and the empty catch keep a stray event from surfacing.
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// 点击注册页面或者登录界面的按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonChangePage_Click(object sender, RoutedEventArgs e)
        {
            // Each call flips both grids, so one call moves from login to registration or back;
            // leaving registration also clears its name and password boxes.
            if (gdLogin.Visibility == System.Windows.Visibility.Hidden)
            {
                gdLogin.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                gdLogin.Visibility = System.Windows.Visibility.Hidden;
            }

            if (gdModify.Visibility == System.Windows.Visibility.Visible)
            {
                gdModify.Visibility = System.Windows.Visibility.Hidden;
                this.txtCorpName.Text = "";
                this.pbxPwd.Password = "";
                this.pbxConfirmPwd.Password = "";
            }
            else
            {
                gdModify.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 信息注册完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonRegist_Click(object sender, RoutedEventArgs e)
        {
            bool isSuccess = true;

            // The blank checks use trimmed text, so input of only spaces counts as empty; the two
            // passwords are also compared after trimming.
            if ((txtCorpName.Text.Trim().Equals("")) || (pbxPwd.Password.Trim().Equals("")) || (pbxConfirmPwd.Password.Trim().Equals("")))
            {
                MessageBox.Show("内容不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (!pbxPwd.Password.Trim().Equals(pbxConfirmPwd.Password.Trim()))
            {
                MessageBox.Show("两次密码不一致！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // At least one login mode, Softdog or password, must be chosen before anything is
            // written.
            if (cbxLoginType.IsChecked == false && rbpwdlogin.IsChecked == false)
            {
                MessageBox.Show("请选择登录方式", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            SqliteData.Model.SealUserModel tmpUser = new SqliteData.Model.SealUserModel();

            //加密
            Origin.Cryptography.SHA1HashProvider sha = new Origin.Cryptography.SHA1HashProvider();

            // The password is hashed twice with SHA-1; FButtonLogin_Click applies the same double
            // hash, so the stored and entered values can be compared as strings.
            tmpUser.UserPwd = sha.GetHashString(sha.GetHashString(pbxPwd.Password.Trim()));

            // UserRemark stores the login mode, "1" for Softdog and "0" for name and password, and
            // FButtonLogin_Click branches on this value.
            if (cbxLoginType.IsChecked == true)
            {
                tmpUser.UserRemark = "1";
                SoftDogModel softDogModel = Helper.SoftdogHelper.GetSoftDogData();
                // An empty company name on the device stops registration and unchecks the Softdog
                // option.
                if (string.IsNullOrEmpty(softDogModel.CorpName))
                {
                    MessageBox.Show("尚未写入密码管家", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                    cbxLoginType.IsChecked = false;
                    return;
                }
            }
            else
            {
                tmpUser.UserRemark = "0";
            }

            // The exe config is written before the user record, so a later failure in Regist
            // leaves the new database settings saved.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            try
            {
                //配置文件写入
                if (linkType.IsChecked == true)
                {
                    config.AppSettings.Settings["DBLinkType"].Value = "1";
                    config.AppSettings.Settings["DBIP"].Value = tbxLinKip.Text.Trim();
                    config.AppSettings.Settings["DBUser"].Value = tbxDBUser.Text.Trim();
                    Origin.Cryptography.AESSymmetricProvider aesProvider = new Origin.Cryptography.AESSymmetricProvider();
                    // The database password is stored AES-encrypted, while the IP and user stay
                    // plain so the constructor can show them again.
                    config.AppSettings.Settings["DBPwd"].Value = aesProvider.Encrypt(pbxDBPwd.Password.Trim());
                }
                else
                {
                    config.AppSettings.Settings["DBLinkType"].Value = "0";
                }
                //保存配置
                config.Save();
                // RefreshSection makes later ConfigurationManager.AppSettings reads return the
                // saved values rather than the cached ones.
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception ex)
            {
                Helper.LogHelper.Log(ex);
                MessageBox.Show("单位信息注册失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            tmpUser.UserName = txtCorpName.Text.Trim();

            isSuccess = DBServer.DBServer_Login.Regist(tmpUser);

            if (isSuccess)
            {
                MessageBox.Show("单位信息注册成功！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                this.txtUserName.Text = txtCorpName.Text.Trim();
                SqliteData.SealDataAccess.isInit = false;
                // FButtonChangePage_Click ignores its arguments, so passing null works; this call
                // returns to the login grid and clears the registration fields.
                FButtonChangePage_Click(null, null);
                // After registration, login is enabled and registering again is disabled.
                this.loginBtn.IsEnabled = true;
                this.retistBtnLogin.IsEnabled = false;
            }
            else
            {
                MessageBox.Show("单位信息注册失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// 登录界面的”登录“按钮，完成登录验证
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonLogin_Click(object sender, RoutedEventArgs e)
        {
            // No stored user means first use, so login is disabled and registration enabled until
            // Regist succeeds.
            SqliteData.Model.SealUserModel result = DBServer.DBServer_Login.GetLoginInfo();

            if (result == null)
            {
                MessageBox.Show("首次登录请先注册！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                this.loginBtn.IsEnabled = false;
                this.retistBtnLogin.IsEnabled = true;
                return;
            }
            Origin.Cryptography.SHA1HashProvider sha = new Origin.Cryptography.SHA1HashProvider();
            // In Softdog mode the device must initialise and hold a company name, which is also
            // copied into the registration name box.
            if (result.UserRemark.Equals("1"))
            {
                if (Helper.SoftdogHelper.InitSoftDog())
                {
                    SoftDogModel dogobj = Helper.SoftdogHelper.GetSoftDogData();
                    if (string.IsNullOrEmpty(dogobj.CorpName))
                    {
                        MessageBox.Show("尚未写入密码管家", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    else
                        this.txtCorpName.Text = dogobj.CorpName;
                }
                else
                {
                    MessageBox.Show("密码管家初始化失败，请检查是否插入密码管家！", "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                //密码登录
                try
                {
                    if (!Helper.SoftdogHelper.InitSoftDog())
                    {
                        MessageBox.Show("密码管家初始化失败，请检查是否插入密码管家！", "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    SoftDogModel softDogModel = Helper.SoftdogHelper.GetSoftDogData();
                    // The device's company name must match the typed user name; only the stored
                    // password hash is checked here, not the stored UserName.
                    if (softDogModel.CorpName.Equals(txtUserName.Text.Trim()))
                    {
                        if (!sha.GetHashString(sha.GetHashString(pbxPasswordLogin.Password.Trim())).Equals(result.UserPwd))
                        {
                            MessageBox.Show("密码错误！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                        // FrmMain's constructor reads FrmLogin.corpName, so the value must be set
                        // before the window is created.
                        FrmLogin.corpName = txtUserName.Text.Trim();
                        FrmMain frmMain = new FrmMain();
                        // This window closes first, and ShowDialog then blocks until the main
                        // window is closed.
                        this.Close();

                        frmMain.ShowDialog();
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(softDogModel.CorpName))
                        {
                            MessageBox.Show("尚未写入密码管家", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                        MessageBox.Show("密码管家登录失败！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the device calls or from opening FrmMain is logged and
                    // reported as a login failure.
                    Helper.LogHelper.Log(ex);
                    MessageBox.Show("系统登录失败！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            else
            {
                //单位名称密码登录
                string pwd = sha.GetHashString(sha.GetHashString(pbxPasswordLogin.Password.Trim()));

                // In name and password mode, both the double hash and the trimmed user name must
                // equal the stored record.
                if ((pwd.Equals(result.UserPwd)) && (txtUserName.Text.Trim().Equals(result.UserName)))
                {
                    FrmLogin.corpName = txtUserName.Text.Trim();
                    FrmMain frmMain = new FrmMain();
                    this.Close();

                    frmMain.ShowDialog();
                }
                else
                {
                    MessageBox.Show("用户名或密码错误，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// 登录页面的“注册按钮”
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonChangePage2_Click(object sender, RoutedEventArgs e)
        {
            // The registration grid opens only when no user is stored yet; otherwise the user is
            // told the unit is already registered.
            SqliteData.Model.SealUserModel result = DBServer.DBServer_Login.GetLoginInfo();
            if (result == null)
            {
                FButtonChangePage_Click(null, null);
            }
            else
            {
                MessageBox.Show("已经注册的用户！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        #endregion

        private void radioBtnSetDB_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still building the window, before both
            // grids exist, so the null check skips that call.
            if (DBSetGrid != null && infoSetGrid != null)
            {
                DBSetGrid.Visibility = Visibility.Visible;
                infoSetGrid.Visibility = Visibility.Hidden;
            }
        }

        private void radioBtnSetInfo_Checked(object sender, RoutedEventArgs e)
        {
            if (DBSetGrid != null && infoSetGrid != null)
            {
                DBSetGrid.Visibility = Visibility.Hidden;
                infoSetGrid.Visibility = Visibility.Visible;
            }
        }

        private void linkTypeDB_Checked(object sender, RoutedEventArgs e)
        {
            if (linkType != null)
            {
                // Checking enables and blanks the IP, user and password boxes for new input, and
                // unchecking disables them and fills them with placeholder text.
                if (linkType.IsChecked == true)
                {
                    tbxLinKip.IsEnabled = true;
                    tbxDBUser.IsEnabled = true;
                    pbxDBPwd.IsEnabled = true;
                    tbxLinKip.Text = "";
                    tbxDBUser.Text = "";
                    pbxDBPwd.Password = "";
                }
                else
                {
                    tbxLinKip.IsEnabled = false;
                    tbxDBUser.IsEnabled = false;
                    pbxDBPwd.IsEnabled = false;
                    tbxLinKip.Text = "不可用";
                    tbxDBUser.Text = "不可用";
                    pbxDBPwd.Password = "不可用";
                }
            }
        }

        private void loginTypegp_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checking the Softdog option tests the device at once. A failed initialisation, a
                // missing company name or an exception unchecks the box again, and on success the
                // device's company name fills the registration name box.
                if (Helper.SoftdogHelper.InitSoftDog())
                {
                    SoftDogModel dogobj = Helper.SoftdogHelper.GetSoftDogData();
                    if (string.IsNullOrEmpty(dogobj.CorpName))
                    {
                        MessageBox.Show("尚未写入密码管家", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        cbxLoginType.IsChecked = false;
                        return;
                    }
                    else
                        this.txtCorpName.Text = dogobj.CorpName;
                }
                else
                {
                    MessageBox.Show("密码管家初始化失败，请检查是否插入密码管家！", "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                    cbxLoginType.IsChecked = false;
                    return;
                }
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message, "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                cbxLoginType.IsChecked = false;
            }
        }
    }
}
