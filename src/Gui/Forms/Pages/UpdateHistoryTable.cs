using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Forms;

using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// Displays update history.
    /// </summary>
    internal class UpdateHistoryTable
    {
        /// <summary>
        /// Represents the 'class' attribute of a checkbox html element's parent.
        /// </summary>
        private const string CLASS_TD_CHECKBOX = "tdCheckbox";

        /// <summary>
        /// Represents the 'class' attribute of a execution types html element's parent.
        /// </summary>
        private const string CLASS_TD_EXECUNTION_TYPES = "tdExecutionTypes";

        /// <summary>
        /// Represents the 'class' attribute of a title html element's parent.
        /// </summary>
        private const string CLASS_TD_TITLE = "tdTitle";

        /// <summary>
        /// Represents the 'class' attribute of a html element for details.
        /// </summary>
        private const string CLASS_A_DETAIL = "aDetail";

        /// <summary>
        /// Represents a dummy value of 'href' attribute or a html element for details.
        /// </summary>
        private const string HREF_DUMMY = "#";

        /// <summary>
        /// Represents th column span.
        /// </summary>
        private const string COLSPAN_TH_TITLE = "3";

        /// <summary>
        /// A document including update history.
        /// </summary>
        private HtmlDocument document;

        /// <summary>
        /// Occurs when the selection of selected items is changed.
        /// </summary>
        private EventHandler selectedItemsChanged = delegate { };

        /// <summary>
        /// Represents update history.
        /// </summary>
        private List<UpdateResultItem> history = new List<UpdateResultItem>();

        /// <summary>
        /// Initializes a new instance of the UpdateHistoryTable class.
        /// </summary>
        internal UpdateHistoryTable()
        {
        }

        /// <summary>
        /// Gets the selected update items.
        /// </summary>
        /// <value>
        /// The collection of the selected update items.
        /// </value>
        internal Collection<UpdateResultItem> SelectedItems
        {
            get
            {
                var selected = new Collection<UpdateResultItem>();
                // Only downloaded items can be selected; an item flagged as selected with no
                // downloaded file is left out.
                foreach (var item in history)
                {
                    // If the item has been donwloded and is selected, add the item.
                    if (!String.IsNullOrEmpty(item.DownloadedFilePath) && item.IsSelected)
                    {
                        selected.Add(item);
                    }
                }
                // A new collection is returned on each call, so changing it does not affect the
                // table.
                return selected;
            }
        }

        /// <summary>
        /// Creates a table by the update history.
        /// </summary>
        /// <param name="history">
        /// The update history.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// A null were specified for the history.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// A null was contained in the history.
        /// </exception>
        internal void CreateTable(ReadOnlyCollection<UpdateResultItem> history)
        {
            if (history == null)
            {
                throw new ArgumentNullException("history");
            }

            // Keep a history.
            this.history.Clear();
            // The items are copied, so later changes to the caller's collection do not change the
            // table.
            foreach (var item in history)
            {
                if (item == null)
                {
                    // A null item stops the copy partway, so the history may hold only the items
                    // before it; callers should not use the table after this exception.
                    throw InternalError.CreateArgumentException("history", null);
                }
                this.history.Add(item);
            }
        }

        /// <summary>
        /// Sets content of table head.
        /// </summary>
        /// <param name="thead">
        /// A head element of the history table.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// A null were specified for the thead.
        /// </exception>
        internal void SetTableHead(HtmlElement thead)
        {
            if (thead == null)
            {
                throw new ArgumentNullException("thead");
            }

            // The document is kept so SelectAllSelectableItems can look up checkboxes later;
            // SetTableBody sets it again from the body element.
            this.document = thead.Document;

            // Creates a row element.
            var row = document.CreateElement("tr");
            thead.AppendChild(row);

            // Creates a title element.
            var title = document.CreateElement("th");
            title.InnerText = Resources.HistoryPageThTitle;
            // The title header spans the checkbox, execution type and title columns of each body
            // row.
            title.SetAttribute("colspan", COLSPAN_TH_TITLE);
            row.AppendChild(title);

            // Creates a state element.
            var state = document.CreateElement("th");
            state.InnerText = Resources.HistoryPageThState;
            row.AppendChild(state);

            // Creates a date element.
            var date = document.CreateElement("th");
            date.InnerText = Resources.HistoryPageThDate;
            row.AppendChild(date);
        }

        /// <summary>
        /// Sets content of table body.
        /// </summary>
        /// <param name="tbody">
        /// A body element of the history table.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// A null were specified for the tbody.
        /// </exception>
        internal void SetTableBody(HtmlElement tbody)
        {
            if (tbody == null)
            {
                throw new ArgumentNullException("tbody");
            }

            // Until this runs, or SetTableHead, the document is null and SelectAllSelectableItems
            // does nothing.
            document = tbody.Document;

            // Populate the history to a table.
            foreach (var item in history)
            {
                // Creates a row element.
                var row = document.CreateElement("tr");
                tbody.AppendChild(row);

                // Creates a cell including a checkbox.
                var tdCheckbox = document.CreateElement("td");
                tdCheckbox.SetAttribute("className", CLASS_TD_CHECKBOX);
                row.AppendChild(tdCheckbox);

                if (!String.IsNullOrEmpty(item.DownloadedFilePath))
                {
                    // Creates an input checkbox element.
                    var inputCheckbox = document.CreateElement("input");
                    // The id is built from the item's index in the history list, so
                    // SelectAllSelectableItems can find this checkbox again with the same index.
                    inputCheckbox.SetAttribute("id", getInputElementIdAttribute(history.IndexOf(item)));
                    inputCheckbox.SetAttribute("type", "checkbox");
                    inputCheckbox.Click += delegate
                    {
                        // Reads the checkbox state back from the DOM after the click, so the item
                        // follows what the user sees; the comparison ignores case because the
                        // returned value may be "True" or "true".
                        item.IsSelected = inputCheckbox.GetAttribute("checked").Equals("True", StringComparison.OrdinalIgnoreCase);
                        this.selectedItemsChanged(this, EventArgs.Empty);
                    };
                    tdCheckbox.AppendChild(inputCheckbox);

                    // The checked attribute is set after the element is appended, so a selection
                    // made before the table was built shows up in the new checkbox.
                    if (item.IsSelected)
                    {
                        inputCheckbox.SetAttribute("checked", "True");
                    }
                }

                // Creates a cell including outputting icons.
                var tdExecutationTypes = document.CreateElement("td");
                tdExecutationTypes.SetAttribute("className", CLASS_TD_EXECUNTION_TYPES);

                // Executed is a flag set, so a row that was both downloaded and installed shows
                // both icons, download first.
                if ((item.Executed & ExecutionTypes.Download) != ExecutionTypes.None)
                {
                    tdExecutationTypes.InnerHtml += Resources.UpdateResultImgDownload;
                }
                if ((item.Executed & ExecutionTypes.Install) != ExecutionTypes.None)
                {
                    tdExecutationTypes.InnerHtml += Resources.UpdateResultImgInstall;
                }
                row.AppendChild(tdExecutationTypes);

                // Creates a cell including a title.
                var tdTitle = document.CreateElement("td");
                tdTitle.SetAttribute("className", CLASS_TD_TITLE);
                tdTitle.InnerText = item.Title;
                row.AppendChild(tdTitle);

                // Creates a cell including a state icon.
                var state = document.CreateElement("td");

                // Any other result type gets an empty state cell with no details link.
                switch (item.ResultType)
                {
                    case ResultType.Succeed:
                        state.InnerHtml = Resources.UpdateResultImgSuccess;
                        break;
                    case ResultType.Suspended:
                        state.InnerHtml = Resources.UpdateResultImgSuspended;

                        // Creates a element for details.
                        var aSuspendedDetail = document.CreateElement("a");
                        aSuspendedDetail.SetAttribute("href", HREF_DUMMY);
                        aSuspendedDetail.SetAttribute("className", CLASS_A_DETAIL);
                        aSuspendedDetail.InnerText = Resources.Detail;
                        aSuspendedDetail.Click += delegate(object sender, HtmlElementEventArgs e)
                        {
                            GuiController.ShowMessage(item.MessageBody, item.MessageTitle);
                            // Cancels the default action of the dummy "#" link, so the page does
                            // not move when the details are shown.
                            e.ReturnValue = false;
                        };
                        state.AppendChild(aSuspendedDetail);

                        break;
                    case ResultType.Failed:
                        state.InnerHtml = Resources.UpdateResultImgFailed;

                        // Creates a element for details.
                        var aFailedDetail = document.CreateElement("a");
                        aFailedDetail.SetAttribute("href", HREF_DUMMY);
                        aFailedDetail.SetAttribute("className", CLASS_A_DETAIL);
                        aFailedDetail.InnerText = Resources.Detail;
                        aFailedDetail.Click += delegate(object sender, HtmlElementEventArgs e)
                        {
                            GuiController.ShowErrorMessage(item.MessageBody, item.MessageTitle);
                            // Cancels the default action of the dummy "#" link, as for the
                            // suspended case.
                            e.ReturnValue = false;
                        };
                        state.AppendChild(aFailedDetail);
                        break;
                }
                row.AppendChild(state);

                // Creates a cell including a date.
                var date = document.CreateElement("td");
                // Uses the current culture's long date and long time formats, separated by a
                // space.
                date.InnerText = item.Date.ToLongDateString() + " " + item.Date.ToLongTimeString();
                row.AppendChild(date);
            }
        }

        /// <summary>
        /// Selects all update items which can be selected.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// The select has been operated before this method or SetTableBody method.
        /// </exception>
        internal void SelectAllSelectableItems()
        {
            // If the document is null, nothing is done.
            if (document != null)
            {
                // Whether an item is selected will be set in it.
                var isSelectedByThisMethod = false;

                // Check all selectable items.
                foreach (UpdateResultItem item in history)
                {
                    // If the item has been downloaded, is selectable and is not selected now, select the item.
                    if (!String.IsNullOrEmpty(item.DownloadedFilePath) && !item.IsSelected)
                    {
                        // Only items changed here count, so the event is not raised when
                        // everything was already selected.
                        isSelectedByThisMethod = true;
                        item.IsSelected = true;

                        // Gets a UI element which corresponds to the item.
                        var element = document.GetElementById(getInputElementIdAttribute(history.IndexOf(item)));
                        // An item that can be selected has no checkbox only if the body has not
                        // been built from the current history.
                        if (element == null)
                        {
                            throw new InvalidOperationException();
                        }

                        // Select the item.
                        element.SetAttribute("checked", "True");
                    }
                }

                // An item is selected at least, notifies it.
                if (isSelectedByThisMethod)
                {
                    // Raised once for the whole batch rather than once per item.
                    this.selectedItemsChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the selection of selected items is changed.
        /// </summary>
        internal event EventHandler SelectedItemsChanged
        {
            add
            {
                this.selectedItemsChanged += value;
            }
            remove
            {
                this.selectedItemsChanged -= value;
            }
        }

        /// <summary>
        /// Gets id attribute of an input html element.
        /// </summary>
        /// <param name="index">
        /// The index of update history.
        /// </param>
        /// <returns>
        /// id attribute of an input html element.
        /// </returns>
        private static string getInputElementIdAttribute(int index)
        {
            // The invariant culture keeps the id the same on every system locale, so the lookup
            // matches the id that was set.
            return "inputCheckbox" + index.ToString(CultureInfo.InvariantCulture);
        }
    }
}
