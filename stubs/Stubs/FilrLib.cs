// Stand-in for the sync client's shared library; it is not the real library. It holds the area
// names and the details that FilrClientEntry.GetFileInfoDetails returns.
using System;
using System.Collections.Generic;

namespace FilrLib
{
    public static class FilrStrings
    {
        // Keys of the areas, as the property pages and the image converter name them.
        public const string MyFilesString = "my_files";
        public const string SharedWithMeString = "shared_with_me";
        public const string NetFoldersString = "net_folders";
        public const string PublicFolders = "public_folders";
        public const string HomeFolder = "home_folder";

        // Titles of the areas, which are also the names of their folders in the sync folder.
        public const string StrMyFiles = "My Files";
        public const string StrSharedWithMe = "Shared with Me";
        public const string StrNetFolders = "Net Folders";
        public const string StrPublic = "Public";

        public const string strNovellFilr = "Filr";
    }

    public class FilrInfoDetails
    {
        public List<LibraryItems> GetFileInfoItems { get; } = new List<LibraryItems>();
    }

    public class LibraryItems
    {
        public string title;
        public LibraryInfoItems libraryInfoItems = new LibraryInfoItems();
    }

    public class LibraryInfoItems
    {
        public ulong DiskSpaceSize;
        public DateTime ModificationTime;
    }
}
