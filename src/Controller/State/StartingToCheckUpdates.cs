using System.Collections.ObjectModel;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Controller.State
{
    /// <summary>
    /// The foreground start: waits for the window, then checks for updates when this run gets the
    /// execution right.
    /// </summary>
    public class StartingToCheckUpdates : AbstractUpdateControllerStateBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StartingToCheckUpdates"/> class.
        /// </summary>
        public StartingToCheckUpdates()
            : base()
        {
        }

        internal override void HandleShownUpdateMangerWindow(IUpdateControllerContext context)
        {
            // Before reception only the selection, the history and the hidden updates can be used.
            context.Gui.ShowMenu(new ReadOnlyCollection<string>(context.AvailableFilters.Names), true, false, false, true);
            if (HasExecutionRight)
            {
                // The state changes first, because ShowCheckingUpdates blocks until the check ends.
                context.State = new ReadyForCheckUpdates();
                context.Gui.ShowCheckingUpdates();
            }
            else
            {
                context.State = new BeforeReception.FailedToReceiveUpdates();
                context.Gui.ShowUpdateCheckError(LibraryMessage.GetMessageBody(LibraryMessageNumbers.MultipleExecution), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.MultipleExecution));
            }
        }
    }
}
