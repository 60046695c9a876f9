/*
 * Turns picture names into WPF images and shrinks picture files into JPEGs. Both ImageSource
 * overloads build a URI and hand it to TryLoadImage, which creates a BitmapImage decoded 300
 * pixels wide and returns false instead of throwing. The three-argument form also falls back to
 * the ImageNotFound setting. OptimizeImage reads a file with System.Drawing, shrinks it through
 * ImageTools, saves it as a JPEG of the given quality and reports where it wrote. It shows a
 * localized message box when anything throws.
 */
using System;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Lordevan;
using Lordevan.Graphics;
using System.Drawing;
using SysDraw = System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Drawing.Drawing2D;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary
{
    public static class ImageHelper
    {
        /// <summary>
        /// An empty image falls back to defaultImage, and if that is empty too the result is null.
        /// A name that isn't an absolute URI is retried under directory, so "cake.jpg" with
        /// directory "C:\Pics" becomes the file URI of "C:\Pics\cake.jpg". If that picture fails to
        /// load, the ImageNotFound picture is tried.
        /// </summary>
        public static ImageSource ImageSource(string image, string defaultImage, string directory)
        {
            Uri uri;
            string file = (image == string.Empty) ? defaultImage : image;
            if (file != string.Empty && (Uri.TryCreate(file, UriKind.Absolute, out uri) || Uri.TryCreate(Path.Combine(directory, file), UriKind.Absolute, out uri)))
            {
                BitmapImage bitmap;
                if (TryLoadImage(uri, out bitmap))
                {
                    return bitmap;
                }
                else if (Uri.TryCreate(landavex.CookDiary.Properties.Settings.Default.ImageNotFound, UriKind.Absolute, out uri) && TryLoadImage(uri,out bitmap))
                {
                    return bitmap;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the overload above, this one accepts a relative URI and tries no fallback
        /// picture; an empty name or a failed load gives null.
        /// </summary>
        public static ImageSource ImageSource(string image)
        {
            if (image == string.Empty)
            {
                return null;
            }
            System.Uri uri;
            BitmapImage bitmap;
            if (System.Uri.TryCreate(image, System.UriKind.RelativeOrAbsolute, out uri) && TryLoadImage(uri, out bitmap))
            {
                return bitmap;
            }
            return null;
        }

        /// <summary>
        /// A null URI or any exception from setup or EndInit gives false with bitmap set to null;
        /// true means only that EndInit returned.
        /// </summary>
        private static bool TryLoadImage(Uri uri, out BitmapImage bitmap)
        {
            try
            {
                if (uri != null)
                {
                    bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    try
                    {
                        bitmap.CreateOptions = BitmapCreateOptions.DelayCreation;
                        // Only the width is set, so the height follows the picture's aspect ratio.
                        bitmap.DecodePixelWidth = 300;
                        // A relative URI has no AbsolutePath; it is loaded through UriSource below.
                        if (uri.IsAbsoluteUri && File.Exists(uri.AbsolutePath))
                        {
                            // The file is copied into memory in full, so the bitmap holds no
                            // handle on it after loading.
                            MemoryStream mem = new MemoryStream();
                            byte[] buffer = File.ReadAllBytes(uri.AbsolutePath);
                            mem.Write(buffer, 0, buffer.Length);
                            mem.Position = 0;
                            bitmap.StreamSource = mem;
                        }
                        else
                        {
                            bitmap.CreateOptions = BitmapCreateOptions.DelayCreation;
                            bitmap.UriSource = uri;
                        }
                    }
                    finally
                    {
                        bitmap.EndInit();
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                bitmap = null;
                return false;
            }
            bitmap = null;
            return false;
        }

        public static bool OptimizeImage(string fileName, out string destImageFileName, int newImageSize, long quality)
        {
            return OptimizeImage(fileName, string.Empty, string.Empty, out destImageFileName, newImageSize, quality);
        }
        /// <summary>
        /// Keeps the source name but writes into targetDirectory: "C:\in\cake.png" with "D:\out"
        /// gives "D:\out\cake.jpg".
        /// </summary>
        public static bool OptimizeImage(string fileName, string targetDirectory, out string destImageFileName, int newImageSize, long quality)
        {
            return OptimizeImage(fileName, string.Empty, targetDirectory, out destImageFileName, newImageSize, quality);
        }
        /// <summary>
        /// newImageSize bounds both dimensions. When ShrinkImage reports failure, nothing is
        /// written, false is returned and destImageFileName is still fileName. targetFileName is
        /// used only with a non-empty targetDirectory. With no directory the JPEG goes beside the
        /// source.
        /// </summary>
        public static bool OptimizeImage(string fileName, string targetFileName, string targetDirectory, out string destImageFileName, int newImageSize, long quality)
        {
            destImageFileName = fileName;
            SysDraw.Image image = null;
            SysDraw.Image smallerImage = null;
            try
            {
                // load and resize image
                image = SysDraw.Image.FromFile(fileName);
                if (image != null && ImageTools.ShrinkImage(image, new SysDraw.Size(newImageSize, newImageSize), out smallerImage))
                {
                    // Image.FromFile keeps the source file locked until disposal. Releasing it
                    // here lets the save overwrite the source, as happens for "cake.jpg" with no
                    // target directory.
                    image.Dispose();

                    // set encoder parameters
                    ImageCodecInfo imageCodec = ImageTools.GetEncoder(ImageFormat.Jpeg);
                    EncoderParameter qualityParameter = new EncoderParameter(SysDraw.Imaging.Encoder.Quality, quality);
                    EncoderParameters encoderParameters = new EncoderParameters(1);
                    encoderParameters.Param[0] = qualityParameter;

                    // save resized image
                    destImageFileName = fileName;
                    if (!string.IsNullOrEmpty(targetDirectory))
                    {
                        if (!string.IsNullOrEmpty(targetFileName))
                        {
                            destImageFileName = Path.Combine(targetDirectory, targetFileName);
                        }
                        else
                        {
                            FileInfo FI = new FileInfo(fileName);
                            destImageFileName = Path.Combine(targetDirectory, FI.Name);
                        }
                    }
                    destImageFileName = Path.ChangeExtension(destImageFileName, "jpg");
                    smallerImage.Save(destImageFileName, imageCodec, encoderParameters);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Microsoft.Windows.Controls.MessageBox.Show(landavex.CookDiary.Localization.Resources.PictureLoadError + "\r\n" + ex.Message, landavex.CookDiary.Localization.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            finally
            {
                // Both images are released on every path; disposing the source twice is harmless.
                if (image != null) image.Dispose();
                if (smallerImage != null) smallerImage.Dispose();
            }
            return false;
        }
    }
}
