/*
 * Draws a list of tick mark bands stacked downward from legendTop.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Lordevan.Wpf.Timeline
{
	public class TickMarkBands : List<TickMarkBand>
	{
		public void Render(DrawingContext dc, double latestEventX, CalculateDateTimeDelegate calculateDateTime, CalculateDateXDelegate calculateDateX, double horizontalOffset, double actualWidth, Event earliestEvent, double legendTop)
		{
			double heightSoFar = 0;

			foreach (TickMarkBand band in this)
			{
				// Each band's Render returns the height it used, and adding that height places the
				// next band directly below the previous one.
				heightSoFar += band.Render(dc, latestEventX, calculateDateTime, calculateDateX, horizontalOffset, actualWidth, earliestEvent, legendTop + heightSoFar);
			}
		}		
	}
}
