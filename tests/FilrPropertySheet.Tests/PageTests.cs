/*
 * Tests that a user's avatar reaches the share panel's picture box and that the property page is
 * offered only for files inside the sync folder. Each test gets its own temporary folder, created
 * in the constructor and deleted in Dispose. Environment variables point the code under test at
 * that folder before any of it runs.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FilrClientLib;
using Xunit;

namespace FilrPropertySheet.Tests
{
    // WinForms needs a display: run under xvfb-run.
    public class PageTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format (32 hex digits) gives every test instance a folder of its own, so
        /// runs never share files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "filr-tests-" + Guid.NewGuid().ToString("N"));

        public PageTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The recursive delete also removes the subfolders and files the tests create.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void AvatarLoaderPutsTheUsersAvatarIntoThePanel()
        {
            // The unusual 3 by 2 size lets the final assertion recognise this exact image.
            using (Bitmap avatar = new Bitmap(3, 2))
            {
                avatar.Save(Path.Combine(_folder, "alice.png"), ImageFormat.Png);
            }
            // This sets the variable for the whole process, and it is never reset afterwards.
            Environment.SetEnvironmentVariable("FILR_AVATARS", _folder);
            FilrClientEntry model = FilrClientEntry.Instance;
            SharePanel panel = new SharePanel();
            PictureBox picture = panel.Controls.OfType<PictureBox>().Single();

            new AsyncAvatarLoader(ref model, ref panel, "alice").Begin();
            // The loader hands the avatar back through this thread's message queue.
            DateTime deadline = DateTime.Now.AddSeconds(10);
            // The loop pumps messages until the image arrives or 10 seconds pass. If it times out,
            // Image is still null and the test fails.
            while (picture.Image == null && DateTime.Now < deadline)
            {
                Application.DoEvents();
            }

            Assert.Equal(new Size(3, 2), picture.Image.Size);
        }

        [Fact]
        public void FilePageShowsForAFileInsideTheSyncFolderOnly()
        {
            Environment.SetEnvironmentVariable("FILR_DIRECTORY", Path.Combine(_folder, "Filr"));
            string file = Path.Combine(FilrClientEntry.GetCurrentUserMyFilesDirectory(), "report.txt");
            string outside = Path.Combine(_folder, "outside.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "12345");
            File.WriteAllText(outside, "12345");

            FilrPropertyPage page = new FilrPropertyPage();
            // The Filr root, the My Files folder itself and a file outside them must all be
            // rejected.
            foreach (string path in new[] { FilrClientEntry.Instance.GetCurrentUserFilrDirectory(), FilrClientEntry.GetCurrentUserMyFilesDirectory(), outside })
            {
                // Passing the path as the message makes a failure name the path that was wrongly
                // accepted.
                Assert.False(page.CanShowPropertyPage(new FilrPropertySheet { SelectedItemPaths = new[] { path } }), path);
            }

            FilrPropertySheet sheet = new FilrPropertySheet { SelectedItemPaths = new[] { file } };
            Assert.True(page.CanShowPropertyPage(sheet));
            page.OnPropertyPageInitialised(IntPtr.Zero, sheet);
            string[] texts = page.Controls.OfType<Label>().Select(label => label.Text).ToArray();
            Assert.Contains("report.txt", texts);
            // "12345" is five ASCII characters, so File.WriteAllText writes 5 bytes.
            Assert.Contains("5 bytes", texts);
        }
    }
}
