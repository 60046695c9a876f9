using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Lordevan.Wpf.Timeline
{
    /// <summary>
    /// Maps an x position on the timeline to a date.
    /// </summary>
    public delegate EraDateTime CalculateDateTimeDelegate(double x);

    /// <summary>
    /// Maps a date to its x position on the timeline, the inverse of CalculateDateTimeDelegate.
    /// </summary>
    public delegate double CalculateDateXDelegate(EraDateTime date);

    /// <summary>
    /// One row of tick marks with labels, e.g. one per year. Iterator picks the dates (one of the
    /// EraDateTimeIterators methods) and Format the label; BC dates get " BC" after it.
    /// </summary>
    public class TickMarkBand
    {
        public Func<EraDateTime, EraDateTime, IEnumerable> Iterator { get; set; }
        public string Format { get; set; }
        public double Height { get; set; }
        /// <summary>
        /// Ticks closer than this to the last one drawn are left out.
        /// </summary>
        public double MinimumSpacing { get; set; }

        public TickMarkBand()
        {
            Iterator = EraDateTimeIterators.YearIterator;
            Format = "yyyy";
            Height = 20;
            MinimumSpacing = 40;
        }

        /// <summary>
        /// The visible ticks from the earliest event to the date at latestEventX: x relative to
        /// horizontalOffset, within 0 to actualWidth, and the label.
        /// </summary>
        public IEnumerable<KeyValuePair<double, string>> Ticks(double latestEventX, CalculateDateTimeDelegate calculateDateTime, CalculateDateXDelegate calculateDateX, double horizontalOffset, double actualWidth, Event earliestEvent)
        {
            double lastX = double.NegativeInfinity;
            foreach (EraDateTime date in Iterator(earliestEvent.EraDateTime, calculateDateTime(latestEventX)))
            {
                double x = calculateDateX(date) - horizontalOffset;
                if (x < 0 || x > actualWidth || x - lastX < MinimumSpacing) continue;

                lastX = x;
                yield return new KeyValuePair<double, string>(x, date.DateTime.ToString(Format, CultureInfo.CurrentCulture) + (date.Era == Era.BC ? " BC" : string.Empty));
            }
        }

        /// <summary>
        /// Draws the band from legendTop down and returns its height.
        /// </summary>
        public double Render(DrawingContext dc, double latestEventX, CalculateDateTimeDelegate calculateDateTime, CalculateDateXDelegate calculateDateX, double horizontalOffset, double actualWidth, Event earliestEvent, double legendTop)
        {
            Pen pen = new Pen(Brushes.Gray, 1);
            Typeface typeface = new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

            foreach (KeyValuePair<double, string> tick in Ticks(latestEventX, calculateDateTime, calculateDateX, horizontalOffset, actualWidth, earliestEvent))
            {
                dc.DrawLine(pen, new Point(tick.Key, legendTop), new Point(tick.Key, legendTop + Height));
                dc.DrawText(new FormattedText(tick.Value, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, Height / 2, Brushes.Black, 1.0), new Point(tick.Key + 2, legendTop));
            }
            return Height;
        }
    }
}
