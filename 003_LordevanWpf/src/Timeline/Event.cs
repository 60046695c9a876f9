/*
 * Represents a timeline entry with a headline, text and image file name, whose date lives in one
 * EraDateTime object. Date, Era, Ticks, Year and DateString all read or write through that object,
 * and the comparison operators order events by it.
 */
using System;


namespace Lordevan.Wpf.Timeline
{
    public class Event
    {
        #region Properties

        EraDateTime eraDateTime;
        public EraDateTime EraDateTime
        {
            get { return eraDateTime; }
            // The setter is private, so the only place that assigns this object is the
            // constructor; the Date and Era setters assign to its members instead.
            private set { eraDateTime = value; }
        }

        string headline;
        public string Headline
        {
            get { return headline; }
            set { headline = value; }
        }

        string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public long Ticks
        {
            get { return EraDateTime.SignedTicks; }
        }

        public int Year
        {
            get { return EraDateTime.SignedYear; }
        }

        string imageFileName;
        public string ImageFileName
        {
            get { return imageFileName; }
            set { imageFileName = value; }
        }

        public DateTime Date
        {
            get { return EraDateTime.DateTime; }
            set { EraDateTime.DateTime = value; }
        }

        public Era Era
        {
            get { return EraDateTime.Era; }
            set { EraDateTime.Era = value; }
        }

        public string DateString
        {
            get { return EraDateTime.DateString; }
        }

        #endregion

        #region Operator Overrides

        /// <summary>
        /// Both operands are dereferenced, so a null event throws NullReferenceException rather
        /// than comparing.
        /// </summary>
        public static bool operator <(Event event1, Event event2)
        {
            return event1.EraDateTime < event2.EraDateTime;
        }

        public static bool operator >(Event event1, Event event2)
        {
            return event1.EraDateTime > event2.EraDateTime;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Creating the EraDateTime here lets Date, Era, Ticks, Year and DateString work on a
        /// freshly built event.
        /// </summary>
        public Event()
        {
            EraDateTime = new EraDateTime();
        }

        #endregion
    }
}
