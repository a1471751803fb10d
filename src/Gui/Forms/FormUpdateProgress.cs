using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms
{
    /// <summary>
    /// Shows the progress of the downloads and the installations; Cancel asks to abort them.
    /// </summary>
    public class FormUpdateProgress : Form
    {
        private readonly Label labelTitle = new Label { Dock = DockStyle.Top, AutoEllipsis = true };
        private readonly Label labelTasks = new Label { Dock = DockStyle.Top };
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top };
        private readonly Button buttonCancel = new Button { Text = Resources.ButtonCancel, Dock = DockStyle.Bottom };

        /// <summary>
        /// Initializes a new instance of the <see cref="FormUpdateProgress"/> class.
        /// </summary>
        public FormUpdateProgress()
        {
            this.Text = Resources.UpdateManager;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(400, 120);
            this.Padding = new Padding(12);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelTasks);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelTitle);
            this.buttonCancel.Click += delegate
            {
                this.buttonCancel.Enabled = false;
                this.Aborting(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// Occurs when the user asks to abort.
        /// </summary>
        public event EventHandler Aborting = delegate { };

        /// <summary>
        /// Shows the progress of the download of an update.
        /// </summary>
        public void ShowDownloadProgress(string title, int progress, int completeTasks, int totalTasks)
        {
            this.show(Resources.FormUpdateProgressDownloading, title, Math.Max(0, Math.Min(100, progress)), completeTasks, totalTasks, Resources.FormUpdateProgressDownloadedTasks);
        }

        /// <summary>
        /// Shows that the download of an update is complete.
        /// </summary>
        public void ShowDownloadComplete(string title)
        {
            this.labelTitle.Text = string.Format(CultureInfo.CurrentUICulture, Resources.FormUpdateProgressDownloaded, title);
            this.progressBar.Value = 100;
        }

        /// <summary>
        /// Shows that the installation of an update begins.
        /// </summary>
        public void ShowInstallBeginning(string title, int completeTasks, int totalTasks)
        {
            this.show(Resources.FormUpdateProgressInstalling, title, this.progressBar.Value, completeTasks, totalTasks, Resources.FormUpdateProgressInstalledTasks);
        }

        /// <summary>
        /// Shows that the installation of an update is complete.
        /// </summary>
        public void ShowInstallComplete(string title, int completeTasks, int totalTasks)
        {
            this.show(Resources.FormUpdateProgressInstalled, title, 0 < totalTasks ? 100 * completeTasks / totalTasks : 100, completeTasks, totalTasks, Resources.FormUpdateProgressInstalledTasks);
        }

        private void show(string titleFormat, string title, int progress, int completeTasks, int totalTasks, string tasksFormat)
        {
            this.labelTitle.Text = string.Format(CultureInfo.CurrentUICulture, titleFormat, title);
            this.progressBar.Value = progress;
            this.labelTasks.Text = string.Format(CultureInfo.CurrentUICulture, tasksFormat, completeTasks, totalTasks);
        }
    }
}
