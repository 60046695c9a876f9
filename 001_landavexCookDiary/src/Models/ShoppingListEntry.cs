/*
 * Gives an item a bought flag that is persisted as a "bought" child element next to the base item
 * data. Save and Load call the base first and add or read only this flag, reporting any failure as
 * a null element or false.
 */
using System;
using System.Xml.Linq;

namespace landavex.CookDiary.Models
{
    public class ShoppingListEntry : Item
    {
        public ShoppingListEntry(CookDiary cookDiary, Item parent)
            : base(cookDiary, parent)
        { }

        #region save/load
        bool bought;
        public bool Bought
        {
            get { return bought; }
            set { bought = value; RaisePropertyChanged("Bought"); }
        }
        public override XElement Save()
        {
            XElement element = base.Save();
            if (element != null)
            {
                try
                {
                    // Bool.ToString writes "True" or "False", which Convert.ToBoolean in Load
                    // parses back.
                    element.Add(new XElement("bought", Bought.ToString()));
                }
                catch (Exception) { return null; }
            }
            return element;
        }
        public override bool Load(XElement element)
        {
            // Reset first so a failed load never leaves a stale value from earlier.
            Bought = false;
            if (base.Load(element))
            {
                try
                {
                    // A missing "bought" child makes Value throw, so the catch turns it into a
                    // failed load.
                    if (element != null) Bought = Convert.ToBoolean(element.Element("bought").Value);
                }
                catch (Exception) { return false; }
                return true;
            }
            return false;
        }
        #endregion save/load
    }
}
