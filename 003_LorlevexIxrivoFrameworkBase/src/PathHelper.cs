using System;
using System.IO;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Converts paths between absolute form and a form relative to a base folder, falling back to
    /// DefaultBasePath whenever no base is passed.
    /// </summary>
    public static class PathHelper
    {
        public static string DefaultBasePath;

        /// <summary>
        /// A path containing ':' or starting with "\\" comes back unchanged; otherwise base + "\" +
        /// relative, so base "C:\M" and "a.xml" give "C:\M\a.xml". Throws when the path is empty or
        /// no base can be found.
        /// </summary>
        public static string GetFullPath(string relativePath, string basePath = null)
        {
            if (string.IsNullOrEmpty(relativePath)) throw new ArgumentException("relativePath");
            if (string.IsNullOrEmpty(basePath))
                basePath = DefaultBasePath;
            if (string.IsNullOrEmpty(basePath)) throw new ArgumentException("basePath");
            // если путь уже полный (содержит "диск:" или начинается с "\\"), то просто возвращаем его
            return !relativePath.Contains(":") && !relativePath.StartsWith("\\\\")
                ? basePath + @"\" + relativePath
                : relativePath;
        }

        public static string GetRelativePath(string fullPath, string basePath = null)
        {
            if (string.IsNullOrEmpty(fullPath))
                throw new ArgumentException("fullPath");
            if (string.IsNullOrEmpty(basePath))
                basePath = DefaultBasePath;
            // Only a leading base folder (any letter case, ending at a separator) is replaced:
            // base "C:\M" turns "C:\M\a.xml" into ".\a.xml", and "C:\M2\a.xml" stays as it is.
            // With no base at all, the path comes back unchanged.
            return basePath != null && fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)
                   && (fullPath.Length == basePath.Length || basePath.EndsWith("\\") || basePath.EndsWith("/")
                       || fullPath[basePath.Length] == '\\' || fullPath[basePath.Length] == '/')
                ? "." + fullPath.Substring(basePath.Length)
                : fullPath;
        }

        public static string GetRelativePath(this DirectoryInfo directoryInfo, string basePath = null)
        {
            return GetRelativePath(directoryInfo.FullName, basePath);
        }

        public static string GetRelativePath(this FileInfo fileInfo, string basePath = null)
        {
            return GetRelativePath(fileInfo.FullName, basePath);
        }
    }
}
