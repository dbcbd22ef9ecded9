/*
 * Downloads, resizes, pads and watermarks pictures with System.Drawing, reads text from a picture
 * at a URL through the Baidu OCR client, and rewrites picture URLs into a thumbnail form. Every
 * method is static and no state is shared between calls; each call creates and releases its own
 * GDI+ objects. AddWhiteAreaToImageUrl chains ZoomPicture and AddWhiteToImage: a downloaded
 * picture with a side over the limit is first fitted onto a square white canvas, and a smaller or
 * non-square one is then padded with white margins to a square. ZoomPicture disposes the image
 * passed to it, so the caller must replace its own reference with the result, as
 * AddWhiteAreaToImageUrl does.
 */
using Baidu.Aip.Ocr;
using Newtonsoft.Json.Linq;
using Raysonho.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Web.Helpers;
using Toolkit.Log;

namespace Toolkit.Imaging
{
    public class ImageService
    {
        /// <summary>
        /// Anchor for the text watermark: AddWordsWaterMark maps each value to a point used as the
        /// horizontal centre and top edge of the text box, and treats any unlisted value like
        /// LeftBottom.
        /// </summary>
        private enum ImagePosition
        {
            LeftTop,
            LeftBottom,
            RightTop,
            RigthBottom,
            TopMiddle,
            BottomMiddle,
            Center
        }
        #region 根据图片地址获取文字 - 百度云OCR
        /// <summary>
        /// 根据图片地址获取文字 - 百度云OCR
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTextByImageBaiduyun(string imageUrl, string API_KEY, string SECRET_KEY)
        {
            var client = new Baidu.Aip.Ocr.Ocr(API_KEY, SECRET_KEY);
            client.Timeout = 60000;  // 修改超时时间

            #region 通用文字识别
            // The response is parsed into a dynamic object, so words_result_num and words_result
            // are looked up by name at run time; when the count is missing or zero, the loop is
            // skipped and an empty string is returned.
            var resultJObj = System.Web.Helpers.Json.Decode(client.GeneralBasicUrl(imageUrl).ToString());
            var wordResultCount = resultJObj.words_result_num; var word_resultObj = resultJObj.words_result;
            var textList = new List<string>();
            // Each recognised line adds its words field in response order, so lines "A" and "B"
            // join to "A,B".
            if (wordResultCount != null && wordResultCount > 0)
            {
                foreach (var item in word_resultObj)
                {
                    textList.Add(item.words);
                }
            }
            return string.Join(",", textList);
            #endregion
        }
        #endregion

