using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Lordevan.Extensions
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Trims every element in place; null elements stay null.
        /// </summary>
        public static void Trim(this string[] strings)
        {
            for (int i = 0; i < strings.Length; i++)
            {
                if (strings[i] != null) strings[i] = strings[i].Trim();
            }
        }

        /// <summary>
        /// Midnight of the latest firstDayOfWeek on or before date: Wednesday the 10th with Monday
        /// start gives Monday the 8th, and a Monday gives itself.
        /// </summary>
        public static DateTime StartOfWeek(this DateTime date, DayOfWeek firstDayOfWeek)
        {
            int daysSinceStart = (7 + (date.DayOfWeek - firstDayOfWeek)) % 7;
            return date.Date.AddDays(-daysSinceStart);
        }

        /// <summary>
        /// Sorts the collection in place by Move, so bound views see the new order. Items that
        /// compare equal keep their order.
        /// </summary>
        public static void Sort<T>(this ObservableCollection<T> collection, Comparison<T> comparison, ListSortDirection direction)
        {
            IComparer<T> comparer = Comparer<T>.Create(comparison);
            List<T> sorted = direction == ListSortDirection.Ascending
                ? collection.OrderBy(item => item, comparer).ToList()
                : collection.OrderByDescending(item => item, comparer).ToList();

            for (int i = 0; i < sorted.Count; i++)
            {
                int oldIndex = i;
                while (!EqualityComparer<T>.Default.Equals(collection[oldIndex], sorted[i])) oldIndex++;
                if (oldIndex != i) collection.Move(oldIndex, i);
            }
        }

        /// <summary>
        /// True for a web address with a dotted host, with or without "http://" or "https://" in
        /// front (a missing scheme is taken as http). Null, empty and plain text give false.
        /// </summary>
        public static bool IsValidUrl(this string url)
        {
            if (string.IsNullOrEmpty(url)) return false;
            if (!url.StartsWith("http://") && !url.StartsWith("https://")) url = "http://" + url;

            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.Host.Contains(".");
        }
    }
}
