/*
 * Builds WPF flow-document content for printing recipes, menus and the meal planner. Small
 * factories create styled Runs, Paragraphs, table cells, rows and Images. The public Build and Add
 * methods use these factories to fill a caller-supplied Table, and each call appends one new
 * TableRowGroup after any row groups already there. Styles are attached by resource key through
 * SetResourceReference and resolve once the element sits in a tree that holds the resource.
 * Ingredient and instruction text becomes one row per non-empty line, and menus and planner days
 * are walked through their view models.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using landavex.CookDiary.ViewModels;
using landavex.CookDiary.Views;

namespace landavex.CookDiary.Printing
{
    public static class TemplateHelper
    {
        //............................................................................................................^
        #region public methods

        public static Run CreateRun(string text, string style)
        {
            Run result = new Run();
            result.Text = text;
            if (!string.IsNullOrEmpty(style))
            {
                // The style is set as a dynamic resource reference, so the key is resolved when
                // the Run is placed where the resource is reachable. A null or empty style leaves
                // the Run unstyled.
                result.SetResourceReference(FrameworkElement.StyleProperty, style);
            }
            return result;
        }

        /// <summary>
        /// Wraps one styled Run in a Paragraph with the given alignment. When lineBreak is true, a
        /// LineBreak is appended after the text inside the same paragraph.
        /// </summary>
        public static Paragraph CreateParagraph(string text, string style, TextAlignment textAlignment, bool lineBreak = false)
        {
            Paragraph paragraph = new Paragraph(TemplateHelper.CreateRun(text, style));
            paragraph.TextAlignment = textAlignment;
            if (lineBreak)
            {
                paragraph.Inlines.Add(new LineBreak());
            }
            return paragraph;
        }

        /// <summary>
        /// Works like the overload above but leaves the paragraph's TextAlignment at its default.
        /// </summary>
        public static Paragraph CreateParagraph(string text, string style, bool lineBreak = false)
        {
            Paragraph paragraph = new Paragraph(TemplateHelper.CreateRun(text, style));
            if (lineBreak)
            {
                paragraph.Inlines.Add(new LineBreak());
            }
            return paragraph;
        }

        /// <summary>
        /// Builds a header-style cell whose text always gets SubTitlePrintingRunStyle. The
        /// instruction step numbers and the planner day titles use it.
        /// </summary>
        private static TableCell CreateTableCell(string text, TextAlignment textAlignment)
        {
            Run run = new Run();
            run.Text = text;
            run.SetResourceReference(FrameworkElement.StyleProperty, PrintStyles.SubTitlePrintingRunStyle);
            return new TableCell(new Paragraph(run) { TextAlignment = textAlignment });
        }

        /// <summary>
        /// The Run gets its own DataContext, so the one-way binding to bindingPath does not depend
        /// on any context inherited from the table. The cell text follows later changes to that
        /// property.
        /// </summary>
        private static TableCell CreateBindingTableCell(object dataContext, string bindingPath, TextAlignment textAlignment)
        {
            Run run = new Run();
            run.DataContext = dataContext;
            Binding binding = new Binding(bindingPath);
            binding.Mode = BindingMode.OneWay;
            run.SetBinding(Run.TextProperty, binding);
            run.SetResourceReference(FrameworkElement.StyleProperty, PrintStyles.DefaultPrintingRunStyle);
            return new TableCell(new Paragraph(run) { TextAlignment = textAlignment });
        }

        public static void BuildIngredientTable(Table table, string ingredients)
        {
            TableRowGroup rowGroup = new TableRowGroup();
            // Both "\n" and "\r\n" act as separators and empty entries are dropped, so blank lines
            // produce no rows. For example, "2 eggs\r\n\r\nsalt" gives two rows: "2 eggs" and
            // "salt". An empty string adds an empty row group, and a null string throws.
            string[] strings = ingredients.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int rowIndex = 0; rowIndex < strings.Length; rowIndex++)
            {
                TableRow row = new TableRow();
                Paragraph p = new Paragraph();
                Run r = new Run();
                r.Text = strings[rowIndex];
                r.SetResourceReference(FrameworkElement.StyleProperty, PrintStyles.DefaultPrintingRunStyle);
                p.Inlines.Add(r);
                row.Cells.Add(new TableCell(p));
                rowGroup.Rows.Add(row);
            }
            table.RowGroups.Add(rowGroup);
        }

        public static void BuildNutritionInfoTable(Table table, RecipeViewModel recipeVM)
        {
            // Puts a NutritionDataListView into a single cell. Because the binding target is
            // DataContext itself and no source is given, the path PrintVM.NutritionDataListVM is
            // resolved against the DataContext the view would inherit from its position in the
            // document.
            TableRowGroup rowGroup = new TableRowGroup();

            TableRow row = new TableRow();
            NutritionDataListView view = new NutritionDataListView();
            view.SetBinding(FrameworkElement.DataContextProperty, new Binding("PrintVM.NutritionDataListVM"));

            // BlockUIContainer lets a UI element sit inside a flow-document table cell.
            BlockUIContainer uiContainer = new BlockUIContainer(view);
            row.Cells.Add(new TableCell(uiContainer));
            rowGroup.Rows.Add(row);

            table.RowGroups.Add(rowGroup);
        }

        public static void BuildInstructionsTable(Table table, string instructions)
        {
            TableRowGroup rowGroup = new TableRowGroup();
            // Splits the text the same way as the ingredient table, giving one row per non-empty
            // line.
            string[] strings = instructions.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int rowIndex = 0; rowIndex < strings.Length; rowIndex++)
            {
                TableRow row = new TableRow();
                // Steps are numbered from 1 in the first column. For example, the third kept line
                // becomes "3." next to its text. Only kept lines are counted, so blank lines leave
                // no gaps in the numbering.
                row.Cells.Add(CreateTableCell((rowIndex + 1).ToString() + ".", TextAlignment.Left));
                Run r = new Run();
                r.Text = strings[rowIndex];
                r.SetResourceReference(FrameworkElement.StyleProperty, PrintStyles.DefaultPrintingRunStyle);
                Paragraph p = new Paragraph(r);
                row.Cells.Add(new TableCell(p));
                rowGroup.Rows.Add(row);
            }
            table.RowGroups.Add(rowGroup);
        }

        /// <summary>
        /// Builds a single-cell row. The margin sets the paragraph's spacing, which AddCourses uses
        /// for gaps between entries. An empty style skips the style reference.
        /// </summary>
        private static TableRow CreateTableRow(string text, string style, Thickness margin)
        {
            TableRow row = new TableRow();
            Run run = new Run();
            run.Text = text;
            if (!string.IsNullOrEmpty(style))
            {
                run.SetResourceReference(FrameworkElement.StyleProperty, style);
            }
            Paragraph p = new Paragraph(run);
            p.Margin = margin;

            row.Cells.Add(new TableCell(p));
            return row;
        }

        /// <summary>
        /// Works like the overload above and also sets the paragraph's alignment.
        /// </summary>
        private static TableRow CreateTableRow(string text, string style, Thickness margin, TextAlignment textAlignment)
        {
            TableRow row = new TableRow();
            Run run = new Run();
            run.Text = text;
            if (!string.IsNullOrEmpty(style))
            {
                run.SetResourceReference(FrameworkElement.StyleProperty, style);
            }
            Paragraph p = new Paragraph(run);
            p.Margin = margin;
            p.TextAlignment = textAlignment;

            row.Cells.Add(new TableCell(p));
            return row;
        }

        /// <summary>
        /// Returns a row with one empty, unstyled, zero-margin cell.
        /// </summary>
        private static TableRow CreateTableRow()
        {
            return CreateTableRow(string.Empty, string.Empty, new Thickness(0));
        }

        /// <summary>
        /// Lists each course as a name row with a top gap of 20, then a "~" separator row, then one
        /// row per recipe with a top gap of 2, all in one row group. A null table or menu adds
        /// nothing.
        /// </summary>
        public static void AddCourses(Table table, MenuViewModel menuVM)
        {
            if ((table != null) && (menuVM != null))
            {
                TableRowGroup rowGroup = new TableRowGroup();

                foreach (CourseViewModel courseVM in menuVM.All)
                {
                    TableRow row = CreateTableRow(courseVM.Course.Name, PrintStyles.SubTitlePrintingRunStyle2, new Thickness(0, 20, 0, 0));
                    rowGroup.Rows.Add(row);

                    row = CreateTableRow("~", PrintStyles.SubTitlePrintingRunStyle2, new Thickness(0));
                    rowGroup.Rows.Add(row);

                    foreach (RecipeViewModel recipeVM in courseVM.All)
                    {
                        row = CreateTableRow(recipeVM.Recipe.Name, PrintStyles.DefaultPrintingRunStyle, new Thickness(0, 2, 0, 0));
                        rowGroup.Rows.Add(row);
                    }
                }

                table.RowGroups.Add(rowGroup);
            }
        }

        public static Image CreateImage(ImageSource source, string style)
        {
            // With UniformToFill the picture fills its layout size and is cropped rather than
            // distorted. Thickness(0, 5, 5, 0) puts a 5-unit gap above it and to its right.
            Image image = new Image();
            image.Stretch = Stretch.UniformToFill;
            image.Margin = new Thickness(0, 5, 5, 0);
            image.HorizontalAlignment = HorizontalAlignment.Center;
            image.Source = source;
            image.SetResourceReference(FrameworkElement.StyleProperty, style);
            return image;
        }

        /// <summary>
        /// Builds one row with a cell per shown day, so days run across the page. When
        /// hideEmptyDays is set, days without recipes get no cell. Each cell holds the weekday
        /// title, the date if wanted, then for each recipe an optional picture and an optional
        /// name. A null table or planner adds nothing.
        /// </summary>
        public static void AddDaysHorizontally(
            Table table,
            PlanerViewModel planerVM,
            bool printDates,
            bool shortenWeekDays,
            bool printPictures,
            bool printRecipeNames,
            bool hideEmptyDays)
        {
            if ((table != null) && (planerVM != null))
            {
                TableRowGroup rowGroup = new TableRowGroup();
                TableRow row = CreateTableRow();
                // The helper row starts with one empty cell; clearing it puts the first day in the
                // first column.
                row.Cells.Clear();
                for (int i = 0; i < planerVM.VisibleMeals.Count; i++)
                {
                    if (!hideEmptyDays || planerVM.VisibleMeals[i].AllRecipeVMs.Count > 0)
                    {
                        // When shortenWeekDays is set, the short weekday form is used instead of
                        // the formatted one.
                        string title = shortenWeekDays ? planerVM.VisibleMeals[i].Meal.ShortWeekDay : planerVM.VisibleMeals[i].Meal.FormattedWeekDay;

                        TableCell cell = CreateTableCell(title, TextAlignment.Left);
                        row.Cells.Add(cell);

                        if (printDates)
                        {
                            // date
                            Paragraph p = CreateParagraph(planerVM.VisibleMeals[i].Meal.DateMonth, PrintStyles.SubTitlePrintingRunStyle, TextAlignment.Left);
                            cell.Blocks.Add(p);
                        }

                        foreach (RecipeViewModel recipeVM in planerVM.VisibleMeals[i].AllRecipeVMs)
                        {
                            if (printPictures)
                            {
                                // picture
                                Paragraph p = new Paragraph();
                                Image image = CreateImage(recipeVM.Recipe.ImageSource, "ImagePrintingStyle");
                                p.Inlines.Add(image);
                                cell.Blocks.Add(p);
                            }

                            if (printRecipeNames)
                            {
                                // recipe name
                                Run run = CreateRun(recipeVM.Recipe.Name, PrintStyles.DefaultPrintingRunStyle);
                                Paragraph para = new Paragraph(run);
                                para.TextAlignment = TextAlignment.Left;
                                // Without a picture above it, the name gets a 20-unit top margin
                                // in place of the space a picture would have taken.
                                if (!printPictures)
                                {
                                    para.Margin = new Thickness(0, 20, 0, 0);
                                }
                                cell.Blocks.Add(para);
                            }
                        }
                    }
                }
                // The row is added even when every day was hidden, which leaves a row with no
                // cells.
                rowGroup.Rows.Add(row);

                table.RowGroups.Add(rowGroup);
            }
        }

        /// <summary>
        /// Lays days out down the page. For each shown day it adds a title row, then a row holding
        /// a Grid with a picture column, a names column, or both. A null table or planner adds
        /// nothing.
        /// </summary>
        public static void AddDaysVertically(Table table, PlanerViewModel planerVM, bool printDates, bool shortenWeekDays, bool printPictures, bool printNames, bool hideEmptyDays)
        {
            if ((table != null) && (planerVM != null))
            {
                TableRowGroup rowGroup = new TableRowGroup();

                foreach (MealViewModel mealVM in planerVM.VisibleMeals)
                {
                    if (!hideEmptyDays || mealVM.AllRecipeVMs.Count > 0)
                    {
                        string title = shortenWeekDays ? mealVM.Meal.ShortWeekDay : mealVM.Meal.FormattedWeekDay;
                        // When printDates is set, the date follows after a comma, giving the
                        // weekday title, then ", ", then DateMonth.
                        title += printDates ? ", " + mealVM.Meal.DateMonth : string.Empty;
                        TableRow titleRow = CreateTableRow(title, PrintStyles.SubTitlePrintingRunStyle2, new Thickness(0, 20, 0, 0), TextAlignment.Left);
                        rowGroup.Rows.Add(titleRow);

                        Grid grid = new Grid();
                        // Columns are added only for the enabled parts. With both parts off, the
                        // Grid stays empty, but its row is still added.
                        if (printPictures)
                        {
                            grid.ColumnDefinitions.Add(new ColumnDefinition());
                        }
                        if (printNames)
                        {
                            grid.ColumnDefinitions.Add(new ColumnDefinition());
                        }

                        if (printPictures)
                        {
                            // all pictures treated as 1 image with 1 width and height x image no.
                            WrapPanel wrapPanel = new WrapPanel();
                            // Putting all pictures of the day in one WrapPanel lets them flow in
                            // rows inside the first column.
                            wrapPanel.SetValue(Grid.ColumnProperty, 0);
                            foreach (RecipeViewModel recipeVM in mealVM.AllRecipeVMs)
                            {
                                Image image = CreateImage(recipeVM.Recipe.ImageSource, "ImagePortraitPrintingStyle");

                                wrapPanel.Children.Add(image);
                            }
                            grid.Children.Add(wrapPanel);
                        }

                        if (printNames)
                        {
                            StackPanel stackPanel = new StackPanel();
                            stackPanel.Margin = new Thickness(10, 0, 0, 0);
                            // Names go to column 1 beside the pictures, or to column 0 when there
                            // are no pictures, matching the columns added above.
                            int column = printPictures ? 1 : 0;
                            stackPanel.SetValue(Grid.ColumnProperty, column);
                            foreach (RecipeViewModel recipeVM in mealVM.AllRecipeVMs)
                            {
                                TextBlock textBlock = new TextBlock();
                                textBlock.Text = recipeVM.Recipe.Name;
                                textBlock.HorizontalAlignment = HorizontalAlignment.Left;
                                textBlock.TextAlignment = TextAlignment.Left;
                                textBlock.SetResourceReference(FrameworkElement.StyleProperty, "DefaultTextBlockStyle");
                                // The minimum width keeps the names at least 300 wide, and
                                // wrapping lets longer names continue on further lines.
                                textBlock.MinWidth = 300;
                                textBlock.TextWrapping = TextWrapping.Wrap;

                                stackPanel.Children.Add(textBlock);
                            }
                            grid.Children.Add(stackPanel);
                        }

                        BlockUIContainer uiContainer = new BlockUIContainer(grid);
                        TableRow row = new TableRow();
                        row.Cells.Add(new TableCell(uiContainer));
                        rowGroup.Rows.Add(row);
                    }
                }
                table.RowGroups.Add(rowGroup);
            }
        }

        #endregion
    }
}
