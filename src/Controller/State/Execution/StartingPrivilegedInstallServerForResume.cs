/*
 * Controller state while the privileged install server starts up to resume an execution. It waits
 * for the server to report that it began or that it terminated. When the server has begun, it
 * continues with the next pending download, or with the next install if no download is pending.
 * When the server has terminated, it moves to CancelingToResume, shows the privilege-escalation
 * failure, and hides the progress view.
 */
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Messaging;


namespace CaltaTor.MicomTool.Update.Controller.State.Execution
{
    public class StartingPrivilegedInstallServerForResume : AbstractUpdateControllerStateBase
    {
        public StartingPrivilegedInstallServerForResume()
            : base()
        {
        }


        internal override void HandleBegunServer(IUpdateControllerContext context)
        {
            UpdateEntity entity = context.ExecutingEntities.NextDownload;

            // Downloads come first: a null NextDownload means nothing is left to download, so
            // execution goes on to installing.
            if (entity != null)
            {
                context.State = new Execution.DownloadingUpdates();
                Download(context, entity);
            }
            else
            {
                context.State = new Execution.InstallingUpdates();
                Install(context,context.ExecutingEntities.NextInstall);
            }
        }


        internal override void HandleTerminatedServer(IUpdateControllerContext context)
        {
            // The state is set to CancelingToResume before the error dialog is shown, so actions
            // taken while the dialog is open are handled as canceling.
            context.State = new Execution.CancelingToResume();
            GuiController.ShowErrorMessage(LibraryMessage.GetMessageBody(LibraryMessageNumbers.ExecutionPrivilegeEscalationFailed),
                                           LibraryMessage.GetMessageTitle(LibraryMessageNumbers.ExecutionPrivilegeEscalationFailed));
            context.Gui.HideUpdateProgress();
        }
    }
}
