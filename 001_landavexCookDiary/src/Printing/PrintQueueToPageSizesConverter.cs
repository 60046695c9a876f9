/*
 * A WPF value converter that turns a PrintQueue into those of its supported page sizes that are
 * A4, Letter, 4x6 or A5, ordered by the numeric value of their size name. The typed overload
 * copies that sequence into a List. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Printing;
using System.Windows.Data;
using System.Collections.Generic;
using System.Linq;

namespace landavex.CookDiary.Printing
{
    public class PrintQueueToPageSizesConverter : IValueConverter
    {
        public static PrintQueueToPageSizesConverter Instance = new PrintQueueToPageSizesConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Because the filter keeps only sizes whose name equals one of the four values, the
            // nullable name is never null when OrderBy reads Value. A non-null value that is not a
            // PrintQueue makes the cast yield null and the call throw.
            if (value != null)
                return ((value as PrintQueue).GetPrintCapabilities().PageMediaSizeCapability)
                                             .Where(size => size.PageMediaSizeName == PageMediaSizeName.ISOA4 ||
                                                            size.PageMediaSizeName == PageMediaSizeName.NorthAmericaLetter ||
                                                            size.PageMediaSizeName == PageMediaSizeName.NorthAmerica4x6 ||
                                                            size.PageMediaSizeName == PageMediaSizeName.ISOA5)
                                             .OrderBy(pms => pms.PageMediaSizeName.Value);

            return null;
        }

        public List<PageMediaSize> Convert(PrintQueue printQueue)
        {
            // A null printQueue makes the object overload return null, and the List constructor
            // then throws.
            return new List<PageMediaSize>((Convert(printQueue, typeof(List<PageMediaSize>), null, System.Globalization.CultureInfo.CurrentCulture) as IOrderedEnumerable<PageMediaSize>));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
