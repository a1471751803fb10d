using System;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Configurations.Win32
{
    /// <summary>
    /// Asks the user for a user name and a password.
    /// </summary>
    public class PromptForCredential : IDisposable
    {
        private readonly Form form = new Form();
        private readonly Label labelMessage = new Label { Dock = DockStyle.Top, Height = 80 };
        private readonly TextBox textBoxUserName = new TextBox { Dock = DockStyle.Top, TabIndex = 0 };
        private readonly TextBox textBoxPassword = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true, TabIndex = 1 };

        /// <summary>
        /// Initializes a new instance of the <see cref="PromptForCredential"/> class.
        /// </summary>
        public PromptForCredential()
        {
            this.form.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.form.MaximizeBox = false;
            this.form.MinimizeBox = false;
            this.form.ShowInTaskbar = false;
            this.form.StartPosition = FormStartPosition.CenterParent;
            this.form.ClientSize = new Size(360, 230);
            this.form.Padding = new Padding(12);
            var ok = new Button { Text = Resources.ButtonOK, DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = Resources.ButtonCancel, DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28, TabIndex = 2 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            this.form.Controls.Add(buttons);
            this.form.Controls.Add(this.textBoxPassword);
            this.form.Controls.Add(new Label { Dock = DockStyle.Top, Text = Resources.PromptForCredentialPassword });
            this.form.Controls.Add(this.textBoxUserName);
            this.form.Controls.Add(new Label { Dock = DockStyle.Top, Text = Resources.PromptForCredentialUserName });
            this.form.Controls.Add(this.labelMessage);
            this.form.AcceptButton = ok;
            this.form.CancelButton = cancel;
        }

        /// <summary>
        /// Shows the dialog; on OK the user name and the password hold what the user entered.
        /// </summary>
        /// <param name="owner">The window that owns the dialog.</param>
        /// <param name="targetName">The server that asks for the credential.</param>
        /// <param name="title">The caption of the dialog.</param>
        /// <param name="message">The text of the dialog.</param>
        /// <param name="userName">The user name to show first, and the one entered.</param>
        /// <param name="password">The password entered.</param>
        public DialogResult ShowCredentialDialog(IWin32Window owner, string targetName, string title, string message, ref string userName, ref SecureString password)
        {
            this.form.Text = title;
            this.labelMessage.Text = message;
            this.textBoxUserName.Text = userName;
            DialogResult result = this.form.ShowDialog(owner);
            if (result == DialogResult.OK)
            {
                userName = this.textBoxUserName.Text;
                password = new SecureString();
                foreach (char c in this.textBoxPassword.Text)
                {
                    password.AppendChar(c);
                }
                password.MakeReadOnly();
            }
            return result;
        }

        /// <summary>
        /// Releases the dialog.
        /// </summary>
        public void Dispose()
        {
            this.form.Dispose();
        }
    }
}
