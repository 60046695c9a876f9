/*
 * Expands a span of EraDateTime values into a sequence of new objects at year, month, day or hour
 * granularity. Each level lazily walks the one above: hours walk days, days walk months, and
 * months walk years. The start's month and day narrow the first year and month. The end bounds
 * only the year, so every iterator runs through December 31 of the end's year.
 */
namespace Lordevan.Wpf.Timeline
{
    using System;
    using System.Collections;

    /// <summary>
    /// Класс итератирования даты и времени для эр.
    /// </summary>
    public static class EraDateTimeIterators
    {
        public static IEnumerable YearIterator(EraDateTime start, EraDateTime end)
        {
            // Walks signed years, so a start of 2 BC and an end of 1 AD visit -2, -1, 0 and 1. A
            // start year after the end year yields nothing.
            for (var signedYear = start.SignedYear; signedYear <= end.SignedYear; signedYear++)
            {
                var era = new EraDateTime(signedYear < 0 ? Era.BC : Era.AD);

                // There is no year zero, so the step from 1 BC goes straight to 1 AD. Each yielded
                // value is January 1 of its year.
                if (signedYear != 0)
                {
                    era.DateTime = new DateTime(Math.Abs(signedYear), 1, 1);
                    yield return era;
                }
            }
        }

        public static IEnumerable MonthIterator(EraDateTime start, EraDateTime end)
        {
            foreach (EraDateTime yearEra in EraDateTimeIterators.YearIterator(start, end))
            {
                int month = 1;

                // Only the start's own year begins at the start month. Every later year begins at
                // January.
                if (yearEra.SignedYear == start.SignedYear)
                {
                    month = start.DateTime.Month;
                }

                for (int currentMonth = month; currentMonth <= 12; currentMonth++)
                {
                    EraDateTime currentEra = new EraDateTime(yearEra.SignedYear < 0 ? Era.BC : Era.AD);
                    currentEra.DateTime = new DateTime(yearEra.DateTime.Year, currentMonth, 1);
                    yield return currentEra;
                }
            }
        }

        public static IEnumerable DayIterator(EraDateTime start, EraDateTime end)
        {
            foreach (EraDateTime monthEra in EraDateTimeIterators.MonthIterator(start, end))
            {
                // DaysInMonth receives the unsigned year, so BC leap years follow the same rule as
                // the equal AD year number.
                int daysInMonth = DateTime.DaysInMonth(monthEra.DateTime.Year, monthEra.DateTime.Month);
                // MonthIterator always yields day 1, so every month starts from its first day,
                // except the start's own month, which starts on the start day.
                int firstDay = monthEra.SignedYear == start.SignedYear && monthEra.DateTime.Month == start.DateTime.Month ? start.DateTime.Day : monthEra.DateTime.Day;

                for (int currentDay = firstDay; currentDay <= daysInMonth; currentDay++)
                {
                    EraDateTime currentEra = new EraDateTime(monthEra.SignedYear < 0 ? Era.BC : Era.AD);
                    currentEra.DateTime = new DateTime(monthEra.DateTime.Year, monthEra.DateTime.Month, currentDay);
                    yield return currentEra;
                }
            }
        }

        public static IEnumerable HourIterator(EraDateTime start, EraDateTime end)
        {
            foreach (EraDateTime dayEra in EraDateTimeIterators.DayIterator(start, end))
            {
                // DayIterator builds date-only values, so this hour is always 0. Every day
                // therefore yields 24 hours, and the start's hour has no effect.
                for (int hour = dayEra.DateTime.Hour; hour < 24; hour++)
                {
                    EraDateTime currentEra = new EraDateTime(dayEra.SignedYear < 0 ? Era.BC : Era.AD);
                    currentEra.DateTime = new DateTime(dayEra.DateTime.Year, dayEra.DateTime.Month, dayEra.DateTime.Day, hour, 0, 0);
                    yield return currentEra;
                }
            }
        }
    }
}
