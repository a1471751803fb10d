using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Controller.State.BeforeReception
{
    /// <summary>
    /// A run has finished; its result is shown next.
    /// </summary>
    public class CompletedUpdate : AbstractBeforeReceptionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompletedUpdate"/> class.
        /// </summary>
        public CompletedUpdate()
        {
        }

        internal override void HandleShownUpdateResult(IUpdateControllerContext context)
        {
            // The result is shown on the window's thread, which took the execution right when the
            // run began.
            UpdateManagerEnvironment.ExecutionRight.ReleaseMutex();
        }
    }
}
