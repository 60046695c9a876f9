/*
 * Groups references to recipes and menus under one date, as a folder that is saved to and loaded
 * from XML or a binary stream. Each child is stored only as a type tag and its ID. On XML load,
 * each ID is looked up first in the cook diary's flat recipe list, then in its flat menu list. The
 * date follows the folder data in sortable invariant form and is read back through ParseDate. Name
 * is derived from Date, so a meal is always shown by its date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace landavex.CookDiary.Models
{
    public class Meal : Folder
    {
        #region Private Fields

        private DateTime date;

        #endregion Private Fields

        #region Public Constructors

        public Meal(CookDiary cookDiary, Folder parent)
            : this(cookDiary, parent, DateTime.Today)
        {
        }

        /// <summary>
        /// Both constructors end here; the two-argument one passes DateTime.Today, which has its
        /// time at midnight.
        /// </summary>
        public Meal(CookDiary cookDiary, Folder parent, DateTime date)
            : base(cookDiary, parent)
        {
            this.Date = date;
        }

        #endregion Public Constructors

        #region Public Properties

        public override string FileExtension
        {
            get
            {
                return ".meal";
            }
        }

        public DateTime Date
        {
            get
            {
                return this.date;
            }
            set
            {
                this.date = value;
                this.RaisePropertyChanged("Date");
            }
        }

        public string FormattedDate
        {
            get
            {
                // Two-letter day name and three-letter month name in the UI culture, e.g. Monday 3
                // March in English gives "Mo, 3. Mar". MonthNames is zero-based, hence Month - 1.
                // A shorter name, such as a two-character month name, is taken whole.
                string dayName = CultureInfo.CurrentUICulture.DateTimeFormat.DayNames[(int)this.Date.DayOfWeek];
                string monthName = CultureInfo.CurrentUICulture.DateTimeFormat.MonthNames[this.Date.Month - 1];
                return dayName.Substring(0, Math.Min(2, dayName.Length)) + ", " +
                    this.Date.Day + ". " + monthName.Substring(0, Math.Min(3, monthName.Length));
            }
        }

        /// <summary>
        /// Day and month numbers joined with ". ", with no culture names; e.g. the third day of
        /// month 3 gives "3. 3".
        /// </summary>
        public string DateMonth
        {
            get
            {
                return this.Date.Day + ". " + this.Date.Month;
            }
        }

        public string FormattedWeekDay
        {
            get
            {
                // DayOfWeek counts from Sunday as 0, the same order as DayNames, so the cast
                // indexes the array directly.
                return CultureInfo.CurrentUICulture.DateTimeFormat.DayNames[(int)this.Date.DayOfWeek];
            }
        }

        public string ShortWeekDay
        {
            get
            {
                // ShortestDayNames holds the culture's shortest abbreviations, e.g. "Mo" for
                // Monday in English.
                return CultureInfo.CurrentUICulture.DateTimeFormat.ShortestDayNames[(int)this.Date.DayOfWeek];
            }
        }

        public override string InitialName
        {
            get
            {
                return Localization.Resources.DefaultNewMealName;
            }
        }

        /// <summary>
        /// Reading always returns FormattedDate; the setter passes the value on to Folder, but this
        /// getter never returns it.
        /// </summary>
        public override string Name
        {
            get 
            {
                return FormattedDate;
            }
            set
            {
                base.Name = value;
            }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Only recipe and menu children can be written, and any other item type throws
        /// NotImplementedException. The element holds only the ID, which LoadChild resolves back to
        /// an item.
        /// </summary>
        protected override XElement SaveChild(Item child)
        {
            if (child is Recipe)
            {
                return new XElement(XName.Get("recipe"), child.ID);
            }
            else if (child is Menu)
            {
                return new XElement(XName.Get("menu"), child.ID);
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Binary form of the same data: a type tag, then the ID as text, each written
        /// length-prefixed by BinaryWriter.Write(string).
        /// </summary>
        protected override void SaveChild(BinaryWriter writer, Item child)
        {
            if (child is Recipe)
            {
                writer.Write("recipe");
                writer.Write(child.ID.ToString());
            }
            else if (child is Menu)
            {
                writer.Write("menu");
                writer.Write(child.ID.ToString());
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The element name is not checked. Recipes are searched before menus, and the first item
        /// whose ID text equals the element value is returned. Null means no item with that ID
        /// exists in either tree.
        /// </summary>
        protected override Item LoadChild(XElement childElement)
        {
            foreach (Item child in this.CookDiary.RecipeRoot.ChildrenFlat)
            {
                if (child.ID.ToString() == childElement.Value)
                {
                    return child;
                }
            }

            foreach (Item child in this.CookDiary.MenuRoot.ChildrenFlat)
            {
                if (child.ID.ToString() == childElement.Value)
                {
                    return child;
                }
            }
            return null;
        }

        #endregion Protected Methods

        #region Public Methods

        public override XElement Save()
        {
            // A meal with no children returns null before base.Save runs, so it yields no element
            // at all.
            if (this.Children.Count == 0)
            {
                return null;
            }

            XElement element = base.Save();

            if (element != null)
            {
                try
                {
                    // Written in the sortable form, which ParseDate reads in any culture.
                    element.Add(new XElement(XName.Get("date"), this.Date.ToString("s", CultureInfo.InvariantCulture)));
                }
                catch (Exception)
                {
                    // If adding the date fails, the whole element is dropped rather than kept
                    // without a date.
                    return null;
                }
            }

            return element;
        }

        public override void Save(BinaryWriter writer)
        {
            if (writer != null)
            {
                writer.Write(this.SaveName);
                base.Save(writer);
                // The date is written last, after the folder data, matching Load(BinaryReader),
                // which reads it after base.Load.
                writer.Write(this.Date.ToString("s", CultureInfo.InvariantCulture));
            }
        }

        public override bool Load(XElement element)
        {
            if (base.Load(element))
            {
                try
                {
                    if (element != null)
                    {
                        // Date is read only after the folder part has loaded. A missing date
                        // element or unreadable text turns the result false, even though the
                        // children are already loaded.
                        this.Date = ParseDate(element.Element(XName.Get("date")).Value);
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        public override void Load(BinaryReader reader)
        {
            base.Load(reader);

            if (reader != null)
            {
                // Unlike the XML path there is no catch, so date text that cannot be parsed throws
                // out to the caller.
                this.Date = ParseDate(reader.ReadString());
            }
        }

        /// <summary>
        /// Reads the sortable form Save writes; dates saved by earlier versions in the current
        /// culture's format are read as before.
        /// </summary>
        private static DateTime ParseDate(string text)
        {
            DateTime date;
            // The exact pattern yyyy-MM-ddTHH:mm:ss is tried first with the invariant culture. Any
            // other text goes to DateTime.Parse in the current culture, which throws on text it
            // cannot read.
            return DateTime.TryParseExact(text, "s", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.Parse(text);
        }

        /// <summary>
        /// Works only on the mealFolder argument, not on this meal. Both bounds are inclusive and
        /// compare full DateTime values, so an end at midnight leaves out later times that day.
        /// Every child of mealFolder must be a Meal, or the foreach cast throws.
        /// </summary>
        public List<Meal> MealsInDateRange(MealFolder mealFolder, DateTime start, DateTime end)
        {
            List<Meal> meals = new List<Meal>();

            foreach (Meal meal in mealFolder.Children)
            {
                if (meal.Date >= start && meal.Date <= end)
                {
                    meals.Add(meal);
                }
            }

            return meals;
        }

        #endregion Public Methods
    }
}