        #region 生成带白底的图片，避免裁剪
        /// <summary>
        /// 生成带白底的图片，避免裁剪
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bitmap AddWhiteAreaToImageUrl(string imageUrl, out int SrcHeight, out int SrcWidth, int MinWidthHeight = 550)
        {
            WebRequest requestPic = WebRequest.Create(imageUrl);
            using (System.IO.Stream stream = requestPic.GetResponse().GetResponseStream())
            {
                Image image = Image.FromStream(stream);
                int widthOriginal = image.Width, heightOriginal = image.Height;
                // The out parameters carry the size before any zoom, while the returned bitmap may
                // be scaled.
                SrcHeight = heightOriginal; SrcWidth = widthOriginal;
                // Only pictures with a side over the limit are zoomed; ZoomPicture returns a
                // MinWidthHeight by MinWidthHeight canvas, so after this both sides equal the
                // limit and the else branch below adds no margins.
                if (widthOriginal > MinWidthHeight || heightOriginal > MinWidthHeight)
                {//如果原始图片宽或者高度大于 minWidthHeight
                    image = ZoomPicture(image, MinWidthHeight, MinWidthHeight);
                    widthOriginal = image.Width;
                    heightOriginal = image.Height;
                }
                int margin_top = 0, margin_right = 0, margin_bottom = 0, margin_left = 0;
                // Both sides under the limit: the picture is centred on a limit-sized square, with
                // any odd pixel going to the right or bottom margin. With 550, a 300x201 picture
                // gets left 125, right 125, top 174 and bottom 175.
                if (widthOriginal < MinWidthHeight && heightOriginal < MinWidthHeight)
                {
                    if (widthOriginal < MinWidthHeight)
                    {
                        margin_left = (MinWidthHeight - widthOriginal) / 2;
                        margin_right = MinWidthHeight - widthOriginal - margin_left;
                    }
                    if (heightOriginal < MinWidthHeight)
                    {
                        margin_top = (MinWidthHeight - heightOriginal) / 2;
                        margin_bottom = MinWidthHeight - heightOriginal - margin_top;
                    }
                }
                else
                {
                    // Reached when a side equals the limit and neither exceeds it, or after
                    // zooming: the shorter side is padded up to the longer, so 550x300 gets top
                    // and bottom margins of 125, and a square gets none.
                    if (widthOriginal > heightOriginal)
                    {
                        margin_top = (widthOriginal - heightOriginal) / 2;
                        margin_bottom = widthOriginal - heightOriginal - margin_top;
                    }
                    else if (widthOriginal < heightOriginal)
                    {
                        margin_left = (heightOriginal - widthOriginal) / 2;
                        margin_right = heightOriginal - widthOriginal - margin_left;
                    }
                }
                // The padded copy is returned, so the downloaded or zoomed picture is released.
                using (image)
                {
                    return AddWhiteToImage(image, margin_top, margin_right, margin_bottom, margin_left);
                }
            }
        }
        /// <summary>
        /// 生成带白底的图片，避免裁剪
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bitmap AddWhiteToImage(Image Img, int MarginTop, int MarginRight, int MarginBottom, int MarginLeft)
        {
            // The source is not disposed and the returned bitmap belongs to the caller. A 300x201
            // picture with margins 174, 125, 175 and 125 becomes a 550x550 bitmap with the
            // picture's top-left corner at (125,174).
            int TitalWidth = Img.Width; int TitalHeight = Img.Height;
            float Resolution_X = Img.HorizontalResolution; float Resolution_Y = Img.VerticalResolution;
            // The new size is the picture plus all four margins. The source resolution, when it
            // has one (libgdiplus reports 0 for some), is copied so the physical size per pixel
            // stays the same.
            Bitmap bmp = new Bitmap(TitalWidth + MarginLeft + MarginRight, TitalHeight + MarginTop + MarginBottom, PixelFormat.Format24bppRgb);
            if (Resolution_X > 0 && Resolution_Y > 0) { bmp.SetResolution(Resolution_X, Resolution_Y); }
            Graphics gfx = Graphics.FromImage(bmp);
            Rectangle rect_Lid = new Rectangle(0, 0, TitalWidth + MarginLeft + MarginRight, TitalHeight + MarginTop + MarginBottom);
            SolidBrush sb = new SolidBrush(Color.White);
            gfx.FillRectangle(sb, rect_Lid);
            // The picture's top-left corner goes at (MarginLeft, MarginTop); everything outside it
            // keeps the white fill.
            gfx.DrawImage(Img, MarginLeft, MarginTop, rect_Lid, GraphicsUnit.Pixel);
            sb.Dispose(); gfx.Dispose(); System.GC.Collect();
            return bmp;
        }

        /// <summary>
        /// 生成带白底的图片，避免裁剪
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bitmap WhiteUp(Image Img, int Margin)
        {
            // Adds Margin rows of white above the picture only; the width is unchanged, so a
            // 400x300 picture with Margin 50 becomes 400x350 with the picture starting at row 50.
            // The source stays with the caller.
            int TitalWidth = Img.Width; int TitalHeight = Img.Height;
            float Resolution_X = Img.HorizontalResolution; float Resolution_Y = Img.VerticalResolution;
            Bitmap bmp = new Bitmap(TitalWidth, TitalHeight + Margin, PixelFormat.Format24bppRgb);
            if (Resolution_X > 0 && Resolution_Y > 0) { bmp.SetResolution(Resolution_X, Resolution_Y); }
            Graphics gfx = Graphics.FromImage(bmp);
            Rectangle rect_Lid = new Rectangle(0, 0, TitalWidth, TitalHeight + Margin); //画白色背景
            SolidBrush sb = new SolidBrush(Color.White);
            gfx.FillRectangle(sb, rect_Lid); //将图片画到白色区域下方
            gfx.DrawImage(Img, 0, Margin, rect_Lid, GraphicsUnit.Pixel);
            sb.Dispose(); gfx.Dispose(); System.GC.Collect();
            return bmp;
        }
        #endregion

