// Stand-in for Video.FormVideoAforge, the camera dialog (a device). No camera here: ShowDialog
// hands on one blank frame of the size given, as the real dialog hands on each capture before it closes.
using System.Drawing;

namespace Video
{
    public delegate void VideoImageGetHandler(Image mainImage, Image subImage, string memo, Size cutSize);

    public class FormVideoAforge
    {
        private readonly Size frameSize;

        public FormVideoAforge(bool showMain, bool showSub, bool showMemo, int width, int height, bool autoCut)
        {
            frameSize = new Size(width, height);
        }

        public event VideoImageGetHandler VideoImageGet_Event;

        public object VideoItemsSource { get; set; }

        public bool SignImage { get; set; }

        public bool RotateImage { get; set; }

        public void ShowDialog()
        {
            using (Bitmap frame = new Bitmap(frameSize.Width, frameSize.Height))
            {
                using (Graphics g = Graphics.FromImage(frame))
                {
                    g.Clear(Color.White);
                }
                if (VideoImageGet_Event != null)
                    VideoImageGet_Event(frame, null, "", frameSize);
            }
        }
    }
}
