/*
 * Represents one recipe: an item whose string, number and flag properties raise a change
 * notification when set, and which can be saved to and loaded from XML or a binary stream. The XML
 * load accepts two layouts, chosen by CookDiary.Version, and flattens the older structured lists
 * into plain text. Scale rewrites the leading quantity of each ingredient line for a new number of
 * servings without changing the recipe. The picture is loaded lazily: the first read of
 * ImageSource starts a BackgroundWorker that decodes the file. The finished bitmap is announced by
 * a property change, the ImageLoaded event and a messenger message.
 */
namespace landavex.CookDiary.Models
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.Xml.Linq;
	using Lordevan.Common;
	using GalaSoft.MvvmLight.Messaging;
	using Localization;

	//*******************************************************************
	public class Recipe : Item, IImage
	{
		//-----------------------------------------------------------------
		private int servings;
		private string duration;
		private bool hot;
		private Country country;
		private string image;
		private ImageSource imageSource;
		private string instructions;
		private string ingredients;
		private string nutritionData;
		private string source;
		private string license;
		private string licenseLink;
		private string comments;
		private List<Category> categories;
		/// <summary>
		/// Loads the image file off the calling thread. The same worker is reused for every image
		/// load of this recipe.
		/// </summary>
		private BackgroundWorker backgroundImageLoadWorker;
		//-----------------------------------------------------------------
		public Recipe(CookDiary cookDiary, Item parent)
			: this(cookDiary, string.Empty, parent)
		{
		}
		public Recipe(CookDiary cookDiary, string name, Item parent)
			: base(cookDiary, parent)
		{
			// An empty name keeps the InitialName the base constructor gave.
			if (name != string.Empty) Name = name;
			Country = new Country();
			Servings = 1;
			Ranking = new Rating(1, 3, 2);
			// Set through the field, which bypasses the Image setter's notifications and its cache
			// reset.
			image = string.Empty;
			NutritionData = string.Empty;
			Instructions = string.Empty;
			Ingredients = string.Empty;
			// The binary writer rejects null strings, so a new recipe saves empty ones.
			Duration = string.Empty;
			Source = string.Empty;
			License = string.Empty;
			LicenseLink = string.Empty;
			Comments = string.Empty;
			Categories = new List<Category>();
			backgroundImageLoadWorker = new BackgroundWorker();
			InitRecipe();
		}

		#region Localized properties
		public Rating Ranking { get; private set; }
		public override string FileExtension
		{
			get
			{
				return ".recipe";
			}
		}

		//-----------------------------------------------------------------
		public string Source
		{
			get { return source; }
			set
			{
				source = value;
				RaisePropertyChanged("Source");
			}
		}

		public string Comments
		{
			get { return comments; }
			set
			{
				comments = value;
				RaisePropertyChanged("Comments");
			}
		}

		public string License
		{
			get { return license; }
			set
			{
				license = value;
				RaisePropertyChanged("License");
			}
		}

		public string LicenseLink
		{
			get { return licenseLink; }
			set
			{
				licenseLink = value;
				RaisePropertyChanged("LicenseLink");
			}
		}

		//-----------------------------------------------------------------
		public List<Category> Categories
		{
			get { return categories; }
			set
			{
				categories = value;
				RaisePropertyChanged("Categories");
			}
		}
		public string NutritionData
		{
			get { return nutritionData; }
			set
			{
				nutritionData = value;
				RaisePropertyChanged("NutritionData");
			}
		}
		public string Instructions
		{
			get { return instructions; }
			set
			{
				instructions = value;
				RaisePropertyChanged("Instructions");
			}
		}
		public string Ingredients
		{
			get { return ingredients; }
			set
			{
				ingredients = value;
				RaisePropertyChanged("Ingredients");
				// HasIngredients is derived from Ingredients, so bindings to it are told to
				// refresh here too.
				RaisePropertyChanged("HasIngredients");
			}
		}
		public override string InitialName
		{
			get { return Localization.Resources.DefaultNewRecipeName; }
		}
		public string DefaultImage
		{
			get { return Localization.Resources.EmptyPlateImageUrl; }
		}
		public string Image
		{
			get { return image; }
			set
			{
				image = value;
				// Clearing the cache makes the next ImageSource read start a background load of
				// the new file.
				imageSource = null;
				RaisePropertyChanged("Image");
				RaisePropertyChanged("ImageSource");
			}
		}
		public int Servings
		{
			get { return servings; }
			set
			{
				servings = value;
				RaisePropertyChanged("Servings");
			}
		}
		public bool Hot
		{
			get { return hot; }
			set
			{
				hot = value;
				RaisePropertyChanged("Hot");
			}
		}
		public string Duration
		{
			get { return duration; }
			set
			{
				duration = value;
				RaisePropertyChanged("Duration");
			}
		}
		public Country Country
		{
			get { return country; }
			set
			{
				country = value;
				RaisePropertyChanged("Country");
			}
		}
		public override string RealName
		{
			get { return Localization.Resources.Recipe; }
		}
		public override string Article
		{
			get { return Localization.Resources.ArticleDas; }
		}
		#endregion Localized properties
		private bool IsFraction(string text, out double oldNumber)
		{
			// Returns true only for text that contains an ordinary or a division slash and that
			// MathHelper parses. For other text the parse still runs, so oldNumber is filled, but
			// the result is false.
			if (text.Contains("/") || text.Contains("∕")) return MathHelper.TryParseToDouble(text, out oldNumber);
			else
			{
				MathHelper.TryParseToDouble(text, out oldNumber);
				return false;
			}
		}
		private string Calculate(double number, double factor)
		{
			// Rounds to two decimals and formats with the current culture. For example, 100 with
			// factor 1/3 gives "33.33", and 2 with factor 2 gives "4".
			return Math.Round((number * factor), 2).ToString();
		}
		private static void GetNumberBeforeLetter(string word, out string alpha, out string numberText)
		{
			// The current culture's decimal separator is escaped into the pattern. With "." as
			// separator, "1.5kg" gives numberText "1.5" and alpha "kg". "200g" has no separator,
			// so the integer pattern below gives "200" and "g".
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"(?<Float>[0-9]*(\" + System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + @"[0-9]*))(?<Alpha>[a-zA-Z]*)");
			System.Text.RegularExpressions.Match match = regex.Match(word);
			alpha = match.Groups["Alpha"].Value;
			numberText = match.Groups["Float"].Value;
			if (string.IsNullOrEmpty(numberText))
			{
				// This pattern matches at the start even with no digits, so "Salt" gives an empty
				// number and alpha "Salt".
				System.Text.RegularExpressions.Regex intRegex = new System.Text.RegularExpressions.Regex(@"(?<Float>[0-9]*)(?<Alpha>[a-zA-Z]*)");
				match = intRegex.Match(word);
				alpha = match.Groups["Alpha"].Value;
				numberText = match.Groups["Float"].Value;
			}
			// With no letters directly after the number, numberText is the whole word: "2 eggs"
			// stays "2 eggs".
			if (string.IsNullOrEmpty(alpha)) numberText = word;
		}
		/// <summary>
		/// Returns the ingredients with the quantity leading each line multiplied by newServings /
		/// oldServings: "200g", "200 g", "1/2" and "2 1/2" are scaled, lines without a leading
		/// number stay as they are. The recipe itself is not changed.
		/// </summary>
		public string Scale(int oldServings, int newServings)
		{
			// When the counts match, Ingredients is returned as is, so no line is rewritten or
			// re-joined. Otherwise, going from 2 to 3 servings gives a factor of 1.5.
			if (oldServings == newServings) return Ingredients;
			double factor = (double)newServings / oldServings;
			// Both Windows and Unix line ends are split, but the result is always joined with
			// "\r\n".
			string[] lines = Ingredients.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
			for (int i = 0; i < lines.Length; i++)
			{
				string[] words = lines[i].Split(' ');
				double number;
				string alpha, numberText;
				// Handles mixed numbers. The second word is tested as a fraction, then both words
				// as one value, and the first two words are replaced by the scaled result. For "2
				// 1/2 cups", the rest that is kept is " cups", taken from index 1 + 1 + 3 = 5.
				if (words.Length > 1 && IsFraction(words[1], out number) && IsFraction(words[0] + " " + words[1], out number))
					lines[i] = Calculate(number, factor) + lines[i].Substring(words[0].Length + 1 + words[1].Length);
				else if (IsFraction(words[0], out number))
					lines[i] = Calculate(number, factor) + lines[i].Substring(words[0].Length);
				else
				{
					// Otherwise the leading digits are split from the letters. "200g flour" at
					// factor 1.5 becomes "300g flour". A line with no leading digits, such as
					// "Salt", gets an empty number that fails to parse, so the line stays
					// unchanged.
					GetNumberBeforeLetter(words[0], out alpha, out numberText);
					// StartsWith guards the Substring, because the number text must be the literal
					// start of the line for its length to be cut off.
					if (lines[i].StartsWith(numberText) && double.TryParse(numberText, out number))
						lines[i] = Calculate(number, factor) + lines[i].Substring(numberText.Length);
				}
			}
			return string.Join("\r\n", lines);
		}
		//-----------------------------------------------------------------
		public bool HasIngredients
		{
			get { return !string.IsNullOrEmpty(Ingredients); }
		}
		//-----------------------------------------------------------------
		public event EventHandler<ItemEventArgs> ImageLoaded;
		private void CallImageLoaded(ItemEventArgs args)
		{
			OnImageLoaded(args);
		}
		//-----------------------------------------------------------------
		private void OnImageLoaded(ItemEventArgs args)
		{
			// Copying the delegate first means a handler removed on another thread cannot cause a
			// null call between the check and the invoke.
			var handler = ImageLoaded;
			if (handler != null) handler(this, args);
		}

		//-----------------------------------------------------------------
		public override XElement Save()
		{
			XElement element = base.Save();
			if (element != null)
			{
				try
				{
					// The XML reader finds elements by name, so their order here does not matter,
					// unlike the fixed sequence in Save(BinaryWriter).
					element.Add(new XElement("categories", categories.ConvertToString()));
					element.Add(new XElement("servings", Servings));
					element.Add(new XElement("duration", Duration));
					element.Add(Ranking.Save("ranking"));
					element.Add(new XElement("image", Image));
					element.Add(new XElement("hot", Hot.ToString()));
					element.Add(new XElement("ingredients", ingredients));
					element.Add(new XElement("instructions", instructions));
					element.Add(new XElement("nutritiondata", (nutritionData)));
					element.Add(new XElement("country", country.ID));
					element.Add(new XElement("source", source));
					element.Add(new XElement("license", license));
					element.Add(new XElement("licenselink", licenseLink));
					element.Add(new XElement("comments", comments));
				}
				catch (Exception)
				{
					return null;
				}
			}
			return element;
		}

		public override void Save(BinaryWriter writer)
		{
			base.Save(writer);
			if (writer != null)
			{
				// Fields are written in a fixed order, and Load(BinaryReader) reads them back in
				// that same order. Here ranking sits between licenseLink and comments, unlike its
				// place in the XML. Inserting or reordering a write needs the matching change in
				// the reader.
				writer.Write(categories.ConvertToString());
				writer.Write(Servings);
				writer.Write(Duration);
				writer.Write(Image);
				writer.Write(Hot);
				writer.Write(ingredients);
				writer.Write(instructions);
				writer.Write(nutritionData);
				writer.Write(country.ID);
				writer.Write(source);
				writer.Write(license);
				writer.Write(licenseLink);
				Ranking.Save(writer);
				writer.Write(comments);
			}
		}
		public override void Load(BinaryReader reader)
		{
			// These fields are reset before the base read. When reader is null, the recipe ends up
			// with these emptied values.
			Instructions = string.Empty;
			Ingredients = string.Empty;
			NutritionData = string.Empty;
			Categories = new List<Category>();
			Source = string.Empty;
			License = string.Empty;
			LicenseLink = string.Empty;
			base.Load(reader);
			if (reader != null)
			{
				Categories = reader.ReadString().ToCategoryList();
				Servings = reader.ReadInt32();
				Duration = reader.ReadString();
				Image = reader.ReadString();
				Hot = reader.ReadBoolean();
				Ingredients = reader.ReadString();
				Instructions = reader.ReadString();
				NutritionData = reader.ReadString();
				// The saved country ID is turned back into a Country through the shared
				// CountryRepository.
				Country = CountryRepository.Instance.FindCountry(reader.ReadString());
				Source = reader.ReadString();
				License = reader.ReadString();
				LicenseLink = reader.ReadString();
				Ranking.Load(reader);
				Comments = reader.ReadString();
			}
		}

		public override bool Load(XElement element)
		{
			// Fields are emptied first so that a failed or partial load leaves blanks rather than
			// earlier values. If base.Load returns false, the method returns with them emptied.
			Instructions = string.Empty;
			Ingredients = string.Empty;
			NutritionData = string.Empty;
			Categories = new List<Category>();
			Source = string.Empty;
			License = string.Empty;
			LicenseLink = string.Empty;
			Comments = string.Empty;

			if (base.Load(element))
			{
				try
				{
					if (element != null)
					{
						// Duration, hot, ranking, image, country and, depending on the version,
						// servings and the text fields are required. A missing one throws a
						// NullReferenceException, and the load returns false while keeping
						// whatever was already assigned.
						Duration = element.Element("duration").Value;
						Hot = Convert.ToBoolean(element.Element("hot").Value);
						Ranking.Load("ranking", element);
						Image = element.Element("image").Value;

						// Diaries with a Version above 1 store the text fields as plain strings.
						// Older ones store structured lists, which are flattened below into one
						// line per entry.
						if (CookDiary.Version > 1)
						{
							// A stored value of 0 or less becomes 1, so "0" loads as 1 serving.
							Servings = Math.Max(1, Convert.ToInt32(element.Element("servings").Value));
							Instructions = element.Element("instructions").Value;
							Ingredients = element.Element("ingredients").Value;
							NutritionData = element.Element("nutritiondata").Value;
							Categories = element.Element("categories").Value.ToCategoryList();
						}
						else
						{
							Servings = Math.Max(1, Convert.ToInt32(element.Element("persons").Value));
							foreach (XElement instructionElement in element.Element("instructions").Elements("instruction"))
							{
								// Writes the backing field directly, so appending a line raises no
								// change notification. The reset above has already raised one.
								instructions = instructions + instructionElement.Element("text").Value + "\r\n";
							}
							foreach (XElement ingredientElement in element.Element("ingredients").Elements("ingredient"))
							{
								XElement unitElement = ingredientElement.Element("unit");
								UnitType unitType = (UnitType)Enum.Parse(typeof(UnitType), unitElement.Element("type").Value);
								// Each old ingredient becomes its amount, short unit name and
								// ingredient name joined by spaces, one per line, so Scale can
								// later treat the amount as the leading number.
								ingredients = ingredients + unitElement.Element("amount").Value + " " + Units.GetShortName(unitType) + " " + ingredientElement.Element("name").Value + "\r\n";
							}
							// In the older layout, the enclosing folder's name becomes a category
							// unless that folder is CookDiary.RecipeRoot.
							if (Parent.Folder != CookDiary.RecipeRoot) Categories.Add(new Category(Parent.Folder.Name));

							XElement nutritiondataList = element.Element("nutritiondatalist");
							if (nutritiondataList != null)
							{
								foreach (XElement nutritionElement in nutritiondataList.Elements("nutritiondata"))
								{
									double val;
									// An entry is dropped only when its value parses as exactly
									// zero. "0" is skipped, while "12" or a value that doesn't
									// parse is kept as a line of the value and the nutrition name.
									if (!double.TryParse(nutritionElement.Element("value").Value, out val) || val != 0)
										NutritionData = NutritionData + nutritionElement.Element("value").Value + " " + CookDiary.GetNutritionName(nutritionElement.Element("id").Value) + "\r\n";
								}
							}
						}
						Country = CountryRepository.Instance.FindCountry(element.Element("country").Value);
						// These four elements may be absent, in which case they keep the empty
						// strings set at the start.
						if (element.Element("source") != null) Source = element.Element("source").Value;
						if (element.Element("license") != null) License = element.Element("license").Value;
						if (element.Element("licenselink") != null) LicenseLink = element.Element("licenselink").Value;
						if (element.Element("comments") != null) Comments = element.Element("comments").Value;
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
		//-----------------------------------------------------------------
		public ImageSource ImageSource
		{
			get
			{
				// Returns null until a background load finishes. The UI learns of the result
				// through the ImageSource change notification raised later.
				if (imageSource != null)
				{
					return imageSource;
				}
				else if (Image != string.Empty && !backgroundImageLoadWorker.IsBusy)
				{
					// Removing the handlers before adding them keeps each one attached once,
					// however often a load is started.
					backgroundImageLoadWorker.DoWork -= new DoWorkEventHandler(bw_DoWork);
					backgroundImageLoadWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
					backgroundImageLoadWorker.DoWork += new DoWorkEventHandler(bw_DoWork);
					backgroundImageLoadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
					backgroundImageLoadWorker.RunWorkerAsync();
				}
				return imageSource;
			}
		}
		//-----------------------------------------------------------------
		public void InitRecipe()
		{
		}
		private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Does nothing when the worker failed, was cancelled or found no file. In that case
			// imageSource stays null, so the next ImageSource read starts another load.
			if ((e.Error == null) && (!e.Cancelled) && (e.Result != null))
			{
				if (e.Result is BitmapSource)
				{
					// The assignment and the notifications are queued on the dispatcher of the
					// thread running this handler rather than run inline.
					System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke((System.Threading.ThreadStart)delegate
					{
						imageSource = e.Result as BitmapSource;
						RaisePropertyChanged("ImageSource");
						CallImageLoaded(new ItemEventArgs(this));
						Messenger.Default.Send<ImageLoadedMessage>(new ImageLoadedMessage());
					});
				}
			}
		}
		void bw_DoWork(object sender, DoWorkEventArgs e)
		{
			// image is taken as relative to the diary directory. Path.Combine returns image itself
			// when it is a rooted path.
			string imagePath = Path.Combine(Common.MyCookDiaryDirectory, image);
			if (File.Exists(imagePath))
			{
				BitmapImage bi = new BitmapImage();
				// The file is read fully into memory, so the bitmap decodes from the stream and no
				// handle on the file stays open.
				MemoryStream byteStream = new MemoryStream();

				bi.BeginInit();
				try
				{
					// Decoding at a width of 300 pixels with no height set keeps the aspect ratio
					// and limits memory use.
					bi.DecodePixelWidth = 300;
					byte[] imageData = File.ReadAllBytes(imagePath);
					byteStream.Write(imageData, 0, imageData.Length);
					byteStream.Position = 0;
					bi.StreamSource = byteStream;
				}
				finally
				{
					// EndInit runs even if reading the file throws, which closes the
					// initialization begun above. The exception still reaches the worker's Error.
					bi.EndInit();
				}
				// Freezing is needed because the bitmap is built on the worker thread and used on
				// another thread afterwards.
				bi.Freeze();

				// e.Result stays null when the file doesn't exist, and the completion handler
				// ignores a null result.
				e.Result = bi;
			}
		}
	}
}
