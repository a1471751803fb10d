/*
 * Builds in code a fixed-size, centred dialog with no designer file. Its title and text come from
 * the library's message table, and its Yes and No labels come from the resources.
 */
using System.Drawing;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms
{
    /// <summary>
    /// Asks the user's consent to install with administrator rights; Yes means consent.
    /// </summary>
    public class FormRequireAdministrator : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FormRequireAdministrator"/> class.
        /// </summary>
        public FormRequireAdministrator()
        {
            this.Text = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.ExecutionConfirmPrivilegeEscalation);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(400, 110);
            this.Padding = new Padding(12);
            // Setting DialogResult on each button makes ShowDialog close the form and return that
            // value on a click, so no click handlers are needed.
            var yes = new Button { Text = Resources.ButtonYes, DialogResult = DialogResult.Yes, Dock = DockStyle.Right };
            var no = new Button { Text = Resources.ButtonNo, DialogResult = DialogResult.No, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(yes);
            buttons.Controls.Add(no);
            // The Fill label is added before the Bottom panel, which puts it later in docking
            // order. It therefore takes only the space the 28-pixel button strip leaves.
            this.Controls.Add(new Label { Dock = DockStyle.Fill, Text = LibraryMessage.GetMessageBody(LibraryMessageNumbers.ExecutionConfirmPrivilegeEscalation) });
            this.Controls.Add(buttons);
            // Enter answers Yes and Escape answers No. Closing the window by its box gives Cancel,
            // so only an explicit Yes returns DialogResult.Yes.
            this.AcceptButton = yes;
            this.CancelButton = no;
        }
    }
}
