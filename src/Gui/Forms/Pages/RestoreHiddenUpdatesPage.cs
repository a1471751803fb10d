/*
 * Page for bringing hidden update items back. Show renders the title and body from resources and
 * builds an UpdateCatalogTable from the catalog, keeping it in a field so later calls can change
 * it. Selection changes in the table are re-raised with the current selected items, and link
 * navigation is forwarded. The restore button either raises the restore event or is disabled when
 * the table is empty. HideCatalogItem needs Show to have run: it hides one named item and disables
 * the button once nothing stays visible.
 */
using System;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// 非表示にしたアップデートアイテムの復活を示すページ
    /// </summary>
    public class RestoreHiddenUpdatesPage : AbstractMainFramePageBase
    {
        #region フィールド & コンスタント

        /// <summary>
        /// ベースとなるオブジェクト内の<c>復活する</c>チェックボックスを
        /// 示す要素のID
        /// </summary>
        protected const string ID_INPUT_RESTORE = "inputRestore";

        /// <summary>
        /// ベースとなるオブジェクト内のアップデートアイテムのリストを
        /// 表示するテーブルを示す要素のID
        /// </summary>
        protected const string ID_TBODY_UPDATE_CATALOG = "tbodyUpdateCatalog";

        /// <summary>
        /// 非表示から解除するアップデートアイテムの情報を管理する一連の
        /// オブジェクト
        /// </summary>
        private UpdateCatalogTable updateCatalogTable;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RestoreHiddenUpdatesPage()
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 非表示にしたアップデートアイテムの解除に関する情報を表示します
        /// </summary>
        /// <param name="catalog">現在のアップデートカタログ</param>
        public void Show(ReadOnlyCollection<UpdateCatalogItem> catalog)

        {
            // The argument and document checks come before the field is replaced, so a failed call
            // keeps any earlier table.
            if (catalog == null)
            {
                throw new ArgumentNullException("catalog");
            }

            if (this.Document == null)
            {
                throw new InvalidOperationException();
            }

            // タイトルの表示
            this.SetTitle(Resources.RestoreHiddenUpdatesPageDivTitle);

            // 表示領域の読み込み
            this.SetBody(Resources.RestoreHiddenUpdatesPageDivMain);

            // アップデートアイテムのリストを作成する
            this.updateCatalogTable = new UpdateCatalogTable();
            // Only ArgumentException is caught, to assert in debug builds, and it is then rethrown
            // unchanged.
            try
            {
                // 引数の指定した情報に基づいて、テーブルの作成とアクセス用構造体の作成を行う
                this.updateCatalogTable.CreateTable(catalog);
            }
            catch (ArgumentException)
            {
                // Debug.Fail shows an assertion only in debug builds. Release builds just rethrow.
                System.Diagnostics.Debug.Fail("Shouldn't throw ArgumentNullException.");
                throw;
            }

            // 選択中の項目が変更されたことを通知するイベントの登録
            this.updateCatalogTable.SelectedItemsChanged +=
                delegate(object sender, EventArgs e)
                { this.RaiseUpdateCatalogTableSelectedItemsChangedEvent(this.updateCatalogTable.SelectedItems); };

            // リンクがクリックされたことを通知する情報の変化イベントを登録
            // ※イベントから通知がきたらそのまま親要素にイベントを投げる
            this.updateCatalogTable.NavigatingWeb +=
                delegate(object sender, NavigatingWebEventArgs e)
                { this.RaiseNavigatingWebEvent(e); };

            // 解除ボタンの読み込み
            HtmlElement restoreButtonElement
                = this.Document.GetElementById(ID_INPUT_RESTORE);

            // 非表示になっている項目がない場合
            if (this.updateCatalogTable.IsEmpty())
            {
                // With nothing to restore, no click handler is attached, so the button cannot
                // raise the restore event.
                if (restoreButtonElement != null)
                {
                    // 解除ボタンを押されないように設定
                    restoreButtonElement.Enabled = false;
                }
            }
            else
            {
                if (restoreButtonElement != null)
                {
                    // 解除ボタンが押されたことを通知する情報の変化イベントを登録
                    // ※イベントから通知がきたらそのまま親要素にイベントを投げる
                    restoreButtonElement.Click
                        += delegate(object sender, HtmlElementEventArgs e)
                           { this.RaiseUpdateCatalogTableRestoringHiddenItemEvent(); };
                }

                // テーブルの本体をドキュメントに追加する
                HtmlElement bodyElement
                    = this.Document.GetElementById(ID_TBODY_UPDATE_CATALOG);

                if (bodyElement != null)
                {
                    // Called with true, false here, while the download-only page passes false,
                    // false.
                    this.updateCatalogTable.SetTableBody(bodyElement, true, false);
                }
            }
        }

        /// <summary>
        /// 指定した名前に一致するアップデートカタログアイテムを非表示に設定
        /// します
        /// </summary>
        /// <param name="target">非表示に設定したい名前</param>
        /// <exception cref="System.ArgumentNullException">
        /// <para>target ＜パラメータ名＞ ターゲットがない場合にスローされます。</para>
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// <para>非表示にしたアップデートアイテムの解除を示すページがカタログを読み込む前に
        /// 隠したい項目を指定した場合にスローされます。</para>
        /// <para>対象となるアップデートカタログアイテムがカタログ内に存在しない場合にスローされます。</para>
        /// </exception>
        public void HideCatalogItem(string target)
        {
            // A null target is rejected before the table is checked, so it reports
            // ArgumentNullException even before Show.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // The table exists only after Show, so calling earlier throws
            // InvalidOperationException.
            if (this.updateCatalogTable == null)
            {
                throw new InvalidOperationException();
            }

            // An InvalidOperationException from Hide skips the button update and reaches the
            // caller after a debug assertion.
            try
            {
                // 引数の名前に一致する UpdateCatalogItem を非表示に設定する
                this.updateCatalogTable.Hide(target);

                // 表示されるアップデートアイテムがない場合は、解除ボタンを無効にする
                if (this.updateCatalogTable.IsEmpty())
                {
                    // The button is looked up again each time instead of being cached from Show.
                    HtmlElement restoreButtonElement
                        = this.Document.GetElementById(ID_INPUT_RESTORE);

                    // Disabling is one-way: nothing in this class turns the button back on. For
                    // example, hiding the last visible item turns it off for good.
                    if (restoreButtonElement != null)
                    {
                        restoreButtonElement.Enabled = false;
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // Same pattern as in Show: the assertion only fires in debug builds, and the
                // exception always goes on to the caller.
                System.Diagnostics.Debug.Fail("Shouldn't throw InvalidOperationException.");
                throw;
            }
        }

        #endregion
    }
}
