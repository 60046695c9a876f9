/*
 * Folder of .recipe children that always saves flat and loads either flat or through the base
 * Folder, depending on the diary version.
 */
using System.Xml.Linq;

namespace landavex.CookDiary.Models {
	public class RecipeFolder : Folder {

		public RecipeFolder(CookDiary cookDiary, Folder parent) : base(cookDiary, parent) { }
	
		#region Properties

		public override string ChildFileExtension { get { return ".recipe"; } }

		#endregion Properties

		#region Methods

		public override XElement Save() {
			return SaveFlat();
		}

		public override bool Load(XElement element) {
			// Only version 1 uses the base loader; any other version reads flat "Recipe" elements.
			if (this.CookDiary.Version != 1)
				return LoadFlat(element, "Recipe");
			else
				return base.Load(element);
		}

		#endregion Methods
	
	}
}
