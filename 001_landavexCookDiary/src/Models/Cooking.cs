/*
 * Declares Cooking as an Item subclass with no members of its own; its constructor only hands the
 * diary and parent item on to Item.
 */
using landavex.CookDiary.Localization;

namespace landavex.CookDiary.Models
{
    public class Cooking : Item
    {
        //**************************************************************************************************************
        #region Constructors/Destructor

        public Cooking(CookDiary cookDiary, Item parent) : base(cookDiary, parent)
        {
        }

        #endregion
    }
}
