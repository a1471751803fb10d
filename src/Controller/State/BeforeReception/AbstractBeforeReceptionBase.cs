/*
 * Base for controller states that come before updates are received. Each handler first replaces
 * context.State with the next state, then calls a base-class helper or the GUI. Setting the state
 * first means any handler triggered after that point runs in the new state.
 */
using CaltaTor.MicomTool.Update.Messaging;


namespace CaltaTor.MicomTool.Update.Controller.State.BeforeReception
{
    public abstract class AbstractBeforeReceptionBase : AbstractUpdateControllerStateBase
    {
        internal override void HandleShowingUpdateSelection(IUpdateControllerContext context, string filterName)
        {
            // Without the execution right, no check starts: the state moves to
            // FailedToReceiveUpdates and the multiple-execution message is shown as an
            // update-check error.
            if (HasExecutionRight)
            {
                // The state changes before the filter is set and the checking view is shown.
                context.State = new ReadyForCheckUpdates();
                SetFilter(context, filterName);
                context.Gui.ShowCheckingUpdates();
            }
            else
            {
                context.State = new FailedToReceiveUpdates();
                context.Gui.ShowUpdateCheckError(LibraryMessage.GetMessageBody(LibraryMessageNumbers.MultipleExecution), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.MultipleExecution));
            }
        }

        internal override void HandleShowingHistory(IUpdateControllerContext context)
        {
            context.State = new ReviewingHistory();
            ShowHistory(context);
        }


        internal override void HandleShowingHiddenUpdates(IUpdateControllerContext context)
        {
            context.State = new ReviewingHiddenUpdates();
            ShowHiddenUpdates(context);
        }


        protected AbstractBeforeReceptionBase()
        {
        }
    }
}
