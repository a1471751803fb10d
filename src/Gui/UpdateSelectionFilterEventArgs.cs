using System;

namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// Carries the device filter to select updates by; an empty name means all updates.
    /// </summary>
    public class UpdateSelectionFilterEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the name of the device filter; empty for all updates.
        /// </summary>
        public string FilterName { get; set; }
    }
}
