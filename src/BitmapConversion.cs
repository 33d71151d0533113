/*
 * Converts a GDI+ Bitmap into a frozen WPF BitmapSource by round-tripping it through an in-memory
 * PNG.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace RentaVia
{
    public static class BitmapConversion
    {
        public static BitmapSource BitmapToBitmapSource(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                // Rewind so the decoder reads the PNG from its start.
                stream.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad decodes fully during EndInit, so the stream can be disposed once the
                // using block exits.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }
    }
}
