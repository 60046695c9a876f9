using System;
using System.IO;
using System.Xml.Linq;
using GalaSoft.MvvmLight;

namespace landavex.CookDiary.Models
{
    /// <summary>
    /// Base of all stored items. Holds ID, name and description, and saves them to XML or binary
    /// streams.
    /// </summary>
    public class Item : ViewModelBase
    {
        int currentVersion;
        string name;
        bool isReadOnly = false;
        string description = string.Empty;

        /// <summary>
        /// cookDiary is required; parent may be null for top-level items.
        /// </summary>
        public Item(CookDiary cookDiary, Item parent)
        {
            if (cookDiary == null)
                throw new ArgumentNullException("cookDiary");

            CookDiary = cookDiary;
            ID = Guid.NewGuid();
            Parent = parent;
            // InitialName is virtual. Here it runs before any derived constructor body, so
            // overrides must not rely on derived fields.
            Name = InitialName;
        }

        #region Properties

        /// <summary>
        /// Gets and sets the ID of the item
        /// </summary>
        public Guid ID
        {
            get;
            set;
        }

        public CookDiary CookDiary
        {
            get;
            private set;
        }

        public Item Parent
        {
            get;
            private set;
        }

        /// <summary>
        /// It's special for a meal or a folder. If yes the folder
        /// cannot be deleted.
        /// </summary>
        public bool IsRoot
        {
            get;
            set;
        }

        public virtual string FileName
        {
            get
            {
                // The file name comes from the ID, so a new ID means a new file name.
                return ID.ToString() + FileExtension;
            }
        }

        public virtual String FileExtension
        {
            get
            {
                return ".xml";
            }
        }

        public virtual int SortIndex
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Convinience method because all folders derive for the class Folder.
        /// </summary>
        public virtual bool IsFolder
        {
            get
            {
                return this is Folder;
            }
        }

        /// <summary>
        /// Convinience method to return a chest folder.
        /// </summary>
        /// <returns>The folder or null if Item is not a folder"/></returns>
        public Folder Folder
        {
            get
            {
                return this as Folder;
            }
        }

