using System.Drawing;
using System.Windows.Forms;

namespace FilrPropertySheet
{
    /// <summary>
    /// Panel that shows a sharer's avatar. AsyncAvatarLoader hands the avatar over once it is
    /// fetched.
    /// </summary>
    public class SharePanel : UserControl
    {
        private PictureBox pictureBoxAvatar;

        public SharePanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the given image in place of the current avatar.
        /// </summary>
        public void SetAvatar(Image avatar)
        {
            this.pictureBoxAvatar.Image = avatar;
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxAvatar = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAvatar)).BeginInit();
            this.SuspendLayout();
            this.pictureBoxAvatar.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxAvatar.Name = "pictureBoxAvatar";
            this.pictureBoxAvatar.Size = new System.Drawing.Size(48, 48);
            this.pictureBoxAvatar.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.Controls.Add(this.pictureBoxAvatar);
            this.Name = "SharePanel";
            this.Size = new System.Drawing.Size(48, 48);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAvatar)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
