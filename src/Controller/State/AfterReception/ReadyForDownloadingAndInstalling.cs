/*
 * Handles the request to download and install while updates are ready. It first checks the
 * execution right and shows the MultipleExecution message if that check fails. It then checks for
 * administrator installation and creates the executing entities. If a FileModifyException occurs,
 * it releases the mutex and shows the exception's message. Otherwise it moves the context to
 * StartingToInstallUpdates and shows the progress view.
 */
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Controller.State.Execution;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Controller.State.AfterReception {
    /// <summary>
    ///     Ready for downloading and installing.
    /// </summary>
    public class ReadyForDownloadingAndInstalling : AbstractAfterReceptionBase {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ReadyForDownloadingAndInstalling" /> class.
        /// </summary>
        public ReadyForDownloadingAndInstalling() {
        }

        internal override void HandleDownloadingAndInstalling(IUpdateControllerContext context) {
            if (!HasExecutionRight) {
                GuiController.ShowErrorMessage(
                    LibraryMessage.GetMessageBody(LibraryMessageNumbers.MultipleExecution),
                    LibraryMessage.GetMessageTitle(LibraryMessageNumbers.MultipleExecution));
                return;
            }

            // When this check is false, the method returns without a message and the state stays
            // the same.
            if (CanInstallWithAdministratorPrivileges()) {
                try {
                    CreateExecutingEntities(context, true, true);
                } catch (FileModifyException ex) {
                    // The state does not advance on this path, so the mutex is released here.
                    // CancelingToInstall releases it the same way when it returns to this state.
                    UpdateManagerEnvironment.ExecutionRight.ReleaseMutex();

                    GuiController.ShowErrorMessage(ex.MessageBody, ex.MessageTitle);
                    return;
                }

                // The state is set before the progress view is shown.
                context.State = new StartingToInstallUpdates();
                context.Gui.ShowUpdateProgress();
            }
        }
    }
}
