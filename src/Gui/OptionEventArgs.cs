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

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionEventArgs"/> class with the accepted options.
        /// </summary>
        public OptionEventArgs(ReadOnlyCollection<OptionItem> items)
        {
            this.items = items;
        }

        /// <summary>
        /// Gets the options the user accepted, one for each category.
        /// </summary>
        public ReadOnlyCollection<OptionItem> Items
        {
            get { return this.items; }
        }
    }
}
