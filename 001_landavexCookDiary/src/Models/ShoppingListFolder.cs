
/*
 * A folder whose children carry the ".shoppinglist" extension, the same one
 * ShoppingList.FileExtension returns.
 */
namespace landavex.CookDiary.Models
{
	public class ShoppingListFolder : Folder
	{
        public ShoppingListFolder(CookDiary cookDiary, Folder parent)
            : base(cookDiary, parent)
        {
        }

        public override string ChildFileExtension
        {
            get
            {
                return ".shoppinglist";
            }
        }
	}
}
