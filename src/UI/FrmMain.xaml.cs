/*
 * Hosts the main screen after login, showing the company name from FrmLogin.corpName and placing
 * one of three user controls into borderContent as the radio buttons change. The registration,
 * query and settings controls are created once with the window and reused, so each keeps its state
 * across switches. The query control is rebuilt only when UCRegist.isChangedFileds reports a
 * change, and the flag is reset at that point. Window_Loaded shows the registration view first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace SealManamer.UI
{
    public partial class FrmMain : Window
    {
        #region Model

        public UCRegist ucregist = new UCRegist();
        public UCQuery ucquery = new UCQuery();
        public UCSet ucset = new UCSet();

        #endregion

        #region Main Page
        public FrmMain()
        {
            InitializeComponent();
            this.tbkCorpName.Text = FrmLogin.corpName;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The empty catch absorbs the InvalidOperationException that DragMove raises when
                // the left button is not pressed.
                this.DragMove();
            }
            catch
            { }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            radioBtnRegist_Checked(null, null);
        }

        #endregion

        #region Content Event

        private void radioBtnRegist_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire during InitializeComponent before borderContent exists, so the null
            // check skips that call.
            if (borderContent == null) return;
            borderContent.Child = ucregist;
        }

        private void radioBtnQuery_Checked(object sender, RoutedEventArgs e)
        {

            if (borderContent == null) return;
            if (UCRegist.isChangedFileds)
            {
                ucquery = new UCQuery();
                UCRegist.isChangedFileds = false;
            }
            borderContent.Child = ucquery;
        }

        private void radioBtnSet_Checked(object sender, RoutedEventArgs e)
        {
            if (borderContent == null) return;
            borderContent.Child = ucset;
        }

        #endregion

        #region FrameworkDesign

        private void FButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void FButtonMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        #endregion
    }
}
