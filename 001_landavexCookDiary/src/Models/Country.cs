/*
 * Holds a country's id, name and image resource name, filled from an XML element, and turns that
 * image name into a bitmap for WPF binding. Setting Image also raises a change notice for
 * ImageSource, so a bound flag is read again whenever the resource name changes. Each read of
 * ImageSource loads a new BitmapImage from the executing assembly's manifest resource of that
 * name. It returns null when the name is empty or when loading throws.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using GalaSoft.MvvmLight;

namespace landavex.CookDiary.Models
{
    /// <summary>
    /// Note: This class derives from <see cref="ViewModelBase"/> so that the
    /// two way binding for the flags combo box works.
    /// </summary>
    public class Country : ViewModelBase
    {
        #region Private Fields

        private string id;
        private string name;
        private string image;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// All three values start as empty strings, so bound text shows nothing before Load and
        /// ImageSource gives null.
        /// </summary>
        public Country()
        {
            this.ID = string.Empty;
            this.Name = string.Empty;
            this.Image = string.Empty;
        }

        #endregion Public Constructors

        #region Public Properties

        public string Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
                // ImageSource has no setter or field of its own, so announcing it here is the only
                // way bindings learn to rebuild the bitmap.
                RaisePropertyChanged("Image");
                RaisePropertyChanged("ImageSource");
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
                RaisePropertyChanged("ID");
            }
        }

        /// <summary>
        /// Computed on every get, so each read creates a fresh BitmapImage; null means either no
        /// image name or a failed load.
        /// </summary>
        public ImageSource ImageSource
        {
            get
            {
                BitmapImage bitmap;
                if (TryLoadImage(out bitmap))
                {
                    return bitmap;
                }

                return null;
            }
        }

        #endregion Public Properties

        #region Public Methods

        public void Load(XElement element)
        {
            // Image is cleared first, so a null element leaves the flag empty while ID and Name
            // keep their earlier values.
            this.Image = string.Empty;

            if (element != null)
            {
                // Each of the id, name and image children must exist; a missing one makes Element
                // return null and reading Value throws, which Load does not catch.
                this.ID = element.Element(XName.Get("id")).Value;
                this.Name = element.Element(XName.Get("name")).Value;
                this.Image = element.Element(XName.Get("image")).Value;
            }
        }

        #endregion Public Methods

        #region Private Private Methods

        private bool TryLoadImage(out BitmapImage bitmap)
        {
            try
            {
                if (!string.IsNullOrEmpty(this.image))
                {
                    bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    try
                    {
                        // The image value is used as-is as the manifest resource name, so it must
                        // match the embedded resource's full name in this assembly.
                        Stream imageStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(this.image);
                        bitmap.StreamSource = imageStream;
                    }
                    finally
                    {
                        // In finally so the BeginInit/EndInit pair always closes, even if the
                        // resource lookup throws; anything EndInit throws falls to the outer
                        // catch.
                        bitmap.EndInit();
                    }
                    return true;
                }
                else
                {
                    bitmap = null;
                    return false;
                }
            }
            catch (Exception)
            {
                // Any failure becomes false with a null bitmap, so the ImageSource getter never
                // throws.
                bitmap = null;
                return false;
            }
        }

        #endregion Private Private Methods
    }
}
