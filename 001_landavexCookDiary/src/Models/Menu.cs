namespace landavex.CookDiary.Models
{
	/// <summary>
	/// A menu is a folder of courses, each course referring to recipes by ID. It is stored in its
	/// own file with the extension MenuFolder gives its children.
	/// </summary>
	public class Menu : Folder
	{
		public Menu( CookDiary cookDiary, Folder parent ) : base( cookDiary, parent ) { }

		public override string FileExtension
		{
			get { return ".menu"; }
		}

		public override string InitialName
		{
			get { return Localization.Resources.DefaultNewMenuName; }
		}

		public override string RealName
		{
			get { return Localization.Resources.Menu; }
		}

		public override string Article
		{
			get { return Localization.Resources.ArticleDas; }
		}
	}
}
