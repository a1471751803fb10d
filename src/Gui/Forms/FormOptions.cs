using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms
{
    /// <summary>
    /// Lets the user choose, for each category, what a background check does with its updates.
    /// </summary>
    public class FormOptions : Form
    {
        private readonly List<string> categories = new List<string>();
        private readonly List<ComboBox> actions = new List<ComboBox>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FormOptions"/> class with a choice for each category of the options.
        /// </summary>
        public FormOptions(ReadOnlyCollection<OptionItem> option)
        {
            this.Text = Resources.UpdateManager;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(12) };
            foreach (OptionItem item in option)
            {
                // The choices are in the order of AutoUpdateActionChoice.
                var action = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
                action.Items.AddRange(new object[] { Resources.FormOptionsDoNothing, Resources.FormOptionsNotifyOnly, Resources.FormOptionsDownloadAndNotify });
                action.SelectedIndex = (int)item.Action;
                table.Controls.Add(new Label { Text = item.Category, AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(action);
                this.categories.Add(item.Category);
                this.actions.Add(action);
            }
            var ok = new Button { Text = Resources.ButtonOK, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = Resources.ButtonCancel, DialogResult = DialogResult.Cancel };
            table.Controls.Add(ok);
            table.Controls.Add(cancel);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.Controls.Add(table);
        }

        /// <summary>
        /// Gets the options as the user left them.
        /// </summary>
        public ReadOnlyCollection<OptionItem> Option
        {
            get
            {
                var items = new List<OptionItem>();
                for (int i = 0; i < this.categories.Count; i++)
                {
                    items.Add(new OptionItem { Category = this.categories[i], Action = (AutoUpdateActionChoice)this.actions[i].SelectedIndex });
                }
                return new ReadOnlyCollection<OptionItem>(items);
            }
        }
    }
}
