using System;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// Carries the progress of a download for <see cref="UpdateEntity.ChangedDownloadProgress"/>.
    /// </summary>
    public class UpdateEntityChangedDownloadProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the bytes downloaded so far.
        /// </summary>
        public long DownloadedSize { get; set; }

        /// <summary>
        /// Gets or sets the progress in percent.
        /// </summary>
        public int PercentageProgress { get; set; }
    }
}
