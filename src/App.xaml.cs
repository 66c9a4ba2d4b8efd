/*
 * Picks the first window at startup from the LoginType app setting.
 */
using System.Configuration;
using System.Windows;
using SealManamer.UI;

namespace SealManamer
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 打开登录界面：LoginType "1" 为密码管家登录界面
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The match is exact and case-sensitive: only "1" opens FrmLoginAddCheck, and any
            // other value opens FrmLogin.
            if (ConfigurationManager.AppSettings["LoginType"].Equals("1"))
                new FrmLoginAddCheck().Show();
            else
                new FrmLogin().Show();
        }
    }
}
