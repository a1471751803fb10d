/*
 * Builds and maintains the update item selection page inside the hosted HTML document. Show loads
 * the page title and body from resources, creates an UpdateCatalogTable from the catalog and
 * categories, and passes the table's selection, hiding and navigation events on as this page's own
 * events. It also hooks the select-all, download-and-install and download-only links, then either
 * fills the catalog body or leaves the no-update message in place. HideCatalogItem later hides
 * items in that same table and switches to the no-update view when none remain, so it depends on a
 * prior Show.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// プログラム更新アイテム選択ページです。
    /// </summary>
    public class UpdateSelectionPage : AbstractMainFramePageBase
    {
        /// <summary>
        /// フィルタ名を表示するためのIDです。
        /// </summary>
        private const string ID_H1_FILTER_NAME = "h1FilterName";

        /// <summary>
        /// プログラムのダウンロードとインストールを開始するリンクのIDです。
        /// </summary>
        private const string ID_A_DOWNLOAD_AND_INSTALL = "aDownloadAndInstall";

        /// <summary>
        /// プログラムのダウンロードのみを開始するリンクのIDです。
        /// </summary>
        private const string ID_A_DOWNLOAD = "aDownload";

        /// <summary>
        /// 選択可能なプログラム更新アイテムをすべて選択するリンクのIDです。
        /// </summary>
        private const string ID_A_SELECT_ALL = "aSelectAll";

        /// <summary>
        /// プログラム更新対象が存在しないことを示すメッセージを表示させるためのIDです。
        /// </summary>
        private const string ID_P_NO_UPDATE = "pNoUpdate";

        /// <summary>
        /// プログラム更新アイテムカタログTABLE IDです。
        /// </summary>
        private const string ID_TBODY_UPDATE_CATALOG = "tbodyUpdateCatalog";


        /// <summary>
        /// プログラム更新アイテムカタログTABLEです。
        /// </summary>
        private UpdateCatalogTable updateCatalogTable;

        /// <summary>
        /// プログラム更新アイテム選択ページを初期化します。
        /// </summary>
        public UpdateSelectionPage()
            : base()
        {
        }

        /// <summary>
        /// プログラム更新アイテム選択ページを表示します。
        /// </summary>
        /// <param name="catalog">プログラム更新アイテムカタログ</param>
        /// <param name="filterName">フィルタ名</param>
        /// <param name="categories">カテゴリ</param>
        /// <exception cref="System.InvalidOperationException">内部BODY要素にアクセスできなかった場合</exception>
        public void Show(ReadOnlyCollection<UpdateCatalogItem> catalog, string filterName, ReadOnlyCollection<string> categories)
        {
            // catalog and categories must not be null, and the browser document must already
            // exist. filterName alone may be null or empty.
            if (catalog == null)
            {
                throw new ArgumentNullException("catalog");
            }
            else if (categories == null)
            {
                throw new ArgumentNullException("categories");
            }
            else if (Document == null)
            {
                throw new InvalidOperationException();
            }

            HtmlElement element;


            // ページの初期化
            this.SetTitle(Update.Properties.Resources.UpdateSelectionPageTitle);
            // The element IDs used below come from this body resource, so every lookup has to
            // happen after it is set.
            this.SetBody(Update.Properties.Resources.UpdateSelectionPageDivMain);

            // Missing elements are skipped silently here and below, so a body lacking an ID simply
            // loses that link or display.
            element = Document.GetElementById(ID_A_SELECT_ALL);
            if (element != null)
            {
                element.Click +=
                    delegate(Object sender, HtmlElementEventArgs e)
                    {
                        // The field is read only when the link is clicked. That makes it workable
                        // to attach this handler before the table is created below, since by then
                        // the field holds the new table.
                        this.updateCatalogTable.SelectAllSelectableItems();
                        // Setting ReturnValue to false cancels the link's default navigation, so
                        // only the handler's action takes place.
                        e.ReturnValue = false;
                    };
            }

            // プログラム更新アイテムカタログTABLEの初期化
            this.updateCatalogTable = new UpdateCatalogTable();
            try
            {
                this.updateCatalogTable.CreateTable(catalog, categories);
            }
            catch (ArgumentException)
            {
                // An ArgumentException from CreateTable reaches the caller unchanged, with the
                // field already set to the new table.
                throw;
            }

            // プログラム更新アイテムカタログTABLEのイベントの登録
            this.updateCatalogTable.SelectedItemsChanged +=
                delegate(Object e, EventArgs i)
                {
                    try
                    {
                        // A failing size update is ignored so that the selection change is still
                        // raised to this page's listeners.
                        this.SetTotalDownloadSize(this.updateCatalogTable.SelectedItems);
                    }
                    catch (ArgumentException)
                    {
                    }
                    this.RaiseUpdateCatalogTableSelectedItemsChangedEvent(this.updateCatalogTable.SelectedItems);
                };

            // Hiding and web navigation requests from the table are forwarded unchanged as this
            // page's own events.
            this.updateCatalogTable.HidingItem +=
                delegate(Object sender, UpdateCatalogItemEventArgs e)
                {
                    this.RaiseUpdateCatalogItemHidingItemEvent(e);
                };

            this.updateCatalogTable.NavigatingWeb +=
                delegate(Object sender, NavigatingWebEventArgs e)
                {
                    this.RaiseNavigatingWebEvent(e);
                };


            // ページ内要素の操作
            element = Document.GetElementById(ID_H1_FILTER_NAME);
            if (element != null)
            {
                // A null or empty filter name hides the heading instead of leaving it blank.
                if (String.IsNullOrEmpty(filterName))
                {
                    element.Style = STYLE_HIDDEN;
                }
                else
                {
                    element.InnerText = filterName;
                }
            }

            element = Document.GetElementById(ID_A_DOWNLOAD_AND_INSTALL);
            if (element != null)
            {
                element.Click +=
                    delegate(Object sender, HtmlElementEventArgs e)
                    {
                        this.RaiseShowingDownloadAndInstallPageEvent();
                        e.ReturnValue = false;
                    };
            }

            element = Document.GetElementById(ID_A_DOWNLOAD);
            if (element != null)
            {
                element.Click +=
                    delegate(Object sender, HtmlElementEventArgs e)
                    {
                        this.RaiseShowingDownloadOnlyPageEvent();
                        e.ReturnValue = false;
                    };
            }

            try
            {
                // Sets the total once for the table's initial selection; changes after this point
                // go through the SelectedItemsChanged handler above.
                this.SetTotalDownloadSize(this.updateCatalogTable.SelectedItems);
            }
            catch (ArgumentException)
            {
            }

            // アイテムページ
            if (!this.updateCatalogTable.IsEmpty())
            {
                // With items present, the no-update message is hidden and the catalog body is
                // filled. With none, the message stays as the body resource defines it and the
                // catalog body is left unfilled.
                element = Document.GetElementById(ID_P_NO_UPDATE);
                if (element != null)
                {
                    element.Style = STYLE_HIDDEN;
                }

                element = Document.GetElementById(ID_TBODY_UPDATE_CATALOG);
                if (element != null)
                {
                    this.updateCatalogTable.SetTableBody(element, true, true);
                }
            }
            return;
        }

        /// <summary>
        /// プログラム更新アイテムを非表示にします。
        /// </summary>
        /// <param name="target">非表示にするプログラムのコンテンツキー</param>
        public void HideCatalogItem(string target)
        {
            // Show must have run first; before that the table field is null and
            // InvalidOperationException is thrown.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            else if (this.updateCatalogTable == null)
            {
                throw new InvalidOperationException();
            }

            try
            {
                this.updateCatalogTable.Hide(target);
            }
            catch (InvalidOperationException)
            {
                // Errors from Hide pass to the caller unchanged, and the empty check below is then
                // skipped.
                throw;
            }

            // Once the last item is hidden, the page switches to the empty view. Clearing the
            // style reveals the no-update message, and the catalog body is hidden.
            if (this.updateCatalogTable.IsEmpty())
            {
                HtmlElement element;

                element = Document.GetElementById(ID_P_NO_UPDATE);
                if (element != null)
                {
                    element.Style = String.Empty;
                }

                element = Document.GetElementById(ID_TBODY_UPDATE_CATALOG);
                if (element != null)
                {
                    element.Style = STYLE_HIDDEN;
                }
            }
        }
    }
}
