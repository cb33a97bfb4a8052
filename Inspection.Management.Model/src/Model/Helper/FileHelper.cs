/*
 * Two static string helpers pull the last path segment or the extension from a path, and both
 * throw on null or empty input.
 */
using System;
using System.IO;

namespace Inspection.Management.Model.Helper
{
    public static class FileHelper
    {
        public static string GetFileName(string filePath)
        {
            if(string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("File Path cannot be null");
            }
            // The split is on "/" only: "a/b/c.jpg" gives "c.jpg". A path with no slash gets -1 +
            // 1 = 0, so the whole string comes back, and a trailing slash gives "".
            return filePath.Substring(filePath.LastIndexOf("/")+1);
        }
        public static string GetFileExtension(string filePathOrName)
        {
            if (string.IsNullOrEmpty(filePathOrName))
            {
                throw new ArgumentNullException("File Path cannot be null");
            }
            // Path.GetExtension keeps the dot, so "c.jpg" gives ".jpg", and a name without an
            // extension gives "".
            return Path.GetExtension(filePathOrName);
        }
    }
}
