/*
 * Builds the printable layout of a menu. PrepareTemplate reads the print-preview view model from
 * DataContext and takes the menu view model from its PrintVM. It then fills MainFlowDocument with
 * one centered paragraph: the menu name, then each course's name, a "~" line, and the names of
 * that course's recipes. Landscape delegates to portrait, so both orientations give the same
 * layout. DataContext and PageOrientation must be set before PrepareTemplate is called; if either
 * cast yields null, nothing is added.
 */
namespace landavex.CookDiary.Printing
{
    using System.IO.Packaging;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Printing;

    using landavex.CookDiary.ViewModels;

    public partial class MenuPrintTemplate : UserControl, ITemplate
    {
        public MenuPrintTemplate()
        {
            InitializeComponent();
        }

        public PageOrientation PageOrientation { get; set; }

        public void PrepareTemplate()
        {
            PrintPreviewViewModel printPreviewVM = (DataContext as PrintPreviewViewModel);
            if (printPreviewVM != null)
            {
                MenuViewModel menuVM = (printPreviewVM.PrintVM as MenuViewModel);
                if (menuVM != null)
                {
                    // Other PageOrientation values, such as Unknown or the reverse orientations,
                    // match no case and leave the document empty.
                    switch (PageOrientation)
                    {
                        case PageOrientation.Landscape:
                            PrepareLandscapeTemplate(printPreviewVM, menuVM);
                            break;

                        case PageOrientation.Portrait:
                            PreparePortraitTemplate(printPreviewVM, menuVM);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// By default each run is followed by two line breaks, which leaves a blank line between
        /// entries inside the single paragraph.
        /// </summary>
        private void AddInlines(InlineCollection parentInlines, string text, string style, bool addLineBreak = true)
        {
            parentInlines.Add(TemplateHelper.CreateRun(text, style));

            if (addLineBreak)
            {
                parentInlines.Add(new LineBreak());
                parentInlines.Add(new LineBreak());
            }
        }

        private void PreparePortraitTemplate(PrintPreviewViewModel printPreviewVM, MenuViewModel menuVM)
        {
            Paragraph menuP = new Paragraph();
            menuP.TextAlignment = TextAlignment.Center;

            #region Menu Name

            AddInlines(menuP.Inlines, menuVM.Menu.Name, PrintStyles.TitlePrintingRunStyle);

            #endregion

            #region Courses

            foreach (CourseViewModel courseVM in menuVM.All)
            {
                AddInlines(menuP.Inlines, courseVM.Course.Name, PrintStyles.SubTitlePrintingRunStyle2);
                AddInlines(menuP.Inlines, "~", PrintStyles.SubTitlePrintingRunStyle2);

                foreach (RecipeViewModel recipeVM in courseVM.All)
                {
                    AddInlines(menuP.Inlines, recipeVM.Recipe.Name, PrintStyles.DefaultPrintingRunStyle);
                }
            }

            #endregion

            // The paragraph is appended, not swapped in, so each call of PrepareTemplate adds
            // another copy of the menu.
            MainFlowDocument.Blocks.Add(menuP);
        }

        private void PrepareLandscapeTemplate(PrintPreviewViewModel printPreviewVM, MenuViewModel menuVM)
        {
            // The landscape layout reuses the portrait layout unchanged.
            PreparePortraitTemplate(printPreviewVM, menuVM);
        }
    }
}
