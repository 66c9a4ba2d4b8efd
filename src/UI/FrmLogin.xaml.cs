/*
 * Runs the login window, which both registers the single company record and checks logins against
 * it. The constructor empties two temp folders, pre-fills the user name from any stored record,
 * and sets the database-link and login-type controls from appSettings. Registration double-hashes
 * the password and, in dongle mode, writes the double-hashed company name to the SoftdogHelper
 * device. It then saves the database settings to the exe config and stores the record through
 * DBServer_Login.Regist. Login reads the record back and branches on UserRemark. On success it
 * sets corpName and hands over to FrmMain.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using Origin.Cryptography;

using SealManamer.Helper;
using Util.Controls;
using System.Configuration;
using SealManamer.DBServer;
using SqliteData;
using SqliteData.Model;

using Softdog;

namespace SealManamer.UI
{
    public partial class FrmLogin : Window
    {
        /// <summary>
        /// Static so it can still be read after this window closes. It stays empty until a login
        /// succeeds, and both login branches set it before FrmMain is created.
        /// </summary>
        public static string corpName = "";

        public FrmLogin()
        {
            InitializeComponent();

            #region 初始化路径，方便后续调用
            // Deleting recursively and then recreating means each start begins with empty temp
            // folders, and anything left by a previous run is discarded.
            if (Directory.Exists(LogHelper.tmpPath))
                Directory.Delete(LogHelper.tmpPath, true);
            Directory.CreateDirectory(LogHelper.tmpPath);

            if (Directory.Exists(LogHelper.tmpSpacePath))
                Directory.Delete(LogHelper.tmpSpacePath, true);
            Directory.CreateDirectory(LogHelper.tmpSpacePath);
            #endregion

            #region 初始化登录信息
            // The user name is pre-filled only when a record exists and SealDataAccess.isInit is
            // false. Successful registration sets isInit to false.
            SealUserModel sealModel = DBServer_Login.GetLoginInfo();
            if (sealModel != null && !SealDataAccess.isInit)//已有注册信息
            {
                txtUserName.Text = sealModel.UserName;
            }

            // Equals is called on the setting's value, so a missing DBLinkType key throws from the
            // constructor. Any value other than "0" or "1" leaves the checkbox as it is.
            if (ConfigurationManager.AppSettings["DBLinkType"].Equals("0"))
            {
                linkType.IsChecked = false;
            }
            else if (ConfigurationManager.AppSettings["DBLinkType"].Equals("1"))
            {
                linkType.IsChecked = true;
                // The database password is not loaded back, because registration stores it only in
                // encrypted form under DBPwd.
                tbxLinKip.Text = ConfigurationManager.AppSettings["DBIP"];
                tbxDBUser.Text = ConfigurationManager.AppSettings["DBUser"];
            }

            // "1" hides the password-login option and "2" shows it. Any other value leaves the
            // XAML defaults.
            if (ConfigurationManager.AppSettings["LoginType"].Equals("1"))
            {
                rbpwdlogin.Visibility = Visibility.Collapsed;
                pwdlogin.Visibility = Visibility.Collapsed;
            }
            else if (ConfigurationManager.AppSettings["LoginType"].Equals("2"))
            {
                rbpwdlogin.Visibility = Visibility.Visible;
                pwdlogin.Visibility = Visibility.Visible;
            }

            #endregion
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove can throw when the button is no longer pressed, so any error is swallowed
            // and the drag is simply ignored.
            try
            {
                // 开启窗口的拖拽移动事件。
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
            catch
            {

            }

        }

        //关闭软件
        private void FButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter anywhere in the window runs the same login as the button, passing the key
            // event through as a RoutedEventArgs.
            if (e.Key == Key.Return)
            {
                FButtonLogin_Click(sender, e);
            }
        }

        //切换至注册信息修改界面
        private void FButtonChangePage_Click(object sender, RoutedEventArgs e)
        {
            //切换界面
            if (gdLogin.Visibility == Visibility.Hidden)
            {
                gdLogin.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                gdLogin.Visibility = System.Windows.Visibility.Hidden;
            }

            // The two grids are toggled independently. Leaving the modify panel clears the company
            // name and both password boxes. Other handlers call this with null arguments, which is
            // fine because neither argument is used.
            if (gdModify.Visibility == Visibility.Visible)
            {
                gdModify.Visibility = System.Windows.Visibility.Hidden;

                txtCorpName.Text = "";
                pbxPwd.Password = "";
                pbxConfirmPwd.Password = "";
            }
            else
            {
                gdModify.Visibility = System.Windows.Visibility.Visible;
            }
        }

        //单击注册信息
        private void FButtonRegist_Click(object sender, RoutedEventArgs e)
        {
            // Starts true. The dongle registration result and the database save are both folded
            // into it.
            bool isSaveInfo = true;

            // Whitespace-only input counts as empty. Passwords are compared after trimming, and
            // login also trims, so leading and trailing spaces never matter.
            if (txtCorpName.Text.Trim().Equals("") || pbxPwd.Password.Trim().Equals("") || pbxConfirmPwd.Password.Trim().Equals(""))
            {
                MessageBox.Show("内容不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            else if (!pbxPwd.Password.Trim().Equals(pbxConfirmPwd.Password.Trim()))
            {
                MessageBox.Show("两次密码不一致！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            SealUserModel sealModel = new SealUserModel();
            SHA1HashProvider provider = new SHA1HashProvider();
           
            // The password goes through GetHashString twice. Login repeats exactly this on the
            // typed password and compares the strings, so both sides must keep the same double
            // call.
            sealModel.UserPwd = provider.GetHashString(provider.GetHashString(pbxPwd.Password.Trim()));

            // Checked means dongle mode. UserRemark "1" is what login branches on. UserName
            // temporarily holds the double-hashed company name so the device receives that value
            // as CorpName.
            if (cbxLoginType.IsChecked == true)
            {
                sealModel.UserRemark = "1";
                sealModel.UserName = provider.GetHashString(provider.GetHashString(txtCorpName.Text.Trim()));

                SoftDogModel dogModel = new SoftDogModel();
                dogModel.CorpName = sealModel.UserName;
                dogModel.FixedPassword = "1";
                dogModel.CorpId = "1";
                dogModel.VariablePassword = "";


                try
                {
                    // If initialisation returns false or anything throws, the method returns
                    // before the config or the database is touched.
                    if (SoftdogHelper.InitSoftDog())
                    {
                        isSaveInfo = SoftdogHelper.RegistSoftDog(dogModel);
                    }
                    else
                    {
                        MessageBox.Show("密码管家初始化失败，请检查是否插入密码管家！", "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
                catch (Exception err)
                {
                    isSaveInfo = false;
                    MessageBox.Show(err.Message, "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            else
            {
                sealModel.UserRemark = "0";
            }

            #region 保存配置信息
            // Any error while writing the settings is logged and stops registration before the
            // record is saved. The dongle step has already run by this point.
            System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            try
            {
                if (linkType.IsChecked == true)
                {
                    config.AppSettings.Settings["DBLinkType"].Value = "1";
                    config.AppSettings.Settings["DBIP"].Value = tbxLinKip.Text.Trim();
                    config.AppSettings.Settings["DBUser"].Value = tbxDBUser.Text.Trim();
                    AESSymmetricProvider aesProvider = new AESSymmetricProvider();
                    // The database password is saved in AESSymmetricProvider-encrypted form, not
                    // as typed.
                    config.AppSettings.Settings["DBPwd"].Value = aesProvider.Encrypt(pbxDBPwd.Password.Trim());
                }
                else
                {
                    config.AppSettings.Settings["DBLinkType"].Value = "0";
                }

                config.Save();
                // Without this refresh, later ConfigurationManager.AppSettings reads in this
                // process would still return the cached, pre-save values.
                System.Configuration.ConfigurationManager.RefreshSection("appSettings");//refresh appsettings section
            }
            catch (Exception err)
            {
                LogHelper.Log(err);
                MessageBox.Show("单位信息注册失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            #endregion

            // Restores the plain, trimmed company name before saving. The password-mode login
            // compares the typed name against this stored value.
            sealModel.UserName = txtCorpName.Text.Trim();

            // This short-circuits, so Regist is not called at all when dongle registration
            // returned false.
            isSaveInfo = isSaveInfo && DBServer_Login.Regist(sealModel);


            if (isSaveInfo)
            {
                MessageBox.Show("单位信息注册成功！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                txtUserName.Text = txtCorpName.Text.Trim();
                // This mirrors the login path's no-record case in reverse: the login button is
                // re-enabled and registration is disabled.
                SealDataAccess.isInit = false;
                FButtonChangePage_Click(null, null);
                loginBtn.IsEnabled = true;
                retistBtnLogin.IsEnabled = false;
            }
            else
            {
                MessageBox.Show("单位信息注册失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        //打开主界面
        private void FButtonLogin_Click(object sender, RoutedEventArgs e)
        {
            //校验
            SealUserModel loginmodel = DBServer_Login.GetLoginInfo();
            // Without a record, login stays disabled and registration enabled until a registration
            // succeeds.
            if (loginmodel == null)
            {
                MessageBox.Show("首次登录请先注册！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                loginBtn.IsEnabled = false;
                retistBtnLogin.IsEnabled = true;
            }
            else
            {
                SHA1HashProvider provider = new SHA1HashProvider();
                // UserRemark comes from registration: "1" for dongle mode, "0" otherwise.
                if (loginmodel.UserRemark.Equals("1"))//密码管家登录
                {
                    try
                    {
                        // The Boolean result is ignored here. A failed initialisation only shows
                        // up as an exception, which is caught below, or as a CorpName mismatch.
                        SoftdogHelper.InitSoftDog();
                        SoftDogModel dogModel = SoftdogHelper.GetSoftDogData();
                        // For example, registering "A" stored GetHashString(GetHashString("A")) on
                        // the device, and typing "A" here reproduces that string. The password is
                        // checked only after the name matches.
                        if (dogModel.CorpName.Equals(provider.GetHashString(provider.GetHashString(txtUserName.Text.Trim()))))
                        {                            
                            if (!provider.GetHashString(provider.GetHashString(pbxPasswordLogin.Password.Trim())).Equals(loginmodel.UserPwd))
                            {
                                MessageBox.Show("密码错误！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                                return;
                            }

                            // corpName is set before FrmMain is created. This window closes first,
                            // and then the main window is shown modally.
                            corpName = txtUserName.Text.Trim();
                            FrmMain win = new FrmMain();
                            this.Close();
                            win.ShowDialog();
                        }
                        else
                        {
                            MessageBox.Show("密码管家登录失败！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                    }
                    catch (Exception err)
                    {
                        LogHelper.Log(err);
                        MessageBox.Show("系统登录失败！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }
                else
                {
                    string pwdStr = provider.GetHashString(provider.GetHashString(pbxPasswordLogin.Password.Trim()));
                    // Both the double-hashed password and the exact trimmed user name must match
                    // the stored record. string.Equals is ordinal, so case matters.
                    if (pwdStr.Equals(loginmodel.UserPwd) && txtUserName.Text.Trim().Equals(loginmodel.UserName))
                    {
                        corpName = txtUserName.Text.Trim();
                        FrmMain win = new FrmMain();
                        this.Close();
                        win.ShowDialog();
                    }
                    else
                    {
                        MessageBox.Show("用户名或密码错误，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
        }

        private void FButtonChangePage2_Click(object sender, RoutedEventArgs e)
        {
            // The registration panel opens only when no record exists yet. Otherwise the user is
            // told they are already registered.
            SealUserModel sealModel = DBServer_Login.GetLoginInfo();
            if (sealModel == null)
            {
                FButtonChangePage_Click(null, null);
            }
            else
            {
                MessageBox.Show("已经注册的用户！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void radioBtnSetDB_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still running, before the named grids
            // are assigned. The null checks skip that early call.
            if (this.DBSetGrid != null && this.infoSetGrid != null)
            {
                this.DBSetGrid.Visibility = Visibility.Visible;
                this.infoSetGrid.Visibility = Visibility.Hidden;
            }
        }

        private void radioBtnSetInfo_Checked(object sender, RoutedEventArgs e)
        {
            if (this.DBSetGrid != null && this.infoSetGrid != null)
            {
                this.DBSetGrid.Visibility = Visibility.Hidden;
                this.infoSetGrid.Visibility = Visibility.Visible;
            }
        }

        private void linkTypeDB_Checked(object sender, RoutedEventArgs e)
        {
            // Same early-call guard. Checking clears the fields for fresh input. Unchecking
            // disables them and fills in placeholder text, which is never saved because
            // registration reads these boxes only when linkType is checked.
            if (this.linkType != null)
            {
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
    }
}
