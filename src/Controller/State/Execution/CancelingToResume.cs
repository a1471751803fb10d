using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Controller.State.AfterReception;

namespace CaltaTor.MicomTool.Update.Controller.State.Execution {
    /// <summary>
    ///     Cancelling to resume installation.
    /// </summary>
    public class CancelingToResume : AbstractUpdateControllerStateBase {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CancelingToResume" /> class.
        /// </summary>
        public CancelingToResume() {
        }

        /// <summary>
        /// Once the progress view is hidden after a resume cancel, the controller goes back to
        /// waiting for resume.
        /// </summary>
        internal override void HandleHidUpdateProgress(IUpdateControllerContext context) {
            context.State = new ReadyForResuming();

            PrivilegedInstallClient.Exit();

            // The execution right has to be given up last, after the privileged client exits, so
            // another run cannot start while it is still up.
            UpdateManagerEnvironment.ExecutionRight.ReleaseMutex();
        }
    }
}
