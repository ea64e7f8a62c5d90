// Stand-in for the sync client's entry point; it is not the real client. The sync folder and the
// avatars are read from local folders, named by environment variables.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using FilrAPILib;
using FilrLib;

namespace FilrClientLib
{
    public class FilrClientEntry
    {
        private static readonly Dictionary<string, string> AreaTitles = new Dictionary<string, string>
        {
            { FilrStrings.MyFilesString, FilrStrings.StrMyFiles },
            { FilrStrings.SharedWithMeString, FilrStrings.StrSharedWithMe },
            { FilrStrings.NetFoldersString, FilrStrings.StrNetFolders },
            { FilrStrings.PublicFolders, FilrStrings.StrPublic },
        };

        public static FilrClientEntry Instance { get; } = new FilrClientEntry();

        /// <summary>
        /// The sync folder: FILR_DIRECTORY where it is set, else Filr in the user's profile folder.
        /// </summary>
        public string GetCurrentUserFilrDirectory()
        {
            string directory = Environment.GetEnvironmentVariable("FILR_DIRECTORY");
            if (string.IsNullOrEmpty(directory))
            {
                directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Filr");
            }
            return directory;
        }

        public static string GetCurrentUserMyFilesDirectory()
        {
            return Path.Combine(Instance.GetCurrentUserFilrDirectory(), FilrStrings.StrMyFiles);
        }

        public static string GetCurrentUserSharedWithMeDirectory()
        {
            return Path.Combine(Instance.GetCurrentUserFilrDirectory(), FilrStrings.StrSharedWithMe);
        }

        public static string GetCurrentUserNetFoldersDirectory()
        {
            return Path.Combine(Instance.GetCurrentUserFilrDirectory(), FilrStrings.StrNetFolders);
        }

        public static string GetCurrentUserPublicDirectory()
        {
            return Path.Combine(Instance.GetCurrentUserFilrDirectory(), FilrStrings.StrPublic);
        }

        /// <summary>
        /// "root" gives one item per area, an area key one item for that area: its title, the bytes
        /// of the files below its folder and the folder's last write time. Any other binder gives
        /// false and no items.
        /// </summary>
        public bool GetFileInfoDetails(string binder, bool isRoot, out FilrInfoDetails details)
        {
            details = new FilrInfoDetails();
            IEnumerable<string> titles;
            if (binder == "root")
            {
                titles = AreaTitles.Values;
            }
            else if (AreaTitles.ContainsKey(binder))
            {
                titles = new[] { AreaTitles[binder] };
            }
            else
            {
                return false;
            }

            foreach (string title in titles)
            {
                string folder = Path.Combine(GetCurrentUserFilrDirectory(), title);
                LibraryItems item = new LibraryItems { title = title };
                if (Directory.Exists(folder))
                {
                    item.libraryInfoItems.DiskSpaceSize = (ulong)Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
                        .Sum(file => new FileInfo(file).Length);
                    item.libraryInfoItems.ModificationTime = Directory.GetLastWriteTime(folder);
                }
                details.GetFileInfoItems.Add(item);
            }
            return true;
        }

        /// <summary>
        /// The image &lt;userId&gt;.png in the folder that FILR_AVATARS names; where there is none, a
        /// blank image when the default image is asked for.
        /// </summary>
        public Image GetUserAvatar(string userId, FilrAPI.AvatarImageOptions options)
        {
            string folder = Environment.GetEnvironmentVariable("FILR_AVATARS");
            string file = folder == null ? null : Path.Combine(folder, userId + ".png");
            if (File.Exists(file))
            {
                return Image.FromFile(file);
            }
            return options == FilrAPI.AvatarImageOptions.AvatarDefaultImage ? new Bitmap(48, 48) : null;
        }
    }
}
