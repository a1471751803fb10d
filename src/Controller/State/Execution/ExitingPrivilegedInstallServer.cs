using CaltaTor.MicomTool.Update.Controller.State.BeforeReception;

namespace CaltaTor.MicomTool.Update.Controller.State.Execution
{
    /// <summary>
    /// The run is over and the privileged install server was asked to exit; the result is shown once it has.
    /// </summary>
    public class ExitingPrivilegedInstallServer : AbstractUpdateControllerStateBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitingPrivilegedInstallServer"/> class.
        /// </summary>
        public ExitingPrivilegedInstallServer()
        {
        }

        internal override void HandleTerminatedServer(IUpdateControllerContext context)
        {
            PrivilegedInstallClient.Exit();
            context.State = new CompletedUpdate();
            ShowUpdateResult(context);
        }
    }
}
