/*
 * Builds the data for the root folder property page. FileListCollections is one bindable row per
 * library, holding its name, icon key, sizes, counts and size visibility. The view model's
 * constructor starts a BackgroundWorker. bgwRoot_DoWork asks the Filr client for root details,
 * turns each returned item into a row, counts files and folders in that library's backend
 * directory on disk, and posts each row to the owning control's Dispatcher. That keeps the
 * ObservableCollection changing only on the UI thread. ParentPropertyPageVisibility starts Visible
 * and becomes Collapsed when the work ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Collections.ObjectModel;

namespace FilrPropertySheet
{
    public class FileListCollections : INotifyPropertyChanged
    {
        /// <summary>
        /// Declaration
        /// </summary>
        public string imageSource;
        /// <summary>
        /// bgwRoot_DoWork writes these public fields directly, which raises no PropertyChanged.
        /// That is enough because each row is filled completely before it is added to the bound
        /// collection.
        /// </summary>
        public string fileName;
        public ulong totalSize;
        public ulong totalSizeOnDisk;
        public string totalFilesCount;
        public string totalFoldersCount;
        /// <summary>
        /// bgwRoot_DoWork sets this Visible for the shared, public and My Files rows and Collapsed
        /// for Net Folders. For an unmatched item the field keeps its default, which is Visible.
        /// </summary>
        public Visibility valueToVisibility;

        #region Properties
        public string ImageSource
        {
            get { return imageSource; }
            set { imageSource = value; NotifyPropertyChanged("ImageSource"); }
        }

        public string FileNameValue
        {
            get { return fileName; }
            set { fileName = value; NotifyPropertyChanged("FileNameValue"); }
        }

        public ulong TotalSizeValue
        {
            get { return this.totalSize; }
            set { this.totalSize = value; NotifyPropertyChanged("TotalSizeValue"); }
        }
        public ulong TotalSizeOnDiskValue
        {
            get { return this.totalSizeOnDisk; }
            set { this.totalSizeOnDisk = value; NotifyPropertyChanged("TotalSizeOnDiskValue"); }
        }
        public string TotalFilesCountValue
        {
            get { return this.totalFilesCount; }
            set { this.totalFilesCount = value; NotifyPropertyChanged("TotalFilesCountValue"); }
        }

        public string TotalFoldersCountValue
        {
            get { return this.totalFoldersCount; }
            set { this.totalFoldersCount = value; NotifyPropertyChanged("TotalFoldersCountValue"); }
        }

        public Visibility ValueToVisibility
        {
            get { return this.valueToVisibility; }
            set { this.valueToVisibility = value; NotifyPropertyChanged("ValueToVisibility"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// The event is raised only when something has subscribed. Setting a property to the value
        /// it already has still raises the event.
        /// </summary>
        public virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ParentUserControlViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// This is taken from FilrClientEntry.Instance inside bgwRoot_DoWork, so it stays null
        /// until the background work starts.
        /// </summary>
        private FilrClientLib.FilrClientEntry _model = null;
        private bool isRoot = false;
        /// <summary>
        /// This is a public field, not a notifying property. bgwRoot_DoWork uses its Dispatcher to
        /// marshal row additions onto the UI thread.
        /// </summary>
        public ParentUserControl ParentUserControl;
        private string firstHeaderText;
        private string secondHeaderText;
        private string imageSource;
        private string filesDescription;
        private Visibility parentPropertyPageVisibility;
        private Visibility propertyPageVisibility;
        private static readonly FilrLog.IFilrLog _log = FilrLog.FilrLogManager.GetLogger(typeof(ParentUserControlViewModel));

        /// <summary>
        /// Rows are added only inside Dispatcher.BeginInvoke, never from the worker thread
        /// directly.
        /// </summary>
        private ObservableCollection<FileListCollections> rootFilesCollections;

        #region Properties

        public string FirstHeaderText
        {
            get { return firstHeaderText; }
            set { firstHeaderText = value; NotifyPropertyChanged("FirstHeaderText"); }
        }

        public string SecondHeaderText
        {
            get { return secondHeaderText; }
            set { secondHeaderText = value; NotifyPropertyChanged("SecondHeaderText"); }
        }

        public string ImageSource
        {
            get { return imageSource; }
            set { imageSource = value; NotifyPropertyChanged("ImageSource"); }
        }

        public string FilesDescription
        {
            get { return filesDescription; }
            set { filesDescription = value; NotifyPropertyChanged("FilesDescription"); }
        }

        public Visibility ParentPropertyPageVisibility
        {
            get { return parentPropertyPageVisibility; }
            set { parentPropertyPageVisibility = value; NotifyPropertyChanged("ParentPropertyPageVisibility"); }
        }

        public Visibility PropertyPageVisibility
        {
            get { return propertyPageVisibility; }
            set { propertyPageVisibility = value; NotifyPropertyChanged("PropertyPageVisibility"); }
        }

        public ObservableCollection<FileListCollections> RootFilesCollections
        {
            get { return rootFilesCollections; }
            set { rootFilesCollections = value; NotifyPropertyChanged("RootFilesCollections"); }
        }
        #endregion Properties
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The initial values go into the fields, not the properties, so no change events fire
        /// before the control binds. The DoWork lambda captures filepath and isRoot. The worker is
        /// a local, so only its event wiring keeps it reachable.
        /// </summary>
        public ParentUserControlViewModel(string filepath, bool isRoot, ParentUserControl parentUserControl)
        {
            try
            {
                this.parentPropertyPageVisibility = Visibility.Visible;
                this.propertyPageVisibility = Visibility.Collapsed;
                this.rootFilesCollections = new ObservableCollection<FileListCollections>();
                this.ParentUserControl = parentUserControl;

                BackgroundWorker bgwRoot = new BackgroundWorker();
                bgwRoot.DoWork += (obj, e) => bgwRoot_DoWork(filepath, isRoot);
                bgwRoot.RunWorkerAsync();
                bgwRoot.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwRoot_RunWorkerCompleted);
            }
            catch (Exception ex)
            {
                _log.Error("Exception RootUserControlViewModel(.[{0}].):[{1}]", filepath, ex.ToString());
            }
        }

        /// <summary>
        /// Walks the tree three times. GetFiles is used to sum sizes, EnumerateFiles to count
        /// files, and EnumerateDirectories to count folders. For example, a.txt (100 bytes),
        /// sub/b.txt (50 bytes) and sub/desktop.ini (20 bytes) give filesCount 2, foldersCount 1
        /// and length 170, because desktop.ini is left out of the count but not out of the size. IO
        /// errors such as access denied are not caught here, so they reach the caller.
        /// </summary>
        void CalculateFilesFolderCount(string backendPath, out int filesCount, out int foldersCount, out long length)
        {
            filesCount = 0;
            foldersCount = 0;
            var files = Directory.GetFiles(backendPath, "*.*", SearchOption.AllDirectories);
            length = 0;
            foreach (var name in files)
            {
                FileInfo info = new FileInfo(name);
                // Add file sizes.
                length = length + info.Length;
            }
            var allFiles = Directory.EnumerateFiles(backendPath, "*.*", SearchOption.AllDirectories);
            foreach (var name in allFiles)
            {
                // This is a substring test on the full path, so any file whose path contains
                // "desktop.ini" anywhere is left out of the count.
                if (!name.Contains("desktop.ini"))
                {
                    filesCount++;
                }
            }
            var allFolders = Directory.EnumerateDirectories(backendPath, "*.*", SearchOption.AllDirectories);
            foreach (var name in allFolders)
            {
                foldersCount++;
            }
        }

        /// <summary>
        /// Runs on the worker thread. The header properties are set through their setters, so
        /// PropertyChanged is raised from this thread. Any exception, including one from the
        /// directory walks, ends the whole loop, so later items get no rows.
        /// </summary>
        void bgwRoot_DoWork(string filepath, bool isRoot)
        {
            try
            {
                this.isRoot = isRoot;

                _model = FilrClientLib.FilrClientEntry.Instance;

                this.ImageSource = FilrLib.FilrStrings.HomeFolder;
                this.FirstHeaderText = FilrLib.FilrStrings.strNovellFilr;
                this.SecondHeaderText = Properties.Resources.strRootDescription;
                FilrLib.FilrInfoDetails filrInfoData;

                // A failed call is only logged and the code carries on with whatever filrInfoData
                // holds. If reading its items then throws, the catch below ends the run.
                bool result = _model.GetFileInfoDetails("root", isRoot, out filrInfoData);
                if (!result)
                    _log.Error("FIlrClientEntry::GetFileInfoDetails(.[{0}].) failed", isRoot, filrInfoData);
                List<FilrLib.LibraryItems> items = filrInfoData.GetFileInfoItems;

                // Each item becomes exactly one row. A title matching none of the four names is
                // still added, with its raw title, null icon and counts, zero sizes and the
                // default Visible.
                foreach (var filrItem in items)
                {
                    FileListCollections flc = new FileListCollections();
                    flc.fileName = filrItem.title;
                    string filrMergedViewPath = string.Empty;
                    string filrBackendPath = string.Empty;

                    if (flc.fileName == FilrLib.FilrStrings.StrSharedWithMe)
                    {
                        flc.fileName = Properties.Resources.SharedWithMe;
                        flc.imageSource = FilrLib.FilrStrings.SharedWithMeString;
                        filrMergedViewPath = FilrClientLib.FilrClientEntry.GetCurrentUserSharedWithMeDirectory();
                        // totalSize comes from the server-side library info, while totalSizeOnDisk
                        // is measured from local files below, so the two can differ.
                        flc.totalSize = filrItem.libraryInfoItems.DiskSpaceSize;
                        flc.valueToVisibility = Visibility.Visible;
                        // A failed conversion is only logged. The path it produced is then tested,
                        // and Directory.Exists returns false for a null or empty path, so such a
                        // case lands in the else branch with zero counts.
                        bool retVal = FilrAPILib.FilrAPI.ConvertMergedViewPathtoBackendPath(filrMergedViewPath, out filrBackendPath);
                        if (!retVal)
                            _log.Error("FilrAPI::ConvertMergedViewPathtoBackendPath (.[{0}].) failed", filrMergedViewPath);
                        if (Directory.Exists(filrBackendPath))
                        {
                            int filesCount = 0;
                            int foldersCount = 0;
                            long totalSizeOnDisk = 0;

                            CalculateFilesFolderCount(filrBackendPath, out filesCount, out foldersCount, out totalSizeOnDisk);
                            flc.totalFilesCount = filesCount + " " + Properties.Resources.StringFiles;
                            flc.totalFoldersCount = foldersCount + " " + Properties.Resources.StringFolders;
                            // The cast cannot wrap, because length is a sum of non-negative file
                            // lengths.
                            flc.totalSizeOnDisk = (ulong)totalSizeOnDisk;
                        }
                        else
                        {
                            // This re-assigns totalSize and visibility to the values already set
                            // above, then fills in zero counts and zero on-disk size.
                            flc.totalSize = filrItem.libraryInfoItems.DiskSpaceSize;
                            flc.valueToVisibility = Visibility.Visible;
                            flc.totalFilesCount = "0 " + Properties.Resources.StringFiles;
                            flc.totalFoldersCount = "0 " + Properties.Resources.StringFolders;
                            flc.totalSizeOnDisk = 0;
                        }
                    }
                    else if (flc.fileName == FilrLib.FilrStrings.StrPublic)
                    {
                        flc.fileName = Properties.Resources.PublicFolder;
                        flc.imageSource = FilrLib.FilrStrings.PublicFolders;
                        filrMergedViewPath = FilrClientLib.FilrClientEntry.GetCurrentUserPublicDirectory();
                        flc.totalSize = filrItem.libraryInfoItems.DiskSpaceSize;
                        flc.valueToVisibility = Visibility.Visible;
                        bool retVal = FilrAPILib.FilrAPI.ConvertMergedViewPathtoBackendPath(filrMergedViewPath, out filrBackendPath);
                        if (!retVal)
                            _log.Error("FilrAPI::ConvertMergedViewPathtoBackendPath (.[{0}].) failed", filrMergedViewPath);
                        if (Directory.Exists(filrBackendPath))
                        {
                            int filesCount = 0;
                            int foldersCount = 0;
                            long totalSizeOnDisk = 0;

                            CalculateFilesFolderCount(filrBackendPath, out filesCount, out foldersCount, out totalSizeOnDisk);
                            flc.totalFilesCount = filesCount + " " + Properties.Resources.StringFiles;
                            flc.totalFoldersCount = foldersCount + " " + Properties.Resources.StringFolders;
                            flc.totalSizeOnDisk = (ulong)totalSizeOnDisk;
                        }
                        else
                        {
                            flc.totalSize = filrItem.libraryInfoItems.DiskSpaceSize;
                            flc.valueToVisibility = Visibility.Visible;
                            flc.totalSizeOnDisk = 0;
                            flc.totalFilesCount = "0 " + Properties.Resources.StringFiles;
                            flc.totalFoldersCount = "0 " + Properties.Resources.StringFolders;
                        }
                    }
                    else if (flc.fileName == FilrLib.FilrStrings.StrMyFiles)
                    {
                        flc.fileName = Properties.Resources.MyFiles;
                        flc.imageSource = FilrLib.FilrStrings.MyFilesString;
                        filrMergedViewPath = FilrClientLib.FilrClientEntry.GetCurrentUserMyFilesDirectory();
                        flc.totalSize = filrItem.libraryInfoItems.DiskSpaceSize;
                        flc.valueToVisibility = Visibility.Visible;
                        // Unlike the other three branches, this one does not check or log the
                        // conversion result. A failure only shows up as the zero counts of the
                        // else branch when the returned path does not exist.
                        FilrAPILib.FilrAPI.ConvertMergedViewPathtoBackendPath(filrMergedViewPath, out filrBackendPath);
                        if (Directory.Exists(filrBackendPath))
                        {
                            int filesCount = 0;
                            int foldersCount = 0;
                            long totalSizeOnDisk = 0;

                            CalculateFilesFolderCount(filrBackendPath, out filesCount, out foldersCount, out totalSizeOnDisk);
                            flc.totalFilesCount = filesCount + " " + Properties.Resources.StringFiles;
                            flc.totalFoldersCount = foldersCount + " " + Properties.Resources.StringFolders;
                            flc.totalSizeOnDisk = (ulong)totalSizeOnDisk;
                        }
                        else
                        {
                            flc.totalSize = filrItem.libraryInfoItems.DiskSpaceSize;
                            flc.valueToVisibility = Visibility.Visible;
                            flc.totalSizeOnDisk = 0;
                            flc.totalFilesCount = "0 " + Properties.Resources.StringFiles;
                            flc.totalFoldersCount = "0 " + Properties.Resources.StringFolders;
                        }
                    }
                    else if (flc.fileName == FilrLib.FilrStrings.StrNetFolders)
                    {
                        flc.fileName = Properties.Resources.NetFolders;
                        flc.imageSource = FilrLib.FilrStrings.NetFoldersString;
                        filrMergedViewPath = FilrClientLib.FilrClientEntry.GetCurrentUserNetFoldersDirectory();
                        // Net folders get no server size: totalSize is 0 and the size row is
                        // Collapsed, while file and folder counts are still measured from disk.
                        flc.totalSize = 0;
                        flc.valueToVisibility = Visibility.Collapsed;
                        bool retVal = FilrAPILib.FilrAPI.ConvertMergedViewPathtoBackendPath(filrMergedViewPath, out filrBackendPath);
                        if (!retVal)
                            _log.Error("FilrAPI::ConvertMergedViewPathtoBackendPath (.[{0}].) failed", filrMergedViewPath);
                        if (Directory.Exists(filrBackendPath))
                        {
                            int filesCount = 0;
                            int foldersCount = 0;
                            long totalSizeOnDisk = 0;

                            CalculateFilesFolderCount(filrBackendPath, out filesCount, out foldersCount, out totalSizeOnDisk);
                            flc.totalFilesCount = filesCount + " " + Properties.Resources.StringFiles;
                            flc.totalFoldersCount = foldersCount + " " + Properties.Resources.StringFolders;
                            flc.totalSizeOnDisk = (ulong)totalSizeOnDisk;
                        }
                        else
                        {
                            flc.totalSize = 0;
                            flc.valueToVisibility = Visibility.Collapsed;
                            flc.totalSizeOnDisk = 0;
                            flc.totalFilesCount = "0 " + Properties.Resources.StringFiles;
                            flc.totalFoldersCount = "0 " + Properties.Resources.StringFolders;
                        }
                    }

                    // flc is declared inside the loop, so each queued delegate adds its own row.
                    // BeginInvoke does not wait, so rows can appear after this method has
                    // returned. They keep their loop order because same-priority dispatcher
                    // operations run first in, first out.
                    this.ParentUserControl.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        rootFilesCollections.Add(flc);
                    }));
                }
                // This is reached only if the loop finishes without an exception. The completion
                // handler covers the other case.
                ParentPropertyPageVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                _log.Error("Exception RootUserControlViewModel(.[{0}].):[{1}]", filepath, ex.ToString());
            }

        }

        /// <summary>
        /// This repeats the final step of bgwRoot_DoWork, so the parent page is collapsed even when
        /// DoWork ended early in its catch.
        /// </summary>
        void bgwRoot_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                ParentPropertyPageVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                _log.Error("Exception RootUserControlViewModel(.[{0}].):[{1}]", e.Error, ex.ToString());
            }

        }

    }
}
