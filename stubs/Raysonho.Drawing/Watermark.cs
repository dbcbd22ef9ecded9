// Stand-in for the Raysonho.Drawing watermark library, which no package registry serves: own
// code with only the members that ImageService.AddWaterMark calls. The picture mark goes in the
// bottom-right corner, the text mark in the top-left corner.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Raysonho.Drawing
{
    public class WatermarkSettings
    {
        public string WatermarkText { get; set; } = "";
        public bool WatermarkTextEnable { get; set; }
        public bool WatermarkPictureEnable { get; set; }
    }

    public class WatermarkProcess
    {
        private const int Margin = 10;
        private readonly string picturePath;

        public WatermarkProcess()
        {
        }

        public WatermarkProcess(string picturePath)
        {
            this.picturePath = picturePath;
        }

        /// <summary>
        /// Returns a copy of the image with the marks the settings enable; the given image is
        /// disposed.
        /// </summary>
        public Image MakeImageWatermark(Image image, WatermarkSettings settings)
        {
            var result = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(result))
            {
                g.DrawImage(image, 0, 0, image.Width, image.Height);
                if (settings.WatermarkPictureEnable && !string.IsNullOrEmpty(picturePath))
                {
                    using (var mark = Image.FromFile(picturePath))
                    {
                        g.DrawImage(mark, image.Width - mark.Width - Margin, image.Height - mark.Height - Margin, mark.Width, mark.Height);
                    }
                }
                if (settings.WatermarkTextEnable && !string.IsNullOrEmpty(settings.WatermarkText))
                {
                    using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(8, image.Height / 10), FontStyle.Bold, GraphicsUnit.Pixel))
                    using (var brush = new SolidBrush(Color.Black))
                    {
                        g.DrawString(settings.WatermarkText, font, brush, Margin, Margin);
                    }
                }
            }
            image.Dispose();
            return result;
        }
    }
}
