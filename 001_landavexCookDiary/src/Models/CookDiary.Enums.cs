/*
 * Declares the choices for sorting and the three outcomes a diary load can report.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO.IsolatedStorage;

using System.Xml.Serialization;
using landavex.CookDiary.Localization;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Models
{
    public enum SortMode { Alphabetical, Rank }

    public enum CookDiaryLoadResult { Ok, FileNotFound, Error }
}
