/*
 * Holds a whole cook diary as three read-only root folders for recipes, menus and meals, plus a
 * shopping-list root, nutrition labels and custom categories, and moves it between memory and
 * storage. The constructor builds the roots. Each Load variant first empties the root folders,
 * then fills them from an XML document, a binary stream or a directory and resets the root names.
 * Save and SaveBinary write the roots in the order Load(XDocument) and Load(BinaryReader) read
 * them back, and CreateNewGuidForItem keeps menus and meals pointing at a recipe whose id changes.
 */
namespace landavex.CookDiary.Models
{
    #region Using Directives
    
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Xml.Linq;

    using GalaSoft.MvvmLight;
    using Ionic.Zip;
    using landavex.CookDiary.Localization;

    #endregion

    public class CookDiary : ViewModelBase
    {
        private List<Category> customCategories;
        /// <summary>
        /// Format number that Save and SaveBinary write; a load replaces Version with the file's
        /// number, but those saves still write this value.
        /// </summary>
        private int currentVersion = 6;

        public CookDiary(CookDiaryManager cookDiaryManager)
        {
            if (cookDiaryManager == null)
            { throw new ArgumentNullException("cookDiaryManager"); }

            this.CookDiaryManager = cookDiaryManager;

            // Roots have a null parent and are flagged read-only, so the view model's edit, rename
            // and remove checks refuse them.
            this.RecipeRoot = new RecipeFolder(this, null);
            this.RecipeRoot.Name = Resources.RecipeRootName;
            this.RecipeRoot.IsReadOnly = true;

            this.Version = currentVersion;

            this.MenuRoot = new MenuFolder(this, null);
            this.MenuRoot.Name = Resources.Menus;
            this.MenuRoot.IsReadOnly = true;

            this.MealRoot = new MealFolder(this, null);
            this.MealRoot.Name = Resources.Planer;
            this.MealRoot.IsReadOnly = true;

            this.ShoppingListRoot = new ShoppingListFolder(this, null);

            this.NutritionLabels = new List<NutritionLabel>();
            // Starts from the shared default labels; the binary and directory loads clear this
            // list, after which GetNutritionName returns the raw id.
            this.NutritionLabels.AddRange(DefaultNutritionLabelsRepository.Instance.DefaultNutritionLabels);

            this.CustomCategories = new List<Category>();
        }

        public CookDiaryManager CookDiaryManager { get; private set; }

        public RecipeFolder RecipeRoot { get; private set; }

        public MenuFolder MenuRoot { get; private set; }

        public MealFolder MealRoot { get; private set; }

        public ShoppingListFolder ShoppingListRoot { get; private set; }

        public int Persons { get; set; }

        public int Version { get; private set; }

        public string FileName { get; private set; }

        public List<NutritionLabel> NutritionLabels { get; private set; }

        public List<Category> CustomCategories
        {
            get
            { return this.customCategories; }
            set
            {
                this.customCategories = value;
                this.RaisePropertyChanged("CustomCategories");
            }
        }

        public List<Item> AllItems
        {
            get
            {
                // Built fresh on each read from the direct children of the recipe and menu roots,
                // plus meal-root children that are Meals with at least one child. Empty meals and
                // non-Meal entries under the meal root are left out.
                var allItems = new List<Item>();
                allItems.AddRange(this.RecipeRoot.Children);
                allItems.AddRange(this.MenuRoot.Children);
                allItems.AddRange(this.MealRoot.Children.Where(item => item is Meal && (item as Meal).Children.Count > 0));
                return allItems;
            }
        }

        public Recipe GetRecipe(Guid id)
        {
            // Searches only the recipe root's direct children; Single throws when no child or more
            // than one has the id, and the as-cast yields null if the match is not a Recipe.
            return this.RecipeRoot.Children.Where(recipe => recipe.ID == id).Single() as Recipe;
        }

        /// <summary>
        /// Reads in the order SaveBinary writes: a string key, a 32-bit version, then the recipe,
        /// menu and meal roots. A null reader leaves the diary emptied.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            this.RecipeRoot.Children.Clear();
            this.MenuRoot.Children.Clear();
            this.MealRoot.Children.Clear();
            this.NutritionLabels.Clear();

            if (null != reader)
            {
                // Reading the key moves the stream past it so the version is read next.
                string cookDiaryKey = reader.ReadString();
                this.Version = reader.ReadInt32();
                this.RecipeRoot.Load(reader);
                this.RecipeRoot.Name = Resources.RecipeRootName;
                this.MenuRoot.Load(reader);
                this.MenuRoot.Name = Resources.Menus;
                this.MealRoot.Load(reader);
                // After a load the meal root takes the Calendar name, not the Planer name the
                // constructor gave it.
                this.MealRoot.Name = Resources.Calendar;
            }
        }

