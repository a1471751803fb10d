using System.ComponentModel;

namespace CaltaTor.MicomTool.Update.Controller.State.Execution
{
    /// <summary>
    /// The progress dialog of a resumed installation is opening; the privileged install server is started next.
    /// </summary>
    public class StartingToResumeUpdates : AbstractUpdateControllerStateBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StartingToResumeUpdates"/> class.
        /// </summary>
        public StartingToResumeUpdates()
            : base()
        {
        }

        internal override void HandleShownUpdateProgress(IUpdateControllerContext context)
        {
            context.State = new StartingPrivilegedInstallServerForResume();
            context.InstallClient.Start();

            try
            {
                PrivilegedInstallClient.StartServerProcess();
            }
            catch (Win32Exception ex)
            {
                context.State = new CancelingToResume();
                CancelDownloadAndInstall(ex.NativeErrorCode);
                context.Gui.HideUpdateProgress();
            }
        }
    }
}
