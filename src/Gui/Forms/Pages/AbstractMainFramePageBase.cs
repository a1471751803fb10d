/*
 * Base for main-frame pages drawn into an HtmlDocument. SetHtmlDocument stores the document, and
 * derived pages then fill fixed elements by id: the title cell, the main body div and the
 * total-size paragraph. SetHtmlDocument must come first. Each setter throws
 * InvalidOperationException while no document is stored, and does nothing when its element id is
 * not in the page.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// MainFrameページクラスの基本型となる虚抽象クラス
    /// </summary>
    public abstract class AbstractMainFramePageBase : AbstractPageBase
    {
        #region フィールド & コンスタント

        /// <summary>
        /// ページ内のタイトルの領域を示す要素のID
        /// </summary>
        private const string ID_TD_TITLE = "tdTitleCenter";

        /// <summary>
        /// ページ内の主表示領域を示す要素のID
        /// </summary>
        private const string ID_DIV_BODY = "divMain";

        /// <summary>
        /// ページ内のダウンロード総サイズを示す要素のID
        /// </summary>
        private const string ID_P_TOTAL = "pTotal";

        /// <summary>
        /// HtmlDocumentの参照
        /// </summary>
        private HtmlDocument document;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected AbstractMainFramePageBase()
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// オブジェクトにHtmlDocumentオブジェクトを関連付けます
        /// </summary>
        /// <param name="document">HtmlDocumentオブジェクト</param>
        public override void SetHtmlDocument(HtmlDocument document)
        {
            // Null is accepted here, which puts the page back into the state where the setters
            // throw.
            this.document = document;
        }

        /// <summary>
        /// ページの主表示領域内のタイトルを設定します
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <exception cref="System.InvalidOperationException">
        /// HtmlDocumentオブジェクトが設定されていない場合にスローされます
        /// </exception>
        protected void SetTitle(string title)
        {
            if (this.document == null)
            {
                throw new InvalidOperationException();
            }

            HtmlElement titleElement
                = this.document.GetElementById(AbstractMainFramePageBase.ID_TD_TITLE);

            if (titleElement != null)
            {
                // InnerText sets plain text, so markup characters in the title are shown as they
                // are.
                titleElement.InnerText = title;
            }
        }

        /// <summary>
        /// ページの主表示領域のマークアップを設定します
        /// </summary>
        /// <param name="body">主表示領域のマークアップ</param>
        /// <exception cref="System.InvalidOperationException">
        /// HtmlDocumentオブジェクトが設定されていない場合にスローされます
        /// </exception>
        protected void SetBody(string body)
        {
            if (this.document == null)
            {
                throw new InvalidOperationException();
            }

            HtmlElement bodyElement
                = this.document.GetElementById(AbstractMainFramePageBase.ID_DIV_BODY);

            if (bodyElement != null)
            {
                // InnerHtml parses the body as markup and replaces what the div held. Derived
                // pages look up their own elements only after this call.
                bodyElement.InnerHtml = body;
            }
        }

        /// <summary>
        /// 指定されたコレクションについて、ダウンロードサイズの総和を表示します
        /// </summary>
        /// <param name="selectedItems">選択されたアップデートアイテムのコレクション</param>
        protected void SetTotalDownloadSize(ICollection<UpdateCatalogItem> selectedItems)
        {
            // The argument is checked before the document, so a null collection reports
            // ArgumentNullException even when no document is set.
            if (selectedItems == null)
            {
                throw new ArgumentNullException("selectedItems");
            }

            if (this.document == null)
            {
                throw new InvalidOperationException();
            }

            HtmlElement totalElement
                = this.document.GetElementById(AbstractMainFramePageBase.ID_P_TOTAL);

            if (totalElement != null)
            {
                // integer overflow対策
                int size = 0;

                // Null entries are skipped in the sum but still counted by selectedItems.Count in
                // the text.
                foreach (UpdateCatalogItem selected in selectedItems)
                {
                    if (selected == null)
                    {
                        continue;
                    }

                    try
                    {
                        // checked makes an overflow throw instead of wrapping. The total is then
                        // clamped to int.MaxValue and summing stops, so sizes int.MaxValue and 1
                        // show int.MaxValue.
                        checked
                        {
                            size += selected.Size;
                        }
                    }
                    catch (OverflowException)
                    {
                        size = int.MaxValue;
                        break;
                    }
                }

                // The format receives the item count as argument 0 and the total size in kilobytes
                // as argument 1.
                totalElement.InnerText = string.Format(
                    CultureInfo.InvariantCulture,
                    Resources.TotalDownloadSize,
                    selectedItems.Count,
                    size);
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 関連付けられたHtmlDocumentオブジェクトを取得します
        /// </summary>
        protected HtmlDocument Document
        {
            // Derived pages use this to find their own elements. It is null until SetHtmlDocument
            // is called with a document.
            get { return this.document; }
        }

        #endregion
    }
}
