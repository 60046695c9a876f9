/*
 * Three WPF binding converters for printer page sizes. They turn a size into a label, turn it into
 * a preview image, or match a selected size against the sizes a printer offers. The two one-way
 * converters recognize four named sizes: A4, A5, North American Letter and 4x6. For anything else
 * they return an empty string, and both throw on ConvertBack. PageMediaSizeConverter takes the
 * selected size and the available list and returns the list's own entry for that size. Its
 * ConvertBack pushes a new choice to the first binding only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Lordevan.Wpf;

namespace landavex.CookDiary.Printing
{
    public class PageSizeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                PageMediaSize pms = value as PageMediaSize;
                if (pms != null)
                {
                    // PageMediaSizeName is nullable, and .Value requires the size to carry a name.
                    switch (pms.PageMediaSizeName.Value)
                    {
                        case PageMediaSizeName.ISOA4:
                            return landavex.CookDiary.Localization.Resources.A4;
                        case PageMediaSizeName.NorthAmerica4x6:
                            return landavex.CookDiary.Localization.Resources.NorthAmerica4x6;
                        case PageMediaSizeName.NorthAmericaLetter:
                            return landavex.CookDiary.Localization.Resources.NorthAmericaLetter;
                        case PageMediaSizeName.ISOA5:
                            return landavex.CookDiary.Localization.Resources.A5;
                    }
                }
            }
            // A value of another type, a null value and an unlisted size all give an empty label.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class PageSizeToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                PageMediaSize pms = value as PageMediaSize;
                if (pms != null)
                {
                    switch (pms.PageMediaSizeName.Value)
                    {
                        case PageMediaSizeName.ISOA4:
                            // A4, Letter and A5 share the document image, and only 4x6 gets a
                            // different picture.
                            return ResourceHelper.LoadResource<ImageSource>("Resources/Skin/Images/document.png");
                        case PageMediaSizeName.NorthAmerica4x6:
                            return ResourceHelper.LoadResource<ImageSource>("Resources/Skin/Images/loadimage.png");
                        case PageMediaSizeName.NorthAmericaLetter:
                            return ResourceHelper.LoadResource<ImageSource>("Resources/Skin/Images/document.png");
                        case PageMediaSizeName.ISOA5:
                            return ResourceHelper.LoadResource<ImageSource>("Resources/Skin/Images/document.png");
                    }
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class PageMediaSizeConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Expects exactly two values in this order: the selected size, then a List of
        /// PageMediaSize. Any other count, or a value of another type in either slot, yields null.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2)
            {
                PageMediaSize pageMediaSize = values[0] as PageMediaSize;
                List<PageMediaSize> pageMediaSizes = values[1] as List<PageMediaSize>;
                if (pageMediaSize != null && pageMediaSizes != null)
                {
                    // Matching is by name only. SingleOrDefault throws if two entries share a
                    // name. Without a match the first size is taken, or null when the printer
                    // offers none of the listed sizes.
                    var pmsFound = pageMediaSizes.SingleOrDefault(pms => pms.PageMediaSizeName == pageMediaSize.PageMediaSizeName);
                    if (pmsFound == null)
                    {
                        return pageMediaSizes.FirstOrDefault();
                    }
                    else
                    {
                        return pmsFound;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The chosen size goes back to the first binding. Binding.DoNothing leaves the list source
        /// unchanged. A value that is not a PageMediaSize returns null.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            PageMediaSize pms = value as PageMediaSize;
            if (pms != null)
            {
                return new object[] { pms, Binding.DoNothing };
            }
            return null;
        }

        #endregion
    }
}
