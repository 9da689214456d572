using System;
using NationalInstruments.Composition;
using NationalInstruments.Core.IO;
using NationalInstruments.Shell;

namespace NationalInstruments.Hmi.Core
{
    /// <summary>
    /// Provides helper methods for paths. 
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Helper method for getting the absolute path. If the path does not exist from the
        /// current working directory of the caller or from the project directory, the given
        /// path will be returned.
        /// </summary>
        public static string GetAbsolutePathFromPath(ICompositionHost host, string path)
        {
            // A null host or an empty path is returned unchanged, with no resolution attempted.
            if (host == null || string.IsNullOrEmpty(path))
            {
                return path;
            }

            // Symbols allow paths to be specified with illegal characters.
            string absolutePath = null;
            try
            {
                // GetFullPath resolves a relative path against the process's current working
                // directory, for example "a.txt" becomes "<cwd>\a.txt".
                absolutePath = LongPath.GetFullPath(path);
            }
            catch (NotSupportedException)
            {
                // Paths that GetFullPath rejects, such as those containing symbol characters, are
                // passed back as given.
                return path;
            }

            if (LongPathFile.Exists(absolutePath))
            {
                // A file found relative to the working directory wins over one found relative to
                // the project.
                return absolutePath;
            }

            // StoragePath is the project file's path, so its directory is the base for relative
            // paths.
            string projectPath = host.GetSharedExportedValue<IDocumentManager>().ActiveProject.StoragePath;
            if (!string.IsNullOrEmpty(projectPath))
            {
                var directoryPath = LongPath.GetDirectoryName(projectPath);
                if (directoryPath != null)
                {
                    var projectAbsolutePath = LongPath.GetFullPath(LongPath.Combine(directoryPath, path));
                    if (LongPathFile.Exists(projectAbsolutePath))
                    {
                        return projectAbsolutePath;
                    }
                }
            }

            // Falls back to the input path, not to either candidate, when no file exists at either
            // location.
            return path;
        }

        /// <summary>
        /// Helper method for getting the relative path given the project. If the given path is
        /// a child of the project's directory, the returned path will be relative to the project
        /// file's directory. This method is intended to be used to create portable application
        /// where an app is not stored in an absolute path, but in a path relative to the project.
        /// </summary>
        public static string GetRelativePathIfChildOfProject(ICompositionHost host, string path)
        {
            // Empty, null, or unqualified inputs, and unsaved projects, all return the input path
            // unchanged.
            if (host == null || string.IsNullOrEmpty(path))
            {
                return path;
            }

            string projectPath = host.GetSharedExportedValue<IDocumentManager>().ActiveProject.StoragePath;
            if (string.IsNullOrEmpty(projectPath) || !LongPath.IsPathFullyQualified(projectPath))
            {
                return path;
            }

            if (!LongPath.IsPathFullyQualified(path))
            {
                return path;
            }

            var relativePath = LongPath.CreateRelativePathFromBasePath(path, projectPath);
            // A result that begins with "..\" lies outside the project directory, so the absolute
            // path is kept; for example C:\P\app\x.exe with project C:\P\p.proj gives app\x.exe.
            return relativePath.StartsWith(@"..\", StringComparison.CurrentCulture) ? path : relativePath;
        }
    }
}
