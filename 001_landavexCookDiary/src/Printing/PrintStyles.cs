/*
 * Holds the resource keys of the styles used when building print documents. TemplateHelper passes
 * these strings to SetResourceReference, so each must match a style key in the application's
 * resources, or the styled element gets no style.
 */
using System.Windows;
using System.Windows.Controls;
using landavex.CookDiary.ViewModels;
using landavex.CookDiary.Views;

namespace landavex.CookDiary.Printing
{
    public static class PrintStyles
    {
        public static string TitlePrintingRunStyle = "TitlePrintingRunStyle";
        public static string SubTitlePrintingRunStyle = "SubTitlePrintingRunStyle";
        public static string SubTitlePrintingRunStyle2 = "SubTitlePrintingRunStyle2";
        public static string DefaultPrintingRunStyle = "DefaultPrintingRunStyle";
        public static string PrintingListItemStyle = "PrintingListItemStyle";
        public static string PrintingListStyle = "PrintingListStyle";
    }
}
