/*
 * Builds a printable flow document for one printable view model and prints it. A template user
 * control is created from the view model's TemplateType name. It is bound to this view model and
 * filled by the template itself. Option setters write to the application settings, or to the view
 * model for orientation, and then build a new document. BuildReport must run before the preview or
 * Print has a document. The Print command resizes that document to the printer's printable area
 * and sends it to the chosen printer.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Properties;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Printing
{
    /// <summary>
    /// Print preview of one printable view model. The template named by PrintVM.TemplateType
    /// builds the document; the options are kept in the Printing* settings.
    /// </summary>
    public class PrintPreviewViewModel : ViewModelBase
    {
        // A4 at 96 dpi; the print dialog's page replaces it when printing.
        const double pageWidth = 793.7;
        /// <summary>
        /// These are 21 cm and 29.7 cm at about 37.8 pixels per centimetre. For example, 29.7 ×
        /// 37.795 gives 1122.5.
        /// </summary>
        const double pageHeight = 1122.5;
        // The margin settings are in centimetres.
        const double pixelsPerCentimetre = 96 / 2.54;

        /// <summary>
        /// Created lazily by the Print getter, so every binding shares one command.
        /// </summary>
        RelayCommand print;

        /// <summary>
        /// Stores only the printable view model and builds nothing. FlowDocument stays null until
        /// BuildReport is called.
        /// </summary>
        public PrintPreviewViewModel(CookDiaryViewModel cookDiaryVM, IPrintable printVM)
        {
            PrintVM = printVM;
        }

        public IPrintable PrintVM { get; private set; }

        /// <summary>
        /// This is null when the printable is not a RecipeViewModel.
        /// </summary>
        public RecipeViewModel RecipeVM
        {
            get { return PrintVM as RecipeViewModel; }
        }

        public FlowDocument FlowDocument { get; private set; }

        #region Options

        /// <summary>
        /// Orientation lives on the printable view model, unlike the other options, which are
        /// shared settings.
        /// </summary>
        public PageOrientation PageOrientation
        {
            get { return PrintVM.PageOrientation; }
            set { PrintVM.PageOrientation = value; RebuildReport(); }
        }

        /// <summary>
        /// Each setter writes first and then rebuilds, because BuildReport reads the new value from
        /// the settings.
        /// </summary>
        public bool PrintPicture
        {
            get { return Settings.Default.PrintingPicture; }
            set { Settings.Default.PrintingPicture = value; RebuildReport(); }
        }

        public bool PrintNutritionInformation
        {
            get { return Settings.Default.PrintingNutritionInformation; }
            set { Settings.Default.PrintingNutritionInformation = value; RebuildReport(); }
        }

        public bool PrintFurtherInfo
        {
            get { return Settings.Default.PrintingFurtherInfo; }
            set { Settings.Default.PrintingFurtherInfo = value; RebuildReport(); }
        }

        public bool PrintDates
        {
            get { return Settings.Default.PrintingDates; }
            set { Settings.Default.PrintingDates = value; RebuildReport(); }
        }

        public bool PrintShortenWeekDays
        {
            get { return Settings.Default.PrintingShortenWeekDays; }
            set { Settings.Default.PrintingShortenWeekDays = value; RebuildReport(); }
        }

        public bool PrintRecipesNames
        {
            get { return Settings.Default.PrintingRecipesNames; }
            set { Settings.Default.PrintingRecipesNames = value; RebuildReport(); }
        }

        public bool PrintHideEmptyDays
        {
            get { return Settings.Default.PrintingHideEmptyDays; }
            set { Settings.Default.PrintingHideEmptyDays = value; RebuildReport(); }
        }

        /// <summary>
        /// Since every build starts from a fresh template, the factor applies once to the
        /// template's own font size. It does not compound over repeated changes.
        /// </summary>
        public double FontSizeFactor
        {
            get { return Settings.Default.PrintingFontSizeFactor; }
            set { Settings.Default.PrintingFontSizeFactor = value; RebuildReport(); }
        }

        #endregion

        /// <summary>
        /// Builds the document in a new template, because PrepareTemplate only appends, and sends
        /// PrintDocumentChangedMessage so the preview shows it.
        /// </summary>
        public void BuildReport()
        {
            // The name is resolved only inside this namespace. If the name matches no type,
            // GetType returns null and CreateInstance throws. Any type that is not a UserControl
            // and ITemplate fails at the casts.
            var template = (UserControl)Activator.CreateInstance(Type.GetType("landavex.CookDiary.Printing." + PrintVM.TemplateType));
            // Template bindings resolve against this object, so they see both the options and
            // PrintVM.
            template.DataContext = this;
            ((ITemplate)template).PageOrientation = PrintVM.PageOrientation;

            // The templates read the page size while they build, so it is set first.
            var document = (FlowDocument)template.FindName("MainFlowDocument");
            // Landscape swaps the A4 sides, giving a width of 1122.5 and a height of 793.7.
            bool landscape = PrintVM.PageOrientation == PageOrientation.Landscape;
            document.PageWidth = landscape ? pageHeight : pageWidth;
            document.PageHeight = landscape ? pageWidth : pageHeight;
            // Setting the column as wide as the page stops the document from splitting into
            // several columns.
            document.ColumnWidth = document.PageWidth;
            // Margins are converted from centimetres. For example, a 2 cm left margin becomes
            // about 75.6 pixels.
            document.PagePadding = new Thickness(Settings.Default.PrintingLeftMargin * pixelsPerCentimetre,
                                                 Settings.Default.PrintingTopMargin * pixelsPerCentimetre,
                                                 Settings.Default.PrintingRightMargin * pixelsPerCentimetre,
                                                 Settings.Default.PrintingBottomMargin * pixelsPerCentimetre);
            // The template's default font size is scaled. A size of 12 with a factor of 1.25
            // becomes 15.
            document.FontSize = document.FontSize * FontSizeFactor;

            ((ITemplate)template).PrepareTemplate();

            // A document has one parent: it leaves the template's viewer for the preview's.
            ((FlowDocumentScrollViewer)document.Parent).Document = null;
            FlowDocument = document;
            // This notifies bindings on this object. The message reaches listeners that hold no
            // binding to it.
            RaisePropertyChanged("FlowDocument");
            Messenger.Default.Send(new PrintDocumentChangedMessage());
        }

        public void RebuildReport()
        {
            BuildReport();
        }

        public ICommand Print
        {
            get { return print ?? (print = new RelayCommand(printExecute)); }
        }

        /// <summary>
        /// The print dialog chooses printer and paper; the document is laid out on that page.
        /// </summary>
        private void printExecute()
        {
            var printDialog = new PrintDialog();
            // The document's orientation is preselected, but the user may change it in the dialog.
            printDialog.PrintTicket.PageOrientation = PrintVM.PageOrientation;
            if (printDialog.ShowDialog() == true)
            {
                // The A4 size is replaced by the printer's printable area, while the margin
                // padding is kept. The preview shows this resized layout until the next rebuild.
                FlowDocument.PageWidth = printDialog.PrintableAreaWidth;
                FlowDocument.PageHeight = printDialog.PrintableAreaHeight;
                FlowDocument.ColumnWidth = FlowDocument.PageWidth;
                // TemplateName becomes the print job's description.
                printDialog.PrintDocument(((IDocumentPaginatorSource)FlowDocument).DocumentPaginator, PrintVM.TemplateName);
            }
        }
    }
}
