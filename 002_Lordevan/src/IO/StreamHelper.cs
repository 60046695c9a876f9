using System.IO;

namespace Lordevan.IO
{
    public static class StreamHelper
    {
        /// <summary>
        /// Creates or overwrites the file with the downloaded bytes.
        /// </summary>
        public static void WriteFile(string fileName, byte[] data)
        {
            File.WriteAllBytes(fileName, data);
        }
    }
}
