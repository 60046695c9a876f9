/*
 * Represents a point on a timeline that runs back before year 1 by pairing a DateTime, which holds
 * the unsigned calendar value, with an Era flag. Signed views of ticks, year and day negate BC
 * values so both eras sit on one axis. The comparison operators order every BC value before every
 * AD value, with larger BC years earlier. CompareTo is built on those two operators, and the tick
 * constructor maps a signed count back to an era and a clamped DateTime.
 */
namespace Lordevan.Wpf.Timeline
{
    #region Namespaces
    using System;
    #endregion

    /// <summary>
    /// Дата и время для эры
    /// </summary>
    public class EraDateTime : IComparable {
        public DateTime DateTime { get; set; }

        public Era Era { get; set; }

        /// <summary>
        /// For BC the result is minus the next year's absolute start tick plus the offset into the
        /// year. For Jan 1 of 1 BC that is -(T(2 Jan 1) - 0) = -315,360,000,000,000. Later dates in
        /// that year move toward zero, and larger BC years give more negative values.
        /// </summary>
        public long SignedTicks {
            get {
                switch (Era) {
                    case Era.BC:
                        var begin = new DateTime(DateTime.Year, 1, 1).Ticks;
                        var ticks = DateTime.Ticks - begin;
                        var end = new DateTime(DateTime.Year + 1, 1, 1).Ticks;
                        return -(end - ticks);
                    case Era.AD:
                        return DateTime.Ticks;
                }

                return DateTime.Ticks;
            }
        }

        /// <summary>
        /// For in-range input, the long constructor followed by this property returns the same
        /// number. For example, -5 becomes BC with 5 ticks, which reads back as -5.
        /// </summary>
        public long NegatedTicks { get {
            switch (Era) {
                case Era.BC:
                    return -DateTime.Ticks;
                case Era.AD:
                    return DateTime.Ticks;
            }

            return DateTime.Ticks;
        } }

        public int SignedYear {
            get {
                switch (Era) {
                    case Era.BC:
                        return -DateTime.Year;
                    case Era.AD:
                        return DateTime.Year;
                }

                return DateTime.Year;
            }
        }

        public int SignedDay {
            get {
                switch (Era) {
                    case Era.BC:
                        return -DateTime.Day;
                    case Era.AD:
                        return DateTime.Day;
                }

                return DateTime.Day;
            }
        }

        /// <summary>
        /// The cast throws for a non-EraDateTime argument. A null argument makes both operators
        /// return false, so the result is 0.
        /// </summary>
        public int CompareTo(object obj) {
            var dateTime = (EraDateTime) obj;

            // No == overload is declared, so this is a reference check. Two distinct objects
            // holding the same value fall through to the last line and yield 0, because neither
            // operator is true.
            if (this == dateTime) {
                return 0;
            }

            if (this < dateTime) {
                return -1;
            }

            return this > dateTime ? 1 : 0;
        }

        public static bool operator <(EraDateTime eraDateTime1, EraDateTime eraDateTime2) {
            if (eraDateTime1 != null && eraDateTime2 != null) {
                if (eraDateTime1.Era == eraDateTime2.Era) {
                    switch (eraDateTime1.Era) {
                        case Era.BC:
                            // Within one BC year, time runs forward as usual. Across BC years, the
                            // larger year is the earlier one, so 5 BC < 3 BC because its DateTime
                            // is greater.
                            return eraDateTime1.DateTime.Year == eraDateTime2.DateTime.Year ? eraDateTime1.DateTime < eraDateTime2.DateTime : eraDateTime1.DateTime > eraDateTime2.DateTime;
                        case Era.AD:
                            return eraDateTime1.DateTime < eraDateTime2.DateTime;
                        default:
                            return false;
                    }
                }

                // With mixed eras the first value is lower exactly when it is BC. A null on either
                // side always yields false.
                return eraDateTime1.Era == Era.BC;
            }

            return false;
        }

        public static bool operator >(EraDateTime eraDateTime1, EraDateTime eraDateTime2) {
            if (eraDateTime1 != null && eraDateTime2 != null) {
                if (eraDateTime1.Era == eraDateTime2.Era) {
                    switch (eraDateTime1.Era) {
                        case Era.BC:
                            return eraDateTime1.DateTime.Year == eraDateTime2.DateTime.Year ? eraDateTime1.DateTime > eraDateTime2.DateTime : eraDateTime1.DateTime < eraDateTime2.DateTime;
                        case Era.AD:
                            return eraDateTime1.DateTime > eraDateTime2.DateTime;
                        default:
                            return false;
                    }
                }

                // Mirrors the < operator: with mixed eras the first value is greater exactly when
                // it is AD.
                return eraDateTime1.Era == Era.AD;
            }

            return false;
        }

        /// <summary>
        /// The DateTime is left at its default of 0001-01-01.
        /// </summary>
        public EraDateTime() {
            Era = Era.AD;
        }

        public EraDateTime(long ticks) {
            if (ticks < 0) {
                Era = Era.BC;
            }
            else
            {
                Era = Era.AD;
            }

            long absTicks;

            try
            {
                // Math.Abs throws only for long.MinValue. In that case the object keeps Era BC
                // with a default DateTime.
                absTicks = Math.Abs(ticks);
            }
            catch (OverflowException)
            {
                DateTime = new DateTime();
                return;
            }

            // Clamps the magnitude into DateTime's range, so oversized counts land on
            // DateTime.MaxValue instead of throwing.
            DateTime = new DateTime(Math.Min(Math.Max(absTicks, DateTime.MinValue.Ticks), DateTime.MaxValue.Ticks));
        }

        /// <summary>
        /// DateTime stays at its default until the caller assigns it, as the iterators do.
        /// </summary>
        public EraDateTime(Era era) {
            Era = era;
        }

        public string DateString {
            get {
                switch (Era) {
                    case Era.BC:
                        // The output uses the current culture's DateTime format, with " BC"
                        // appended. Any Era other than BC or AD yields an empty string.
                        return DateTime.ToString() + " BC";
                    case Era.AD:
                        return DateTime.ToString();
                }

                return string.Empty;
            }
        }
    }
}
