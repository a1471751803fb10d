/*
 * Displays the update history page. It loads the title and body from resources and wires the
 * select-all link and the copy and delete buttons. It then builds an UpdateHistoryTable from the
 * history and places its header and rows in the page's thead and tbody elements. The copy and
 * delete buttons are enabled only while at least one row is selected, and their handlers pass the
 * table's SelectedItems to the base class events. The handlers read the updateHistoryTable field
 * when they run, so they use the table created later in Show.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// 履歴情報画面です。
    /// </summary>
    public class HistoryPage : AbstractMainFramePageBase
    {
        /// <summary>
        /// すべて選択リンクのid属性値
        /// </summary>
        private const string ID_A_SELECT_ALL = "aSelectAll";
        /// <summary>
        /// 履歴情報コピーボタンのid属性値
        /// </summary>
        private const string ID_INPUT_COPY = "inputCopy";
        /// <summary>
        /// 履歴情報削除ボタンのid属性値
        /// </summary>
        private const string ID_INPUT_DELETE = "inputDelete";

        /// <summary>
        /// 履歴情報表部分のthead要素のid属性値。この要素以下に履歴情報表を表示する。
        /// </summary>
        private const string ID_THEAD_HISTORY = "theadUpdateResult";
        /// <summary>
        /// 履歴情報表部分のtbody要素のid属性値。この要素以下に履歴情報表を表示する。
        /// </summary>
        private const string ID_TBODY_HISTORY = "tbodyUpdateResult";

        /// <summary>
        /// 履歴情報表を管理するオブジェクト。
        /// </summary>
        private UpdateHistoryTable updateHistoryTable;

        /// <summary>
        /// <see cref="HistoryPage"/>の新しいインスタンスを初期化します。
        /// </summary>
        public HistoryPage()
            : base()
        {
        }

        /// <summary>
        /// <see cref="HistoryPage"/>を表示します。
        /// </summary>
        /// <param name="history">更新履歴を格納したリスト。</param>
        public void Show(ReadOnlyCollection<UpdateResultItem> history)
        {
            if (history == null)
            {
                throw new ArgumentNullException("history");
            }
            // Document must already be available before Show is called. Otherwise
            // InvalidOperationException is thrown before anything is drawn.
            if (this.Document == null)
            {
                throw new InvalidOperationException();
            }

            // 表示内容を設定
            SetTitle(Resources.HistoryPageTitle);
            SetBody(Resources.HistoryPageDivMain);

            // すべて選択リンク
            var aSelectAll = Document.GetElementById(ID_A_SELECT_ALL);
            // Setting ReturnValue to false cancels the link's default navigation, so only the
            // selection change happens.
            if (aSelectAll != null) aSelectAll.Click += (sender, e) =>
            {
                updateHistoryTable.SelectAllSelectableItems();
                e.ReturnValue = false;
            };

            // 履歴情報コピーボタン
            var inputCopy = Document.GetElementById(ID_INPUT_COPY);
            if (inputCopy != null)
            {
                // Starts disabled. The final setInputElementStatus call in Show sets the real
                // state once the table exists.
                inputCopy.Enabled = false;
                inputCopy.Click += (e, i) =>
                {
                    this.RaiseUpdateHistoryTableCopyingEvent(updateHistoryTable.SelectedItems);
                };
            }

            // 履歴情報削除ボタン
            var inputDelete = Document.GetElementById(ID_INPUT_DELETE);
            if (inputDelete != null)
            {
                inputDelete.Enabled = false;
                inputDelete.Click += (e, i) =>
                {
                    this.RaiseUpdateHistoryTableDeletingEvent(updateHistoryTable.SelectedItems);
                };
            }

            // Created after the handlers above are attached. This works because those lambdas read
            // the field when clicked, not when attached.
            updateHistoryTable = new UpdateHistoryTable();
            try
            {
                // 更新履歴情報を元にしてテーブルを作成
                updateHistoryTable.CreateTable(history);

                // theadに見出しを表示
                var historyTableHead = Document.GetElementById(ID_THEAD_HISTORY);
                if (historyTableHead != null)
                {
                    updateHistoryTable.SetTableHead(historyTableHead);
                }

                // tbodyに一覧表示
                var historyTableBody = Document.GetElementById(ID_TBODY_HISTORY);
                if (historyTableBody != null)
                {
                    updateHistoryTable.SetTableBody(historyTableBody);
                }
                // Subscribed after the table is filled, so the initial state comes from the call
                // at the end of Show, and later selection changes come through here.
                updateHistoryTable.SelectedItemsChanged += (e, i) =>
                {
                    setInputElementStatus(inputCopy, inputDelete);
                };
            }
            catch (ArgumentException)
            {
                // An ArgumentException from building the table propagates, and on that path the
                // copy and delete buttons stay disabled.
                throw;
            }

            setInputElementStatus(inputCopy, inputDelete);
        }

        /// <summary>
        /// 選択状態に応じて入力要素の有効・無効を設定します。
        /// </summary>
        /// <param name="inputCopy">コピーの入力要素
        /// （<see langword="null"/>でもメソッドは正常に実行される）。
        /// </param>
        /// <param name="inputDelete">削除の入力要素
        /// （<see langword="null"/>でもメソッドは正常に実行される）。
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// 履歴情報表が作成されていません。
        /// </exception>
        private void setInputElementStatus(HtmlElement inputCopy, HtmlElement inputDelete)
        {
            // Called before Show has created the table, there is no selection to read, so this
            // throws.
            if (this.updateHistoryTable == null)
            {
                throw new InvalidOperationException();
            }

            // With 0 selected items both buttons are disabled. With 1 or more, both are enabled.
            var edit = 0 < this.updateHistoryTable.SelectedItems.Count;
            if (inputCopy != null)
            {
                inputCopy.Enabled = edit;
            }
            if (inputDelete != null)
            {
                inputDelete.Enabled = edit;
            }
        }
    }
}
