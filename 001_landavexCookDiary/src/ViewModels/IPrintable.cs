/*
 * Declares the clipboard-mode choices and the contract a printable view model meets: a template
 * type and name plus a settable page orientation.
 */
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Printing;

namespace landavex.CookDiary.ViewModels
{
    public enum ClipboardMode { None, Copy, Cut }
    public interface IPrintable
    {
        string TemplateType { get;  }
        string TemplateName { get;  }
        PageOrientation PageOrientation { get; set; }
    }
}
