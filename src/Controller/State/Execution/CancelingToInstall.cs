using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Controller.State.AfterReception;

namespace CaltaTor.MicomTool.Update.Controller.State.Execution {
    /// <summary>
    ///     Cancelling to install updates.
    /// </summary>
    public class CancelingToInstall : AbstractUpdateControllerStateBase {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CancelingToInstall" /> class.
        /// </summary>
        public CancelingToInstall() {
        }

        /// <summary>
        /// Hiding the progress view after an install cancel returns the controller to ready for
        /// download and install.
        /// </summary>
        internal override void HandleHidUpdateProgress(IUpdateControllerContext context) {
            context.State = new ReadyForDownloadingAndInstalling();

            PrivilegedInstallClient.Exit();

            // Released after the privileged client exits, so a new run cannot start while it is
            // still running.
            UpdateManagerEnvironment.ExecutionRight.ReleaseMutex();
        }
    }
}
