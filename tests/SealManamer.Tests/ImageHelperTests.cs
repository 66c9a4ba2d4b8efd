using System.Drawing;
using SealManamer.Helper;
using Xunit;
using ZXing;

namespace SealManamer.Tests
{
    public class ImageHelperTests
    {
        private const string Url = "https://www.seal-portal.example";

        [Fact]
        public void QRCodeImageDataDecodesBackToTheText()
        {
            using (Bitmap image = ImageHelper.ToImage(ImageHelper.GetQRCodeImageData(Url)))
            {
                Assert.Equal(Url, new BarcodeReader().Decode(image).Text);
            }
            Assert.Null(ImageHelper.GetQRCodeImageData(" "));
        }

        [Fact]
        public void StampAddsTheCaptionStripBelowTheCode()
        {
            int size;
            using (Bitmap code = ImageHelper.GetQRCodeImage(Url))
            {
                size = code.Width;
            }
            using (Bitmap stamp = ImageHelper.ToImage(ImageHelper.GetQrcodeStamp(Url)))
            {
                int strip = (int)System.Math.Round(0.17763159f * size);
                Assert.Equal(size + strip, stamp.Width);
                Assert.Equal(size + strip, stamp.Height);
                Assert.Equal(Url, new BarcodeReader().Decode(stamp).Text);

                bool caption = false;
                for (int y = size + 1; y < stamp.Height && !caption; y++)
                    for (int x = 0; x < stamp.Width && !caption; x++)
                        caption = stamp.GetPixel(x, y).GetBrightness() < 0.5f;
                Assert.True(caption);
            }
        }
    }
}
