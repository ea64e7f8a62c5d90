// Stand-in for the sync client's server API; it is not the real API. It keeps files where the
// sync folder's view shows them, so a path inside the sync folder is its own backend path.
using System;
using System.IO;
using FilrClientLib;

namespace FilrAPILib
{
    public static class FilrAPI
    {
        public enum AvatarImageOptions
        {
            AvatarDefaultImage
        }

        /// <summary>
        /// A path inside the sync folder maps to itself and gives true; any other path gives an
        /// empty string and false.
        /// </summary>
        public static bool ConvertMergedViewPathtoBackendPath(string mergedPath, out string backendPath)
        {
            string root = FilrClientEntry.Instance.GetCurrentUserFilrDirectory().TrimEnd(Path.DirectorySeparatorChar);
            bool inside = mergedPath != null
                && (mergedPath.Equals(root, StringComparison.OrdinalIgnoreCase)
                    || mergedPath.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase));
            backendPath = inside ? mergedPath : string.Empty;
            return inside;
        }
    }
}
