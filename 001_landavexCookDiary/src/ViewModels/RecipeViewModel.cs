/*
 * Wraps a recipe for display, editing, cooking, shopping and printing. The constructor builds
 * child view models for rating, country, nutrition and categories, sets both serving counts to 1
 * and starts an empty instruction list. Most setters write changes back into the Recipe model and
 * raise property notifications. Commands are built on first use and cached, and most delegate to
 * the shared CookDiaryViewModel. Images loaded from a file, the clipboard or a URL all end in
 * TryOptimizeAndUseImage, which stores only the image's file name on the recipe.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Models;
using landavex.CookDiary.ViewModels;
using Lordevan.Extensions;
using System;
using landavex.CookDiary.Properties;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using Image = System.Drawing.Image;

namespace landavex.CookDiary.ViewModels
{
    public class RecipeViewModel : ItemViewModel, IPrintable
    {
        public RecipeViewModel(CookDiaryViewModel cookDiaryVM, Recipe recipe, ItemViewModel parent) : base(cookDiaryVM, recipe, parent)
        {
			try
			{
				// While this flag is set, the CategoryVMs setter sends no
				// CategoriesChangedMessage. The finally block clears it even if construction
				// throws, so later category changes are still broadcast.
				creationRunning = true;
				RankingVM = new RatingViewModel(recipe.Ranking);
				
				// Going through the property setter also writes the view model's Country back into
				// recipe.Country.
				CountryVM =  new CountryViewModel(recipe.Country);

				NutritionDataListVM = new NutritionDataListViewModel(this);

				// Both serving setters refresh the current shopping list or cooking view when one
				// is showing.
				ShoppingListServings = 1;

				CookingServings = 1;

				CalculateIngredientsByServings = true;

				CategoryVMs = new ObservableCollection<CategoryViewModel>(
					recipe.Categories.Select(category => 
						new CategoryViewModel(CookDiaryVM, this, category)).ToList());

				// AllInstructionVMs is still null here, so the setter's UpdateSelection loop is
				// skipped.
				SelectedInstructionVM = null;
				AllInstructionVMs = new ObservableCollection<InstructionViewModel>();

				Init();
			}
			finally
			{
				creationRunning = false;
			}
        }

		public ObservableCollection<InstructionViewModel> AllInstructionVMs
		{
			get { return allInstructionVMs; }
			set
			{
				allInstructionVMs = value;
				RaisePropertyChanged("AllInstructionVMs");
			}
		}

		public string TemplateType
		{
			get { return "RecipePrintTemplate"; }
		}

		public string TemplateName
		{
			get { return Localization.Resources.Recipe; }
		}

		/// <summary>
		/// The value lives in Settings.Default, so one orientation applies to every recipe rather
		/// than being kept per recipe.
		/// </summary>
		public System.Printing.PageOrientation PageOrientation
		{
		    get { return Settings.Default.PrintingPageOrientationRecipe; }
            set { Settings.Default.PrintingPageOrientationRecipe = value; }
		}

        public RatingViewModel RankingVM { get; private set; }

    	public string CategoriesAsString
    	{
			get
			{
				if (categoryVMs != null && categoryVMs.Count > 0)
				{
					var categories = new List<Category>(categoryVMs.Select(categoryVM => categoryVM.Category));
					return categories.ConvertToString();
				}
				return string.Empty;
			}
			// The text is parsed into Recipe.Categories, and the category view models are then
			// rebuilt from that list.
			set
			{
				Recipe.Categories = value.ToCategoryList();

				UpdateCategories();

				RaisePropertyChanged("CategoriesAsString");
			}
    	}

        /// <summary>
        /// Walks the parent chain course, menu, cooking view. It is true only when this exact
        /// instance is the cooking view's selected recipe, and false as soon as any link is of
        /// another type.
        /// </summary>
        public bool IsSelectedInMenu
        {
            get
            {
                var courseVM = ParentVM as CourseViewModel;
                if (courseVM != null)
                {
                    var menuVM = courseVM.ParentVM as MenuViewModel;
                    if (menuVM != null)
                    {
                        var cookingVM = menuVM.ParentVM as CookingViewModel;
                        if (cookingVM != null)
                        {
                            return cookingVM.SelectedRecipeVM == this;
                        }
                    }
                }
                return false;
            }
        }

        public bool InMenu { get { return ParentVM != null && ParentVM is MenuViewModel; } }
        public bool InMeal { get { return ParentVM != null && ParentVM is MealViewModel; } }
        /// <summary>
        /// A meal takes precedence, then a menu; otherwise the plain remove caption is used.
        /// </summary>
        public string RemoveCaption { get { return InMeal ? Localization.Resources.RemoveRecipeFromMealCaption : (!InMenu ? Localization.Resources.RemoveRecipeCaption : Localization.Resources.RemoveRecipeFromMenuCaption); } }
	
		public ObservableCollection<CategoryViewModel> CategoryVMs 
		{
			get { return categoryVMs; }
			set
			{
				categoryVMs = value;

				// Only changes made after construction are broadcast to other listeners.
				if (!creationRunning)
				{
					Messenger.Default.Send(new CategoriesChangedMessage());
				} 
				RaisePropertyChanged("CategoryVMs");
			}
		}

		public NutritionDataListViewModel NutritionDataListVM
		{
			get { 
                return nutritionDataListVM; }
			set
			{
				nutritionDataListVM = value;
				RaisePropertyChanged("NutritionDataListVM");
			}
		} 

        public bool CalculateIngredientsByServings
        {
            get { return calculateIngredientsByServings; }
            set 
            { 
                calculateIngredientsByServings = value;
                RaisePropertyChanged("CalculateIngredientsByServings");
            }
        }

        public Recipe Recipe
        {
            get { return Item as Recipe; }
        }

		public CountryViewModel CountryVM
		{
			get { return countryVM; }
			set
			{
				countryVM = value;
				Recipe.Country = countryVM.Country;
				RaisePropertyChanged("CountryVM");
			}
		}

        /// <summary>
        /// If the current item is a shopping list, it is recalculated at once, so the new count
        /// shows up immediately.
        /// </summary>
        public int ShoppingListServings
        {
            get { return shoppingListServings; }
            set
            {
                shoppingListServings = value;
            	RaisePropertyChanged("ShoppingListServings");

                var shoppingListVM = CookDiaryVM.CurrentItemVM as ShoppingListViewModel;
                if (shoppingListVM != null)
                {
                    shoppingListVM.Update();
                }
            }
        }

		public int CookingServings
		{
			get { return cookingServings; }
			set
			{
				cookingServings = value;
				RaisePropertyChanged("CookingServings");

				var cookingVM = CookDiaryVM.CurrentItemVM as CookingViewModel;
				if (cookingVM != null)
				{
					cookingVM.Update(); 
				}
			}
		}

        public override ObservableCollection<ICommand> ToolbarCommands
        {
            // A new collection is built on each get; the commands inside are the cached instances.
            get { return new ObservableCollection<ICommand>() { CookNow, ShowShoppingList, ShowPrintPreview}; }
        }

		/// <summary>
		/// Each instruction view model is asked to refresh its own selection state after the field
		/// changes, so they compare against the new value.
		/// </summary>
		public InstructionViewModel SelectedInstructionVM
		{
			get { return selectedInstructionVM; }
			set
			{
				selectedInstructionVM = value;

				if (AllInstructionVMs != null)
				{
					foreach (var instructionVM in AllInstructionVMs)
					{
						instructionVM.UpdateSelection();
					}
				}
				
				RaisePropertyChanged("SelectedInstructionVM");
			}
		}

		RelayCommand goToSource;
		public ICommand GoToSource
		{
			get { return goToSource ?? (goToSource = new RelayCommand(goToSourceExecute, canGoToSource)); }
		}
		private bool canGoToSource()
		{
			return Recipe.Source.IsValidUrl(); 
		}
		private void goToSourceExecute()
		{
			goToWebSite(Recipe.Source); 
		}

		RelayCommand goToLicense;
		public ICommand GoToLicense
		{
			get { return goToLicense ?? (goToLicense = new RelayCommand(goToLicenseExecute, canGoToLicense)); }
		}
		private bool canGoToLicense()
		{
			return Recipe.LicenseLink.IsValidUrl();
		}
		private void goToLicenseExecute()
		{
			goToWebSite(Recipe.LicenseLink); 
		}

		RelayCommand loadImage;
		public ICommand LoadImage
		{
            get { return loadImage ?? (loadImage = new RelayCommand(loadImageExecute)); }
		}
		private void loadImageExecute()
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = Common.ImageFilter();
			dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
			if (dialog.ShowDialog() == DialogResult.OK)
			{
                TryOptimizeAndUseImage(dialog.FileName);
			}
		}

        public ICommand PasteImage
        {
            get { return pasteImage ?? (pasteImage = new RelayCommand(pasteImageExecute, canPasteImage)); }
        }
        /// <summary>
        /// Pasting is offered only when the clipboard holds data that can be read as a bitmap.
        /// </summary>
        private bool canPasteImage()
        {
            IDataObject data = Clipboard.GetDataObject();
            return (data != null) && data.GetDataPresent(DataFormats.Bitmap);
        }
        private void pasteImageExecute()
        {
            IDataObject data = Clipboard.GetDataObject();
            // GetTempFileName creates an empty file; the bitmap goes to that name with ".bmp"
            // appended, e.g. "tmpA1.tmp" becomes "tmpA1.tmp.bmp". Both are deleted once the
            // picture has been copied into the diary.
            string tempFileName = Path.GetTempFileName();
            string fileName = tempFileName + ".bmp";
            using (Image image = (Image) data.GetData(DataFormats.Bitmap, true))
                image.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
            TryOptimizeAndUseImage(fileName);
            File.Delete(fileName);
            File.Delete(tempFileName);
        }

		RelayCommand<string> useImage; 
		public ICommand UseImage
		{
            get { return useImage ?? (useImage = new RelayCommand<string>(useImageExecute)); }
		}
		/// <summary>
		/// Files whose extension, lower-cased, is not in Common.ImageExtensions, or that do not
		/// exist, are ignored without a message.
		/// </summary>
		private void useImageExecute(string imageFileName)
		{
			var imageInfo = new FileInfo(imageFileName);
			if (Common.ImageExtensions.Contains(imageInfo.Extension.ToLower()) && File.Exists(imageFileName))
			{
                TryOptimizeAndUseImage(imageFileName);
			}
		}

		RelayCommand<string> useImageFromUrl; 
		public ICommand UseImageFromUrl
		{
            get { return useImageFromUrl ?? (useImageFromUrl = new RelayCommand<string>(useImageFromUrlExecute)); }
		}
        private void useImageFromUrlExecute(string imageUrl)
        {
            // The wait cursor is cleared in the outer finally, whether the URL is skipped, the
            // download fails or it succeeds.
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                Uri uri;
                // The last path segment supplies the extension, e.g. ".../cake.jpg" gives ".jpg".
                // A URL without a file name or extension, or one that is relative or malformed,
                // is ignored silently.
                string name = Uri.TryCreate(imageUrl, UriKind.Absolute, out uri) ? uri.Segments.Last() : string.Empty;
                if (name != string.Empty)
                {
                    var fileInfo = new FileInfo(name);
                    if (fileInfo != null)
                    {
                        if (fileInfo.Extension != string.Empty)
                        {
                            // The temp name takes the image's extension, e.g. "tmpA1.tmp" becomes
                            // "tmpA1.jpg". Both files are deleted when the download is done with.
                            var tempFileName = Path.GetTempFileName();
                            var fileName = tempFileName.Replace(".tmp", fileInfo.Extension);

                            try
                            {
                                Uri url = new Uri(imageUrl);
                                // Any failure from here on, including in TryOptimizeAndUseImage,
                                // is shown in an error message box rather than rethrown.
                                WebRequest wReq = WebRequest.CreateDefault(url);

                                byte[] buffer = new byte[4096];

                                using (FileStream targetStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                                {
                                    using (WebResponse wResp = wReq.GetResponse())
                                    {
                                        using (Stream mStreamRemote = wResp.GetResponseStream())
                                        {
                                            int count = 0;

                                            // The stream is copied in chunks of up to 4096 bytes;
                                            // the final read returns 0, writes nothing and ends
                                            // the loop.
                                            do
                                            {
                                                count = mStreamRemote.Read(buffer, 0, buffer.Length);
                                                targetStream.Write(buffer, 0, count);
                                            }
                                            while (count > 0);
                                        }
                                    }
                                }

                                if (File.Exists(fileName))
                                {
                                    TryOptimizeAndUseImage(fileName);
                                }
                            }
                            catch (Exception ex)
                            {
                                Microsoft.Windows.Controls.MessageBox.Show(ex.Message, Localization.Resources.Error, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            }
                            finally
                            {
                                // Both files are deleted whether or not the download worked, so no
                                // temp files stay behind after a failure.
                                File.Delete(fileName);
                                File.Delete(tempFileName);
                            }
                        }
                    }
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
		}

		ToolbarCommand showShoppingList;
		public ICommand ShowShoppingList
		{
			get { return showShoppingList ?? (showShoppingList = new ToolbarCommand(showShoppingListExecute, canShowShoppingList, Localization.Resources.CommandCreateShoppingList, Localization.Resources.CommandCreateShoppingListImageSource, true)); }
		}
		private bool canShowShoppingList()
		{
			return !string.IsNullOrEmpty(Recipe.Ingredients);
		}
		/// <summary>
		/// Builds a shopping list holding only this recipe inside an unnamed root folder. It makes
		/// that list the current item, recalculates it, and then asks for the shopping list window.
		/// </summary>
		private void showShoppingListExecute()
		{
			var shoppingList = new ShoppingList(CookDiaryVM.CookDiary, Item);
			var baseFolder = new RecipeFolder(CookDiaryVM.CookDiary, null);
			baseFolder.Name = string.Empty;
			baseFolder.Children.Add(Item);
			shoppingList.Folders.Add(baseFolder);
		   	CookDiaryVM.CurrentItemVM = new ShoppingListViewModel(CookDiaryVM, shoppingList, this);
		   	(CookDiaryVM.CurrentItemVM as ShoppingListViewModel).Update();
			CookDiaryVM.ShowWindow.Execute(Localization.Resources.MsgShowShoppingList);
            ImprovementManager.Instance.TrackEvent("Recipe", "ShowShoppingList");
		}

        ToolbarCommand cookNow;
        public ICommand CookNow
        {
            get { return cookNow ?? (cookNow = new ToolbarCommand(cookNowExecute, canCookNow, Localization.Resources.CommandCookNow, Localization.Resources.CommandCookNowImageSource, true)); }
        }
        private bool canCookNow()
        {
            return !string.IsNullOrEmpty(Recipe.Ingredients) && !string.IsNullOrEmpty(Recipe.Instructions);
        }
        private void cookNowExecute()
        {
            // Rebuilds the instruction steps from the current text before cooking starts, so the
            // cooking view begins at the first step.
            UpdateAllInstructions();
            CookDiaryVM.CookNow.Execute(this);
            ImprovementManager.Instance.TrackEvent("Recipe", "CookNow");
        }
        
		ToolbarCommand shareNow;
		public ICommand ShareNow
		{
			get { return shareNow ?? (shareNow = new ToolbarCommand(shareNowExecute, Localization.Resources.Share, Localization.Resources.CommandShareImageSource, true)); }
		}
		private void shareNowExecute()
		{
            Share = !Share;
		}

		RelayCommand scale; 
		public ICommand Scale
		{
            get { return scale ?? (scale = new ToolbarCommand(scaleExecute)); }
		}
		private void scaleExecute()
		{
            CookDiaryVM.Scale.Execute(null);
            ImprovementManager.Instance.TrackEvent("Recipe", "Scale");
		}

		public ICommand ShowPrintPreview
		{
			get { return showPrintPreview ?? (showPrintPreview = new ToolbarCommand(showPrintPreviewExecute, canShowPrintPreview, Localization.Resources.CommandShowPrintPreview, true)); }
		}
		private bool canShowPrintPreview()
		{
			return !string.IsNullOrEmpty(Recipe.Instructions) && !string.IsNullOrEmpty(Recipe.Ingredients);
		}
		private void showPrintPreviewExecute()
		{
			CookDiaryVM.ShowPrintPreview.Execute(this);
            ImprovementManager.Instance.TrackEvent("Recipe", "ShowPrintPreview");
		}

		/// <summary>
		/// A recipe in a menu is taken out of that menu only; any other recipe goes through the
		/// general item removal.
		/// </summary>
		protected override void removeExecute()
		{
			if (InMenu)
            {
                CookDiaryVM.CallRemoveRecipeFromMenu(new RemoveRecipeFromMenuEventArgs(ParentVM as MenuViewModel, this));
			}
			else
			{
				CookDiaryVM.CallRemoveItem(new ViewModelArgs(this)); 
			}
            ImprovementManager.Instance.TrackEvent("Recipe", "Remove");
		}

        protected override void editExecute()
        {
            base.editExecute();
            CookDiaryVM.ShowWindow.Execute(Localization.Resources.MsgShowEditRecipe);
            ImprovementManager.Instance.TrackEvent("Recipe", "Edit");
        }

        RelayCommand selectPreviousInstruction;
		public ICommand SelectPreviousInstruction
		{
            get { return selectPreviousInstruction ?? (selectPreviousInstruction = new RelayCommand(selectPreviousInstructionExecute, canSelectPreviousInstruction)); }
		}
		/// <summary>
		/// IndexOf returns -1 when nothing is selected, so this is true only when a step after the
		/// first is selected.
		/// </summary>
		private bool canSelectPreviousInstruction()
		{
			var i = AllInstructionVMs.IndexOf(SelectedInstructionVM);
			return i > 0;
		}
		private void selectPreviousInstructionExecute()
		{
			if (canSelectPreviousInstruction())
			{
				var i = AllInstructionVMs.IndexOf(SelectedInstructionVM);
				SelectedInstructionVM = AllInstructionVMs[i - 1];
			}
		}

        RelayCommand selectNextInstruction;
		public ICommand SelectNextInstruction
		{
            get { return selectNextInstruction ?? (selectNextInstruction = new RelayCommand(selectNextInstructionExecute, canSelectNextInstruction)); }
		}
		/// <summary>
		/// With no selection, i is -1: with three steps, -1 &lt; 2 holds and "next" selects the
		/// first step. With no steps, -1 &lt; -1 fails.
		/// </summary>
		private bool canSelectNextInstruction()
		{
			var i = AllInstructionVMs.IndexOf(SelectedInstructionVM);
			return i < AllInstructionVMs.Count -1;
		}
		private void selectNextInstructionExecute()
		{
			if (canSelectNextInstruction())
			{
				var i = AllInstructionVMs.IndexOf(SelectedInstructionVM);
				SelectedInstructionVM = AllInstructionVMs[i + 1];
			}
		}

		public void InvalidateSelectionInMenu()
		{
			RaisePropertyChanged("IsSelectedInMenu");
		}
		
		/// <summary>
		/// NewImageFileName gets the recipe ID and the source extension. An empty result skips the
		/// copy, and an existing file of that name is overwritten. Only the bare file name is kept
		/// on the recipe.
		/// </summary>
		private void copyImage(string fileName)
		{
            var fileInfo = new FileInfo(fileName);
            var newFileName = CookDiaryVM.CookDiaryManagerVM.CookDiaryManager.NewImageFileName(Recipe.ID.ToString(), fileInfo.Extension);
			if (newFileName != string.Empty) 
			{
				File.Copy(fileName, newFileName, true);
                FileInfo newFileInfo = new FileInfo(newFileName);
                Recipe.Image = newFileInfo.Name;
			}
		}

        /// <summary>
        /// Tries ImageHelper.OptimizeImage with the arguments 600 and 90L into the diary directory.
        /// When that returns false, the original file is copied unchanged instead. A path that
        /// doesn't exist is ignored.
        /// </summary>
        private void TryOptimizeAndUseImage(string imageFileName)
        {
            if (File.Exists(imageFileName))
            {
                string newImageFileName = string.Empty;
                if (ImageHelper.OptimizeImage(imageFileName, Recipe.ID.ToString(), Common.MyCookDiaryDirectory,
                                              out newImageFileName, 600, 90L))
                {
                    var fileInfo = new FileInfo(newImageFileName);
                    Recipe.Image = fileInfo.Name;
                }
                else
                {
                    copyImage(imageFileName);
                }
            }
        }

        private void goToWebSite(string webSite)
        {
            if (!webSite.StartsWith("http://") && !webSite.StartsWith("https://")) webSite = "http://" + webSite;
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(webSite));
        }

		/// <summary>
		/// Widens the base filter to match the country name and the ingredient text as well,
		/// ignoring case by upper-casing both sides.
		/// </summary>
		public override bool InFilter(string filter)
		{
			var result = base.InFilter(filter);
			if (!result)
			{
				result = Recipe.Country.Name.ToUpper().Contains(filter.ToUpper());
                return result || Recipe.Ingredients.ToUpper().Contains(filter.ToUpper());
			}
			else
			{
				return result;
			}
		}

		public void UpdateNutritionData()
		{
			NutritionDataListVM = new NutritionDataListViewModel(this);
		}
		
		/// <summary>
		/// Going through the CategoryVMs setter sends CategoriesChangedMessage once construction
		/// has finished. The string form is then announced as changed too.
		/// </summary>
		public void UpdateCategories()
		{
            CategoryVMs = new ObservableCollection<CategoryViewModel>(
				Recipe.Categories.Select(category => 
					new CategoryViewModel(CookDiaryVM, this, category)).ToList());

			RaisePropertyChanged("CategoriesAsString");
		}

		/// <summary>
		/// Splits the instruction text on any line ending and drops empty lines. For example,
		/// "Mix\r\n\r\nBake" gives two steps numbered 1 and 2. Empty text gives no steps and a null
		/// selection.
		/// </summary>
		public void UpdateAllInstructions()
		{
            var instVMs = new ObservableCollection<InstructionViewModel>();
            string[] lines = Recipe.Instructions.Split(new string[] {"\r\n", "\n", "\r"}, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++)
			{
                var instructionVM = new InstructionViewModel(this, lines[i], i+1);
                instVMs.Add(instructionVM);
			}
			// The selection is set before the new collection is assigned, so the setter's refresh
			// loop runs over the collection held until now.
			SelectedInstructionVM = instVMs.FirstOrDefault();
			AllInstructionVMs = instVMs;
		}

        private bool creationRunning = false;
        private ToolbarCommand showPrintPreview;
    	private RelayCommand pasteImage;
    	private CountryViewModel countryVM;
        private int shoppingListServings;
        private int cookingServings;
        private bool calculateIngredientsByServings;
        private NutritionDataListViewModel nutritionDataListVM;
        private ObservableCollection<CategoryViewModel> categoryVMs;
        private InstructionViewModel selectedInstructionVM;
        private ObservableCollection<InstructionViewModel> allInstructionVMs;

		public System.Windows.MessageBoxButton MessageboxButton { get; set; }
    }
}
