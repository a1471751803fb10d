using System;
using System.Collections.ObjectModel;

namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// Carries the options the user accepted in the options dialog.
    /// </summary>
    public class OptionEventArgs : EventArgs
    {
        private readonly ReadOnlyCollection<OptionItem> items;

        public OptionEventArgs(ReadOnlyCollection<OptionItem> items)
        {
            this.items = items;
        }

        public ReadOnlyCollection<OptionItem> Items
        {
            get { return this.items; }
        }
    }
}
