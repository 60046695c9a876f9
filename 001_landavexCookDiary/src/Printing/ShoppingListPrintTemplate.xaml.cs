/*
 * Builds a printable shopping list inside the control's MainFlowDocument: a title paragraph
 * followed by a list with one unmarked item per non-empty line of the shopping list's ingredients
 * text. PrepareTemplate reads the data context. It must be a PrintPreviewViewModel whose PrintVM
 * is a ShoppingListViewModel, or nothing is added. Both orientations give the same layout, because
 * the landscape path calls the portrait one. Each call appends to the document's blocks and never
 * clears them, so calling it twice prints the content twice.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using landavex.CookDiary.Localization;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Printing
{
    /// <summary>
    /// Interaction logic for ShoppingListPrintTemplate.xaml
    /// </summary>
    public partial class ShoppingListPrintTemplate : UserControl, ITemplate
    {
        public PageOrientation PageOrientation { get; set; }

        public ShoppingListPrintTemplate()
        {
            this.InitializeComponent();
        }          

        public void PrepareTemplate()
        {
            var printPreviewVM = this.DataContext as PrintPreviewViewModel;
            if (printPreviewVM != null)
            {
                var shoppingListVM = printPreviewVM.PrintVM as ShoppingListViewModel;
                if (shoppingListVM != null)
                {
                    // An orientation other than Landscape or Portrait matches no case, so the
                    // document is left unchanged.
                    switch (this.PageOrientation)
                    {
                        case PageOrientation.Landscape:
                            this.PrepareLandscapeTemplate(printPreviewVM, shoppingListVM);
                            break;
                        case PageOrientation.Portrait:
                            this.PreparePortraitTemplate(printPreviewVM, shoppingListVM);
                            break;
                    }
                }
            }
        }

        private void AddBlock(string text, string style, bool lineBreak = false)
        {
            this.AddBlock(this.MainFlowDocument.Blocks, text, style, lineBreak);
        }

        /// <summary>
        /// Each text becomes its own Paragraph through TemplateHelper, appended to whichever block
        /// collection is passed: the document itself or a list item.
        /// </summary>
        private void AddBlock(BlockCollection parentBlocks, string text, string style, bool lineBreak = false)
        {
            parentBlocks.Add(TemplateHelper.CreateParagraph(text, style, lineBreak));
        }

        private List GetIngredients(ShoppingListViewModel shoppingListVM)
        {
            var list = new List();
            list.MarkerStyle = TextMarkerStyle.None;
            // The style is a resource reference, so it is looked up from the element's resources
            // when the list joins the document, not resolved here.
            list.SetResourceReference(FrameworkContentElement.StyleProperty, PrintStyles.PrintingListStyle);

            // Both separators are given so Windows and Unix line endings both split, and
            // RemoveEmptyEntries drops blank lines; for example "Milk\r\n\r\nEggs" yields exactly
            // "Milk" and "Eggs".
            var splittedIngredients = shoppingListVM.ShoppingList.Ingredients.Split(new[] { "\n", "\r\n" },
                                                                                    StringSplitOptions.
                                                                                        RemoveEmptyEntries);

            foreach (var ingredient in splittedIngredients)
            {
                var listItem = new ListItem();

                this.AddBlock(listItem.Blocks, ingredient, PrintStyles.DefaultPrintingRunStyle);

                list.ListItems.Add(listItem);
            }

            return list;
        }

        /// <summary>
        /// Appends a styled run and, unless addLineBreak is false, two LineBreaks, which leave an
        /// empty line after the text.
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

        private void PreparePortraitTemplate(PrintPreviewViewModel printPreviewVM, ShoppingListViewModel shoppingListVM)
        {
            var paragraph = new Paragraph();

            // The title is passed false, so no line breaks follow it and the list's own block
            // spacing separates the two.
            this.AddInlines(paragraph.Inlines, Localization.Resources.ShoppingList, PrintStyles.TitlePrintingRunStyle, false);

            var ingredientsList = this.GetIngredients(shoppingListVM);

            // Blocks print in insertion order, so the title paragraph must be added before the
            // ingredients list.
            this.MainFlowDocument.Blocks.Add(paragraph);
            this.MainFlowDocument.Blocks.Add(ingredientsList);
        }

        private void PrepareLandscapeTemplate(PrintPreviewViewModel printPreviewVM, ShoppingListViewModel shoppingListVM)
        {
            this.PreparePortraitTemplate(printPreviewVM, shoppingListVM);
        }
    }
}
