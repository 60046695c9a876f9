/*
 * Defines a course as a Folder whose children are references to existing recipes: saving writes
 * each child as a recipe element holding its ID, and loading looks that ID up in the recipe root's
 * flat child list. Its names, article and default image come from localized resources.
 */
using System.Linq;

using System.Xml.Linq;

using Ionic.Zip;

using landavex.SkyDrive;
using landavex.CookDiary.Printing;
using System.Windows;

namespace landavex.CookDiary.Models
{
	public class Course : Folder
	{
		public Course( CookDiary cookDiary, Folder parent ) : base( cookDiary, parent ) { }


        public override string InitialName
		{
			get { return Localization.Resources.DefaultNewCourseName; }
		}

		public override string RealName
		{
			get { return Localization.Resources.Course; }
		}

		public override string Article
		{
			get { return Localization.Resources.ArticleDen; }
		}

		#region Serialization
		protected override Item LoadChild( System.Xml.Linq.XElement childElement )
		{
			// Compares the ID's string form with the element text; if no Recipe matches, null is
			// returned.
			return CookDiary.RecipeRoot.ChildrenFlat.FirstOrDefault( (Item item) => 
            {
                var recipe = item as Recipe;
                if (recipe != null)
                {
                    return ( recipe.ID.ToString() == childElement.Value );
                }
                return false;
            } );
		}

		protected override XElement SaveChild( Item child )
		{
			return new XElement( "recipe", child.ID );
		}
		#endregion Serialization

		public override string DefaultImage
		{
			get
			{
				return Localization.Resources.EmptyPlateImageUrl;
			}
		}

	}
}
