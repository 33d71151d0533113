/*
 * Turns a bitmap into a 1024x768 black-and-white bitmap: ConvertImageToBitmap scales the source,
 * copies its raw pixel bytes through ConvertBitmapToRgbArray, maps each pixel to a level, and
 * packs the levels into a byte array with the first pixel in the high bits.
 * ConvertMonochromeToBitmap then unpacks that array into white and black pixels. The threshold is
 * kept in a field for ConvertColorToMonochrome, so it is set before the packing loop runs.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;



namespace RentaVia
{
    public enum GrayScaleLevelEnum
    {
        Monochrome = 2,
        FourGrayScale = 4

    }
    public class ImageService
    {
        int _grayScaleThreshold;

        public Bitmap ConvertImageToBitmap(Bitmap originalBitmap, int grayScaleThreshold, GrayScaleLevelEnum grayScaleLevel = GrayScaleLevelEnum.Monochrome)
        {
            var bmp = new Bitmap(originalBitmap, new System.Drawing.Size(1024, 768));

            var rgbValues = ConvertBitmapToRgbArray(bmp);
            var totalPixels = bmp.Width * bmp.Height;

            _grayScaleThreshold = grayScaleThreshold;

            var pixelsPerByte = grayScaleLevel == GrayScaleLevelEnum.FourGrayScale ? 4 : 8;

            var bitsPerByte = 8;

            byte v = 0;
            byte newByte = 0;

            // At one bit per pixel, 1024*768/8 gives 98304 packed bytes.
            var image = new byte[totalPixels / pixelsPerByte];

            int byteIndex = 0;
            for (int i = 0; i < image.Length; i++)
            {
                newByte = 0;
                for (var j = 0; j < pixelsPerByte; j++)
                {
                    // Bytes are read in memory order, and averaging the three makes channel order
                    // irrelevant to the level.
                    v = grayScaleLevel == GrayScaleLevelEnum.FourGrayScale ? ConvertColorTo4GrayScale(rgbValues[byteIndex++], rgbValues[byteIndex++], rgbValues[byteIndex++]) : ConvertColorToMonochrome(rgbValues[byteIndex++], rgbValues[byteIndex++], rgbValues[byteIndex++]);

                    if (Image.IsAlphaPixelFormat(bmp.PixelFormat))
                    {
                        // Formats with alpha store a fourth byte per pixel, skipped so the next
                        // read starts on the next pixel.
                        byteIndex++;
                    }

                    newByte |= v;

                    // The shift happens after every pixel except the last, so pixels
                    // 1,0,1,1,0,0,0,1 pack to 0b10110001.
                    if (j != pixelsPerByte - 1)
                    {
                        newByte <<= bitsPerByte / pixelsPerByte;
                    }
                }
                image[i] = newByte;
            }
            var output = ConvertMonochromeToBitmap(image, new System.Drawing.Size(bmp.Width, bmp.Height));
            bmp.Dispose();
            return output;
        }

        public Bitmap ConvertMonochromeToBitmap(byte[] image, Size size)
        {
            var bitsPerByte = 8;
            var bmp = new Bitmap(size.Width, size.Height);
            for (int y = 0; y < size.Height; y++)
            {
                for (var x = 0; x < size.Width / bitsPerByte; x++)
                {
                    int v = image[y * size.Width / bitsPerByte + x];
                    for (var pixelIndex = 0; pixelIndex < bitsPerByte; pixelIndex++)
                    {
                        // Bits are read from the most significant downward, matching the packing
                        // order.
                        var isWhite = (v >> (bitsPerByte - 1 - pixelIndex)) & 1;
                        bmp.SetPixel(x * bitsPerByte + pixelIndex, y, isWhite == 1 ? Color.White : Color.Black);
                    }
                }

            }
            return bmp;
        }


        private byte[] ConvertBitmapToRgbArray(Bitmap bmp)
        {
            var rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            var bmpData = bmp.LockBits(rect, ImageLockMode.ReadWrite, bmp.PixelFormat);

            var ptr = bmpData.Scan0;

            // Stride is negative for bottom-up bitmaps, so its absolute value gives the row size.
            var bytes = Math.Abs(bmpData.Stride) * bmp.Height;
            var rgbValues = new byte[bytes];

            System.Runtime.InteropServices.Marshal.Copy(ptr, rgbValues, 0, bytes);
            bmp.UnlockBits(bmpData);
            return rgbValues;
        }


        private byte ConvertColorToMonochrome(byte r, byte g, byte b)
        {
            // With threshold 120, (100+130+140)/3=123 is not below it, so the pixel becomes 1
            // (white).
            return (byte)((r + g + b) / 3 < _grayScaleThreshold ? 0 : 1);
        }

        private byte ConvertColorTo4GrayScale(byte r, byte g, byte b)
        {
            var value = (r + g + b) / 3;
            var steps = 64;
            // Averages 0-95 give 0, 96-159 give 1, 160-223 give 2 and 224-255 give 3; small
            // negative numerators truncate to 0.
            var lvl = (value - (steps / 2)) / steps;
            return (byte)lvl;
        }
    }
}
