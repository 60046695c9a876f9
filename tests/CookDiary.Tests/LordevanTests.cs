/*
 * Unit tests for the Lordevan helper library, written for xUnit. Each test builds a small input,
 * calls one helper and asserts the exact result, so the tests double as worked examples of each
 * helper's edge cases. The nested Memento and Originator pair is a minimal test double for the
 * undo manager. The folder tests create directories with DirectoryHelper.GetTempDirectory and
 * remove them in finally blocks, so a failing assertion leaves nothing behind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Lordevan.Common;
using Lordevan.Extensions;
using Lordevan.Graphics;
using Lordevan.IO;
using Xunit;

namespace CookDiary.Tests
{
    /// <summary>
    /// The WPF-free library Lordevan: undo/redo, string and type helpers, number parsing, the
    /// extension methods, images and folders.
    /// </summary>
    public class LordevanTests
    {
        /// <summary>
        /// Bare memento that holds only a state, a label and its originator, so the undo manager
        /// can be driven without any real document.
        /// </summary>
        private class Memento : IMemento
        {
            public object State { get; set; }
            public string Action { get; set; }
            public IOriginator Originator { get; set; }
        }

        private class Originator : IOriginator
        {
            public string Text;

            /// <summary>
            /// Each read snapshots Text into a new memento. Assigning a memento restores only its
            /// State and ignores its Action and Originator.
            /// </summary>
            public IMemento Memento
            {
                get { return new Memento { State = Text, Originator = this }; }
                set { Text = (string)value.State; }
            }
        }

        [Fact]
        public void UndoAndRedoRestoreStatesWithTheirLabels()
        {
            UndoManager undoManager = new UndoManager();
            Originator originator = new Originator { Text = "Soup" };
            // The snapshot is taken before the edit, so undoing yields "Soup". Its Action label is
            // what both UndoAction and RedoAction are expected to report.
            IMemento before = originator.Memento;
            before.Action = "Rename";
            undoManager.AddUndo(before);
            originator.Text = "Stew";

            Assert.Equal("Rename", undoManager.UndoAction());
            // Only the "Soup" memento was added, yet Redo later must give "Stew". So the test
            // expects Undo to capture the current state, through the memento's Originator, for the
            // redo side.
            originator.Memento = undoManager.Undo();
            Assert.Equal("Soup", originator.Text);
            Assert.False(undoManager.CanUndo());
            // "Not possible" is the label expected when there is nothing left to undo or redo.
            Assert.Equal("Not possible", undoManager.UndoAction());
            Assert.Equal("Rename", undoManager.RedoAction());

            originator.Memento = undoManager.Redo();
            Assert.Equal("Stew", originator.Text);
            Assert.Equal("Rename", undoManager.UndoAction());
            Assert.Equal("Not possible", undoManager.RedoAction());
        }

        [Fact]
        public void StringCountCountsOverlappingMatches()
        {
            // Matches may overlap: "aa" is found at index 0 and at index 1 of "aaa", giving 2. A
            // null text counts as 0 matches, not as an error.
            Assert.Equal(2, AnalyzeString.StringCount("aaa", "aa"));
            Assert.Equal(1, AnalyzeString.StringCount("aaab", "aa", 2));
            Assert.Equal(0, AnalyzeString.StringCount(null, "aa"));
        }

        [Fact]
        public void TypeContainerCreatesInstancesByName()
        {
            Assert.IsType<StringBuilder>(TypeContainer.CreateInstance("System.Text.StringBuilder"));
            // An unknown type name must give null rather than throw.
            Assert.Null(TypeContainer.CreateInstance("No.Such.Type"));
        }

        [Fact]
        public void StringGeneratorGivesUppercaseLetters()
        {
            // The fixed seed makes the 100 draws repeatable. A null Random is expected to give 'A'
            // instead of throwing.
            Random random = new Random(1);
            Assert.All(Enumerable.Range(0, 100).Select(i => StringGenerator.GenerateRandomChar(random)), c => Assert.InRange(c, 'A', 'Z'));
            Assert.Equal('A', StringGenerator.GenerateRandomChar(null));
        }

        [Theory]
        [InlineData("3", 3.0)]
        [InlineData("1/2", 0.5)]
        [InlineData(" 2 1/2 ", 2.5)]
        [InlineData("3\u22154", 0.75)]
        public void TryParseToDoubleReadsNumbersAndFractions(string text, double expected)
        {
            double value;
            Assert.True(MathHelper.TryParseToDouble(text, out value));
            // The comparison allows rounding only beyond ten decimal places.
            Assert.Equal(expected, value, 10);
        }

        [Theory]
        [InlineData("n/a")]
        [InlineData("1/0")]
        [InlineData("1/2 2")]
        [InlineData("1/2/3")]
        [InlineData("salt")]
        [InlineData(null)]
        public void TryParseToDoubleRejectsGarbage(string text)
        {
            double value;
            Assert.False(MathHelper.TryParseToDouble(text, out value));
            // On failure the out value must be 0, including a zero denominator and extra tokens
            // such as "1/2 2".
            Assert.Equal(0, value);
        }

        [Theory]
        [InlineData("2020-06-10 15:30", DayOfWeek.Monday, "2020-06-08")]
        [InlineData("2020-06-08 08:00", DayOfWeek.Monday, "2020-06-08")]
        [InlineData("2020-06-14 23:59", DayOfWeek.Monday, "2020-06-08")]
        [InlineData("2020-06-10 15:30", DayOfWeek.Sunday, "2020-06-07")]
        public void StartOfWeekIsMidnightOfTheFirstDay(string date, DayOfWeek firstDay, string expected)
        {
            // The first case is a Wednesday: with Monday as the first day it goes back two days,
            // and the time is dropped. The Sunday at 23:59 still belongs to that Monday's week.
            // With Sunday as the first day, the same Wednesday goes back three days.
            Assert.Equal(DateTime.Parse(expected), DateTime.Parse(date).StartOfWeek(firstDay));
        }

        [Fact]
        public void TrimTrimsTheArrayInPlace()
        {
            string[] names = { " Soup", "Cake ", null };
            names.Trim();
            // The array's own slots are replaced, and a null entry stays null instead of throwing.
            Assert.Equal(new[] { "Soup", "Cake", null }, names);
        }

        [Fact]
        public void SortOrdersTheSameCollectionStably()
        {
            ObservableCollection<string> days = new ObservableCollection<string> { "b1", "a", "c", "b2" };
            // The alias shows that Sort reorders this very collection. The comparison looks only
            // at the first letter, so "b1" and "b2" tie and must keep their order in both
            // directions.
            ObservableCollection<string> sameInstance = days;
            Comparison<string> byLetter = (x, y) => x[0].CompareTo(y[0]);

            days.Sort(byLetter, ListSortDirection.Ascending);
            Assert.Equal(new[] { "a", "b1", "b2", "c" }, sameInstance);
            days.Sort(byLetter, ListSortDirection.Descending);
            Assert.Equal(new[] { "c", "b1", "b2", "a" }, sameInstance);
        }

        [Theory]
        [InlineData("www.chefkoch.de", true)]
        [InlineData("http://www.example.com/recipe?id=1", true)]
        [InlineData("https://example.org", true)]
        [InlineData("Grandma's cookbook, page 12", false)]
        [InlineData("localhost", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void IsValidUrlAcceptsWebAddresses(string url, bool expected)
        {
            Assert.Equal(expected, url.IsValidUrl());
        }

        [Fact]
        public void LambdaComparerDecidesDistinct()
        {
            // The lambda itself would throw on null. The expected result, one null kept and "SOUP"
            // dropped as a duplicate of "Soup", holds only if LambdaComparer deals with nulls
            // without calling it.
            LambdaComparer<string> sameIgnoringCase = new LambdaComparer<string>((x, y) => x.ToUpperInvariant() == y.ToUpperInvariant());

            Assert.Equal(new[] { "Soup", "Cake", null }, new[] { "Soup", "SOUP", "Cake", null, null }.Distinct(sameIgnoringCase));
        }

        [Fact]
        public void ShrinkImageFitsTheBoxAndNeverEnlarges()
        {
            Image shrunk, copy;
            using (Bitmap wide = new Bitmap(400, 200))
            {
                // A 400×200 image in a 100×100 box scales by min(100/400, 100/200) = 0.25, giving
                // 100×50 with the 2:1 shape kept.
                Assert.True(ImageTools.ShrinkImage(wide, new Size(100, 100), out shrunk));
            }
            // The source is disposed: the result must stand on its own.
            Assert.Equal(new Size(100, 50), shrunk.Size);
            using (MemoryStream jpeg = new MemoryStream())
            {
                // Saving as JPEG after the source bitmap is disposed shows the result owns its
                // pixels.
                shrunk.Save(jpeg, ImageTools.GetEncoder(ImageFormat.Jpeg), null);
                Assert.True(jpeg.Length > 0);
            }
            using (Bitmap small = new Bitmap(50, 20))
            {
                // A 50×20 image already fits the box, so it is copied at its own size and not
                // enlarged.
                Assert.True(ImageTools.ShrinkImage(small, new Size(100, 100), out copy));
            }
            Assert.Equal(new Size(50, 20), copy.Size);
        }

        [Fact]
        public void GetFilesMatchesExtensionsByRegexIgnoringCase()
        {
            string directory = DirectoryHelper.GetTempDirectory();
            try
            {
                foreach (string name in new[] { "a.JPG", "b.png", "c.txt", "d.jpeg", "png.doc" })
                    File.WriteAllText(Path.Combine(directory, name), name);

                // The pattern is a regular expression matched without regard to case, so "a.JPG"
                // counts. "png.doc" has no dot before "png", so it does not match.
                string[] pictures = DirectoryHelper.GetFiles(directory, @"\.bmp|\.jpg|\.jpeg|\.gif|\.png", SearchOption.TopDirectoryOnly);

                // Names are sorted before comparing, so the order GetFiles returns doesn't matter.
                Assert.Equal(new[] { "a.JPG", "b.png", "d.jpeg" }, pictures.Select(Path.GetFileName).OrderBy(n => n));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void CopyDirectoryOverwritesAndKeepsExtraFiles()
        {
            string source = DirectoryHelper.GetTempDirectory();
            // The target lies inside a fresh temporary directory, so the copy itself must create
            // "phone". The finally block deletes that parent directory.
            string target = Path.Combine(DirectoryHelper.GetTempDirectory(), "phone");
            try
            {
                Directory.CreateDirectory(Path.Combine(source, "sub"));
                File.WriteAllText(Path.Combine(source, "diary.xml"), "first");
                DirectoryCopy.CopyDirectory(source, target, false);
                File.WriteAllText(Path.Combine(target, "extra.jpg"), "old");
                File.WriteAllText(Path.Combine(source, "diary.xml"), "second");

                // The second copy must overwrite diary.xml, leave the target-only extra.jpg alone,
                // and, with the third argument false, not create the empty "sub" directory.
                DirectoryCopy.CopyDirectory(source, target, false);

                Assert.Equal("second", File.ReadAllText(Path.Combine(target, "diary.xml")));
                Assert.True(File.Exists(Path.Combine(target, "extra.jpg")));
                Assert.False(Directory.Exists(Path.Combine(target, "sub")));
            }
            finally
            {
                Directory.Delete(source, true);
                Directory.Delete(Path.GetDirectoryName(target), true);
            }
        }
    }
}
