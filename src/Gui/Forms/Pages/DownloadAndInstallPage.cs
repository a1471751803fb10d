/*
 * Shows the page where the user reviews the update catalog and asks for download and installation.
 * Show sets the page title and body, builds an UpdateCatalogTable from the catalog and categories,
 * forwards its link navigation as this page's event, and shows the total download size of the
 * selected items. With an empty table the install button is disabled. Otherwise a click on it
 * raises the download-and-install event, the no-update message is hidden and the table rows are
 * put into the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// ダウンロードとインストールの指示をユーザに要求するページクラスです。
    /// </summary>
    public class DownloadAndInstallPage : AbstractMainFramePageBase
    {
        /// <summary>実行を要求するボタンのID。</summary>
        protected const string ID_INPUT_INSTALL = "inputInstall";
        /// <summary>「新しいバージョンはありません」メッセージのID。</summary>
        protected const string ID_P_NO_UPDATE = "pNoUpdate";
        /// <summary>アップデートカタログテーブルの要素ID。</summary>
        protected const string ID_TBODY_UPDATE_CATALOG = "tbodyUpdateCatalog";


        #region Public メソッド

        /// <summary>
        /// 指定のアップデートカタログをユーザに提示するページを表示させます。
        /// </summary>
        /// <param name="catalog">ユーザに提示させるアップデートカタログ。</param>
        /// <param name="categories">アップデートカタログを分類するカテゴリ。</param>
        public void Show(ReadOnlyCollection<UpdateCatalogItem> catalog, ReadOnlyCollection<string> categories)
        {
            //引数チェック
            if (catalog == null)
            {
                throw new ArgumentNullException("catalog");
            }
            if (categories == null)
            {
                throw new ArgumentNullException("categories");
            }
            if (this.Document == null)
            {
                // A loaded Document is required, because the title, body and element lookups below
                // all use it.
                throw new InvalidOperationException();
            }

            //ページタイトルを設定
            this.SetTitle(Properties.Resources.DownloadAndInstallPageTitle);

            //ページ本文を設定
            this.SetBody(Properties.Resources.DownloadAndInstallPageDivMain);

            //渡されたアップデートカタログの内容に従ったアップデートカタログテーブルを作成する
            var updates = new UpdateCatalogTable();
            updates.CreateTable(catalog, categories);

            //テーブルのリンククリックによるナビゲートイベントを通知するように処理を追加する
            updates.NavigatingWeb += (sender, e) => this.RaiseNavigatingWebEvent(e);

            //選択アイテムからダウンロードの総容量を計算してGUIに設定する
            this.SetTotalDownloadSize(updates.SelectedItems);

            //インストールボタンの参照取得に成功した場合
            var inputInstall = this.Document.GetElementById(ID_INPUT_INSTALL);
            // The element lookups run after SetBody, so they search the body just set; each
            // element that is absent is skipped rather than treated as an error.
            if( updates.IsEmpty() )
            {
                //「更新対象がない」場合はインストールボタンを無効にする
                if( inputInstall != null ){
                    // For an empty table, no click handler is attached, the no-update message
                    // stays visible and the catalog body is not filled.
                    inputInstall.Enabled = false;
                }
            }
            else
            {
                //インストールボタンの処理を登録する
                if (inputInstall != null)
                {
                    inputInstall.Click += (e, i) => this.RaiseDownloadingAndInstallingEvent();
                }

                //「現在の動作環境で使用できる更新対象がありません」
                //メッセージの非表示指定を行う
                var pNoUpdate = this.Document.GetElementById(ID_P_NO_UPDATE);
                if (pNoUpdate != null)
                {
                    pNoUpdate.Style = STYLE_HIDDEN;
                }

                //アップデートカタログテーブルをページに設定する
                var tbodyUpdateCatalog = this.Document.GetElementById(ID_TBODY_UPDATE_CATALOG);
                if (tbodyUpdateCatalog != null)
                {
                    updates.SetTableBody(tbodyUpdateCatalog, false, false);
                }
            }
        }

        #endregion Public メソッド
    }
}
