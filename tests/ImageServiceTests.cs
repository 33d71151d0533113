/*
 * Tests ImageService's two conversions: scaling an image to a 1024x768 black-and-white bitmap
 * against a brightness threshold, and unpacking bit-packed monochrome bytes into pixels.
 */
using System.Drawing;
using Xunit;

namespace RentaVia.Tests
{
    public class ImageServiceTests
    {
        /// <summary>
        /// Fills the left half with one colour and the rest with another; an odd width gives the
        /// right half the extra column, e.g. width 5 splits 2 and 3.
        /// </summary>
        private static Bitmap Filled(int width, int height, Color left, Color right)
        {
            var bmp = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bmp))
            {
                g.FillRectangle(new SolidBrush(left), 0, 0, width / 2, height);
                g.FillRectangle(new SolidBrush(right), width / 2, 0, width - width / 2, height);
            }
            return bmp;
        }

        [Fact]
        public void OpenedImageIsConvertedTo1024x768BlackAndWhite()
        {
            var source = Filled(800, 600, Color.FromArgb(30, 30, 30), Color.FromArgb(220, 220, 220));

            var result = new ImageService().ConvertImageToBitmap(source, 120, GrayScaleLevelEnum.Monochrome);

            // The 800x600 source comes back as 1024x768, so x=100 lies in the dark left half and
            // x=900 in the light right half.
            Assert.Equal(new Size(1024, 768), result.Size);
            Assert.Equal(Color.Black.ToArgb(), result.GetPixel(100, 384).ToArgb());
            Assert.Equal(Color.White.ToArgb(), result.GetPixel(900, 384).ToArgb());
        }

        /// <summary>
        /// Channel averages are (110+120+130)/3 = 120 and (109+119+129)/3 = 119 against threshold
        /// 120, so a value equal to the threshold must give white.
        /// </summary>
        [Theory]
        [InlineData(110, 120, 130, true)]
        [InlineData(109, 119, 129, false)]
        public void AverageAtThresholdIsWhiteAndBelowIsBlack(int r, int g, int b, bool white)
        {
            var colour = Color.FromArgb(r, g, b);
            var source = Filled(1024, 768, colour, colour);

            var result = new ImageService().ConvertImageToBitmap(source, 120, GrayScaleLevelEnum.Monochrome);

            var expected = white ? Color.White : Color.Black;
            Assert.Equal(expected.ToArgb(), result.GetPixel(512, 384).ToArgb());
        }

        [Fact]
        public void MostSignificantBitIsLeftmostPixel()
        {
            // Expects bit 7 of byte 0 to be pixel 0 and bit 0 of byte 1 to be pixel 15, with set
            // bits white.
            var result = new ImageService().ConvertMonochromeToBitmap(new byte[] { 0x80, 0x01 }, new Size(16, 1));

            for (var x = 0; x < 16; x++)
            {
                var expected = x == 0 || x == 15 ? Color.White : Color.Black;
                Assert.Equal(expected.ToArgb(), result.GetPixel(x, 0).ToArgb());
            }
        }
    }
}
