/*
 * Declares the print-template contract, a settable page orientation plus a preparation step, and
 * the page-size choices.
 */
using System.Windows.Controls;
using System.Printing;

namespace landavex.CookDiary.Printing
{
    internal interface ITemplate
    {
        PageOrientation PageOrientation { get; set; }
        void PrepareTemplate();
    }

    public enum PageMeasure { Letter, IndexCard}
}
