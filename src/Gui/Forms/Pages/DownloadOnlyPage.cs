/*
 * Page shown when only downloading is possible. Show checks its inputs and the document, writes
 * the title and main markup from resources, builds an UpdateCatalogTable from the catalog and
 * categories, and shows the total size of the table's selected items. If the table is empty the
 * download button is disabled. Otherwise a click on the button raises the page's downloading
 * event, the no-update notice is hidden, and the table body is written into its tbody. Link
 * navigation from the table is forwarded to the page's own event.
 */
using System;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// ダウンロードのみが選択可能な状態を示すページ
    /// </summary>
    public class DownloadOnlyPage : AbstractMainFramePageBase
    {
        #region フィールド & コンスタント

        /// <summary>
        /// ベースとなるオブジェクト内の<c>ダウンロード</c>ボタンを示す要素のID
        /// </summary>
        protected const string ID_INPUT_DOWNLOAD = "inputDownload";

        /// <summary>
        /// ベースとなるオブジェクト内の<c>アップデートはありません。</c>表記を
        /// 示す要素のID
        /// </summary>
        protected const string ID_P_NO_UPDATE = "pNoUpdate";

        /// <summary>
        /// ベースとなるオブジェクト内のアップデートがあった場合に表示される
        /// アップデートの一覧のテーブルを示す要素のID
        /// </summary>
        protected const string ID_TBODY_UPDATE_CATALOG = "tbodyUpdateCatalog";

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DownloadOnlyPage()
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ダウンロードのみが選択可能な状態のページを表示します
        /// </summary>
        /// <param name="catalog">アップデートのリスト</param>
        /// <param name="categories">アップデートのカテゴリのリスト</param>
        public void Show(
            ReadOnlyCollection<UpdateCatalogItem> catalog,
            ReadOnlyCollection<string> categories)
        {
            // Both collections are checked before the document, so null arguments report
            // ArgumentNullException first.
            if (null == catalog)
            {
                throw new ArgumentNullException("catalog");
            }

            if (null == categories)
            {
                throw new ArgumentNullException("categories");
            }

            // Throws before any element is touched when no document has been supplied.
            if (this.Document == null)
            {
                throw new InvalidOperationException();
            }
            //ダウンロードページのタイトル
            this.SetTitle(Resources.DownloadOnlyPageTitle);

            // 表示領域の読み込み
            this.SetBody(Resources.DownloadOnlyPageDivMain);

            // アップデートアイテムのリストを作成する
            UpdateCatalogTable updateCatalogTable = new UpdateCatalogTable();
            // The table must be built before its SelectedItems and IsEmpty are read below.
            updateCatalogTable.CreateTable(catalog, categories);

            // リンクがクリックされたことを通知する情報の変化イベントを登録
            // ※イベントから通知がきたらそのまま親要素にイベントを投げる
            updateCatalogTable.NavigatingWeb +=
                delegate(object sender, NavigatingWebEventArgs e)
                { this.RaiseNavigatingWebEvent(e); };

            // 必要なダウンロードサイズを表示する
            this.SetTotalDownloadSize(updateCatalogTable.SelectedItems);

            // ダウンロードボタンの設定
            HtmlElement downloadButtonElement =
                this.Document.GetElementById(ID_INPUT_DOWNLOAD);

            //アップデートがあるかないかで、表示を切り替える
            if (updateCatalogTable.IsEmpty())
            {
                //当該アップデートがない場合

                if (downloadButtonElement != null)
                {
                    // ダウンロードボタンを押されないように設定
                    downloadButtonElement.Enabled = false;
                }
            }
            else
            {
                //当該アップデートがある場合

                if (downloadButtonElement != null)
                {
                    // ダウンロードボタンが押されたことを通知する情報の変化イベントを登録
                    // ※イベントから通知がきたらそのまま親要素にイベントを投げる
                    downloadButtonElement.Click
                        += delegate(object sender, HtmlElementEventArgs e)
                           { this.RaiseDownloadingEvent(); };
                }

                // <c>アップデートはありません。</c>表記を非表示にする
                HtmlElement noUpdateElement =
                    this.Document.GetElementById(ID_P_NO_UPDATE);

                if (noUpdateElement != null)
                {
                    // STYLE_HIDDEN comes from the page base. The notice stays visible only in the
                    // empty case.
                    noUpdateElement.Style = STYLE_HIDDEN;
                }

                HtmlElement bodyElement =
                    this.Document.GetElementById(ID_TBODY_UPDATE_CATALOG);

                // The table body is inserted only when updates exist, and only if the page markup
                // contains the tbody.
                if (bodyElement != null)
                {
                    // テーブルの本体をドキュメントに追加する
                    updateCatalogTable.SetTableBody(bodyElement, false, false);
                }
            }
        }

        #endregion
    }
}
