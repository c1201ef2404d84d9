using System;
using System.IO;

namespace Jalbeno.Update.Config
{
    public static class PathTools
    {
        /// <summary>
        /// Combines directory and fileName as given, so a relative directory stays relative.
        /// Throws ArgumentException when fileName is rooted or leads outside the directory.
        /// </summary>
        public static string GetFilePathWithinDirectory(string directory, string fileName)
        {
            var filePath = Path.Combine(directory, fileName);
            var directoryPath = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (Path.IsPathRooted(fileName) || !Path.GetFullPath(filePath).StartsWith(directoryPath, StringComparison.Ordinal))
            {
                throw new ArgumentException(String.Format("File \"{0}\" is not within directory \"{1}\".", fileName, directory), nameof(fileName));
            }

            return filePath;
        }
    }
}
