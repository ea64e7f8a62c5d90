/*
 * Shows folder details for one of the per-user special directories inside a WPF control. The
 * RootUserControl constructor sets the header texts and icon directly from the directory text,
 * then builds RootUserControlViewModel, which starts a BackgroundWorker. On the worker,
 * bgwRoot_DoWork asks the client library for library info, except for the net folders directory.
 * It also walks the backend copy of the folder to count files and subfolders and total their
 * bytes, storing the results in plain fields. bgwRoot_RunWorkerCompleted then fills size and time
 * through the control's Dispatcher, assigns the view model as DataContext so the bindings read
 * every value, and collapses what binds to RootPropertyPageVisibility.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using FilrClientLib;
using FilrLib;
using FilrPropertySheet.Properties;
namespace FilrPropertySheet
{
    /// <summary>
    /// Interaction logic for RootUserControl.xaml
    /// </summary>
    /// 
    public partial class RootUserControl : UserControl
    {
        /// <summary>
        /// Owned by this control alone, and it begins its background scan as soon as it is
        /// constructed.
        /// </summary>
        private RootUserControlViewModel propertyTabViewModel;
        private static readonly FilrLog.IFilrLog _log = FilrLog.FilrLogManager.GetLogger(typeof(RootUserControl));

        /// <summary>
        /// Constructor
        /// </summary>
        public RootUserControl()
        {
            // This parameterless form leaves every header and the icon at their markup values and
            // creates no view model.
            InitializeComponent();
        }

        public RootUserControl(string filePath, bool isRootFolder, string directory)
        {
            InitializeComponent();
            try
            {
                spChildFolder.Visibility = System.Windows.Visibility.Visible;
                // Creating the view model starts the background scan at once, so the headers below
                // are set while it runs.
                propertyTabViewModel = new RootUserControlViewModel(filePath, directory, this);

                // Equals here is an ordinal, case-sensitive comparison. Text that matches none of
                // the four constants leaves the headers, description and icon at their markup
                // values.
                if (directory.Equals(FilrStrings.MyFilesString))
                {
                    this.tbFirstHeader.Text = Properties.Resources.MyFiles;
                    this.tbSecondHeader.Text = Properties.Resources.MyfilesHeader;
                    this.fileDescription.Text = Properties.Resources.MyFilesDescription;
                    // A relative pack URI naming an image compiled into this assembly's resources.
                    this.imgIcon.Source = new BitmapImage(new Uri("/FilrPropertySheet;component/Images/FilrInfo_MyFiles.png", UriKind.Relative));
                }
                else if (directory.Equals(FilrStrings.SharedWithMeString))
                {

                    this.tbFirstHeader.Text = Properties.Resources.SharedWithMe;
                    this.tbSecondHeader.Text = Properties.Resources.SharedWithMeHeader;
                    this.fileDescription.Text = Properties.Resources.SharedwithMeDescription;
                    this.imgIcon.Source = new BitmapImage(new Uri("/FilrPropertySheet;component/Images/FilrInfo_SharedWithMe.png", UriKind.Relative));
                }
                else if (directory.Equals(FilrStrings.NetFoldersString))
                {

                    this.tbFirstHeader.Text = Properties.Resources.NetFolders;
                    this.tbSecondHeader.Text = Properties.Resources.NetFoldersHeaders;
                    this.fileDescription.Text = Properties.Resources.NetFolderDescrption;
                    this.imgIcon.Source = new BitmapImage(new Uri("/FilrPropertySheet;component/Images/FilrInfo_NetFolder.png", UriKind.Relative));
                }
                else if (directory.Equals(FilrStrings.PublicFolders))
                {

                    this.tbFirstHeader.Text = Properties.Resources.PublicFolder;
                    this.tbSecondHeader.Text = Properties.Resources.PublicHeaders;
                    this.fileDescription.Text = Properties.Resources.PublicDescription;
                    this.imgIcon.Source = new BitmapImage(new Uri("/FilrPropertySheet;component/Images/FilrInfo_Public.png", UriKind.Relative));
                }
            }
            catch (Exception e)
            {
                // Any failure is only logged, and the control keeps whatever was set before the
                // exception.
                _log.Error("Exception RootUserControl(.[{0}].):[{1}]", filePath, e.ToString());
            }
        }
    }

    /// <summary>
    /// Most setters raise PropertyChanged, but the worker and the completion handler write the
    /// backing fields directly. Their values first reach the view when DataContext is assigned.
    /// </summary>
    public class RootUserControlViewModel : INotifyPropertyChanged
    {
        //Model
        private FilrClientEntry _model;
        /// <summary>
        /// Replaced through the out argument of GetFileInfoDetails on the worker thread. The empty
        /// instance from the constructor remains when that call is skipped for net folders.
        /// </summary>
        FilrLib.FilrInfoDetails filrInfoDetailsItems;
        List<FilrLib.LibraryItems> fileInfoItems;
        private String Filepath;
        /// <summary>
        /// The directory-name text from the property page. It picks the branch in both the worker
        /// and the completion handler, and it also becomes ImageSource.
        /// </summary>
        private String binder;
        /// <summary>
        /// Public reference to the view, used for its Dispatcher and to assign DataContext.
        /// </summary>
        public RootUserControl RootUserControl;
        private String modificationTime;
        private String containsOnDisk;
        private String totalSizeOnDisk;
        private String totalSize;
        private String totalFileCounts;
        private String totalFolderCounts;
        private String firstHeaderText;
        private String secondHeaderText;
        private String imageSource;
        private String filesDescription;

        /// <summary>
        /// Written by the ModificationTime and TotalSize getters and by the completion handler,
        /// mostly without a change notification.
        /// </summary>
        private Visibility valueToVisibility;

        private Visibility rootPropertyPageVisibility;

        public String ModificationTime
        {
            get
            {
                // Reading this getter also writes valueToVisibility without a notification, so
                // ValueToVisibility reflects whichever of this getter or TotalSize's getter ran
                // last. The text Unknown gives Collapsed, any other non-null text gives Visible,
                // and null leaves it unchanged.
                if (modificationTime != null)
                {
                    if (modificationTime.Equals("Unknown"))
                    {
                        valueToVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        valueToVisibility = Visibility.Visible;
                    }
                }
                return modificationTime;
            }

            set
            {
                modificationTime = value;
                NotifyPropertyChanged("ModificationTime");
            }
        }

        public String ContainsOnDisk
        {
            get
            {
                return containsOnDisk;
            }
            set
            {
                containsOnDisk = value;
                NotifyPropertyChanged("ContainsOnDisk");
            }
        }

        public String TotalSizeOnDisk
        {
            get
            {
                return totalSizeOnDisk;
            }
            set
            {
                totalSizeOnDisk = value;
                NotifyPropertyChanged("TotalSizeOnDisk");
            }
        }

        public String TotalSize
        {
            get
            {
                // Has the same side effect on valueToVisibility as the ModificationTime getter.
                try {
                    if (totalSize != null) {
                        if (totalSize.Equals("Unknown")) {
                            valueToVisibility = Visibility.Collapsed;
                        } else {
                            valueToVisibility = Visibility.Visible;
                        }
                    }
                } catch {
                    valueToVisibility = Visibility.Collapsed;
                }
                return totalSize;
            }
            set
            {
                totalSize = value;
                NotifyPropertyChanged("TotalSize");
            }
        }

        public String TotalFileCounts
        {
            get
            {
                return totalFileCounts;
            }
            set
            {
                totalFileCounts = value;
                NotifyPropertyChanged("TotalFileCounts");
            }
        }

        public String TotalFolderCounts
        {
            get
            {
                return totalFolderCounts;
            }
            set
            {
                totalFolderCounts = value;
                NotifyPropertyChanged("TotalFolderCounts");
            }
        }
        public String FirstHeaderText
        {
            get
            {
                return firstHeaderText;
            }
            set
            {
                firstHeaderText = value;
                NotifyPropertyChanged("FirstHeaderText");
            }
        }
        public String SecondHeaderText
        {
            get
            {
                return secondHeaderText;
            }
            set
            {
                secondHeaderText = value;
                NotifyPropertyChanged("SecondHeaderText");
            }
        }
        public String ImageSource
        {
            get
            {
                return imageSource;
            }
            set
            {
                imageSource = value;
                NotifyPropertyChanged("ImageSource");
            }
        }
        public String FilesDescription
        {
            get
            {
                return filesDescription;
            }
            set
            {
                filesDescription = value;
                NotifyPropertyChanged("FilesDescription");
            }
        }

        public Visibility ValueToVisibility
        {
            get
            {
                return valueToVisibility;
            }
            set
            {
                valueToVisibility = value;
                NotifyPropertyChanged("ValueToVisibility");
            }
        }

        public Visibility RootPropertyPageVisibility
        {
            get
            {
                return rootPropertyPageVisibility;
            }
            set
            {
                rootPropertyPageVisibility = value;
                NotifyPropertyChanged("RootPropertyPageVisibility");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means a handler removed between the check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Constructor for Root propertypage user control
        /// </summary>
        /// <param name="filepath">Selected File path</param>
        /// <param name="binder">Which directory the Directory belongs to</param>
        /// <param name="userControl">User Control for the Root Property page</param>
        public RootUserControlViewModel(String filepath, String binder, RootUserControl userControl)
        {
            try
            {

                this.binder = binder;
                this.Filepath = filepath;
                this.RootUserControl = userControl;
                rootPropertyPageVisibility = Visibility.Visible;

                //Background worker initialization 
                filrInfoDetailsItems = new FilrLib.FilrInfoDetails();
                // Stays null until the completion handler reads the library items.
                fileInfoItems = null;

                BackgroundWorker bgw = new BackgroundWorker();
                bgw.DoWork += (object obj, DoWorkEventArgs e) =>
                {
                    // Filepath and binder are assigned above, before the worker starts, so the
                    // worker reads their final values.
                    this.bgwRoot_DoWork(this.Filepath, binder);

                };
                bgw.RunWorkerAsync();
                bgw.RunWorkerCompleted += bgwRoot_RunWorkerCompleted;

            }
            catch (Exception e)
            {
                _log.Error("Exception RootUserControlViewModel(.[{0}].):[{1}]", filepath, e.ToString());
            }
        }

        /// <summary>
        /// Function to render the view elements, when the back ground worker completes the function.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Event arguments associated with the completion of the background worker</param>
        void bgwRoot_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Queues the update onto the control's UI thread, where DataContext and the bound
                // values must be changed.
                this.RootUserControl.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // ImageSource receives the directory text itself, not an image path.
                    imageSource = binder;
                    fileInfoItems = filrInfoDetailsItems.GetFileInfoItems;

                    if (!binder.Equals(FilrLib.FilrStrings.NetFoldersString))
                    {
                        // Each iteration overwrites the previous one, so with several items the
                        // last item's size and time are shown. DiskSpaceSize is shown as its raw
                        // ToString text, with no unit.
                        // With no items the time and size stay null, and their values show blank.
                        if (fileInfoItems != null)
                            foreach (FilrLib.LibraryItems library in fileInfoItems)
                            {
                                totalSize = library.libraryInfoItems.DiskSpaceSize.ToString();
                                modificationTime = library.libraryInfoItems.ModificationTime.ToString();
                            }
                    }
                    else
                    {
                        // The worker fetches no library data for net folders, so both values are
                        // fixed as Unknown and the value rows are collapsed directly.
                        totalSize = "Unknown";
                        modificationTime = "Unknown";
                        valueToVisibility = Visibility.Collapsed;
                    }

                    if (modificationTime != null && modificationTime.Contains("1969"))
                    {
                        // The replacement is the current local time on a 12-hour clock with the
                        // culture's AM/PM designator.
                        modificationTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt");
                    }
                    // The fields above, and those the worker filled, were written directly, with no
                    // change notifications.
                    // Assigning DataContext last makes every binding read the getters once, so
                    // this must stay after all fields are set.
                    this.RootUserControl.DataContext = this;
                    // Set through the property after DataContext is assigned, so the binding
                    // receives the change notification.
                    RootPropertyPageVisibility = Visibility.Collapsed;
                }));

            }
            catch (Exception exc)
            {
                _log.Error("Exception RootUserControlViewModel::bgw_DoWork(.[{0}].):[{1}]", Filepath, exc.ToString());
            }
        }

        /// <summary>
        /// Function to get the details of the selected folder through FilrClientEntry.GetFileInfoDetails
        /// </summary>
        /// <param name="filepath">Selected File path</param>
        /// <param name="binder">Which directory the Directory belongs to</param>
        void bgwRoot_DoWork(String filepath, String binder)
        {
            try
            {
                _model = FilrClientEntry.Instance;

                if (!binder.Equals(FilrLib.FilrStrings.NetFoldersString))
                {
                    // The out argument replaces filrInfoDetailsItems. A false result is only
                    // logged, and the completion handler still reads whatever that object then
                    // holds.
                    bool result = _model.GetFileInfoDetails(binder, false, out filrInfoDetailsItems);


                    if (!result)
                    {
                        _log.Error("FilrClientEntry::GetFileInfoDetails(.[{0}].) failed", filepath);
                    }
                }

                string backendPath;
                // Counts and sizes are taken from the backend location, not the merged view
                // path shown in Explorer. A failed conversion is only logged, and the branch
                // below then depends on whether backendPath names an existing directory.
                bool converted = FilrAPILib.FilrAPI.ConvertMergedViewPathtoBackendPath(Filepath, out backendPath);
                if (!converted)
                {
                    _log.Error("FilrAPI::ConvertMergedViewPathtoBackendPath (.[{0}].) failed", Filepath);
                }

                if (System.IO.Directory.Exists(backendPath))
                {
                    int fileCount = 0;
                    int folderCount = 0;

                    // This whole-tree scan runs on the worker thread, and an exception from it is
                    // logged by the catch below.
                    string[] files = System.IO.Directory.GetFiles(backendPath, "*.*", System.IO.SearchOption.AllDirectories);
                    // Adds up the bytes of every file in the tree, desktop.ini included. For files
                    // of 100, 200 and 300 bytes plus a 50-byte desktop.ini, this reaches 650 while
                    // fileCount below ends at 3.
                    long sizeOnDisk = 0;
                    foreach (string file in files)
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(file);
                        sizeOnDisk += fileInfo.Length;
                    }

                    var filesEnumerable = System.IO.Directory.EnumerateFiles(backendPath, "*.*", System.IO.SearchOption.AllDirectories);
                    foreach (var file in filesEnumerable)
                    {
                        // This is a substring test on the full path, so any path that contains
                        // that text anywhere, including in a folder name, is left out of the
                        // count.
                        if (!file.Contains("desktop.ini"))
                            fileCount++;
                    }

                    // Counts every subdirectory at any depth, but not backendPath itself. For a
                    // folder holding two subfolders, the text becomes 2 followed by the folders
                    // word.
                    var folderEnumerable = System.IO.Directory.EnumerateDirectories(backendPath, "*.*", System.IO.SearchOption.AllDirectories);
                    foreach (var folder in folderEnumerable)
                    {
                        folderCount++;                          
                    }
                    totalFolderCounts = folderCount.ToString() + " " + Resources.StringFolders;
                    totalFileCounts = fileCount.ToString() + " " + Resources.StringFiles;
                    // A raw byte count with no unit, while the branch for a missing folder uses
                    // the text 0.00.
                    totalSizeOnDisk = sizeOnDisk.ToString();
                }
                else
                {
                    totalSizeOnDisk = "0.00";
                    totalFolderCounts = "0 " + Resources.StringFolders;
                    totalFileCounts = "0 " + Resources.StringFiles;
                }

                // Raised from the worker thread before DataContext is assigned, and the completion
                // handler sets the same value again on the UI thread.
                RootPropertyPageVisibility = Visibility.Collapsed;

            }
            catch (Exception e)
            {
                // Any exception, including one from the tree walk, leaves the fields not yet
                // written at null, which the bindings then show blank.
                _log.Error("Exception RootUserControlViewModel::bgw_DoWork(.[{0}].):[{1}]", filepath, e.ToString());
            }
        }

        /// <summary>
        /// Static, so it is initialised before any instance uses it, even though it is declared
        /// last.
        /// </summary>
        private static readonly FilrLog.IFilrLog _log = FilrLog.FilrLogManager.GetLogger(typeof(RootUserControlViewModel));
    }
}
