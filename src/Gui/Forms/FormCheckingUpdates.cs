using System.Drawing;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms
{
    /// <summary>
    /// Shown while the updates are checked; the code that checks closes it.
    /// </summary>
    public class FormCheckingUpdates : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FormCheckingUpdates"/> class.
        /// </summary>
        public FormCheckingUpdates()
        {
            this.Text = Resources.UpdateManager;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(320, 70);
            this.Padding = new Padding(12);
            this.Controls.Add(new ProgressBar { Dock = DockStyle.Bottom, Style = ProgressBarStyle.Marquee });
            this.Controls.Add(new Label { Dock = DockStyle.Top, Text = Resources.AutoUpdateNotifyIconChecking });
        }
    }
}
