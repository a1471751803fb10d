using System;

namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// What was executed for an update.
    /// </summary>
    [Flags]
    public enum ExecutionTypes
    {
        /// <summary>
        /// Nothing was executed.
        /// </summary>
        None = 0,
        /// <summary>
        /// The download was executed.
        /// </summary>
        Download = 1,
        /// <summary>
        /// The installation was executed.
        /// </summary>
        Install = 2
    }
}
