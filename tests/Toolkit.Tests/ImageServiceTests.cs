/*
 * Tests ImageService's picture helpers by building solid-colour bitmaps, saving them into fresh
 * temporary folders and probing single pixels afterwards. The helpers covered are squaring a
 * picture from a URL onto a 550-pixel white canvas, white margins, zooming into a target box,
 * thumbnail URL rewriting, and watermarking through the Raysonho.Drawing stub. Colour tests use
 * loose thresholds so that JPEG compression and smoothed edges do not break them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Toolkit.Imaging;
using Xunit;

namespace Toolkit.Tests
{
    public class ImageServiceTests
    {
        private static Bitmap Filled(int width, int height, Color color)
        {
            var bitmap = new Bitmap(width, height);
            // Every generated picture carries 96 dpi. The no-resolution JPEG case below strips
            // that value to cover the other path.
            bitmap.SetResolution(96, 96);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(color);
            }
            return bitmap;
        }

        private static string Save(Image image, string name, ImageFormat format)
        {
            // Each call makes a new directory, so fixed names such as "small.png" never clash
            // between tests.
            var path = Path.Combine(Support.TempDir(), name);
            image.Save(path, format);
            return path;
        }

        private static bool IsWhite(Color c) => c.R > 225 && c.G > 225 && c.B > 225;
        private static bool IsRed(Color c) => c.R > 200 && c.G < 70 && c.B < 70;
        /// <summary>
        /// Sums all three channels, so anything below 300 of the possible 765 counts as ink.
        /// </summary>
        private static bool IsDark(Color c) => c.R + c.G + c.B < 300;

        [Fact]
        public void White_area_squares_a_picture_from_a_url()
        {
            var url = new Uri(Save(Filled(300, 200, Color.Red), "small.png", ImageFormat.Png)).AbsoluteUri;
            // A 300x200 picture fits the 550 square unscaled and is centred at x (550-300)/2 = 125
            // and y (550-200)/2 = 175, hence the white/red pairs at 124/125 and 174/175. The out
            // values give the original size.
            var square = ImageService.AddWhiteAreaToImageUrl(url, out int height, out int width);
            Assert.Equal(new Size(550, 550), square.Size);
            Assert.Equal(200, height);
            Assert.Equal(300, width);
            Assert.True(IsWhite(square.GetPixel(124, 275)));
            Assert.True(IsRed(square.GetPixel(125, 275)));
            Assert.True(IsWhite(square.GetPixel(275, 174)));
            Assert.True(IsRed(square.GetPixel(275, 175)));

            // A larger picture is zoomed into the square: 1100x550 becomes 550x275 at y 137.
            var large = new Uri(Save(Filled(1100, 550, Color.Red), "large.png", ImageFormat.Png)).AbsoluteUri;
            var zoomed = ImageService.AddWhiteAreaToImageUrl(large, out height, out width);
            Assert.Equal(new Size(550, 550), zoomed.Size);
            Assert.Equal(1100, width);
            // The 275-pixel band runs from y 137 to 412, so 130 and 420 lie outside it and 145 and
            // 405 inside.
            Assert.True(IsWhite(zoomed.GetPixel(275, 130)));
            Assert.True(IsRed(zoomed.GetPixel(275, 145)));
            Assert.True(IsRed(zoomed.GetPixel(275, 405)));
            Assert.True(IsWhite(zoomed.GetPixel(275, 420)));

            // A JPEG without a resolution (JFIF density units 0) reads as 0 dpi under libgdiplus.
            var path = Save(Filled(800, 400, Color.Red), "nodpi.jpg", ImageFormat.Jpeg);
            var bytes = File.ReadAllBytes(path);
            // In a JFIF APP0 segment, offset 13 is the density-units byte and 14 to 17 are the two
            // big-endian densities, here set to 1 each. This assumes the saved JPEG starts with
            // that segment.
            bytes[13] = 0; bytes[14] = 0; bytes[15] = 1; bytes[16] = 0; bytes[17] = 1;
            File.WriteAllBytes(path, bytes);
            var plain = ImageService.AddWhiteAreaToImageUrl(new Uri(path).AbsoluteUri, out height, out width);
            Assert.Equal(new Size(550, 550), plain.Size);
            // 800x400 is zoomed to 550x275 just like the PNG above, so the same band edges hold.
            Assert.True(IsWhite(plain.GetPixel(275, 130)) && IsRed(plain.GetPixel(275, 145)));
        }

        [Fact]
        public void Margins_are_white_around_the_picture()
        {
            // The four numbers act as top, right, bottom and left: the 10x10 picture grows to
            // 16x14 and lands at x 4..13, y 1..10.
            var padded = ImageService.AddWhiteToImage(Filled(10, 10, Color.Red), 1, 2, 3, 4);
            Assert.Equal(new Size(16, 14), padded.Size);
            Assert.True(IsWhite(padded.GetPixel(3, 5)));
            Assert.True(IsRed(padded.GetPixel(4, 1)));
            Assert.True(IsRed(padded.GetPixel(13, 10)));
            Assert.True(IsWhite(padded.GetPixel(14, 10)));
            Assert.True(IsWhite(padded.GetPixel(8, 0)));
            Assert.True(IsWhite(padded.GetPixel(8, 11)));

            // WhiteUp adds 5 white rows above the picture, so red starts at y 5.
            var raised = ImageService.WhiteUp(Filled(10, 10, Color.Red), 5);
            Assert.Equal(new Size(10, 15), raised.Size);
            Assert.True(IsWhite(raised.GetPixel(5, 4)));
            Assert.True(IsRed(raised.GetPixel(5, 5)));
        }

        [Fact]
        public void Zoom_fits_each_shape_into_the_target()
        {
            // Too wide: 200x50 becomes 100x25, centred at y 37.
            var wide = (Bitmap)ImageService.ZoomPicture(Filled(200, 50, Color.Red), 100, 100);
            Assert.Equal(new Size(100, 100), wide.Size);
            Assert.True(IsWhite(wide.GetPixel(50, 35)) && IsRed(wide.GetPixel(50, 38)) && IsRed(wide.GetPixel(50, 61)) && IsWhite(wide.GetPixel(50, 63)));
            // Too tall: 50x200 becomes 25x100, centred at x 37.
            var tall = (Bitmap)ImageService.ZoomPicture(Filled(50, 200, Color.Red), 100, 100);
            Assert.True(IsWhite(tall.GetPixel(35, 50)) && IsRed(tall.GetPixel(38, 50)) && IsWhite(tall.GetPixel(63, 50)));
            // Fits: not enlarged, only centred.
            var fits = (Bitmap)ImageService.ZoomPicture(Filled(50, 50, Color.Red), 100, 100);
            // The 50x50 picture sits at offset 25 in both axes, covering 25..74. The probes stay a
            // pixel or two away from each edge.
            Assert.True(IsWhite(fits.GetPixel(23, 50)) && IsRed(fits.GetPixel(26, 50)) && IsRed(fits.GetPixel(73, 50)) && IsWhite(fits.GetPixel(76, 50)));
            // Both too large: by width to 100x75, still too tall, so by height to 66x50.
            var both = (Bitmap)ImageService.ZoomPicture(Filled(400, 300, Color.Red), 100, 50);
            Assert.Equal(new Size(100, 50), both.Size);
            // The 66-pixel-wide result is centred at x (100-66)/2 = 17, so it spans 17..82. Its
            // height fills the whole 50 rows.
            Assert.True(IsWhite(both.GetPixel(15, 25)) && IsRed(both.GetPixel(19, 25)) && IsRed(both.GetPixel(80, 25)) && IsWhite(both.GetPixel(85, 25)));
            Assert.True(IsRed(both.GetPixel(50, 0)) && IsRed(both.GetPixel(50, 49)));
            // The source is disposed; a failure gives null.
            var source = Filled(20, 20, Color.Red);
            ImageService.ZoomPicture(source, 10, 10);
            // A disposed Bitmap throws ArgumentException from Width. That proves ZoomPicture
            // disposed its input, and the second call on it then yields null.
            Assert.Throws<ArgumentException>(() => source.Width);
            Assert.Null(ImageService.ZoomPicture(source, 10, 10));
        }

        [Fact]
        public void Thumbnail_urls_put_each_size_after_its_letter()
        {
            // A URL with no extension only gains ".jpg". A "/scp/" URL loses its extension and
            // gets ".thumbnail/w_W,h_H.jpg" with 100 as the default size. The input is trimmed and
            // an upper-case extension comes out lower-case.
            Assert.Equal("http://x.example/images/staff/abc.jpg", ImageService.GetImageThumbnailUrl("http://x.example/images/staff/abc"));
            Assert.Equal("http://x.example/scp/a/b.thumbnail/w_100,h_100.jpg", ImageService.GetImageThumbnailUrl(" http://x.example/scp/a/b.jpg "));
            // The size arguments are height then width: 200, 100 gives w_100,h_200. A height given
            // alone still yields 100 by 100.
            Assert.Equal("http://x.example/scp/a/b.thumbnail/w_100,h_200.jpg", ImageService.GetImageThumbnailUrl("http://x.example/scp/a/b.jpg", 200, 100));
            Assert.Equal("http://x.example/scp/a/b.thumbnail/w_100,h_100.jpg", ImageService.GetImageThumbnailUrl("http://x.example/scp/a/b.jpg", 200));
            Assert.Equal("http://x.example/scp/A1.thumbnail/w_60,h_50.jpg", ImageService.GetImageThumbnailUrl("http://x.example/scp/A1.JPG", 50, 60));
            Assert.Equal("http://x.example/upload.thumbnail/w_100,h_100.jpg", ImageService.GetImageThumbnailUrl("http://x.example/upload/scp/upload/b.jpg"));
            Assert.Null(ImageService.GetImageThumbnailUrl(null));
            // Null comes back as null, and blank text comes back unchanged.
            Assert.Equal(" ", ImageService.GetImageThumbnailUrl(" "));
        }

        [Fact]
        public void Watermarks_draw_text_picture_or_both()
        {
            var source = Save(Filled(200, 100, Color.White), "source.jpg", ImageFormat.Jpeg);
            var mark = Save(Filled(20, 20, Color.Red), "mark.png", ImageFormat.Png);
            var dir = Support.TempDir();

            // Copying into a new Bitmap lets the using block dispose the Image.FromFile object,
            // which would otherwise keep the file open. AddWaterMark must return the output path
            // it was given.
            Func<string, string, Bitmap> marked = (words, picturePath) =>
            {
                var path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".jpg");
                Assert.Equal(path, ImageService.AddWaterMark(source, path, words, picturePath));
                using (var saved = Image.FromFile(path))
                {
                    return new Bitmap(saved);
                }
            };
            // The stub draws text at (10, 10) in a font max(8, 100/10) = 10 pixels high on this
            // 200x100 source, so ink lands inside this strip.
            Func<Bitmap, bool> hasText = image =>
            {
                for (int x = 10; x < 110; x++)
                    for (int y = 10; y < 30; y++)
                        if (IsDark(image.GetPixel(x, y))) return true;
                return false;
            };

            var text = marked("MARK", "");
            Assert.Equal(new Size(200, 100), text.Size);
            Assert.True(hasText(text));
            // The picture mark sits at x 200-20-10 = 170..189 and y 70..89, so (180, 80) is inside
            // it and (165, 80) just left of it.
            Assert.True(IsWhite(text.GetPixel(180, 80)));

            var picture = marked("", mark);
            Assert.False(hasText(picture));
            Assert.True(IsRed(picture.GetPixel(180, 80)));
            Assert.True(IsWhite(picture.GetPixel(165, 80)));

            var both = marked("MARK", mark);
            Assert.True(hasText(both));
            Assert.True(IsRed(both.GetPixel(180, 80)));

            // With no text and no picture path, nothing is drawn and the copy stays white.
            var none = marked("", "");
            Assert.False(hasText(none));
            Assert.True(IsWhite(none.GetPixel(180, 80)));
        }
    }
}
