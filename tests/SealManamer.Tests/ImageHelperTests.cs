/*
 * Decodes the QR images made by ImageHelper with ZXing's BarcodeReader, checks that the stamp adds
 * a caption strip and stays square, and compares JPEG recompression at two quality levels by pixel
 * distance.
 */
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
            // Text that is only whitespace yields null instead of image data.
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
                // The strip is recomputed as this fraction of the code width: for a width of 100
                // it is round(17.76) = 18, so the stamp must be 118 by 118.
                int strip = (int)System.Math.Round(0.17763159f * size);
                Assert.Equal(size + strip, stamp.Width);
                Assert.Equal(size + strip, stamp.Height);
                // The enlarged stamp must still decode to the same text.
                Assert.Equal(Url, new BarcodeReader().Decode(stamp).Text);

                // Scans the rows below the code for any pixel darker than brightness 0.5, taken as
                // caption text, and stops at the first one.
                bool caption = false;
                for (int y = size + 1; y < stamp.Height && !caption; y++)
                    for (int x = 0; x < stamp.Width && !caption; x++)
                        caption = stamp.GetPixel(x, y).GetBrightness() < 0.5f;
                Assert.True(caption);
            }
        }

        [Fact]
        public void CompressBitmapIsJpegAtTheLevelAsked()
        {
            // A fixed seed gives the same noise each run; random pixels make the JPEG losses large
            // enough to measure.
            System.Random random = new System.Random(1);
            using (Bitmap source = new Bitmap(64, 64))
            {
                for (int y = 0; y < 64; y++)
                    for (int x = 0; x < 64; x++)
                        source.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                using (Bitmap low = ImageHelper.Change_CompressBitmap(source, 5))
                using (Bitmap high = ImageHelper.Change_CompressBitmap(source, 100))
                {
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, low.RawFormat);
                    // Quality 5 must stray further from the source than quality 100.
                    Assert.True(Distance(source, low) > Distance(source, high));
                }
            }
        }

        /// <summary>
        /// Sums the absolute red-channel differences over a's size; b must be at least as large, or
        /// GetPixel throws.
        /// </summary>
        private static long Distance(Bitmap a, Bitmap b)
        {
            long sum = 0;
            for (int y = 0; y < a.Height; y++)
                for (int x = 0; x < a.Width; x++)
                    sum += System.Math.Abs(a.GetPixel(x, y).R - b.GetPixel(x, y).R);
            return sum;
        }
    }
}
