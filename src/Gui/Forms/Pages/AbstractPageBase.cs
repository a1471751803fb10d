/*
 * Base for the update manager's HTML pages. It declares the events a page raises for user actions,
 * and protected Raise methods that subclasses call to fire them. Every event starts with an empty
 * delegate, so raising it never needs a null check, even with no subscribers. The table-related
 * Raise methods turn selected items into plain string lists before building the event arguments.
 * Those methods, and the ones that pass event arguments through, throw ArgumentNullException on
 * null input. SetHtmlDocument is an empty hook that subclasses may override.
 */
using System;
using System.Windows.Forms;


namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    public abstract class AbstractPageBase
    {
        /// <summary>
        /// Inline CSS that hides an element; subclasses can use it as the value of a style
        /// attribute.
        /// </summary>
        protected const string STYLE_HIDDEN = @"display:none;";


        /// <summary>
        /// The empty delegate keeps the event non-null, so the Raise methods invoke it directly.
        /// The empty delegate also runs alongside any subscribers.
        /// </summary>
        public event EventHandler<UpdateSelectionFilterEventArgs> ShowingUpdateSelectionPage = delegate { };
        public event EventHandler ShowingDownloadAndInstallPage = delegate { };
        public event EventHandler ShowingDownloadOnlyPage = delegate { };
        public event EventHandler ShowingHistoryPage = delegate { };
        public event EventHandler ShowingHiddenUpdatesPage = delegate { };
        public event EventHandler ShowingOption = delegate { };
        public event EventHandler ShowingHelp = delegate { };
        public event EventHandler Exiting = delegate { };
        public event EventHandler CheckingUpdatesAgain = delegate { };
        public event EventHandler<UpdateCatalogSelectedItemsChangedEventArgs> UpdateCatalogTableSelectedItemsChanged = delegate { };
        public event EventHandler<UpdateCatalogItemEventArgs> UpdateCatalogTableHidingItem = delegate { };
        public event EventHandler UpdateCatalogTableRestoringHiddenItem = delegate { };
        public event EventHandler<UpdateHistoryTableCopyingEventArgs> UpdateHistoryTableCopying = delegate { };
        public event EventHandler<UpdateHistoryTableDeletingEventArgs> UpdateHistoryTableDeleting = delegate { };
        public event EventHandler DownloadingAndInstalling = delegate { };
        public event EventHandler Downloading = delegate { };
        public event EventHandler<NavigatingWebEventArgs> NavigatingWeb = delegate { };


        protected AbstractPageBase()
        {
        }


        /// <summary>
        /// Does nothing by default; a subclass overrides it to work with the page's HtmlDocument.
        /// </summary>
        public virtual void SetHtmlDocument(HtmlDocument document)
        {
        }


        /// <summary>
        /// The filter name goes into the event arguments unchanged, null included.
        /// </summary>
        protected virtual void RaiseShowingUpdateSelectionPageEvent(string filterName)
        {
            UpdateSelectionFilterEventArgs e = new UpdateSelectionFilterEventArgs();
            e.FilterName = filterName;

            this.ShowingUpdateSelectionPage(this, e);

            return;
        }


        /// <summary>
        /// Events without data are raised with EventArgs.Empty rather than a new instance.
        /// </summary>
        protected virtual void RaiseShowingDownloadAndInstallPageEvent()
        {
            this.ShowingDownloadAndInstallPage(this, EventArgs.Empty);

            return;
        }


        protected virtual void RaiseShowingDownloadOnlyPageEvent()
        {
            this.ShowingDownloadOnlyPage(this, EventArgs.Empty);

            return;
        }
 
        
        protected virtual void RaiseShowingHistoryPageEvent()
        {
            this.ShowingHistoryPage(this, EventArgs.Empty);

            return;
        }


        protected virtual void RaiseShowingHiddenUpdatesPageEvent()
        {
            this.ShowingHiddenUpdatesPage(this, EventArgs.Empty);

            return;
        }


        protected virtual void RaiseShowingOptionEvent()
        {
            this.ShowingOption(this, EventArgs.Empty);

            return;
        }


        protected virtual void RaiseShowingHelpEvent()
        {
            this.ShowingHelp(this, EventArgs.Empty);

            return;
        }


        protected virtual void RaiseExitingEvent()
        {
            this.Exiting(this, EventArgs.Empty);

            return;
        }


        protected virtual void RaiseCheckingUpdatesAgainEvent()
        {
            this.CheckingUpdatesAgain(this, EventArgs.Empty);

            return;
        } 


        /// <summary>
        /// Handlers receive only identifiers, not the items themselves. For example, items with Ids
        /// A then B give the list [A, B], in enumeration order. An empty selection still raises the
        /// event, with an empty list.
        /// </summary>
        protected virtual void RaiseUpdateCatalogTableSelectedItemsChangedEvent(System.Collections.Generic.IList<UpdateCatalogItem> selectedItems)
        {
            if (null == selectedItems)
            {
                throw new ArgumentNullException("selectedItems");
            }

            System.Collections.Generic.List<string> identifierList = new System.Collections.Generic.List<string>();

            foreach (UpdateCatalogItem item in selectedItems)
            {

                identifierList.Add(item.Id);
            }

            {
                UpdateCatalogSelectedItemsChangedEventArgs e = new UpdateCatalogSelectedItemsChangedEventArgs(identifierList);
                this.UpdateCatalogTableSelectedItemsChanged(this, e);
            }

            return;
        }


        /// <summary>
        /// The caller's arguments are forwarded as they are; a null is rejected before any handler
        /// runs.
        /// </summary>
        protected virtual void RaiseUpdateCatalogItemHidingItemEvent(UpdateCatalogItemEventArgs e)
        {
            if (null == e)
            {
                throw new ArgumentNullException("e");
            }

            this.UpdateCatalogTableHidingItem(this, e);
            
            return;
        }


        protected virtual void RaiseUpdateCatalogTableRestoringHiddenItemEvent()
        {
            this.UpdateCatalogTableRestoringHiddenItem(this, EventArgs.Empty);

            return;
        }


        /// <summary>
        /// Handlers receive each selected history row's DownloadedFilePath, in collection order. An
        /// empty selection still raises the event, with an empty list. Duplicate or null paths are
        /// passed through without filtering.
        /// </summary>
        protected virtual void RaiseUpdateHistoryTableCopyingEvent(System.Collections.ObjectModel.Collection<UpdateResultItem> selectedItems)
        {
            if (null == selectedItems)
            {
                throw new ArgumentNullException("selectedItems");
            }

            System.Collections.Generic.List<string> pathList = new System.Collections.Generic.List<string>();

            foreach (UpdateResultItem item in selectedItems)
            {
                pathList.Add(item.DownloadedFilePath);
            }

            {
                UpdateHistoryTableCopyingEventArgs e = new UpdateHistoryTableCopyingEventArgs(pathList);
                this.UpdateHistoryTableCopying(this, e);
            }

            return;
        }


        /// <summary>
        /// Uses the same path conversion as the copying case, but feeds the deleting event.
        /// </summary>
        protected virtual void RaiseUpdateHistoryTableDeletingEvent(System.Collections.ObjectModel.Collection<UpdateResultItem> selectedItems)
        {
            if (null == selectedItems)
            {
                throw new ArgumentNullException("selectedItems");
            }

            System.Collections.Generic.List<string> pathList = new System.Collections.Generic.List<string>();

            foreach (UpdateResultItem item in selectedItems)
            {
                pathList.Add(item.DownloadedFilePath);
            }

            {
                UpdateHistoryTableDeletingEventArgs e = new UpdateHistoryTableDeletingEventArgs (pathList);
                this.UpdateHistoryTableDeleting(this, e);
            }

            return;
        }


        protected virtual void RaiseDownloadingAndInstallingEvent()
        {
            this.DownloadingAndInstalling(this, EventArgs.Empty);
            
            return;
        }


        protected virtual void RaiseDownloadingEvent()
        {
            this.Downloading(this, EventArgs.Empty);
            
            return;
        }


        /// <summary>
        /// The null check comes before raising, so subscribers never see a null argument.
        /// </summary>
        protected virtual void RaiseNavigatingWebEvent(NavigatingWebEventArgs e)
        {
            if (null == e)
            {
                throw new ArgumentNullException("e");
            }

            this.NavigatingWeb(this, e);

            return;
        }
    }
}
