using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace Lordevan.Graphics
{
    public static class ImageTools
    {
        /// <summary>
        /// Draws image into a new bitmap that fits maxSize with the same aspect ratio, never larger
        /// than the original, on white because JPEG keeps no transparency. The result does not
        /// depend on image, so image can be disposed first. False only for a null image.
        /// </summary>
        public static bool ShrinkImage(Image image, Size maxSize, out Image shrunkImage)
        {
            shrunkImage = null;
            if (image == null) return false;

            double factor = Math.Min(1.0, Math.Min((double)maxSize.Width / image.Width, (double)maxSize.Height / image.Height));
            int width = Math.Max(1, (int)Math.Round(image.Width * factor));
            int height = Math.Max(1, (int)Math.Round(image.Height * factor));

            Bitmap bitmap = new Bitmap(width, height);
            // Qualified, because inside Lordevan the name Graphics is this namespace.
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.DrawImage(image, 0, 0, width, height);
            }
            shrunkImage = bitmap;
            return true;
        }

        /// <summary>
        /// The installed encoder for format, or null if there is none.
        /// </summary>
        public static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            return ImageCodecInfo.GetImageEncoders().FirstOrDefault(codec => codec.FormatID == format.Guid);
        }
    }
}
