/*
 * Checks view model code that needs no WPF: the SkyDrive name mapping used by the phone sync,
 * CheckForUpdateViewModel reading a version file through a file URI, and RatingViewModel
 * rebuilding its checked stars from a Rating. The update check reports through PropertyChanged, so
 * its test waits for the first change, with a ten-second limit.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using landavex.CookDiary;
using landavex.CookDiary.Models;
using landavex.CookDiary.ViewModels;
using Xunit;

namespace CookDiary.Tests
{
    /// <summary>
    /// The view model parts that run without WPF: the SkyDrive file names the phone sync compares,
    /// the update check and the rating stars.
    /// </summary>
    public class ViewModelsTests
    {
        [Theory]
        [InlineData("cookdiary.xml")]
        [InlineData("thumb_3f2a.jpg")]
        [InlineData("3f2a.recipe")]
        public void SkyDriveNamesKeepThePhoneSyncFromDeletingUploadedFiles(string localName)
        {
            // The phone sync deletes every online file that has no local file of the same name.
            string onlineName = SkyDrive.GetOnlineFileName(localName);

            // Names are kept unchanged in both directions, so a file uploaded under its local name
            // is matched and not deleted.
            Assert.Equal(localName, onlineName);
            Assert.Equal(localName, SkyDrive.GetOfflineFileName(onlineName));
        }

        [Theory]
        [InlineData("99.0.0.0\r\nhttp://setup.test/setup.exe\r\nhttp://news.test/", true)]
        [InlineData("{running}\nhttp://setup.test/setup.exe\nhttp://news.test/", false)]
        [InlineData("0.9\nhttp://setup.test/setup.exe\nhttp://news.test/", false)]
        [InlineData("<html>not found</html>", false)]
        [InlineData(null, false)]
        public async Task UpdateCheckOffersOnlyANewerVersion(string versionFile, bool updatesAvailable)
        {
            string fileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // For null no file is written, so the check meets a missing file.
            if (versionFile != null)
            {
                string running = typeof(CheckForUpdateViewModel).Assembly.GetName().Version.ToString();
                File.WriteAllText(fileName, versionFile.Replace("{running}", running));
            }
            // A file URI lets the check read the temp file instead of a web address.
            CheckForUpdateViewModel.VersionFileAddress = new Uri(fileName).AbsoluteUri;
            var checkForUpdateVM = new CheckForUpdateViewModel();
            var answered = new TaskCompletionSource<bool>();
            // TrySetResult is used because PropertyChanged may fire more than once.
            checkForUpdateVM.PropertyChanged += (sender, e) => answered.TrySetResult(true);

            checkForUpdateVM.CheckForUpdates();
            // WhenAny with a delay waits up to ten seconds without throwing, and the assert below
            // tells which task finished.
            await Task.WhenAny(answered.Task, Task.Delay(10000));
            File.Delete(fileName);

            Assert.True(answered.Task.IsCompleted);
            Assert.Equal(updatesAvailable, checkForUpdateVM.UpdatesAvailable);
            // The second line of the version file becomes UpdateUrl when an update is offered;
            // otherwise UpdateUrl stays null.
            Assert.Equal(updatesAvailable ? "http://setup.test/setup.exe" : null, checkForUpdateVM.UpdateUrl);
        }

        [Fact]
        public void ClickedRatingShowsTheSameItemsCheckedWhenBuiltAgain()
        {
            var ratingVM = new RatingViewModel(new Rating(0, 3, 1));

            // Clicking the item at index 2 sets the value to 2, as asserted below.
            ratingVM.Check.Execute(ratingVM.RatingItems[2]);
            var rebuiltVM = new RatingViewModel(ratingVM.Rating);

            Assert.Equal(2, ratingVM.Rating.Value);
            // A new view model built from the same Rating must check the same items, so the stars
            // look the same after a reload.
            Assert.Equal(ratingVM.RatingItems.Select(item => item.IsChecked), rebuiltVM.RatingItems.Select(item => item.IsChecked));
        }
    }
}
