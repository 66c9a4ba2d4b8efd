/*
 * Settings page for changing the login password and the database connection options. The
 * constructor shows or hides the password-login controls based on the LoginType app setting. The
 * password handler first checks the old password through DBServer_Login. In dongle mode it then
 * registers the new credentials through SoftdogHelper, and finally stores the hashed password with
 * DBServer_Login.Update. The database handler writes the link type, address, user and
 * AES-encrypted password into the executable's configuration file.
 */
using SealManamer.DBServer;
using SealManamer.Helper;
using Origin.Cryptography;
using System;
using System.Windows;
using System.Windows.Controls;
using Softdog;
using System.Resources;
using SqliteData.Model;
using System.Configuration;
using System.Net.NetworkInformation;

namespace SealManamer.UI
{
    /// <summary>
    /// UCSet.xaml 的交互逻辑
    /// </summary>
    public partial class UCSet : UserControl
    {
        public UCSet()
        {
            InitializeComponent();

            // The company name comes from a static field on the login form, so the page shows the
            // name of the account that logged in.
            this.txtCorpName.Text = FrmLogin.corpName;

            //检测设置页面设置方式：用户名密码方式登录时页面中界面可用，默认为空
            //加密狗方式登录时页面中界面不可用，默认为空
            if (System.Configuration.ConfigurationManager.AppSettings["LoginType"].Equals("1")) 
            {
                // LoginType "1" hides the password-login option and "2" shows it; any other value
                // leaves the XAML defaults.
                this.SetRbPwdLogin.Visibility = Visibility.Collapsed;
                this.SetPwdLogin.Visibility = Visibility.Collapsed;
            }
            else if (System.Configuration.ConfigurationManager.AppSettings["LoginType"].Equals("2")) 
            {
                this.SetRbPwdLogin.Visibility = Visibility.Visible;
                this.SetPwdLogin.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 按钮修改（即密码修改）的事件处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonModify_Click(object sender, RoutedEventArgs e)
        {

            // Passwords are checked and stored as a SHA-1 hash of the SHA-1 hash string of the
            // trimmed input. The same double hash is used both for the old-password check and for
            // the new stored password.
            HashProviderBase hashProvide = new SHA1HashProvider();
            // All four fields must be non-empty after trimming; otherwise only the empty-input
            // message appears.
            if (!this.txtCorpName.Text.Trim().Equals("") && !this.pbxOriginalPwd.Password.Trim().Equals("") && !this.pbxNewPwd.Password.Trim().Equals("") && !this.pbxConfirmPwd.Password.Trim().Equals(""))
            {
                //判断输入的原密码跟当前使用的密码是否相同，不相同则提示输入原密码错误，填写正确密码
                if (!DBServer_Login.Login(new SealUserModel() { UserName = this.txtCorpName.Text.Trim(), UserPwd = hashProvide.GetHashString(hashProvide.GetHashString(this.pbxOriginalPwd.Password.Trim())) }))
                {
                    // The old password is verified by attempting a login with the double hash. If
                    // that fails, the method stops before anything changes.
                    MessageBox.Show("原始密码输入不正确！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                // A confirmation mismatch stops here, after the old password has already been
                // checked.
                if (!this.pbxNewPwd.Password.Trim().Equals(this.pbxConfirmPwd.Password.Trim()))
                {
                    MessageBox.Show("两次密码输入不一致！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                Boolean result = true;
                SealUserModel model = new SealUserModel();
                model.UserPwd = hashProvide.GetHashString(hashProvide.GetHashString(this.pbxNewPwd.Password.Trim()));

                //选择加密狗方式登录则需修改加密狗中的用户密码
                if (this.loginType.IsChecked == true)
                {
                    // UserRemark records the chosen login type with the user: "1" when the dongle
                    // option is checked and "0" otherwise.
                    model.UserRemark = "1";
                    // The dongle receives the double-hashed company name, not the plain one.
                    model.UserName = hashProvide.GetHashString(hashProvide.GetHashString(this.txtCorpName.Text.Trim()));
                    try
                    {
                        SoftDogModel softDogModel = new SoftDogModel();
                        softDogModel.CorpName = model.UserName;
                        softDogModel.FixedPassword = "1";
                        softDogModel.CorpId = "1";
                        softDogModel.VariablePassword = "";
                        // If the device cannot be initialized, or registration throws, the method
                        // returns with the database untouched. A false result from RegistSoftDog
                        // instead falls through to the failure message below.
                        if (SoftdogHelper.InitSoftDog())
                        {
                            result = SoftdogHelper.RegistSoftDog(softDogModel);
                        }
                        else 
                        {
                            MessageBox.Show("密码管家初始化失败，请检查是否插入密码管家！", "信息提示", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        MessageBox.Show(ex.Message, "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
                else
                {
                    model.UserRemark = "0";
                }

                // Restores the plain trimmed company name, so both branches pass the same name to
                // Update as the old-password check used.
                model.UserName = this.txtCorpName.Text.Trim();
                //更新用户修改后的密码到本地数据中
                if (result && DBServer_Login.Update(model))
                {
                    MessageBox.Show("用户信息修改成功，下次启动生效！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("用户信息修改失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show("输入值不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Information);
            }

        }

        /// <summary>
        /// 密码修改界面对应的取消按钮事件处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bntCancel_Click(object sender, RoutedEventArgs e)
        {
            this.pbxNewPwd.Password = "";
            this.pbxConfirmPwd.Password = "";
            this.pbxOriginalPwd.Password = "";
        }

        /// <summary>
        /// 选择数据库链接类型改变触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void linkType_Checked(object sender, RoutedEventArgs e)
        {
            // The Checked handler can run while InitializeComponent is still building the XAML,
            // before linkType is assigned, hence the null check.
            if (this.linkType != null)
            {
                if (this.linkType.IsChecked == true)
                {
                    this.txtIpAddress.IsEnabled = true;
                    this.pbxLinkUser.IsEnabled = true;
                    this.pbxLinkPwd.IsEnabled = true;
                    this.txtIpAddress.Text = "";
                    this.pbxLinkUser.Text = "";
                    this.pbxLinkPwd.Password = "";
                }
                else
                {
                    this.txtIpAddress.IsEnabled = false;
                    this.pbxLinkUser.IsEnabled = false;
                    this.pbxLinkPwd.IsEnabled = false;
                    // Disabled fields show placeholder text; FButtonModifyDB_Click does not read
                    // them in that state.
                    this.txtIpAddress.Text = "不可用";
                    this.pbxLinkUser.Text = "不可用";
                    this.pbxLinkPwd.Password = "不可用";
                }
            }
        }

        /// <summary>
        /// 数据库配置界面“确定”按钮的事件处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonModifyDB_Click(object sender, RoutedEventArgs e)
        {
            // Opens the running executable's configuration file. Each Settings key must already
            // exist, because the indexer returns null for a missing key and the resulting
            // exception is caught, logged and reported as a failure.
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            try
            {
                if (this.linkType.IsChecked == true)
                {
                    config.AppSettings.Settings["DBLinkType"].Value = "1";//修改可用连接设置为1，代表可用
                    config.AppSettings.Settings["DBIP"].Value = this.txtIpAddress.Text.Trim(); //修改连接IP地址
                    config.AppSettings.Settings["DBUser"].Value = this.pbxLinkUser.Text.Trim();//修改连接用户名
                    // Only the password is encrypted before it is written; the IP address and user
                    // name are stored as entered.
                    AESSymmetricProvider aesProvider = new AESSymmetricProvider();
                    config.AppSettings.Settings["DBPwd"].Value = aesProvider.Encrypt(this.pbxLinkPwd.Password.Trim());//修改连接密码
                }
                else
                {
                    // When the link is disabled, only DBLinkType changes, and the previous IP,
                    // user and password entries stay in the file.
                    config.AppSettings.Settings["DBLinkType"].Value = "0";//修改可用连接设置为0，代表不可用
                }
                //使修改立即生效
                config.Save();
                // Save writes the file, and RefreshSection makes later
                // ConfigurationManager.AppSettings reads return the new values instead of the
                // cached section.
                ConfigurationManager.RefreshSection("appSettings");
                MessageBox.Show("修改数据库连接方式成功，下次登录生效！", "信息提示", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                SealManamer.Helper.LogHelper.Log(ex);
                MessageBox.Show("修改数据库连接方式失败，请重试！", "信息提示", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// 数据库配置界面“取消”按钮的事件处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bntCancelDB_Click(object sender, RoutedEventArgs e)
        {
            // Clears the inputs without touching the saved configuration or the fields' enabled
            // state.
            this.txtIpAddress.Text = "";
            this.pbxLinkUser.Text = "";
            this.pbxLinkPwd.Password = "";
        }
    }
}