        #region 图片等比缩放
        /// <summary>
        /// 图片等比缩放
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Image ZoomPicture(Image SourceImage, int TargetWidth, int TargetHeight)
        {
            Bitmap bm = null;
            try
            {
                // The canvas is always exactly TargetWidth by TargetHeight whatever the source
                // size, and the fitted picture is centred on a white background.
                bm = new Bitmap(TargetWidth, TargetHeight);
                // The canvas takes the source's resolution when it has one, as AddWhiteToImage
                // does; libgdiplus reports 0 for a new bitmap and for some JPEGs.
                if (SourceImage.HorizontalResolution > 0 && SourceImage.VerticalResolution > 0) { bm.SetResolution(SourceImage.HorizontalResolution, SourceImage.VerticalResolution); }
                Graphics g = Graphics.FromImage(bm); g.Clear(Color.White);
                int newWidth, newHeight;
                // The four cases keep the aspect ratio with integer division: a too-wide picture
                // is fitted to the target width, a too-tall one to the target height, one that
                // fits keeps its size and is never enlarged, and one too large both ways is fitted
                // by width, then by height if still too tall. Example: 1000x500 into 550x550 gives
                // 550x275.
                if (SourceImage.Width > TargetWidth && SourceImage.Height <= TargetHeight)
                {
                    newWidth = TargetWidth;//若图片宽度大于目标宽度，则设定宽度为目标宽度
                    newHeight = newWidth * SourceImage.Height / SourceImage.Width;
                }
                else if (SourceImage.Width <= TargetWidth && SourceImage.Height > TargetHeight)
                {
                    newHeight = TargetHeight;//若图片高度大于目标高度，则设定高度为目标高度
                    newWidth = newHeight * SourceImage.Width / SourceImage.Height;
                }
                else if (SourceImage.Width <= TargetWidth && SourceImage.Height <= TargetHeight)
                {
                    newHeight = SourceImage.Height;
                    newWidth = SourceImage.Width;
                }
                else
                {
                    // Example: 800x1200 into 550x550 first gives 550x825, which is too tall, so it
                    // becomes 366x550 (550*800/1200 truncated).
                    newWidth = TargetWidth;//若图片宽度大于目标宽度，则设定宽度为目标宽度
                    newHeight = newWidth * SourceImage.Height / SourceImage.Width;
                    if (newHeight > TargetHeight)
                    {
                        newHeight = TargetHeight;//若图片高度仍然大于目标高度，则设定高度为目标高度
                        newWidth = newHeight * SourceImage.Width / SourceImage.Height;
                    }
                }
                // Centre offsets also use integer division, so 550x275 is drawn at (0,137) and
                // 366x550 at (92,0).
                g.DrawImage(SourceImage, (TargetWidth - newWidth) / 2, (TargetHeight - newHeight) / 2, newWidth, newHeight);
                g.Dispose();
                // The source image is disposed here, so callers must not use it after this call.
                // On any error the method logs, releases the canvas and returns null.
                SourceImage.Dispose(); return bm;
            }
            catch (Exception ex) { LogService.LogText(ex.ToString()); if (bm != null) bm.Dispose(); return null; }
        }
        #endregion

