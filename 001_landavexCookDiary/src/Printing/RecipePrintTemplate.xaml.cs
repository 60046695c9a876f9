/*
 * Builds the printable flow document for one recipe. PrepareTemplate takes the
 * PrintPreviewViewModel from DataContext, reads its PrintVM as a RecipeViewModel, and hands both
 * to a portrait or landscape builder chosen by PageOrientation. Each builder anchors a
 * right-aligned floater in the first paragraph of MainFlowDocument for the optional picture and
 * side details (nutrition, servings, duration), then appends title, text sections and lists.
 * DataContext and PageOrientation must be set before PrepareTemplate runs, and nothing here clears
 * MainFlowDocument, so each call appends another copy of the content.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using System.Printing;
using landavex.CookDiary.Localization;
using System;
using System.Windows;
using System.Windows.Data;
using landavex.CookDiary.Views;

namespace landavex.CookDiary.Printing
{
    /// <summary>
    /// Interaction logic for RecipePrintTemplate.xaml
    /// </summary>
    public partial class RecipePrintTemplate : UserControl, ITemplate
    {
        #region Constructors

        public RecipePrintTemplate()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Selects the builder in PrepareTemplate; only Portrait and Landscape add content, so
        /// other System.Printing values such as ReverseLandscape or Unknown add nothing.
        /// </summary>
        public PageOrientation PageOrientation { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds nothing when DataContext is not a PrintPreviewViewModel or its PrintVM is not a
        /// RecipeViewModel, so other printable view models pass through without content.
        /// </summary>
        public void PrepareTemplate()
        {
            var printPreviewVM = DataContext as PrintPreviewViewModel;
            if (printPreviewVM != null)
            {
                var recipeVM = printPreviewVM.PrintVM as ViewModels.RecipeViewModel;
                if (recipeVM != null)
                {
                    switch (PageOrientation)
                    {
                        case PageOrientation.Portrait: PreparePortraitTemplate(printPreviewVM, recipeVM); break;
                        case PageOrientation.Landscape: PrepareLandscapeTemplate(printPreviewVM, recipeVM); break;
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        private void AddBlock(string text, string style)
        {
            AddBlock(MainFlowDocument.Blocks, text, style);
        }

        private void AddBlock(BlockCollection parentBlocks, string text, string style, bool lineBreak = false)
        {
            parentBlocks.Add(TemplateHelper.CreateParagraph(text, style, lineBreak));
        }

        private void AddLineBreak(BlockCollection parentBlocks)
        {
            parentBlocks.Add(new Paragraph(new LineBreak()));
        }

        /// <summary>
        /// Appends a styled run and, by default, two line breaks so the next inline starts after a
        /// blank line; callers pass false right before a list that is added as its own block.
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

        /// <summary>
        /// The floater is one third of the page width, so a PageWidth of 816 gives 272. It is
        /// returned even when PrintPicture is off, because the callers still put the side details
        /// into its Blocks.
        /// </summary>
        private Floater GetImageFloater(PrintPreviewViewModel printPreviewVM, BlockUIContainer imageUIContainer)
        {
            var floater = new Floater();
            floater.Width = MainFlowDocument.PageWidth / 3;
            floater.HorizontalAlignment = HorizontalAlignment.Right;            
            if (printPreviewVM.PrintPicture) floater.Blocks.Add(imageUIContainer);

            return floater;
        }
        /// <summary>
        /// The view's DataContext binding has no source, so it resolves PrintVM.NutritionDataListVM
        /// against the inherited DataContext. Its ScaleFactor follows DataContext.FontSizeFactor of
        /// the nearest enclosing UserControl (AncestorLevel 1), so both values only arrive once the
        /// view sits in a tree under a UserControl whose DataContext provides those paths.
        /// </summary>
        private void PrintNutritionInfo(PrintPreviewViewModel printPreviewVM, BlockCollection parentBlocks)
        {
            if (printPreviewVM.PrintNutritionInformation)
            {
                NutritionDataListView nutritionDataListView = new NutritionDataListView();
                nutritionDataListView.SetBinding(DataContextProperty, new Binding("PrintVM.NutritionDataListVM"));
                nutritionDataListView.SetBinding(NutritionDataListView.ScaleFactorProperty, new Binding() { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UserControl), 1), 
                    Path = new PropertyPath("DataContext.FontSizeFactor") });

                BlockUIContainer container = new BlockUIContainer(nutritionDataListView);                
                parentBlocks.Add(container);
            }
        }

        /// <summary>
        /// Turns the instructions text into a decimal-numbered list with one item per non-empty
        /// line; "Boil water\r\n\r\nAdd pasta" yields items 1 and 2 because RemoveEmptyEntries
        /// drops the blank line. Lines holding only spaces are kept, and a null Instructions string
        /// throws at Split.
        /// </summary>
        private List GetInstructions(ViewModels.RecipeViewModel recipeVM)
        {
            var instructionList = new List();
            instructionList.MarkerStyle = TextMarkerStyle.Decimal;
            instructionList.SetResourceReference(FrameworkContentElement.StyleProperty, PrintStyles.PrintingListStyle);

            var instructionsLines = recipeVM.Recipe.Instructions;

            var lines = instructionsLines.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                var listItem = new ListItem();
                AddBlock(listItem.Blocks, line, PrintStyles.DefaultPrintingRunStyle);
                instructionList.ListItems.Add(listItem);
            }
            return instructionList;
        }

        /// <summary>
        /// Splits the text the same way as GetInstructions but leaves MarkerStyle to the
        /// PrintingListStyle resource or the List default.
        /// </summary>
        private List GetIngredients(ViewModels.RecipeViewModel recipeVM)
        {
            List ingredientsList = new List();
            
            ingredientsList.SetResourceReference(FrameworkContentElement.StyleProperty, PrintStyles.PrintingListStyle);
            var ingredientsLines = recipeVM.Recipe.Ingredients;
            var lines = ingredientsLines.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                var listItem = new ListItem();
                AddBlock(listItem.Blocks, line, PrintStyles.DefaultPrintingRunStyle);
                ingredientsList.ListItems.Add(listItem);
            }

            return ingredientsList;
        }

        /// <summary>
        /// Landscape puts the ingredients heading and list into the floater ahead of nutrition,
        /// servings and duration, so all of them form the right-hand column beside title,
        /// description and comments; the numbered instructions follow the paragraph as a separate
        /// block.
        /// </summary>
        private void PrepareLandscapeTemplate(PrintPreviewViewModel printPreviewVM, ViewModels.RecipeViewModel recipeVM)
        {
            var image = new System.Windows.Controls.Image();
            image.Source = recipeVM.Recipe.ImageSource;
            var imageUIContainer = new BlockUIContainer(image);

            var ingredients = GetIngredients(recipeVM);

            var imageFloater = GetImageFloater(printPreviewVM, imageUIContainer); 

            // floater.Blocks >>
            AddBlock(imageFloater.Blocks, Localization.Resources.IngredientsColon, PrintStyles.SubTitlePrintingRunStyle);
            imageFloater.Blocks.Add(ingredients);
            PrintNutritionInfo(printPreviewVM, imageFloater.Blocks);
            PrintServings(printPreviewVM, imageFloater.Blocks);
            PrintFurtherInfo(printPreviewVM, imageFloater.Blocks);            
            // floater.Blocks <<

            var paragraphOut = new Paragraph();
            // Adding the floater before any text anchors it at the start of the paragraph, so the
            // title and sections added afterwards wrap beside it.
            paragraphOut.Inlines.Add(imageFloater);

            // The paragraph joins the document before its inlines are filled; later AddInlines
            // calls still appear because the document holds this same Paragraph object.
            MainFlowDocument.Blocks.Add(paragraphOut);

            AddInlines(paragraphOut.Inlines, recipeVM.Recipe.Name, PrintStyles.TitlePrintingRunStyle);            
            
            if (!String.IsNullOrEmpty(recipeVM.Recipe.Description))
            {
                AddInlines(paragraphOut.Inlines, Localization.Resources.DescriptionColon, PrintStyles.SubTitlePrintingRunStyle);
                AddInlines(paragraphOut.Inlines, recipeVM.Recipe.Description, PrintStyles.DefaultPrintingRunStyle);
            }

            if (!String.IsNullOrEmpty(recipeVM.Recipe.Comments))
            {
                // The Comments resource carries no colon, so one is appended here to match the
                // other headings.
                AddInlines(paragraphOut.Inlines, Localization.Resources.Comments + ":", PrintStyles.SubTitlePrintingRunStyle);
                AddInlines(paragraphOut.Inlines, recipeVM.Recipe.Comments, PrintStyles.DefaultPrintingRunStyle);
            }

            // No trailing line breaks, because the instructions list follows directly as its own
            // block.
            AddInlines(paragraphOut.Inlines, Localization.Resources.InstructionsColon, PrintStyles.SubTitlePrintingRunStyle, false);

            var instructions = GetInstructions(recipeVM);

            MainFlowDocument.Blocks.Add(instructions);
        }

        /// <summary>
        /// Adds a "Duration: value" line only when further info is requested and Duration differs
        /// from String.Empty; the test compares against String.Empty alone, so a null Duration is
        /// not filtered by it. The recipe is read through printPreviewVM.RecipeVM, not through the
        /// recipeVM the builders were given.
        /// </summary>
        private void PrintFurtherInfo(PrintPreviewViewModel printPreviewVM, BlockCollection parentBlocks)
        {
            if (printPreviewVM.PrintFurtherInfo && printPreviewVM.RecipeVM.Recipe.Duration != String.Empty)
            {
                var paragraph = new Paragraph();
                var durationRun = TemplateHelper.CreateRun(Localization.Resources.DurationColon + " ", PrintStyles.SubTitlePrintingRunStyle);
                var valueRun = TemplateHelper.CreateRun(printPreviewVM.RecipeVM.Recipe.Duration, PrintStyles.DefaultPrintingRunStyle);
                paragraph.Inlines.Add(durationRun);
                paragraph.Inlines.Add(valueRun);
                parentBlocks.Add(paragraph);
            }
        }

        /// <summary>
        /// Gated by the same PrintFurtherInfo flag as the duration, so servings and duration appear
        /// or hide together; Servings is printed through ToString whatever its value, then followed
        /// by a line break.
        /// </summary>
        private void PrintServings(PrintPreviewViewModel printPreviewVM, BlockCollection parentBlocks)
        {
            if (printPreviewVM.PrintFurtherInfo)
            {
                var servingsLabelRun = TemplateHelper.CreateRun(Localization.Resources.ServingsColon + " ", PrintStyles.SubTitlePrintingRunStyle);
                var servingsValueRun = TemplateHelper.CreateRun(printPreviewVM.RecipeVM.Recipe.Servings.ToString(), PrintStyles.DefaultPrintingRunStyle);
                var paragraph = new Paragraph();
                paragraph.Inlines.Add(servingsLabelRun);
                paragraph.Inlines.Add(servingsValueRun);                
                paragraph.Inlines.Add(new LineBreak());
                parentBlocks.Add(paragraph);
            }
        }

        /// <summary>
        /// Portrait keeps only the picture and side details in the floater. The ingredients heading
        /// follows the title in the first paragraph, the ingredients list comes next as its own
        /// block, and a second paragraph then carries description, comments and the instructions
        /// heading before the numbered instructions.
        /// </summary>
        private void PreparePortraitTemplate(PrintPreviewViewModel printPreviewVM, ViewModels.RecipeViewModel recipeVM)
        {
            var image = new System.Windows.Controls.Image();
            image.Source = recipeVM.Recipe.ImageSource;
            
            var imageUIContainer = new BlockUIContainer(image);

            var ingredients = GetIngredients(recipeVM);

            var imageFloater = GetImageFloater(printPreviewVM, imageUIContainer);

            var paragraphOut = new Paragraph();
            paragraphOut.Inlines.Add(imageFloater);
            
            PrintNutritionInfo(printPreviewVM, imageFloater.Blocks);
            PrintServings(printPreviewVM, imageFloater.Blocks);
            PrintFurtherInfo(printPreviewVM, imageFloater.Blocks);

            // This paragraph is created here but added only after the ingredients list and after
            // its inlines are filled, so description, comments and the instructions heading print
            // below the ingredients.
            var paragraph = new Paragraph();
            MainFlowDocument.Blocks.Add(paragraphOut);

            AddInlines(paragraphOut.Inlines, recipeVM.Recipe.Name, PrintStyles.TitlePrintingRunStyle);
            AddInlines(paragraphOut.Inlines, Localization.Resources.IngredientsColon, PrintStyles.SubTitlePrintingRunStyle, false);

            MainFlowDocument.Blocks.Add(ingredients);

            if (!String.IsNullOrEmpty(recipeVM.Recipe.Description))
            {
                AddInlines(paragraph.Inlines, Localization.Resources.DescriptionColon, PrintStyles.SubTitlePrintingRunStyle);
                AddInlines(paragraph.Inlines, recipeVM.Recipe.Description, PrintStyles.DefaultPrintingRunStyle);
            }

            if (!String.IsNullOrEmpty(recipeVM.Recipe.Comments))
            {
                AddInlines(paragraph.Inlines, Localization.Resources.Comments + ":", PrintStyles.SubTitlePrintingRunStyle);
                AddInlines(paragraph.Inlines, recipeVM.Recipe.Comments, PrintStyles.DefaultPrintingRunStyle);
            }
            AddInlines(paragraph.Inlines, Localization.Resources.InstructionsColon, PrintStyles.SubTitlePrintingRunStyle, false);
            MainFlowDocument.Blocks.Add(paragraph);

            var instructions = GetInstructions(recipeVM);
            
            MainFlowDocument.Blocks.Add(instructions);            
        }

        #endregion
    }
}
