/*
 * Sorts update results into succeeded, suspended and failed groups, then renders them into an HTML
 * list. CreateList must run before SetList, because SetList reads only the three lists that
 * CreateList fills. SetList builds the markup only for groups that have items. It then finds each
 * group's count span and dl element by fixed IDs inside that markup and fills them. If SetList
 * runs with empty lists, it only clears the ul.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages {
    internal class UpdateResultList {
        #region ListElementIDs

        /// <summary>
        /// These IDs must match the ids in the Resources.UpdateResultPageLi* markup. If they do not
        /// match, GetElementById returns null and setListItem throws ArgumentNullException.
        /// </summary>
        private const string ID_LI_SUCCESS = "liSuccess";
        private const string ID_SPAN_SUCCESS = "spanSuccess";
        private const string ID_DL_SUCCESS = "dlSuccess";

        private const string ID_LI_SUSPENDED = "liSuspended";
        private const string ID_SPAN_SUSPENDED = "spanSuspended";
        private const string ID_DL_SUSPENDED = "dlSuspended";

        private const string ID_LI_FAILED = "liFailed";
        private const string ID_SPAN_FAILED = "spanFailed";
        private const string ID_DL_FAILED = "dlFailed";

        #endregion

        /// <summary>
        /// The lists keep their contents between calls. Each CreateList call clears them first.
        /// </summary>
        private readonly List<UpdateResultItem> successList = new List<UpdateResultItem>();
        private readonly List<UpdateResultItem> suspendedList = new List<UpdateResultItem>();
        private readonly List<UpdateResultItem> failedList = new List<UpdateResultItem>();

        #region CreateList/SetList

        internal void CreateList(ReadOnlyCollection<UpdateResultItem> result) {
            if (result == null) {
                throw new ArgumentNullException("result");
            }

            successList.Clear();
            suspendedList.Clear();
            failedList.Clear();

            // A null item throws partway through the loop. Items before it have already been added
            // to the lists.
            foreach (UpdateResultItem item in result) {
                if (item == null) {
                    throw InternalError.CreateArgumentException("result", null);
                }

                // There is no default branch, so an item whose ResultType is none of these three
                // is dropped.
                switch (item.ResultType) {
                case ResultType.Succeed:
                    successList.Add(item);
                    break;

                case ResultType.Suspended:
                    suspendedList.Add(item);
                    break;

                case ResultType.Failed:
                    failedList.Add(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Fills the ul with markup from the grouped results. Each group's heading is shown only if
        /// that group has items.
        /// </summary>
        internal void SetList(HtmlElement ul) {
            if (ul == null) {
                throw new ArgumentNullException("ul");
            }

            var sb = new StringBuilder();
            if (successList.Count != 0) {
                sb.Append(Resources.UpdateResultPageLiSuccess);
            }

            if (suspendedList.Count != 0) {
                sb.Append(Resources.UpdateResultPageLiSuspended);
            }

            if (failedList.Count != 0) {
                sb.Append(Resources.UpdateResultPageLiFailed);
            }

            // Assigning InnerHtml replaces everything in the ul. This must happen before the
            // lookups below, because the span and dl elements exist only after this markup is
            // inserted.
            ul.InnerHtml = sb.ToString();

            if (successList.Count != 0) {
                // Succeeded items are rendered without dd elements. Suspended and failed items get
                // a dd that holds their InlineMessage.
                setListItem(successList, ul.Document.GetElementById(ID_SPAN_SUCCESS), ul.Document.GetElementById(ID_DL_SUCCESS), false);
            }

            if (suspendedList.Count != 0) {
                setListItem(suspendedList, ul.Document.GetElementById(ID_SPAN_SUSPENDED), ul.Document.GetElementById(ID_DL_SUSPENDED), true);
            }

            if (failedList.Count != 0) {
                setListItem(failedList, ul.Document.GetElementById(ID_SPAN_FAILED), ul.Document.GetElementById(ID_DL_FAILED), true);
            }
        }

        /// <summary>
        /// For each item, appends one dt to dl, and also a dd when showDd is true. The span
        /// receives the item count.
        /// </summary>
        private static void setListItem(ICollection<UpdateResultItem> result, HtmlElement span, HtmlElement dl, bool showDd) {
            if (result == null) {
                throw new ArgumentNullException("result");
            }
            if (span == null) {
                throw new ArgumentNullException("span");
            }
            if (dl == null) {
                throw new ArgumentNullException("dl");
            }

            // The count is formatted with the invariant culture, so three items always produce the
            // text "3".
            span.InnerText = result.Count.ToString(CultureInfo.InvariantCulture);
            foreach (UpdateResultItem item in result) {
                if (item == null) {
                    throw InternalError.CreateArgumentException("result", null);
                }

                var dt = dl.Document.CreateElement("dt");
                // Executed is tested as flags. An item with both Download and Install set gets
                // both images, with the download image first.
                if ((item.Executed & ExecutionTypes.Download) != 0) {
                    dt.InnerHtml += Resources.UpdateResultImgDownload;
                }

                if ((item.Executed & ExecutionTypes.Install) != 0) {
                    dt.InnerHtml += Resources.UpdateResultImgInstall;
                }

                var title = dl.Document.CreateElement("span");
                // InnerText sets the title as plain text. Only the image markup from the resources
                // is inserted as HTML.
                title.InnerText = item.Title;

                dt.AppendChild(title);
                dl.AppendChild(dt);

                if (showDd) {
                    var dd = dl.Document.CreateElement("dd");
                    dd.InnerText = item.InlineMessage;

                    dl.AppendChild(dd);
                }
            }
        }

        #endregion
    }
}
