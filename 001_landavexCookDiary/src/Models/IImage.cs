/*
 * Declares a read-only contract giving an image string, a default image string and a WPF
 * ImageSource to display.
 */
using System.Windows.Media;
using GalaSoft.MvvmLight.CommandWpf;

namespace landavex.CookDiary.Models
{
    public interface IImage
    {
        string Image { get; }
        string DefaultImage { get;  }
        ImageSource ImageSource { get; }
    }
}
