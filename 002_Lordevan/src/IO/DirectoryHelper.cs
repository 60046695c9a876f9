using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lordevan.IO
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Full paths of the files whose extension matches the regular expression, ignoring case,
        /// e.g. @"\.jpg|\.png". The list is read at once, so the caller may add files to the
        /// folder while going through it.
        /// </summary>
        public static string[] GetFiles(string path, string searchPatternRegex, SearchOption searchOption)
        {
            Regex regex = new Regex(searchPatternRegex, RegexOptions.IgnoreCase);
            return Directory.GetFiles(path, "*", searchOption).Where(file => regex.IsMatch(Path.GetExtension(file))).ToArray();
        }

        /// <summary>
        /// Creates a new, uniquely named folder in the temp folder; the caller deletes it.
        /// </summary>
        public static string GetTempDirectory()
        {
            string tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempDirectory);

            return tempDirectory;
        }
    }
}
