using System.Collections.ObjectModel;

namespace CaltaTor.MicomTool.Update.Controller.State.AfterReception {
    /// <summary>
    /// A class to represent the state in which updates was received and the update history list is reviewed.
    /// </summary>
    public class ReviewingHistory : AbstractAfterReceptionBase {
        /// <summary>
        /// Constructs an instance of the ReviewingHistory class that represents the state in which the update history list is reviewed.
        /// </summary>
        public ReviewingHistory() {
        }

        /// <summary>
        /// Handles the execution event to copy update entity of history list.
        /// </summary>
        /// <param name="context">
        /// The update controller context.
        /// </param>
        /// <param name="paths">
        /// companion files displayed on the table in order to selected currently.
        /// </param>
        internal override void HandleUpdateHistoryTableCopying(IUpdateControllerContext context, ReadOnlyCollection<string> paths) {
            // The given paths are acted on only while the history list is shown; other states use
            // the base handling.
            CopyDownloadedFiles(context, paths);
        }

        /// <summary>
        /// Handles the execution event to delete update entity of history list.
        /// </summary>
        /// <param name="context">
        /// The update controller context.
        /// </param>
        /// <param name="paths">
        /// companion files displayed on the table in order to selected currently.
        /// </param>
        internal override void HandleUpdateHistoryTableDeleting(IUpdateControllerContext context, ReadOnlyCollection<string> paths) {
            // Deletion of downloaded files is allowed only in this state, through the shared base
            // helper.
            DeleteDownloadedFiles(context, paths);
        }
    }
}
