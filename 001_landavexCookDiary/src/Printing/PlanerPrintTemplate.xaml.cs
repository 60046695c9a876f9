/*
 * Builds the printable week plan for a print preview. PrepareTemplate reads the planner and the
 * print options from the DataContext, makes a title from the planner's date range and a table that
 * TemplateHelper fills with the days, then appends both to MainFlowDocument. DataContext and
 * PageOrientation must be set before PrepareTemplate runs.
 */
namespace landavex.CookDiary.Printing
{
    using System.Printing;
    using System.Windows.Controls;
    using System.Windows.Documents;

    using landavex.CookDiary.ViewModels;

    /// <summary>
    /// Interaction logic for PlanerPrintTemplate.xaml: prints the week plan shown by the planner.
    /// </summary>
    public partial class PlanerPrintTemplate : UserControl, ITemplate
    {
        public PlanerPrintTemplate()
        {
            // Creates the XAML elements, MainFlowDocument among them, which PrepareTemplate fills
            // later.
            InitializeComponent();
        }

        public PageOrientation PageOrientation { get; set; }

        /// <summary>
        /// Adds nothing unless DataContext is a PrintPreviewViewModel whose PrintVM is a
        /// PlanerViewModel. Landscape lays the days side by side, portrait one below the other.
        /// </summary>
        public void PrepareTemplate()
        {
            PrintPreviewViewModel printPreviewVM = (DataContext as PrintPreviewViewModel);
            if (printPreviewVM != null)
            {
                PlanerViewModel planerVM = (printPreviewVM.PrintVM as PlanerViewModel);
                if (planerVM != null)
                {
                    Paragraph titleP = new Paragraph(TemplateHelper.CreateRun(planerVM.DateRangeAsStringWithPrefix, PrintStyles.TitlePrintingRunStyle));
                    Table table = new Table();

                    // Any orientation other than these two leaves the table empty, though it is
                    // still added below the title.
                    switch (PageOrientation)
                    {
                        case PageOrientation.Landscape:
                            // The preview's print options are passed on unchanged; TemplateHelper
                            // decides what each one shows.
                            TemplateHelper.AddDaysHorizontally(table, planerVM, printPreviewVM.PrintDates, printPreviewVM.PrintShortenWeekDays,
                                printPreviewVM.PrintPicture, printPreviewVM.PrintRecipesNames, printPreviewVM.PrintHideEmptyDays);
                            break;

                        case PageOrientation.Portrait:
                            TemplateHelper.AddDaysVertically(table, planerVM, printPreviewVM.PrintDates, printPreviewVM.PrintShortenWeekDays,
                                printPreviewVM.PrintPicture, printPreviewVM.PrintRecipesNames, printPreviewVM.PrintHideEmptyDays);
                            break;
                    }

                    // Blocks.Add appends, so the title comes first; each further call adds another
                    // title and table.
                    MainFlowDocument.Blocks.Add(titleP);
                    MainFlowDocument.Blocks.Add(table);
                }
            }
        }
    }
}
