/*
 * Registration window that shows a QR code for a fixed web address and can be dragged or closed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ThoughtWorks.QRCode.Codec;
using SealManamer.Helper;
using SqliteData.Model;
using SealManamer.DBServer;

namespace SealManamer.UI
{
    /// <summary>
    /// WinRegister.xaml 的交互逻辑
    /// </summary>
    public partial class WinRegister : Window
    {
        public WinRegister()
        {
            InitializeComponent();
        }


        private void Windows_Loaded(object sender, RoutedEventArgs e)
        {
            // The address is encoded as a QR bitmap and then converted to a BitmapImage for the
            // Image control.
            var url = "https://www.seal-portal.example";
            var qrBitmap = ImageHelper.GetQRCodeImage(url);
            var qrImage = ImageHelper.XaToBitmapImage(qrBitmap);
            // If an image is already shown, its backing stream is disposed before the new image
            // replaces it.
            if (this.imgQrcode.Source != null)
            {
                BitmapImage bitmapsource = this.imgQrcode.Source as BitmapImage;
                //释放图片的数据流
                if (bitmapsource != null && bitmapsource.StreamSource != null)
                {
                    bitmapsource.StreamSource.Dispose();
                }
            }
            this.imgQrcode.Source = qrImage;
        }

        private void FButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
          
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so other buttons and releases are ignored
            // here.
            if (e.ButtonState == MouseButtonState.Pressed && e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }
    }
}
