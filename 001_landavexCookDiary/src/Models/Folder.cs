/*
 * Holds a tree of items: each Folder owns an observable list of child items, some of which may be
 * folders themselves. The tree is persisted in three ways. Nested XML puts the children under a
 * "children" element. A flat XML form keeps only the non-folder descendants. A binary stream holds
 * a child count followed by each child. Loading rebuilds each child by creating it from its type
 * name under landavex.CookDiary.Models. Every save and load calls the base Item first and then
 * handles the children, and the virtual SaveChild and LoadChild hooks let a derived class change
 * how each child is handled.
 */
namespace landavex.CookDiary.Models
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.IO;
	using System.Linq;
	using System.Windows.Media;
	using System.Xml.Linq;

	//*******************************************************************
	public class Folder : Item, IImage
	{
		//-----------------------------------------------------------------
		public Folder(CookDiary cookDiary, Folder parent)
			: base(cookDiary, parent)
		{
			Children = new ObservableCollection<Item>();
		}
		//-----------------------------------------------------------------
		public ObservableCollection<Item> Children { get; set; }
		public virtual string ChildFileExtension
		{
			get { return ".xml"; }
		}
		/// <summary>
		/// Walks the whole subtree in pre-order, so each child is followed by its own descendants
		/// before its next sibling. For A containing B and C, with B containing D, the list is B,
		/// D, C. A new list is built on every read.
		/// </summary>
		public List<Item> ChildrenFlat
		{
			get
			{
				List<Item> result = new List<Item>();
				foreach (Item child in Children)
				{
					result.Add(child);
					if (child.IsFolder) result.AddRange((child as Folder).ChildrenFlat);
				}
				return result;
			}
		}

		public virtual string DefaultImage
		{
			get { return "pack://application:,,,/Resources/Images/folder.png"; }
		}

		/// <summary>
		/// Looks only at the first child, so the result is null when that child is not an IImage,
		/// even if later children are.
		/// </summary>
		public ImageSource FirstImageSource
		{
			get
			{
				if (Children.Count > 0)
				{
					IImage image = Children[0] as IImage;
					if (image != null) return image.ImageSource;
				}
				return null;
			}
		}
		public override string InitialName
		{
			get { return Localization.Resources.DefaultNewFolderName; }
		}
		public override string RealName
		{
			get { return Localization.Resources.Folder; }
		}
		public override string Article
		{
			get { return Localization.Resources.ArticleDen; }
		}
		public override int SortIndex
		{
			get { return -2; }
		}
		//-----------------------------------------------------------------
		protected virtual XElement SaveChild(Item child)
		{
			return child.Save();
		}
		protected virtual void SaveChild(BinaryWriter writer, Item child)
		{
			child.Save(writer);
		}

		public override XElement Save()
		{
			XElement element = base.Save();
			if (element != null)
			{
				try
				{
					// Any exception while saving a child discards the whole element and returns
					// null. A child whose SaveChild returns null adds nothing, because LINQ to XML
					// ignores null content.
					element.Add(new XElement("children", Children.Select(child => SaveChild(child))));
				}
				catch (Exception)
				{
					return null;
				}
			}
			return element;
		}
		public virtual XElement SaveFlat()
		{
			XElement element = base.Save();
			if (element != null)
			{
				try
				{
					// Folders are dropped and their non-folder descendants are written directly
					// under the element without a children wrapper, so the nesting is lost.
					// LoadFlat reads such a list back by element name.
					element.Add(ChildrenFlat.Where(child => !(child is Folder)).Select(child => SaveChild(child)));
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
				// The count comes first so that Load(BinaryReader) knows how many children to
				// read. Each child's record must start with the type-name string that
				// LoadChild(BinaryReader) reads.
				writer.Write(Children.Count);
				foreach (Item child in Children)
				{
					SaveChild(writer, child);
				}
			}
		}

		protected virtual Item LoadChild(XElement childElement)
		{
			// The element name must be a class in landavex.CookDiary.Models with a constructor
			// taking a CookDiary and a parent. An unknown name makes creation throw, and the
			// calling load turns that into false.
			Item child = Activator.CreateInstance(Type.GetType("landavex.CookDiary.Models." + childElement.Name), new object[] { CookDiary, this }) as Item;
			child.Load(childElement);
			return child;
		}
		protected virtual Item LoadChild(BinaryReader reader)
		{
			if (reader != null)
			{
				// Reads the type name first and then lets the new child read the rest of its
				// record, which keeps the stream position in step with what Save(BinaryWriter)
				// wrote.
				Item child = Activator.CreateInstance(Type.GetType(@"landavex.CookDiary.Models." + reader.ReadString()), new object[] { CookDiary, this }) as Item;
				child.Load(reader);
				return child;
			}
			else return null;
		}

		public override bool Load(XElement element)
		{
			if (base.Load(element))
			{
				try
				{
					if (element != null)
					{
						// A missing children element throws here, and the method returns false.
						// Children added before a failure stay in Children.
						foreach (XElement childElement in element.Element("children").Elements())
						{
							Item child = LoadChild(childElement);
							if (child != null)
							{
								Children.Add(child);
							}
						}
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
		public virtual bool LoadFlat(XElement element, string name)
		{
			if (base.Load(element))
			{
				try
				{
					if (element != null)
					{
						// Only direct child elements with the given name are loaded, which matches
						// the flat list that SaveFlat writes.
						foreach (XElement childElement in element.Elements(name))
						{
							Item child = LoadChild(childElement);
							if (child != null)
							{
								Children.Add(child);
							}
						}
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
				int childrenCount = reader.ReadInt32();
				// Exceptions while reading are not caught here, unlike in the XML loads.
				for (int i = 0; i < childrenCount; i++)
				{
					Item child = LoadChild(reader);
					if (child != null)
					{
						Children.Add(child);
					}
				}
			}
		}

		/// <summary>
		/// Clones each direct child against the given diary and parent and returns the list without
		/// adding it to Children.
		/// </summary>
		public List<Item> CloneChildren(CookDiary cookDiary, Item parent)
		{
			List<Item> clonedChildren = new List<Item>();
			foreach (Item child in Children)
			{
				clonedChildren.Add(child.Clone(cookDiary, parent));
			}
			return clonedChildren;
		}
		//-----------------------------------------------------------------
		public virtual string Image
		{
			get { return string.Empty; }
		}

		public virtual ImageSource ImageSource
		{
			get
			{
				// Built once and cached, so later reads return the same instance.
				if (imageSource != null) return imageSource;
				imageSource = ImageHelper.ImageSource(string.Empty, DefaultImage, Common.MyCookDiaryDirectory);
				return imageSource;
			}
		}
		private ImageSource imageSource;
		//-----------------------------------------------------------------
		public virtual bool LoadFromDirectory(string directory)
		{
			try
			{
				if (Directory.Exists(directory))
				{
					// Each file with ChildFileExtension is parsed as its own XML document, and its
					// root element names the child's type. A parse or load failure returns false
					// and keeps the children already added. A missing directory also returns
					// false.
					foreach (string fileName in Directory.EnumerateFiles(directory, "*" + ChildFileExtension))
					{
						XDocument document = XDocument.Load(fileName);
						Item child = LoadChild(document.Root);
						if (child != null)
						{
							Children.Add(child);
						}
					}

					return true;
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
