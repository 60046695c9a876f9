/*
 * Tests era-aware dates and a single-instance hand-over without opening any WPF window. A small
 * Date helper builds EraDateTime values, which the first three tests compare, iterate by year,
 * month and day, and turn into labelled tick positions on a TickMarkBand. The last test opens two
 * SingleInstanceChannel objects on one GUID and checks that the arguments sent by the second reach
 * the listener of the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lordevan.Wpf;
using Lordevan.Wpf.Timeline;
using Xunit;

namespace CookDiary.Tests
{
    /// <summary>
    /// The parts of Lordevan.Wpf that touch no WPF type at run time: the BC/AD timeline dates and
    /// the hand-over of a later instance's arguments to the first.
    /// </summary>
    public class LordevanWpfTests
    {
        /// <summary>
        /// Builds an EraDateTime from an era and a positive calendar year; the era alone gives the
        /// sign, so Date(Era.BC, 2) has SignedYear -2, as the iterator test below shows.
        /// </summary>
        private static EraDateTime Date(Era era, int year, int month = 1, int day = 1)
        {
            return new EraDateTime(era) { DateTime = new DateTime(year, month, day) };
        }

        [Fact]
        public void EraDateTimesOrderAcrossEras()
        {
            // A plain DateTime comparison would order these wrongly, because year 2 comes after
            // year 1 and 31 December comes after 1 January. 2 BC must still come first, so the
            // ordering has to account for the era.
            EraDateTime twoBC = Date(Era.BC, 2), lateOneBC = Date(Era.BC, 1, 12, 31), oneAD = Date(Era.AD, 1);

            Assert.True(twoBC < lateOneBC);
            Assert.True(lateOneBC < oneAD);
            Assert.True(oneAD > twoBC);
            // SignedTicks must keep the same order, growing with time across the BC/AD boundary
            // too.
            Assert.True(twoBC.SignedTicks < lateOneBC.SignedTicks && lateOneBC.SignedTicks < oneAD.SignedTicks);
            Assert.Equal(-1, lateOneBC.CompareTo(oneAD));
        }

        [Fact]
        public void IteratorsSkipYearZeroAndStartAtTheStartDate()
        {
            // From 2 BC to 2 AD the signed years run -2, -1, 1, 2, with no year 0 between them.
            IEnumerable<int> years = EraDateTimeIterators.YearIterator(Date(Era.BC, 2), Date(Era.AD, 2)).Cast<EraDateTime>().Select(d => d.SignedYear);
            Assert.Equal(new[] { -2, -1, 1, 2 }, years);

            List<EraDateTime> months = EraDateTimeIterators.MonthIterator(Date(Era.AD, 2000, 6, 15), Date(Era.AD, 2001, 2)).Cast<EraDateTime>().ToList();
            // The first month is aligned to the 1st even though the start date is the 15th.
            Assert.Equal(new DateTime(2000, 6, 1), months.First().DateTime);
            Assert.Equal(7 + 12, months.Count);

            List<EraDateTime> days = EraDateTimeIterators.DayIterator(Date(Era.AD, 2000, 6, 15), Date(Era.AD, 2000, 12)).Cast<EraDateTime>().ToList();
            // Days start on the start date itself; index 16 is 15 June plus 16 days, which is 1
            // July because June has 30 days.
            Assert.Equal(new DateTime(2000, 6, 15), days.First().DateTime);
            Assert.Equal(new DateTime(2000, 7, 1), days[16].DateTime);
        }

        [Fact]
        public void TickMarkBandLabelsTheVisibleYears()
        {
            // Format "%y" gives labels such as "2 BC" and "1", as asserted below.
            TickMarkBand band = new TickMarkBand { Format = "%y", MinimumSpacing = 0 };
            Event earliest = new Event { Era = Era.BC, Date = new DateTime(3, 1, 1) };

            // 100 per signed year, scrolled by 250, 400 wide: 3 BC lies left of the view, 2 AD right.
            List<KeyValuePair<double, string>> ticks = band.Ticks(900, x => Date(Era.AD, 6), d => (d.SignedYear + 5) * 100.0, 250, 400, earliest).ToList();

            // BC years carry an era suffix and AD years have none.
            Assert.Equal(new[] { "2 BC", "1 BC", "1" }, ticks.Select(t => t.Value));
            // Each key is the position minus the scroll of 250. 2 BC maps to (-2 + 5) * 100 - 250
            // = 50, 1 BC to 150, and 1 AD to 600 - 250 = 350. 3 BC at -50 and 2 AD at 450 fall
            // outside 0 to 400.
            Assert.Equal(new[] { 50.0, 150.0, 350.0 }, ticks.Select(t => t.Key));
        }

        [Fact]
        public void LaterInstanceHandsItsArgumentsToTheFirst()
        {
            Guid applicationGuid = Guid.NewGuid();
            // Both channels share applicationGuid: the one created first becomes the first
            // instance, and the later one only sends.
            using (SingleInstanceChannel first = new SingleInstanceChannel(applicationGuid))
            using (SingleInstanceChannel later = new SingleInstanceChannel(applicationGuid))
            {
                string[] received = null;
                ManualResetEvent done = new ManualResetEvent(false);
                // The callback is waited for through done, because Send need not have delivered by
                // the time it returns.
                first.Listen(args => { received = args; done.Set(); });

                later.Send(new[] { "/newrecipe", "Käsekuchen" });

                Assert.True(first.IsFirstInstance);
                Assert.False(later.IsFirstInstance);
                // The hand-over gets five seconds; the non-ASCII argument checks that the text
                // arrives unchanged.
                Assert.True(done.WaitOne(5000));
                Assert.Equal(new[] { "/newrecipe", "Käsekuchen" }, received);
            }
        }
    }
}
