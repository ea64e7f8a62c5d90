namespace FilrPropertySheet
{
    /// <summary>
    /// The sync folder and its four areas. RootUserControl compares a member's name with the
    /// FilrStrings key of its area, so the names must stay equal to those keys.
    /// </summary>
    public enum directory
    {
        isRoot,
        my_files,
        net_folders,
        public_folders,
        shared_with_me
    }
}