        /// <summary>
        /// Any exception, such as a missing cookdiary, recipes, menus or meals element, returns
        /// false after the roots were already cleared. A null document clears them and returns
        /// true. This load also empties the shopping-list root and keeps the nutrition labels.
        /// </summary>
        public bool Load(XDocument document)
        {
            try
            {
                this.RecipeRoot.Children.Clear();
                this.MenuRoot.Children.Clear();
                this.MealRoot.Children.Clear();
                this.ShoppingListRoot.Children.Clear();

                if (null != document)
                {
                    XAttribute versionAttribute = document.Element("cookdiary").Attribute("version");
                    this.Version = Convert.ToInt32(versionAttribute.Value);

                    this.RecipeRoot.Load(document.Element("cookdiary").Element("recipes").Element("RecipeFolder"));
                    this.RecipeRoot.Name = Resources.RecipeRootName;
                    this.MenuRoot.Load(document.Element("cookdiary").Element("menus").Element("MenuFolder"));
                    this.MenuRoot.Name = Resources.Menus;
                    this.MealRoot.Load(document.Element("cookdiary").Element("meals").Element("MealFolder"));
                    this.MealRoot.Name = Resources.Calendar;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool LoadFromDirectory(string directory)
        {
            try
            {
                this.RecipeRoot.Children.Clear();
                this.MenuRoot.Children.Clear();
                this.MealRoot.Children.Clear();
                this.NutritionLabels.Clear();

                // Returns true only when the directory exists; a missing directory or any
                // exception leaves the roots emptied and returns false.
                if (Directory.Exists(directory))
                {
                    this.RecipeRoot.LoadFromDirectory(directory);
                    this.RecipeRoot.Name = Resources.RecipeRootName;
                    this.MenuRoot.LoadFromDirectory(directory);
                    this.MenuRoot.Name = Resources.Menus;
                    this.MealRoot.LoadFromDirectory(directory);
                    this.MealRoot.Name = Resources.Calendar;

                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns the first label whose id matches; an unknown id comes back unchanged, so "x"
        /// gives "x".
        /// </summary>
        public string GetNutritionName(string id)
        {
            foreach (var label in this.NutritionLabels)
            {
                if (label.Id == id)
                    return label.Name;
            }

            return id;
        }

        /// <summary>
        /// Gives the item a fresh id and, for a recipe, rewrites every Recipe entry in the
        /// flattened menu and meal trees that carried the old id, so those references follow it. A
        /// null item changes nothing and returns new Guid().
        /// </summary>
        public Guid CreateNewGuidForItem(Item item)
        {
            if (item != null)
            {
                var oldID = item.ID;
                var newID = Guid.NewGuid();
                item.ID = newID;
                if (item is Recipe)
                {
                    foreach (var recipe in this.MenuRoot.ChildrenFlat.FindAll(child => child is Recipe && child.ID == oldID))
                    { recipe.ID = newID; }
                    foreach (var recipe in this.MealRoot.ChildrenFlat.FindAll(child => child is Recipe && child.ID == oldID))
                    { recipe.ID = newID; }
                }
                return newID;
            }
            return new Guid();
        }

        /// <summary>
        /// Shows the wait cursor and unpacks the sample archive into the diary directory if it
        /// exists. It then loads the diary file whether or not anything was extracted. Failures are
        /// swallowed, and the finally block restores the cursor.
        /// </summary>
        public void ImportSamples()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    if (File.Exists(Common.SampleDiaryFileName))
                    {
                        using (ZipFile zipFile = new ZipFile(Common.SampleDiaryFileName))
                        {
                            zipFile.ExtractAll(Common.MyCookDiaryDirectory);
                        }
                    }
                    this.Load(Common.MyCookDiaryFileName);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Writes cookdiary.xml in the shape Load(XDocument) reads: a cookdiary root with a version
        /// attribute and recipes, menus and meals children.
        /// </summary>
        public void Save(string directory)
        {
            Directory.CreateDirectory(directory);

            XDocument cookDiaryDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                new XComment("CookDiary"),
                new XElement("cookdiary",
                    new XAttribute("version", currentVersion),
                    new XElement("recipes", this.RecipeRoot.Save()),
                    new XElement("menus", this.MenuRoot.Save()),
                    new XElement("meals", this.MealRoot.Save())));

            cookDiaryDoc.Save(Path.Combine(directory, "cookdiary.xml"));
        }

        public void SaveBinary(string directory)
        {
            Directory.CreateDirectory(directory);

            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(directory, "cookdiary.dat")), encoding);

            // Order must match Load(BinaryReader): key, version, then the recipe, menu and meal
            // roots.
            writer.Write("CookDiary");
            writer.Write(this.currentVersion);
            this.RecipeRoot.Save(writer);
            this.MenuRoot.Save(writer);
            this.MealRoot.Save(writer);

            writer.Close();
        }

        public void SaveToFiles(string directory)
        {
            Directory.CreateDirectory(directory);

            foreach (var item in this.AllItems)
            {
                XDocument cookDiaryDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                new XComment("CookDiary"),
                item.Save());

                // Each item gets its own file named by item.FileName; when two items share a name,
                // the later one overwrites the earlier.
                cookDiaryDoc.Save(Path.Combine(directory, item.FileName));
            }
        }

        /// <summary>
        /// FileName is set before parsing, so it changes even when the XML then fails to load. A
        /// missing file returns false and leaves FileName as it was.
        /// </summary>
        public bool Load(string fileName) {
            try
            {
                if (File.Exists(fileName))
                {
                    this.FileName = fileName;
                    XDocument document = XDocument.Load(fileName);
                    return this.Load(document);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }
    }
}
