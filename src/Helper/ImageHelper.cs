/*
 * Converts GDI+ bitmaps to and from byte arrays, files, WPF BitmapImage objects and Base64
 * strings. It also resizes, crops, rotates, recompresses and re-formats them. Both Zoom overloads
 * compute a target size and hand it to ChangeSize. The WPF conversions move data through
 * MemoryStreams that stay open while a returned image still reads from them. The QR helpers build
 * on GetQRCodeImage and add a white border or a caption strip before encoding to PNG or BMP bytes.
 * ConvertRgbFormat and GetSpecifyResolutionImage dispose their input bitmap, so callers must
 * switch to the returned one.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Media.Imaging;
using System.Drawing.Text;
using ThoughtWorks.QRCode.Codec;
using System.Security.Cryptography;
using System.Linq;

namespace SealManamer.Helper
{
    /// <summary>
    /// 图片处理帮助类
    /// </summary>
    public class ImageHelper
    {
        /// <summary>
        /// 字节流转换为图片
        /// </summary>
        /// <param name="data">流</param>
        /// <returns>图片</returns>
        public static Bitmap ToImage(byte[] data)
        {
            // A null array gives null instead of an exception, while an empty or non-image array
            // still makes the Bitmap constructor throw.
            if (data == null) return null;
            // GDI+ reads the stream for as long as the bitmap lives, so it is not disposed here.
            MemoryStream ms = new MemoryStream(data);
            return new Bitmap(ms);
        }
        /// <summary>
        /// 对象转换为字节流
        /// </summary>
        /// <param name="image">对象</param>
        /// <param name="format">图片格式</param>
        /// <returns>字节流</returns>
        public static byte[] ToBuffer(Bitmap image, System.Drawing.Imaging.ImageFormat format)
        {
            // Encodes the whole image into a fresh stream with the requested encoder. ToArray
            // copies only the written bytes, so the stream can be disposed before returning.
            if (image == null) return null;
            byte[] data;
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, format);
                data = ms.ToArray();
            }
            return data;
        }
        /// <summary>
        /// 对象转换为字节流
        /// </summary>
        /// <param name="image">对象</param>
        /// <returns>字节流</returns>
        public static byte[] ToBuffer(Bitmap image)
        {
            if (image == null) return null;
            byte[] data;
            using (MemoryStream ms = new MemoryStream())
            {
                // Works like the overload above but always uses JPEG, so any transparency in the
                // source is lost.
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                data = ms.ToArray();
            }
            return data;
        }

        // 不能丢失精度的图片格式集合
        static PixelFormat[] indexedPixelFormats =
        {
        PixelFormat.Undefined, PixelFormat.DontCare,
        PixelFormat.Format16bppArgb1555, PixelFormat.Format1bppIndexed,
        PixelFormat.Format4bppIndexed, PixelFormat.Format8bppIndexed
        };

        /// <summary>
        /// 换缩略图
        /// </summary>
        /// <param name="bmp">原图图</param>
        /// <param name="newSize">缩放大小</param>
        /// <returns>新图片</returns>
        public static Bitmap ChangeSize(Bitmap bmp, System.Drawing.Size newSize)
        {
            // Null input returns null. The source bitmap is only read and is not disposed.
            if (bmp == null) return null;
            PixelFormat format = bmp.PixelFormat;
            // Graphics.FromImage cannot draw onto indexed formats. When the source uses one of the
            // listed formats, the result is created as 24bpp RGB instead, which drops any palette
            // or alpha.
            if (indexedPixelFormats.Contains(format))
                format = PixelFormat.Format24bppRgb;
            Bitmap resultBitmap = new Bitmap(newSize.Width, newSize.Height, format);
            using (Graphics g = Graphics.FromImage(resultBitmap))
            {
                // Bicubic interpolation with a high-quality pixel offset avoids the blockiness and
                // half-pixel edge shift of the default settings when scaling.
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.CompositingQuality = CompositingQuality.HighQuality;
                // The full source rectangle is stretched into the full target rectangle, so the
                // aspect ratio follows newSize exactly. For example, 800x600 drawn into 400x400 is
                // squashed horizontally.
                g.DrawImage(bmp, new Rectangle(Point.Empty, resultBitmap.Size),
                    new Rectangle(Point.Empty, bmp.Size), GraphicsUnit.Pixel);
            }
            return resultBitmap;
        }

        /// <summary>
        ///  按比例缩放图片
        /// </summary>
        /// <param name="bmp">源图片</param>
        /// <param name="scale">缩放倍率</param>
        /// <returns>缩放后的图片</returns>
        public static Bitmap Zoom(Bitmap bmp, float scale)
        {
            // A zero scale returns null rather than an empty bitmap, and a negative scale is
            // treated as its absolute value.
            if (bmp == null || scale == 0) return null;
            scale = Math.Abs(scale);
            float width = bmp.Width * scale;
            float height = bmp.Height * scale;
            // Sizes are truncated, not rounded. For example, 801x600 at scale 0.5 gives 400.5x300,
            // which becomes 400x300.
            return ChangeSize(bmp, new System.Drawing.Size((int)width, (int)height));
        }

        /// <summary>
        /// 按宽度缩放图片，高度自动计算，图片宽度小于设定宽度时，不缩放
        /// </summary>
        /// <param name="source">源图片</param>
        /// <param name="width">缩放宽度</param>
        /// <returns>缩放后的图片</returns>
        public static Bitmap Zoom(Bitmap source, int width = 900)
        {
            // If either side is smaller than the target, the same source object is returned
            // unscaled, so the caller cannot assume it got a new bitmap.
            width = Math.Abs(width);
            if (source == null || width == 0 || source.Width < width || source.Height < width)
                return source;
            // The shorter side is set to width and the other side keeps the aspect ratio using
            // integer division. For example, 1200x1800 with width 900 becomes 900x1350.
            System.Drawing.Size newSize = new System.Drawing.Size(width, width * source.Height / source.Width);
            // For landscape images the roles swap, so 1800x1200 with width 900 becomes 1350x900. A
            // square image takes the first branch and stays square.
            if (source.Width > source.Height)
                newSize = new System.Drawing.Size(width * source.Width / source.Height, width);
            return ChangeSize(source, newSize);
        }

        /// <summary>
        /// 从文件加载图片
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns>返回图片</returns>
        public static Bitmap FromFile(string path)
        {
            // Unlike XaBitmapImageFromFile, a missing file throws here instead of returning null.
            if (!File.Exists(path)) throw new FileNotFoundException("文件不存在", path);
            // Reading all bytes first means GDI+ does not keep the file itself locked; only the
            // in-memory stream stays attached to the bitmap.
            byte[] data = File.ReadAllBytes(path);
            MemoryStream stream = new MemoryStream(data);
            return new Bitmap(stream);
        }

        /// <summary>
        /// 旋转方向
        /// </summary>
        public enum RotateDirection
        {
            /// <summary>
            /// 左 90 逆时针
            /// </summary>
            Left,
            /// <summary>
            /// 右 90 顺时针
            /// </summary>
            Right,
            /// <summary>
            /// 水平翻转
            /// </summary>
            Horizontal,
            /// <summary>
            /// 垂直翻转
            /// </summary>
            Vertical
        }

        /// <summary>
        /// 旋转图片，会修改原图对象
        /// </summary>
        /// <param name="bmp">图片</param>
        /// <param name="direction">方向</param>
        public static void RotateImage(Bitmap bmp, RotateDirection direction)
        {
            // The cast selects the Image overload, which rotates the same object in place.
            RotateImage((Image)bmp, direction);
        }

        /// <summary>
        /// 旋转图片，会修改原图对象
        /// </summary>
        /// <param name="image">图片</param>
        /// <param name="direction">方向</param>
        public static void RotateImage(Image image, RotateDirection direction)
        {
            // Values outside the four enum members fall through and leave the image unchanged.
            switch (direction)
            {
                case RotateDirection.Left:
                    // GDI+ Rotate270 turns clockwise, which equals the 90-degree counter-clockwise
                    // turn named Left.
                    image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
                case RotateDirection.Right:
                    image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case RotateDirection.Horizontal:
                    image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    break;
                case RotateDirection.Vertical:
                    // Rotating 180 degrees and then mirroring on X is the same as a pure vertical
                    // mirror, so top and bottom swap.
                    image.RotateFlip(RotateFlipType.Rotate180FlipX);
                    break;
            }
        }

        /// <summary>
        /// 转换图像格式
        /// </summary>
        /// <param name="bmp">图片</param>
        /// <param name="format">格式</param>
        /// <returns>新图片</returns>
        public static Bitmap ConvertRgbFormat(Bitmap bmp, PixelFormat format)
        {
            // Null input returns null.
            if (bmp == null) return bmp;
            // Formats in the shared list are rejected as targets because Graphics.FromImage cannot
            // draw onto them.
            if (indexedPixelFormats.Contains(format))
            {
                throw new ArgumentException("不能转换为具有索引格式的图像！", "format");
            }
            //不进行格式转换，
            if (bmp.PixelFormat == format) return bmp;
            // When the formats already match, the original object comes back. Otherwise a new
            // bitmap of the same pixel size is built and the original is disposed below.
            Bitmap newbmp = new Bitmap(bmp.Width, bmp.Height, format);
            // Keeps the original DPI metadata on the converted bitmap.
            newbmp.SetResolution(bmp.HorizontalResolution, bmp.VerticalResolution);
            using (Graphics g = Graphics.FromImage(newbmp))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.CompositingQuality = CompositingQuality.HighQuality;
                // Clearing to white first means transparent or semi-transparent source pixels are
                // blended over white.
                g.Clear(System.Drawing.Color.White);
                g.DrawImage(bmp, new Rectangle(Point.Empty, newbmp.Size));
            }
            // The input is disposed here, so after a real conversion the caller may only use the
            // returned bitmap.
            bmp.Dispose();
            return newbmp;
        }

        /// <summary>
        /// 裁剪图片
        /// </summary>
        /// <param name="b">图片</param>
        /// <param name="StartX">开始X轴</param>
        /// <param name="StartY">开始Y轴</param>
        /// <param name="iWidth">宽度</param>
        /// <param name="iHeight">高度</param>
        /// <returns></returns>
        public static Bitmap CutBitmap(Bitmap b, int StartX, int StartY, int iWidth, int iHeight)
        {
            // Null input returns null.
            if (b == null) return null;
            int w = b.Width;
            int h = b.Height;
            // A start point on or beyond the right or bottom edge gives null instead of an empty
            // bitmap.
            if (StartX >= w || StartY >= h)
            {
                return null;
            }
            // The requested size is clipped to the image edge. For example, on a 100x80 image,
            // start (90,10) with size 30x100 becomes 10x70.
            if (StartX + iWidth > w)
            {
                iWidth = w - StartX;
            }
            if (StartY + iHeight > h)
            {
                iHeight = h - StartY;
            }
            try
            {
                // The crop is always 24bpp RGB, so alpha is dropped. Any failure while creating or
                // drawing, such as a zero or negative clipped size, is caught below and returns
                // null.
                Bitmap bmpOut = new Bitmap(iWidth, iHeight, PixelFormat.Format24bppRgb);
                Graphics g = Graphics.FromImage(bmpOut);
                g.DrawImage(b, new Rectangle(0, 0, iWidth, iHeight), new Rectangle(StartX, StartY, iWidth, iHeight), GraphicsUnit.Pixel);
                g.Dispose();

                return bmpOut;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 图片转为Wpf类型
        /// </summary>
        /// <param name="bmp">图片</param>
        /// <returns>Wpf图片</returns>
        public static BitmapImage XaToBitmapImage(Bitmap bmp)
        {
            if (bmp == null) return null;
            // The stream becomes the BitmapImage's source and is not disposed, because other
            // methods here read StreamSource again later.
            MemoryStream ms = new MemoryStream();
            // PNG is lossless and keeps alpha, so the WPF image matches the source pixels.
            bmp.Save(ms, ImageFormat.Png);
            // Save leaves the position at the end, so the stream is rewound to let the BitmapImage
            // decode from the first byte.
            ms.Seek(0, SeekOrigin.Begin);

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = ms;
            image.EndInit();
            return image;
        }

        /// <summary>
        /// 数据转为Wpf位图
        /// </summary>
        /// <param name="buffer">图片数据</param>
        /// <returns>Wpf图片</returns>
        public static BitmapImage XaToBitmapImage(byte[] buffer)
        {
            if (buffer == null) return null;

            // MemoryStream wraps a byte array without copying it. The copy stops later edits to
            // the caller's buffer from reaching the image's StreamSource.
            byte[] btBuffer = new byte[buffer.Length];
            Buffer.BlockCopy(buffer, 0, btBuffer, 0, btBuffer.Length);

            MemoryStream stream = new MemoryStream(btBuffer);
            if (stream.CanSeek) stream.Seek(0, SeekOrigin.Begin);

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // Setting StreamSource keeps the stream reachable through the image, which XaToBuffer,
            // XaToBitmap and BitmapImageToByteArray rely on.
            image.StreamSource = stream;
            image.EndInit();

            return image;
        }


        /// <summary>
        /// 加载文件为Wpf位图
        /// </summary>
        /// <param name="path">完整路径</param>
        /// <returns>wpf图片</returns>
        public static BitmapImage XaBitmapImageFromFile(string path)
        {
            // A missing file returns null here, while FromFile throws in the same case.
            if (!File.Exists(path)) return null;
            return XaToBitmapImage(File.ReadAllBytes(path));
        }

        /// <summary>
        /// Wpf图片转数据
        /// </summary>
        /// <param name="xamlImage">Wpf图片</param>
        /// <returns>数据</returns>
        public static byte[] XaToBuffer(BitmapImage xamlImage, System.Drawing.Imaging.ImageFormat format)
        {
            // Only images that carry a StreamSource, such as those made by XaToBitmapImage, can be
            // converted; all others return null.
            if (xamlImage == null || xamlImage.StreamSource == null) return null;
            using (MemoryStream stream = new MemoryStream())
            {
                // The source stream is rewound because an earlier decode or copy may have left its
                // position at the end.
                xamlImage.StreamSource.Seek(0, SeekOrigin.Begin);
                xamlImage.StreamSource.CopyTo(stream);
                xamlImage.StreamSource.Flush();
                if (stream.CanSeek) stream.Seek(0, SeekOrigin.Begin);
                // GDI+ decodes the bytes and re-encodes them in the requested format, so the
                // output differs from the stored bytes unless the formats match. The temporary
                // bitmap is disposed once ToBuffer has copied the result.
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(stream))
                    return ToBuffer(bmp, format);
            }
        }

        /// <summary>
        /// Returns the exact bytes held in StreamSource with no re-encoding, unlike XaToBuffer. A
        /// null image or any read error is logged and gives null, and an empty or missing stream
        /// also gives null.
        /// </summary>
        public static byte[] BitmapImageToByteArray(BitmapImage bmp)
        {
            byte[] byteArray = null;
            try
            {
                Stream stream = bmp.StreamSource;
                if (stream != null && stream.Length > 0)
                {
                    //设置当前位置  
                    stream.Position = 0;
                    // leaveOpen is true so that disposing the reader does not close StreamSource,
                    // which the image still holds. The encoding only affects character reads and
                    // has no effect on ReadBytes.
                    using (BinaryReader br = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
                    {
                        byteArray = br.ReadBytes((int)stream.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }

            return byteArray;
        }

        /// <summary>
        /// Wpf图片转数据
        /// </summary>
        /// <param name="xamlImage">Wpf图片</param>
        /// <returns>数据</returns>
        public static byte[] XaToBuffer(BitmapImage xamlImage)
        {
            // JPEG is the default here, so transparency is lost.
            return XaToBuffer(xamlImage, System.Drawing.Imaging.ImageFormat.Jpeg);
        }

        /// <summary>
        /// Wpf图片转数据
        /// </summary>
        /// <param name="xamlImage">Wpf图片</param>
        /// <returns>数据</returns>
        public static Bitmap XaToBitmap(BitmapImage xamlImage)
        {
            // Has the same precondition as XaToBuffer: only images with a StreamSource can be
            // converted.
            if (xamlImage == null || xamlImage.StreamSource == null) return null;
            // The bitmap keeps reading this stream, so it stays open.
            MemoryStream stream = new MemoryStream();
            xamlImage.StreamSource.Seek(0, SeekOrigin.Begin);
            xamlImage.StreamSource.CopyTo(stream);
            xamlImage.StreamSource.Flush();
            if (stream.CanSeek) stream.Seek(0, SeekOrigin.Begin);
            Bitmap bmp = new Bitmap(stream);
            // GDI+ takes its DPI from the encoded data, so the WPF image's DPI is copied to make
            // both objects report the same resolution.
            bmp.SetResolution((float)xamlImage.DpiX, (float)xamlImage.DpiY);
            return bmp;
        }

        /// <summary>
        /// 生成二维码图片对象
        /// </summary>
        /// <param name="text">文本</param> 
        public static Bitmap GetQRCodeImage(string text)
        {
            // Null, empty or whitespace-only text produces null instead of a code.
            if (string.IsNullOrWhiteSpace(text)) return null;
            // Byte mode with UTF-8 accepts any characters. A scale of 18 makes each module 18x18
            // pixels, and level M error correction is used.
            QRCodeEncoder encoder = new QRCodeEncoder()
            {
                QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE,
                QRCodeScale = 18,
                QRCodeVersion = 0,
                QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M
            };
            return encoder.Encode(text, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// 生成二维码数据
        /// </summary>
        /// <param name="text">文本</param>
        /// <returns>二维码</returns>
        public static byte[] GetQRCodeImageData(string text)
        {
            Bitmap src = GetQRCodeImage(text);
            if (src == null) return null;
            //增加二维码边距
            int paddingX = 2;
            int paddingY = 2;
            // Adds a two-pixel white border on every side. For example, a 450x450 code becomes
            // 454x454, drawn at (2,2) over white.
            Bitmap tb = new Bitmap(src.Width + paddingX * 2, src.Height + paddingY * 2);
            using (Graphics g = Graphics.FromImage(tb))
            {
                g.Clear(System.Drawing.Color.White);
                g.DrawImage(src, paddingX, paddingY);
            }
            MemoryStream stream = new MemoryStream();
            tb.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            // Both bitmaps are disposed only after Save has written the PNG bytes. ToArray returns
            // the whole buffer regardless of the current position.
            src.Dispose();
            tb.Dispose();
            if (stream.CanSeek) stream.Seek(0, SeekOrigin.Begin);
            byte[] data = stream.ToArray();
            stream.Dispose();
            return data;
        }


        /// <summary>   
        /// 生成公章二维码图片包含底标   
        /// </summary>   
        /// <param name="text">文本</param> 
        public static byte[] GetQrcodeStamp(string text)
        {
            // Text that GetQRCodeImage rejects gives null.
            Bitmap b = GetQRCodeImage(text);
            if (b == null) return null;
            // For a 450-pixel-high code, backStep is round(79.93) = 80, so the canvas is 530x530.
            // The code is centered horizontally at x = 40, and the caption strip starts at y = 451
            // with a height of 80.
            int backStep = (int)Math.Round(0.17763159f * b.Height);//修改文字高度，调整位置
            int waterW = b.Width + backStep ;
            // The canvas is square, so the extra height below the code equals the extra width
            // around it.
            int waterH = waterW;
            float xPos = (float)(waterW - b.Width) / 2;
            float yPos = (float)b.Height + 1;
            Bitmap wbitmap = new Bitmap(waterW, waterH, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (Graphics graphics = Graphics.FromImage(wbitmap))
            {
                graphics.Clear(System.Drawing.Color.White);
                graphics.DrawImage(b, xPos, 0);
                // The side margin in pixels is converted to points at 96 DPI, where one inch is 72
                // points. For example, 80 pixels give 60 points, and the font is one point larger.
                float bw = (wbitmap.Width - b.Width) / 96F * 72F;
                Font font = new Font("隶书", bw + 1);
                String msg = "公章备案标识";
                //创建StringFormat对象以方便设置文本居中
                StringFormat drawFormat = new StringFormat();
                drawFormat.Alignment = StringAlignment.Center;
                // The caption is centered horizontally, top-aligned and not wrapped, so it sits
                // just under the code. Text wider than the canvas is clipped by the layout
                // rectangle.
                drawFormat.LineAlignment = StringAlignment.Near;
                drawFormat.FormatFlags = StringFormatFlags.NoWrap;
                graphics.DrawString(msg, font, Brushes.Black, new RectangleF(0, yPos, wbitmap.Width, backStep), drawFormat);
                drawFormat.Dispose();
                font.Dispose();

            }

            using (MemoryStream stream = new MemoryStream())
            {
                // The image is saved as BMP. Both bitmaps are disposed before the bytes are read,
                // since the stream already holds all the data.
                wbitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                b.Dispose();
                wbitmap.Dispose();
                if (stream.CanSeek) stream.Seek(0, SeekOrigin.Begin);
                return stream.ToArray();
            }
        }


        /// <summary>  
        /// 压缩  源Bitmap 系统接口  
        ///  
        /// 尺寸和压缩质量(0~100)成正比  
        ///  
        /// </summary>  
        /// <param name="bitmap">源</param>  
        /// <param name="qualityLevel">要压缩的级别</param>  
        /// <returns></returns>  

        public static Bitmap Change_CompressBitmap(Bitmap bitmap, long qualityLevel)
        {
            // Higher quality levels keep more detail and produce larger output; the GDI+ JPEG
            // encoder takes a value from 0 to 100.
            ImageCodecInfo jpgInfo = null;
            System.Drawing.Imaging.Encoder myEncoder = null;
            EncoderParameter myEncoderParameter = null;
            EncoderParameters myEncoderParameters = null;

            try
            {
                jpgInfo = GetImageCoderInfo("image/jpeg");

                myEncoder = System.Drawing.Imaging.Encoder.Quality;
                myEncoderParameters = new EncoderParameters(1);
                myEncoderParameter = new EncoderParameter(myEncoder, qualityLevel);

                myEncoderParameters.Param[0] = myEncoderParameter;

                // The stream is not disposed because the returned bitmap keeps reading from it.
                MemoryStream ms = new MemoryStream();
                bitmap.Save(ms, jpgInfo, myEncoderParameters);

                // The result is a decoded JPEG, so it carries compression artifacts and no alpha,
                // and its pixel format may differ from the source.
                Bitmap bitmap2 = new Bitmap(ms);

                return bitmap2;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Uses the same JPEG encoding as Change_CompressBitmap but returns the encoded bytes
        /// instead of a decoded bitmap.
        /// </summary>
        private static byte[] ChangeByte_CompressBitmap(Bitmap bitmap, long qualityLevel)
        {
            ImageCodecInfo jpgInfo = null;
            System.Drawing.Imaging.Encoder myEncoder = null;
            EncoderParameter myEncoderParameter = null;
            EncoderParameters myEncoderParameters = null;

            try
            {
                jpgInfo = GetImageCoderInfo("image/jpeg");

                myEncoder = System.Drawing.Imaging.Encoder.Quality;
                myEncoderParameters = new EncoderParameters(1);
                myEncoderParameter = new EncoderParameter(myEncoder, qualityLevel);

                myEncoderParameters.Param[0] = myEncoderParameter;

                MemoryStream ms = new MemoryStream();
                bitmap.Save(ms, jpgInfo, myEncoderParameters);

                return ms.ToArray();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>  
        /// 系统 常量 代码复制  
        ///  
        /// 请参考MSDN  
        /// </summary>  
        /// <param name="coderType">MIME类型</param>  
        /// <returns></returns>  
        private static ImageCodecInfo GetImageCoderInfo(String coderType)
        {
            // Scans every installed encoder; the last one whose MIME type matches exactly,
            // case-sensitive, is returned, and no match returns null.
            ImageCodecInfo[] codecInfo = ImageCodecInfo.GetImageEncoders();
            ImageCodecInfo jpegICIinfo = null;
            foreach (ImageCodecInfo ICI in codecInfo)
            {
                if (ICI.MimeType.Equals(coderType))
                    jpegICIinfo = ICI;
            }
            return jpegICIinfo;
        }


        /// <summary>
        /// 获取指定分辨率的图片
        /// </summary>
        /// <param name="bmp">原始图片</param>
        /// <param name="bmpDpi">原始图片分辨率</param>
        /// <param name="targetPPI">目标分辨率</param>
        ///<returns>System.Drawing.Bitmap</returns>
        public static System.Drawing.Bitmap GetSpecifyResolutionImage(System.Drawing.Bitmap bmp, float bmpDpi, float targetPPI)
        {
            // The pixel size is scaled by targetPPI/bmpDpi so the physical size in inches stays
            // the same. For example, 600 pixels at 72 DPI and 300 PPI gives 600/72*300 = 2500
            // pixels.
            int newwidth = (int)(((bmp.Width * 1f) / bmpDpi) * targetPPI);
            int newheight = (int)(((bmp.Height * 1f) / bmpDpi) * targetPPI);
            Bitmap img = new Bitmap(newwidth, newheight);
            img.SetResolution(targetPPI, targetPPI);
            using (Graphics graphic = Graphics.FromImage(img))
            {
                graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphic.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphic.SmoothingMode = SmoothingMode.HighQuality;
                graphic.CompositingQuality = CompositingQuality.HighQuality;
                graphic.DrawImage(bmp, 0, 0, img.Width, img.Height);
            }

            // The input bitmap is disposed, so callers may only use the returned one.
            bmp.Dispose();

            return img;
        }


        #region Bitmap To image source

        /// <summary>
        /// 将base64编码转为byte字节数组
        /// </summary>
        /// <param name="base64Str">base64编码值</param>
        /// <returns>byte字节数组</returns>
        public static byte[] base64String2ByteFun(string base64Str)
        {
            // Throws FormatException for text that is not valid Base64, and ArgumentNullException
            // for null.
            return Convert.FromBase64String(base64Str);
        }


        /// <summary>
        /// 将byte字节数组转为base64编码字符串
        /// </summary>
        /// <param name="b">byte字节数组</param>
        /// <returns>base64编码字符串</returns>
        public static string byte2Base64StringFun(byte[] b)
        {
            // Throws ArgumentNullException for a null array.
            return Convert.ToBase64String(b);
        }

        #endregion
    }
}
