using System.IO;

namespace Lordevan.IO
{
    public static class DirectoryCopy
    {
        /// <summary>
        /// Copies every file into targetDirectory, creating it if missing and overwriting files of
        /// the same name; files only in the target stay. Sub-folders are copied only when
        /// copySubDirectories is true.
        /// </summary>
        public static void CopyDirectory(string sourceDirectory, string targetDirectory, bool copySubDirectories)
        {
            DirectoryInfo source = new DirectoryInfo(sourceDirectory);
            Directory.CreateDirectory(targetDirectory);

            foreach (FileInfo file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(targetDirectory, file.Name), true);
            }

            if (copySubDirectories)
            {
                foreach (DirectoryInfo subDirectory in source.GetDirectories())
                {
                    CopyDirectory(subDirectory.FullName, Path.Combine(targetDirectory, subDirectory.Name), true);
                }
            }
        }
    }
}