        #region 添加水印
        /// <summary>
        /// 添加文字水印
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddWordsWaterMark(string originalPath, string waterWords, float alpha, ImagePosition position, string savePath)
        {
            Image originalImage = null; Bitmap map = null; Graphics g = null;
            try
            {
                // An empty path, text or save path, or a negative alpha, returns without writing
                // anything; a missing source throws FileNotFoundException, which the catch below
                // only logs, so callers see no error in either case.
                if (String.IsNullOrEmpty(originalPath) || String.IsNullOrEmpty(waterWords) || alpha < 0f || String.IsNullOrEmpty(savePath)) return;
                if (!File.Exists(originalPath)) throw new FileNotFoundException("原始图片路径错误");
                string ext = Path.GetExtension(originalPath).ToLower(); //图像后缀
                // Only .jpg, .jpeg and .bmp sources, in any letter case, are processed; other
                // files are skipped silently.
                if (!File.Exists(originalPath) || ext != ".jpg" && ext != ".jpeg" && ext != ".bmp")
                {
                    return;
                }
                using (FileStream fs = new FileStream(originalPath, FileMode.Open, FileAccess.Read)) //将图片读入Stream,否则图片没完成，页面输出图片就已显示
                {
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        // The picture is decoded from an in-memory copy of the file's bytes, so
                        // the file stream is already closed when drawing starts.
                        Byte[] bytes = br.ReadBytes((int)fs.Length);
                        originalImage = Image.FromStream(new MemoryStream(bytes));
                    }
                }
                if (originalImage == null) return;
                #region 添加文字水印
                int picWidth = originalImage.Width; int picHeight = originalImage.Height;
                map = new Bitmap(picWidth, picHeight, PixelFormat.Format24bppRgb); //设置24位颜色深度，图片质量更好
                map.SetResolution(originalImage.HorizontalResolution, originalImage.VerticalResolution); //设置图片分辨率
                g = Graphics.FromImage(map);
                g.SmoothingMode = SmoothingMode.AntiAlias; //平滑绘图
                g.DrawImage(originalImage, new Rectangle(0, 0, picWidth, picHeight), 0, 0, picWidth, picHeight, GraphicsUnit.Pixel);
                #region 计算水印放置位置
                int[] sizes = new int[] { 28, 26, 24, 22, 20, 18, 16, 14, 12, 10, 8, 6, 4 };
                Font waterMarkFont = null;
                SizeF waterMarkSizeF = new SizeF();
                // Font sizes are tried from 28 down to 4 points, and the first whose measured text
                // is narrower than the picture is kept; if none fits, the 4-point font from the
                // last pass is used anyway.
                for (int i = 0; i < sizes.Length; i++) //循环字体，使字体能够正好放下水印
                {
                    waterMarkFont = new Font("Arial", sizes[i], FontStyle.Bold);
                    waterMarkSizeF = g.MeasureString(waterWords, waterMarkFont);
                    if ((ushort)waterMarkSizeF.Width < (ushort)picWidth)
                    {
                        break;
                    }
                }
                float waterMarkHeight = waterMarkSizeF.Height; float waterMarkWidth = waterMarkSizeF.Width;
                float x; float y;
                // The rectangles below start at x minus half the text width, so x acts as the
                // box's centre and y as its top; LeftBottom and the default therefore put the
                // box's left edge half a text width plus 2 pixels from the picture's left edge.
                switch (position)
                {
                    case ImagePosition.BottomMiddle: x = picWidth / 2; y = picHeight - waterMarkHeight - 10; break;
                    case ImagePosition.Center: x = picWidth / 2; y = picHeight / 2; break;
                    case ImagePosition.LeftBottom: x = waterMarkWidth; y = picHeight - waterMarkHeight - 10; break;
                    case ImagePosition.LeftTop: x = waterMarkWidth / 2; y = waterMarkHeight / 2; break;
                    case ImagePosition.RightTop: x = picWidth - waterMarkWidth - 10; y = waterMarkHeight; break;
                    case ImagePosition.RigthBottom: x = picWidth - waterMarkWidth - 10; y = picHeight - waterMarkHeight - 10; break;
                    case ImagePosition.TopMiddle: x = picWidth / 2; y = waterMarkHeight; break;
                    default: x = waterMarkWidth; y = picHeight - waterMarkHeight - 10; break;
                }
                #endregion
                StringFormat stringFormat = new StringFormat(); //居中对齐
                stringFormat.Alignment = StringAlignment.Center;
                // alpha scales only the black backing box, from 0 (invisible) to 1 (opaque, 255);
                // the white text stays opaque. A value much above 1 gives an alpha over 255, which
                // Color.FromArgb rejects, so the error is logged and no file is written.
                int alp = System.Convert.ToInt32(255 * alpha); //透明度,0透明
                RectangleF waterMarkRectF = new RectangleF(x - waterMarkWidth / 2 + 2, y + 5, waterMarkWidth, waterMarkHeight + 10);
                Brush whiteBrush = new SolidBrush(Color.White);
                Brush blackBrush = new SolidBrush(Color.FromArgb(alp, 0, 0, 0));
                // The box is 10 pixels taller than the text and the text rectangle starts 5 pixels
                // lower, leaving a 5-pixel band above and below the words.
                g.FillRectangle(blackBrush, x - waterMarkWidth / 2 + 2, y, waterMarkWidth, waterMarkHeight + 10);
                g.DrawString(waterWords, waterMarkFont, whiteBrush, waterMarkRectF); //绘制文字
                #endregion
                // The output is always JPEG, whatever the source extension or the savePath name.
                map.Save(savePath, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            catch (Exception ex) { LogService.LogText(ex.ToString()); }
            finally
            {
                // The finally block releases the source, canvas and Graphics on success, early
                // return and logged failure alike.
                if (originalImage != null) originalImage.Dispose();
                if (map != null) map.Dispose();
                if (g != null) g.Dispose();
            }
        }
        #region 为图片加水印
        /// <summary>
        /// 为图片加水印
        /// </summary>
        /// <param name="src_image_path">原图片地址</param>
        /// <param name="save_path">保存图片地址</param>
        /// <param name="text_marker_word">文字水印的文字，若为空，则表示不添加文字水印</param>
        /// <param name="image_marker_path">图片水印地址,若为空，则表示不添加图片水印，
        /// modelSetting包含了水印的文字或图片地址，字体，大小，位置等等信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AddWaterMark(string src_image_path, string save_path, string text_marker_word = "", string image_marker_path = "", Raysonho.Drawing.WatermarkSettings watermark_setting = null)
        {
            Raysonho.Drawing.WatermarkProcess watermarkProcess = new Raysonho.Drawing.WatermarkProcess();
            // The settings object is changed in place: its picture and text enable flags and its
            // text are overwritten from the two marker arguments, so any values the caller set for
            // these are replaced and the caller sees the new ones afterwards.
            if (watermark_setting == null) watermark_setting = new Raysonho.Drawing.WatermarkSettings();
            //处理图片水印
            if (!String.IsNullOrWhiteSpace(image_marker_path))
            {
                // With a marker path, the process is rebuilt around that picture, replacing the
                // one created above.
                watermarkProcess = new Raysonho.Drawing.WatermarkProcess(image_marker_path);
                watermark_setting.WatermarkPictureEnable = true;
            }
            else
            {
                watermark_setting.WatermarkPictureEnable = false;
            }

            //处理文字水印
            if (!String.IsNullOrWhiteSpace(text_marker_word))
            {
                watermark_setting.WatermarkText = text_marker_word; watermark_setting.WatermarkTextEnable = true; //添加文字水印到图片
            }
            else
            {
                watermark_setting.WatermarkText = ""; watermark_setting.WatermarkTextEnable = false; //不添加文字水印到图片
            }

            // Failures here are not caught, unlike in AddWordsWaterMark, so a missing source or a
            // failed save reaches the caller; the result is always written as JPEG and save_path
            // is returned unchanged.
            Image final_image = watermarkProcess.MakeImageWatermark(Image.FromFile(src_image_path), watermark_setting);
            final_image.Save(save_path, System.Drawing.Imaging.ImageFormat.Jpeg);
            final_image.Dispose(); return save_path;
        }
        #endregion
        #endregion

        #region 将图像url替换为 scp原图直接替换方式 或 缩略图提示方式
        /// <summary>
        /// 将图像url替换为 scp原图直接替换方式 或 缩略图提示方式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetImageThumbnailUrl(string image_url, int? height = null, int? width = null)
        {
            var finallyUrl = image_url;
            // Null or blank input is returned as given; otherwise the URL is trimmed first.
            if (!string.IsNullOrWhiteSpace(image_url))
            {
                image_url = image_url.Trim();
                // Paths containing "images/" in any case and "staff/" in exact case get ".jpg"
                // appended unless they already end with it, so "images/staff/7" becomes
                // "images/staff/7.jpg".
                if (image_url.ToLower().Contains("images/") && image_url.Trim().Contains("staff/") && !image_url.ToLower().EndsWith(".jpg"))
                {
                    finallyUrl = string.Concat(image_url, ".jpg");
                }
                // Any URL containing "scp/" becomes a thumbnail address instead, discarding a
                // ".jpg" added above; the size defaults to 100x100 and is taken from the arguments
                // only when both height and width are given.
                if (image_url.ToLower().Contains("scp/"))
                {
                    string width_height_str = "/w_100,h_100";
                    if (height != null && width != null)
                    {
                        width_height_str = $"/w_{width},h_{height}";
                    }
                    // The cut falls at the first ".jpg" anywhere in the URL, found
                    // case-insensitively.
                    if (image_url.ToLower().EndsWith(".jpg")) { image_url = image_url.Substring(0, image_url.ToLower().IndexOf(".jpg")); }
                    // When "upload" occurs more than once, everything after the first "upload/" is
                    // dropped together with that slash, so ".thumbnail" attaches straight to
                    // "upload".
                    if (image_url.Contains("upload/") && image_url.IndexOf("upload") != image_url.LastIndexOf("upload")) { image_url = image_url.Substring(0, image_url.IndexOf("upload/") + "upload/".Length - 1); }
                    // Example: "scp/a/b.jpg" with width 200 and height 80 becomes
                    // "scp/a/b.thumbnail/w_200,h_80.jpg".
                    finallyUrl = string.Format("{0}.thumbnail{1}.jpg", image_url, width_height_str);
                }
            }
            return finallyUrl;
        }
        #endregion
    }
}
