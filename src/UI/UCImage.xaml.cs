/*
 * Shows one image tile of fixed 140 by 120 size. It loads its picture from a byte array, keeps a
 * path string for its owner and raises OnDeleteClick when its button is pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;

namespace SealManamer.UI
{
    public partial class UCImage : UserControl
    {
        public UCImage()
        {
            InitializeComponent();
            this.Width = 140;
            this.Height = 120;
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        /// <param name="BitmapData"></param>
        public void SetImgData(byte[] BitmapData)
        {
            // Null or undecodable data is swallowed by the empty catch, which leaves the previous
            // image in place; the MemoryStream stays open as the image's source.
            try
            {
                MemoryStream ms = new MemoryStream(BitmapData);
                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.StreamSource = ms;
                bmp.EndInit();
                img.Source = bmp;
            }
            catch
            {
            }
        }
        /// <summary>
        /// 图片路径
        /// </summary>
        public string path
        {
            get;
            set;
        }

        /// <summary>
        /// 删除图片按钮
        /// </summary>
        public event EventHandler OnDeleteClick;

        private void btnImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handlers receive the pressed element as sender, not this UCImage.
            if (OnDeleteClick != null)
                OnDeleteClick(sender, e);
        }
    }
}
