/*
 * Controller state while update history is shown. It adds handling for copy and delete requests
 * from the history table. Each request passes the selected downloaded-file paths straight to the
 * base-class file helpers.
 */
using System.Collections.ObjectModel;


namespace CaltaTor.MicomTool.Update.Controller.State.BeforeReception
{
    public class ReviewingHistory : AbstractBeforeReceptionBase
    {
        public ReviewingHistory()
            : base()
        {
        }


        internal override void HandleUpdateHistoryTableCopying(IUpdateControllerContext context, ReadOnlyCollection<string> paths)
        {
            CopyDownloadedFiles(context, paths);
        }


        internal override void HandleUpdateHistoryTableDeleting(IUpdateControllerContext context, ReadOnlyCollection<string> paths)
        {
            DeleteDownloadedFiles(context, paths);
        }
    }
}
