using System.Collections.ObjectModel;

namespace CaltaTor.MicomTool.Update.Controller.State.AfterReception {
    /// <summary>
    /// A class to represent the state in which updates was received and the update candidate list is hidden.
    /// </summary>
    public class ReviewingHiddenUpdates : AbstractAfterReceptionBase {
        /// <summary>
        /// Constructs an instance of the ReviewingHiddenUpdates class that represents the state in which the update candidate list is hidden.
        /// </summary>
        public ReviewingHiddenUpdates() {
        }

        /// <summary>
        /// Handles the event in which the row of update candidate table was selected.
        /// </summary>
        /// <param name="context">
        /// The update controller context.
        /// </param>
        /// <param name="selectedItems">
        /// item displayed on the table selected currently.
        /// </param>
        internal override void HandleUpdateCatalogTableSelectedItemsChanged(IUpdateControllerContext context, ReadOnlyCollection<string> selectedItems) {
            // Reselects the updates during the state in which the update candidate list is hidden.
            context.HiddenEntities.Select(selectedItems);
        }

        /// <summary>
        /// Handles the event in which the command to restore the hidden update was executed.
        /// </summary>
        /// <param name="context">
        /// The update controller context.
        /// </param>
        internal override void HandleUpdateCatalogTableRestoringHiddenItem(IUpdateControllerContext context) {
            // Restoring is handled only in this state; in other states the command is left to the
            // base class.
            RestoreHiddenUpdateEntity(context);
        }
    }
}
