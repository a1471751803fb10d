using CaltaTor.MicomTool.Update.Entity;

namespace CaltaTor.MicomTool.Update.Controller.State.Execution {
    /// <summary>
    /// A class to represent the state that will start to download updates when the Run command has been execute.
    /// </summary>
    public class StartingToDownloadUpdates : AbstractUpdateControllerStateBase {
        /// <summary>
        /// Constructs an instance of the StartingToDownloadUpdates class.
        /// </summary>
        public StartingToDownloadUpdates() {
        }

        /// <summary>
        /// Handles the event for display update progress.
        /// </summary>
        /// <param name="context">
        /// The update controller context.
        /// </param>
        /// <seealso cref="Gui.GuiController.ShownUpdateProgress"/>
        internal override void HandleShownUpdateProgress(IUpdateControllerContext context) {
            // All pending downloads finish before any install starts; each download goes through
            // the downloading state.
            UpdateEntity nextDownload = context.ExecutingEntities.NextDownload;
            if (nextDownload != null) {
                context.State = new DownloadingUpdates();
                Download(context, nextDownload);
                return;
            }
            // The state is set before Install is called, so events raised during the install are
            // handled by the installing state.
            context.State = new InstallingUpdates();
            Install(context, context.ExecutingEntities.NextInstall);
        }
    }
}
