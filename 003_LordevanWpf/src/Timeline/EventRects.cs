/*
 * RectList is a list of Rects with an OuterRect that its methods do not change, an in-place Offset
 * and a Unite property that unions its entries. EventRects groups RectLists and exposes them
 * flattened into one copied list, which its union and enumeration both read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Lordevan.Wpf.Timeline
{
    public class RectList: List<Rect>
    {
        public Rect OuterRect { get; set; }
        public void Offset(double offsetX, double offsetY)
        {
            Rect rect;
            for (int i = 0; i < Count;i++ )
            {
                // Rect is a value type, so the copy is offset and written back; offsetting this[i]
                // directly would change only a temporary.
                rect = this[i];
                rect.Offset(offsetX, offsetY);
                this[i] = rect;
            }
        }
        public Rect Unite
        {
            get
            {
                if (Count > 0)
                {
                    // Starting from the first entry keeps the origin out of the union; an empty
                    // list yields Rect.Empty.
                    Rect unitedRect = this[0];
                    for (int i = 1; i < Count;i++ )
                    {
                        unitedRect = Rect.Union(unitedRect, this[i]);
                    }
                    return unitedRect;
                }
                return Rect.Empty;
            }
        }
    }

    public class EventRects : IEnumerable<Rect>
    {
        public List<RectList> RectList { get; set; }

        //constructor
        public EventRects()
        {
            RectList = new List<RectList>();
        }

        public void Clear()
        {
            RectList.Clear();
        }
        public List<Rect> AllRects
        {
            get {
                // Builds a new list on every access, so Unite and enumeration each copy all
                // rectangles.
                List<Rect> allRects = new List<Rect>();

                foreach (RectList eventRect in RectList)
                    allRects.AddRange(eventRect);

                return allRects;
            }
        }

        public Rect Unite
        {
            get
            {
                // new Rect() is a zero-sized rect at (0,0), so the union always includes the
                // origin: a single rect (10,10,5,5) gives (0,0,15,15), and no rects gives
                // (0,0,0,0).
                Rect united = new Rect();
                foreach(Rect rect in AllRects)
                    united = Rect.Union(united, rect);
                return united;
            }
        }

        public IEnumerator<Rect> GetEnumerator()
        {
            // Enumerates a fresh copy, so changing the groups during enumeration does not
            // invalidate the enumerator.
            return AllRects.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
