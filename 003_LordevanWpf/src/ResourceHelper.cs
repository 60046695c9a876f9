using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.IO;

namespace Lordevan.Wpf
{
    /// <summary>
    /// Provides the ability to locate and extract encoded resources from the embedded BAML file.
    /// </summary>
    public static class ResourceHelper
    {

        /// <summary>
        /// Load a resource from the embedded BAML file.
        /// </summary>
        /// <typeparam name="T">The type of the resource to be retrieved.</typeparam>
        /// <param name="path">The path to the resource (relative to this executable).</param>
        /// <returns>The resource loaded if one was found at the specified path.</returns>
        /// <remarks>
        /// The value provided for <paramref name="path"/> can be constructed using the following pattern in your code:
        /// <code>
        /// ImageSource resource = ResourceHelper.LoadResource[ImageSource]("/MyApplication;component/path/to/image.png")
        /// </code>
        ///  And then used in your code by passing the ImageSource to your control. For example, assigning it to an Image control's source property.
        ///  Note that the path to the image begins with '/' and then is followed by the name of your application (this should be identical to the name of your .exe file).
        ///  Next, the ';component' tells the WPF engine that the following directory structure is the identical to your application's source structure - ignoring the solution
        ///  so if your application name is MyApplication.exe, and your project contains a folder called "Images", then the directory will look like this
        ///  "/MyApplication;component/Images/picture.png"
        /// </remarks>
        public static T LoadResource<T>(string path)
        {
            T ret = default(T);

            // A path with no matching resource throws here rather than returning default(T).
            StreamResourceInfo streamInfo = Application.GetResourceStream(new Uri(path, UriKind.Relative));

            try
            {
                // Only exact XAML content is parsed; any other non-image content type falls through
                // and returns default(T).
                if (streamInfo.ContentType == "application/xaml+xml")
                {
                    //  This is BAML (XAML) content
                    ret = (T)XamlReader.Load(streamInfo.Stream);
                }
                else if (streamInfo.ContentType.IndexOf("image") >= 0)
                {
                    //  This is image content
                    BitmapImage image = new BitmapImage();
                    // The stream is closed below, so OnLoad decodes the whole image now.
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = streamInfo.Stream;
                    image.EndInit();

                    // Image content requested as any type other than ImageSource or Image returns
                    // default(T), though the bitmap was still decoded.
                    if (typeof(T) == typeof(ImageSource))
                    {
                        //  Caller expects to retrieve an ImageSource object
                        ret = (T)(object)image;
                    }
                    else if (typeof(T) == typeof(Image))
                    {
                        //  Caller expects to retrieve an Image object
                        ret = (T)(object)new Image { Source = image };
                    }
                }
            }
            finally
            {
                // The stream is released on every path, including when nothing was returned or
                // parsing, decoding or the cast threw.
                streamInfo.Stream.Close();
                streamInfo.Stream.Dispose();
            }

            return ret;
        }
    }
}
