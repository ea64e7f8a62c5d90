/*
 * Decides whether a property-sheet tab appears for the selected folder and, if so, hosts a WPF
 * control in it. The constructor sets the tab title from a cached branding XML file when that file
 * exists, and otherwise from a resource string. CanShowPropertyPage and OnPropertyPageInitialised
 * each take the first selected path and run ValidateFilrPath. That method compares the path,
 * ignoring case, with five per-user directories and records which one matched in isRoot and
 * directoryName. OnPropertyPageInitialised then places ParentUserControl for the top directory, or
 * RootUserControl for the other four, inside an ElementHost that it adds to the page.
 */
using FilrClientLib;
using FilrPropertySheet.Properties;
using ShellExtensions.PropertySheet;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms.Integration;
using System.Xml;

namespace FilrPropertySheet
{
    public class RootPropertyPage : PropertyPage
    {

        /// <summary>
        /// ValidateFilrPath writes this as a side effect, and it is true only for the user's top
        /// directory. A path that matches nothing leaves this field and directoryName as an earlier
        /// call set them, but both callers stop early in that case.
        /// </summary>
        private bool isRoot = false;
        private directory directoryName;
        /// <summary>
        /// Bridges Windows Forms and WPF: the chosen user control becomes its Child. It is sized in
        /// the constructor and resized for the top directory.
        /// </summary>
        ElementHost elhost;
        private IContainer components = null;
        public string filePath { get; set; }
        public string fileName { get; set; }

        /// <summary>
        /// Constructor for Root Proertypage, where the control is initialized
        /// </summary>
        public RootPropertyPage()
        {
            InitializeComponent();
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            string cacheLocation = appDataPath + @"\Novell\Filr\Cache\Branding";
            string xmlFile = cacheLocation + @"\FilrBranding.xml";
            try
            {
                // A missing file, a load error or a file without a CompanyName element all end
                // with the resource title. The node list indexer returns null when no element
                // exists, and reading InnerText on null throws into the catch below.
                if (File.Exists(xmlFile))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(xmlFile);
                    XmlNodeList companyNames = xmlDoc.GetElementsByTagName("CompanyName");
                    String xmlCompany = companyNames[0].InnerText;
                    // Only the first CompanyName element is used, and its text gets the suffix
                    // after a space.
                    PageTitle = xmlCompany + " Filr";
                }
                else
                {
                    this.PageTitle = Resources.TabText;
                }
            }
            catch
            {
                this.PageTitle = Resources.TabText;
            }
            // Created in the constructor so both property-page callbacks share one host instance.
            elhost = new ElementHost();
            elhost.Size = new System.Drawing.Size(350, 420);
        }

        /// <summary>
        /// Filr Property OnPropertyPageInitialised function to host the user control matching the selected directory
        /// </summary>
        /// <param name="parentHandle">Handle of the parent window</param>
        /// <param name="parent">Parent property sheet</param>
        protected override void OnPropertyPageInitialised(IntPtr parentHandle, PropertySheet parent)
        {
            // First throws when nothing is selected, and when several items are selected only the
            // first one is examined.
            filePath = parent.SelectedItemPaths.First();
            fileName = Path.GetFileName(filePath);
            // Run again here because the branch below relies on isRoot and directoryName
            // describing this path, not a path from an earlier call.
            if (!ValidateFilrPath())
                return;

            if (isRoot)
            {

                ParentUserControl userControl = new ParentUserControl(filePath, isRoot);
                elhost.Size = new System.Drawing.Size(340, 450);
                elhost.Child = userControl;
            }

            else
            {
                // The enum member name is passed as text, and RootUserControl compares it with its
                // own string constants to pick the headers and icon.
                RootUserControl userControl = new RootUserControl(filePath, isRoot, directoryName.ToString());
                elhost.Child = userControl;
            }
            this.Controls.Add(elhost);
        }

        /// <summary>
        /// Filr Property CanShowPropertyPage function to determine whether the property page can be loaded or not
        /// </summary>
        /// <param name="parent">Parent property sheet</param>
        /// <returns></returns>
        protected override bool CanShowPropertyPage(PropertySheet parent)
        {
            bool result = false;
            if (parent != null)
            {
                filePath = parent.SelectedItemPaths.First();
                fileName = Path.GetFileName(filePath);
                if (ValidateFilrPath())
                    result = true;

            }
            return result;
        }

        /// <summary>
        /// Function used to find the directory associated with the selected file path
        /// </summary>
        private bool ValidateFilrPath()
        {
            bool entryResult = false;
            // Each branch lowercases both sides, so a path that differs only in case still
            // matches. The first match wins, and later directories are not queried.
            if (filePath.ToLower().Equals(FilrClientEntry.Instance.GetCurrentUserFilrDirectory().ToLower()))
            {
                entryResult = true;
                isRoot = true;
                directoryName = directory.isRoot;
            }
            else if (filePath.ToLower().Equals(FilrClientEntry.GetCurrentUserMyFilesDirectory().ToLower()))
            {
                entryResult = true;
                isRoot = false;
                directoryName = directory.my_files;
            }
            else if (filePath.ToLower().Equals(FilrClientEntry.GetCurrentUserNetFoldersDirectory().ToLower()))
            {
                entryResult = true;
                isRoot = false;
                directoryName = directory.net_folders;
            }
            else if (filePath.ToLower().Equals(FilrClientEntry.GetCurrentUserPublicDirectory().ToLower()))
            {
                entryResult = true;
                isRoot = false;
                directoryName = directory.public_folders;
            }
            else if (filePath.ToLower().Equals(FilrClientEntry.GetCurrentUserSharedWithMeDirectory().ToLower()))
            {
                entryResult = true;
                isRoot = false;
                directoryName = directory.shared_with_me;
            }
            else
            {
                entryResult = false;
            }
            return entryResult;
        }

        /// <summary>
        /// Filr Property dispose function to release the components
        /// </summary>
        /// <param name="disposing">Is specified or not</param>
        /// 
        protected override void Dispose(bool disposing)
        {
            // Disposes only components here; the hosted control is released by the base class
            // through the page's control collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        /// 
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RootPropertyPage";
            this.Size = new System.Drawing.Size(377, 430);
            this.ResumeLayout(false);
        }

        #endregion

    }

}
