/*
 * Represents a shopping list item whose ingredients are kept as one block of text, one ingredient
 * per line. Setting Ingredients rebuilds Entries from those lines, so the text is the source and
 * the entries follow it. Combine merges another ingredient text into this one, adding the amounts
 * of lines that differ only in their numbers. Save and Load extend the base item's XML with the
 * text and the saved entries.
 */
using System;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Linq;
using Ionic.Zlib;

namespace landavex.CookDiary.Models
{
    public class ShoppingList : Item
    {
        /// <summary>
        /// Starts empty, not null, so Combine can split it before any text has been set.
        /// </summary>
        private string ingredients = string.Empty;
        private DateTime? startDate = null;
        private DateTime? endDate = null;
        private ObservableCollection<ShoppingListEntry> entries;
        private ObservableCollection<Folder> folders;

        public ShoppingList(CookDiary cookDiary, Item parent)
            : base(cookDiary, parent)
        {
            this.folders = new ObservableCollection<Folder>();
            entries = new ObservableCollection<ShoppingListEntry>();	

            if (parent != null)
            {
                // A list created under a parent item takes the parent's name.
                this.Name = parent.Name;
            }
        }

        public override string FileExtension
        {
            get
            {
                return ".shoppinglist";
            }
        }

        public string Ingredients
        {
            get
            {
                return ingredients;
            }
            set
            {
                ingredients = value;

                // Splits on both the platform newline and a bare "\n" and drops empty lines, so "2
                // eggs", a blank line, then "milk" gives two entries; lines are not trimmed. Each
                // set replaces the whole collection, and a null value throws on Split.
                this.Entries = new ObservableCollection<ShoppingListEntry>(
                    ingredients.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(line => new ShoppingListEntry(this.CookDiary, this) { Name = line })
                    .ToList());

                RaisePropertyChanged("Ingredients");
            }
        }

        public ObservableCollection<ShoppingListEntry> Entries
        {
            get
            {
                return entries;
            }
            set
            {
                entries = value;
                RaisePropertyChanged("Entries");
            }
        }

        public ObservableCollection<Folder> Folders
        {
            get
            {
                return folders;
            }
            set
            {
                folders = value;
                RaisePropertyChanged("Folders");
            }
        }

        public DateTime? StartDate
        {
            get
            {
                return this.startDate;
            }
            set
            {
                this.startDate = value;
                RaisePropertyChanged("StartDate");
                RaisePropertyChanged("FormattedDate");
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return this.endDate;
            }
            set
            {
                this.endDate = value;
                RaisePropertyChanged("EndDate");
                RaisePropertyChanged("FormattedDate");
            }
        }

        public string FormattedDate
        {
            get
            {
                // Empty when there is no start date. With only a start date it shows that date;
                // otherwise it shows start and end joined by " - ". An end date without a start
                // date is not shown.
                return this.StartDate.HasValue ? (!this.EndDate.HasValue ? this.StartDate.Value.ToShortDateString() : this.StartDate.Value.ToShortDateString() + " - " + this.EndDate.Value.ToShortDateString()) : string.Empty;
            }
        }

        /// <summary>
        /// Merges two lines only when they have the same word count. Paired numbers are added and
        /// rounded to two decimals; all other words must match exactly. Example: "200 g flour"
        /// and "150 g flour" give "350 g flour ", with a trailing space. "1.5" and "1.2" give 2.7.
        /// Any mismatch returns false with an empty line.
        /// </summary>
        private bool CombineWords(string[] wordsA, string[] wordsB, out string newLine)
        {
            newLine = String.Empty;

            if (wordsA.Length == wordsB.Length)
            {
                double sum, numberA, numberB;

                for (int i = 0; i < wordsA.Length; i++)
                {
                    // Numbers are parsed, and later written as sums, in the current culture's
                    // number format.
                    if (Double.TryParse(wordsA[i], out numberA) && Double.TryParse(wordsB[i], out numberB))
                    {
                        sum = Math.Round(numberA + numberB, 2);
                        newLine += sum + " ";
                    }
                    else if (wordsA[i] == wordsB[i])
                    {
                        newLine += wordsB[i] + " ";
                    } else {
                        newLine = string.Empty;
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the merged text without changing Ingredients, so the caller must assign it. Each
        /// line of this list is tried against every line of the other text, and a line here can
        /// absorb several lines there. For example, "100 g sugar" with "50 g sugar" and "25 g
        /// sugar" becomes "150 g sugar " and then "175 g sugar ". Lines of this list are never
        /// merged with each other.
        /// </summary>
        public string Combine(string ingredients)
        {
            // A null or empty argument returns the current text unchanged.
            string result = this.ingredients;

            if (!String.IsNullOrEmpty(ingredients))
            {
                string[] linesA = this.ingredients.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
                string[] linesB = ingredients.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);

                string newLine;
                string[] wordsA, wordsB;

                for (int i = 0; i < linesA.Length; i++)
                {
                    wordsA = linesA[i].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    for (int j = 0; j < linesB.Length; j++)
                    {
                        wordsB = linesB[j].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        if (CombineWords(wordsA, wordsB, out newLine))
                        {
                            linesA[i] = newLine;
                            // Re-splitting drops the trailing space and lets the merged line match
                            // further lines of the other text.
                            wordsA = newLine.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                            // A blanked line has no words, so it cannot match again and is left
                            // out of the output.
                            linesB[j] = String.Empty;
                        }
                    }
                }

                // Output is every line of this list in order, merged or not, followed by the
                // unmatched lines of the other text. Each line ends with Environment.NewLine.
                result = String.Empty;
                for (int i = 0; i < linesA.Length; i++) result += linesA[i] + Environment.NewLine;
                for (int j = 0; j < linesB.Length; j++) if (!String.IsNullOrEmpty(linesB[j])) result += linesB[j] + Environment.NewLine;
            }
            return result;
        }

        public override XElement Save()
        {
            // A null from the base save is passed on, and any exception while adding the elements
            // below also gives null.
            XElement result = base.Save();

            if (result != null)
            {
                try
                {
                    // The ingredient text is written before the entries. Load reads the text
                    // first, which rebuilds Entries, and then replaces those entries with the
                    // saved ones.
                    result.Add(
                        new XElement("ingredients", Ingredients),
                        new XElement("entries",
                            from entry in Entries select entry.Save()));
                }
                catch (System.Exception exception)
                {
                    return null;
                }
            }
            return result;
        }

        public override bool Load(XElement element)
        {
            // Cleared first so no earlier text survives a load, and this also rebuilds Entries as
            // empty.
            this.Ingredients = string.Empty;

            if (base.Load(element))
            {
                try
                {
                    if (element != null)
                    {
                        // A missing ingredients or entries element throws, and the catch below
                        // returns false. The item then keeps whatever base.Load and the earlier
                        // steps have already set.
                        this.Ingredients = element.Element("ingredients").Value;

                        // Setting Ingredients has just filled Entries from the text, so they are
                        // cleared and only the saved entries remain.
                        this.Entries.Clear();

                        foreach (XElement entryElement in element.Element("entries").Elements())
                        {
                            ShoppingListEntry entry = new ShoppingListEntry(this.CookDiary, this);
                            entry.Load(entryElement);
                            this.Entries.Add(entry);
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
