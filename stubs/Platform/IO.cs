// Stand-in for the host platform's long-path helpers, on System.IO.
using System;
using System.IO;

namespace NationalInstruments.Core.IO
{
    public static class LongPath
    {
        /// <summary>Gets the full path; either separator may be used.</summary>
        public static string GetFullPath(string path) => Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));

        public static string GetDirectoryName(string path) => Path.GetDirectoryName(path);

        public static string GetFileName(string path) => Path.GetFileName(path);

        public static char[] GetInvalidPathChars() => Path.GetInvalidPathChars();

        public static string Combine(string path1, string path2) => Path.Combine(path1, path2);

        public static bool IsPathFullyQualified(string path) => Path.IsPathRooted(path);

        /// <summary>Gets <paramref name="path"/> relative to the file <paramref name="basePath"/>, with "..\" for each level up.</summary>
        public static string CreateRelativePathFromBasePath(string path, string basePath) =>
            Uri.UnescapeDataString(new Uri(basePath).MakeRelativeUri(new Uri(path)).ToString()).Replace('/', '\\');
    }

    public static class LongPathFile
    {
        public static bool Exists(string path) => File.Exists(path);
    }
}
