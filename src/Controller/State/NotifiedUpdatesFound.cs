/*
 * Controller state after found updates have been notified. On notification, it releases the
 * ExecutionRight mutex and changes nothing else. When the window is brought to the front, it shows
 * the menu built from the available filter names, switches to ConfirmingReceivedUpdates, shows the
 * update selection, and activates the window.
 */
using System.Collections.ObjectModel;

using CaltaTor.MicomTool.Update.Configurations;


namespace CaltaTor.MicomTool.Update.Controller.State
{
    public class NotifiedUpdatesFound : AbstractUpdateControllerStateBase
    {
        public NotifiedUpdatesFound()
        {
        }


        internal override void HandleNotifiedUpdatesFound(IUpdateControllerContext context)
        {
            UpdateManagerEnvironment.ExecutionRight.ReleaseMutex();

            return;
        }


        internal override void HandleShowingUpdateMangerWindowForeground(IUpdateControllerContext context)
        {
            context.Gui.ShowMenu(new ReadOnlyCollection<string>(context.AvailableFilters.Names), true, true, true, true);
            // The state changes before ShowUpdateSelection, so showing the selection runs in
            // ConfirmingReceivedUpdates.
            context.State = new AfterReception.ConfirmingReceivedUpdates();
            ShowUpdateSelection(context);
            context.Gui.ActivateUpdateMangerWindow();
        }
    }
}
