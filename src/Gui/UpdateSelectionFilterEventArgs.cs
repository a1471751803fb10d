using System;

namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// Carries the device filter to select updates by; an empty name means all updates.
    /// </summary>
    public class UpdateSelectionFilterEventArgs : EventArgs
    {
        public string FilterName { get; set; }
    }
}
