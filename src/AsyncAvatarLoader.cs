/*
 * Fetches one user's avatar image off the calling thread and hands it to a SharePanel. The
 * constructor wires a BackgroundWorker so that Load runs in the background and
 * LoadCompletedHandler runs afterwards, and Begin starts it. Load and the completion handler share
 * the image only through the _sharerAvatar field. Dispose only drops the worker reference.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace FilrPropertySheet
{
    public class AsyncAvatarLoader : IDisposable
    {
        private SharePanel _panel;
        private string _strID;
        private FilrClientLib.FilrClientEntry _model;
        private Image _sharerAvatar = null;
        private BackgroundWorker _worker;

        public AsyncAvatarLoader(ref FilrClientLib.FilrClientEntry model, ref SharePanel panel, string strID)
        {
            this._panel = panel;
            this._strID = strID;
            this._model = model;
            this._worker = new BackgroundWorker();
            this._worker.DoWork += new DoWorkEventHandler(this.Load);
            this._worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.LoadCompletedHandler);
        }

        public void Begin()
        {
            this._worker.RunWorkerAsync();
        }

        private void Load(object sender, DoWorkEventArgs e)
        {
            this._sharerAvatar = this._model.GetUserAvatar(this._strID, FilrAPILib.FilrAPI.AvatarImageOptions.AvatarDefaultImage);
        }

        /// <summary>
        /// If Begin was called on a UI thread, BackgroundWorker raises this on that thread, so
        /// SetAvatar touches the panel there. If GetUserAvatar threw or returned null, the field is
        /// still null and the panel keeps its current image.
        /// </summary>
        private void LoadCompletedHandler(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this._sharerAvatar != null)
            {
                this._panel.SetAvatar(this._sharerAvatar);
            }
        }

        public void Dispose()
        {
            this._worker = null;
        }
    }
}
