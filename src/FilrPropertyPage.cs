using FilrAPILib;
using FilrClientLib;
using FilrPropertySheet.Properties;
using ShellExtensions.PropertySheet;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace FilrPropertySheet
{
    /// <summary>
    /// Explorer property page for the files inside the sync folder. It shows the file's name, size
    /// and times. The sync folder and its area folders get RootPropertyPage instead.
    /// </summary>
    public class FilrPropertyPage : PropertyPage
    {
        private static readonly FilrLog.IFilrLog _log = FilrLog.FilrLogManager.GetLogger(typeof(FilrPropertyPage));
        private IContainer components = null;
        private Label lblFileName;
        private Label lblFileNameValue;
        private Label lblSize;
        private Label lblSizeValue;
        private Label lblCreated;
        private Label lblCreatedValue;
        private Label lblModified;
        private Label lblModifiedValue;
        public string filePath { get; set; }

        /// <summary>
        /// Constructor for the file property page, where the control is initialized
        /// </summary>
        public FilrPropertyPage()
        {
            InitializeComponent();
            this.PageTitle = Resources.FilrSpace;
            this.lblFileName.Text = Resources.FileName;
            this.lblSize.Text = Resources.Size;
            this.lblCreated.Text = Resources.Created;
            this.lblModified.Text = Resources.Modified;
        }

        /// <summary>
        /// Filr Property OnPropertyPageInitialised function to show the details of the selected file
        /// </summary>
        /// <param name="parentHandle">Handle of the parent window</param>
        /// <param name="parent">Parent property sheet</param>
        protected override void OnPropertyPageInitialised(IntPtr parentHandle, PropertySheet parent)
        {
            filePath = parent.SelectedItemPaths.First();
            // The details are read from the backend location, not the merged view path shown in
            // Explorer. Without one, the values stay empty.
            string backendPath;
            if (!FilrAPI.ConvertMergedViewPathtoBackendPath(filePath, out backendPath))
            {
                _log.Error("FilrAPI::ConvertMergedViewPathtoBackendPath (.[{0}].) failed", filePath);
                return;
            }
            FileInfo fileInfo = new FileInfo(backendPath);
            this.lblFileNameValue.Text = fileInfo.Name;
            this.lblSizeValue.Text = fileInfo.Length + " " + Resources.SizeInBytes;
            this.lblCreatedValue.Text = fileInfo.CreationTime.ToString();
            this.lblModifiedValue.Text = fileInfo.LastWriteTime.ToString();
        }

        /// <summary>
        /// Filr Property CanShowPropertyPage function: the page is shown for a file below the sync
        /// folder
        /// </summary>
        /// <param name="parent">Parent property sheet</param>
        /// <returns></returns>
        protected override bool CanShowPropertyPage(PropertySheet parent)
        {
            bool result = false;
            if (parent != null)
            {
                // As in RootPropertyPage, only the first selected item counts, and both sides are
                // lower-cased.
                filePath = parent.SelectedItemPaths.First();
                string filrDirectory = FilrClientEntry.Instance.GetCurrentUserFilrDirectory().ToLower();
                result = File.Exists(filePath)
                    && filePath.ToLower().StartsWith(filrDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
            }
            return result;
        }

        /// <summary>
        /// Filr Property dispose function to release the components
        /// </summary>
        /// <param name="disposing">Is specified or not</param>
        protected override void Dispose(bool disposing)
        {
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
        private void InitializeComponent()
        {
            this.lblFileName = new System.Windows.Forms.Label();
            this.lblFileNameValue = new System.Windows.Forms.Label();
            this.lblSize = new System.Windows.Forms.Label();
            this.lblSizeValue = new System.Windows.Forms.Label();
            this.lblCreated = new System.Windows.Forms.Label();
            this.lblCreatedValue = new System.Windows.Forms.Label();
            this.lblModified = new System.Windows.Forms.Label();
            this.lblModifiedValue = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.lblFileName.AutoSize = true;
            this.lblFileName.Location = new System.Drawing.Point(10, 15);
            this.lblFileName.Name = "lblFileName";
            this.lblFileNameValue.AutoSize = true;
            this.lblFileNameValue.Location = new System.Drawing.Point(120, 15);
            this.lblFileNameValue.Name = "lblFileNameValue";
            this.lblSize.AutoSize = true;
            this.lblSize.Location = new System.Drawing.Point(10, 40);
            this.lblSize.Name = "lblSize";
            this.lblSizeValue.AutoSize = true;
            this.lblSizeValue.Location = new System.Drawing.Point(120, 40);
            this.lblSizeValue.Name = "lblSizeValue";
            this.lblCreated.AutoSize = true;
            this.lblCreated.Location = new System.Drawing.Point(10, 65);
            this.lblCreated.Name = "lblCreated";
            this.lblCreatedValue.AutoSize = true;
            this.lblCreatedValue.Location = new System.Drawing.Point(120, 65);
            this.lblCreatedValue.Name = "lblCreatedValue";
            this.lblModified.AutoSize = true;
            this.lblModified.Location = new System.Drawing.Point(10, 90);
            this.lblModified.Name = "lblModified";
            this.lblModifiedValue.AutoSize = true;
            this.lblModifiedValue.Location = new System.Drawing.Point(120, 90);
            this.lblModifiedValue.Name = "lblModifiedValue";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.lblFileNameValue);
            this.Controls.Add(this.lblSize);
            this.Controls.Add(this.lblSizeValue);
            this.Controls.Add(this.lblCreated);
            this.Controls.Add(this.lblCreatedValue);
            this.Controls.Add(this.lblModified);
            this.Controls.Add(this.lblModifiedValue);
            this.Name = "FilrPropertyPage";
            this.Size = new System.Drawing.Size(377, 430);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }

}