        /// <summary>
        /// Gets and sets an inital name for a new item based on the real name and the article.
        /// Example: RealName = Recipe, Article = Das --> InitialName:
        /// Das Rezept
        /// </summary>
        public virtual string InitialName
        {
            get
            {
                return String.Empty;
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
                RaisePropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// Gets and sets the name of the item.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                string oldName = name;
                // There is no equality check. NameChanged gets the old and new name and is raised
                // before PropertyChanged, even when the name stays the same.
                name = value;
                CallNameChanged(new NameChangedArgs(oldName, name));
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets / Setz the description of this items.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        public string SaveName
        {
            get
            {
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// Gets a the real name of a item. Conjugated real name is import for speaking
        /// applications. E.g. a recipe with an article and conjugated noun would be:
        /// 
        /// Die Tomatensuppe, der Nachtisch, das Wahlndmädl
        /// </summary>
        public virtual string RealName
        {
            get
            {
                return String.Empty;
            }
        }

        public virtual string Article
        {
            get
            {
                return String.Empty;
            }
        }

        #endregion

        #region Save and Load

        /// <summary>
        /// Save the folder and all its children
        /// </summary>
        public virtual XElement Save()
        {
            // Derived classes extend this element. Any exception gives null instead of throwing,
            // so callers must handle null.
            try
            {
                // As we cannot fully save the base class these derived classes can call this method and fill
                // out their own elements with whatever needs to be saved additionally.
                return new XElement(SaveName,
                                        new XAttribute("version", currentVersion),
                                        new XElement("id", ID),
                                        new XElement("name", Name),
                                        new XElement("description", Description)
                                        );
            }
            catch (Exception) { }

            return null;
        }

        public virtual void Save(System.IO.BinaryWriter writer)
        {
            if (writer == null)
                return;

            // Write order: type name, version, ID text, name, description. Binary Load reads the
            // same order.
            writer.Write(SaveName);
            writer.Write(currentVersion);
            writer.Write(ID.ToString());
            writer.Write(Name);
            writer.Write(Description);
        }

        public virtual bool Load(XElement element)
        {
            try
            {
                // Fields are cleared first. A null element returns true with empty fields and the
                // ID unchanged. A missing child element throws, returns false, and may leave Name
                // already set.
                Name = String.Empty;
                Description = String.Empty;

                if (element != null)
                {
                    ID = new Guid(element.Element("id").Value);
                    Name = element.Element("name").Value;
                    Description = element.Element("description").Value;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public virtual void Load(System.IO.BinaryReader reader)
        {
            Name = String.Empty;
            Description = String.Empty;

            if (reader == null)
                return;

            // The leading type name is skipped only for folders. For other items the caller must
            // have read it already.
            if (IsFolder)
                reader.ReadString();

            // The version is read and discarded. Guid.Parse throws on bad ID text; it is not
            // caught here.
            reader.ReadInt32();
            ID = Guid.Parse(reader.ReadString());
            Name = reader.ReadString();
            Description = reader.ReadString();
        }

        public virtual bool LoadFromFile(string fileName)
        {
            try
            {
                Name = String.Empty;
                Description = String.Empty;
                // A missing file returns true with empty fields. A file that does not load, for
                // example one missing an expected element, gives false.
                if (File.Exists(fileName))
                {
                    XDocument doc = XDocument.Load(fileName);
                    if (!Load(doc.Root)) return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Clone the folder and all its children
        /// </summary>
        public Item Clone(CookDiary cookDiary, Item parent)
        {
            // Create an empty folder
            Item item = (Item)Activator.CreateInstance(GetType(), new object[] { cookDiary, parent });
            // Copies by XML round trip, so the clone gets only what Save writes, including the
            // source ID.
            XElement element = Save();
            item.Load(element);

            // Do not try to add this folder to the parent that might not exist at all. If it exists we'll 
            // add child a second time here.
            Folder folder = parent as Folder;
            if (folder != null)
            {
                // The item is added before its new ID is set, so Children briefly sees the source
                // ID.
                folder.Children.Add(item);
            }

            // And take a new ID
            item.ID = Guid.NewGuid();

            return item;
        }

        /// <summary>
        /// Assign the folder and all its children from folder.
        /// </summary>
        public void Assign(Item item)
        {
            // Load also reads the ID, so this item takes on the other item's ID.
            XElement element = item.Save();
            this.Load(element);
        }

        /// <summary>
        /// Move the folder to another folder or a meal.
        /// </summary>
        public void MoveTo(Folder folder)
        {
            // Add item to the new folder and delete it at the old one
            if (folder != null)
            {
                // The item is added to the new folder before it is removed from the old parent.
                // Parent must be a Folder here.
                folder.Children.Add(this);
                Parent.Folder.Children.Remove(this);

                // Finally change the parent property also
                Parent = folder;
            }
        }

        /// <summary> 
        /// Use recursion to create a deep copy of self the item and its children. The
        /// new items will have new GUIDs.
        /// </summary>
        public Item CopyTo(Folder folder)
        {
            // Use the Folder class to create a copy of this folder
            if (folder != null)
            {
                // A null folder returns null and copies nothing.
                // Finally return the location information back to the caller
                return Clone(CookDiary, folder);
            }

            return null;
        }

        #region Events

        public event EventHandler<NameChangedArgs> NameChanged;

        #region Event calls

        void CallNameChanged(NameChangedArgs args)
        {
            OnNameChanged(args);
        }

        #endregion

        #region Event response methods

        void OnNameChanged(NameChangedArgs args)
        {
            // The handler is copied to a local, so an unsubscribe between the check and the call
            // cannot null it.
            EventHandler<NameChangedArgs> handler = this.NameChanged;
            if (handler != null)
                handler(this, args);
        }

        #endregion

        #endregion
    }
}
