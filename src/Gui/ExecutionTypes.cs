using System;

namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// What was executed for an update.
    /// </summary>
    [Flags]
    public enum ExecutionTypes
    {
        None = 0,
        Download = 1,
        Install = 2
    }
}
