using System;
using System.Windows.Forms;
using System.Reflection;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// ページのフッタ領域
    /// </summary>
    public class FooterPage : AbstractPageBase
    {
        #region フィールド & コンスタント

        /// <summary>
        /// フッタ内の情報領域を示す要素のID
        /// </summary>
        private const string ID_P_VERSION = "version";

        /// <summary>
        /// フッタ内の著作権表示を示す要素のID
        /// </summary>
        private const string ID_P_COPYRIGHT = "copyright";

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FooterPage()
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// オブジェクトにHtmlDocumentオブジェクトを関連付けます
        /// </summary>
        /// <param name="document">HtmlDocumentオブジェクト</param>
        /// <exception cref="System.ArgumentNullException">
        /// <c>document</c> ＜パラメータ名＞ ドキュメントがない場合にスローされます。
        /// </exception>
        public override void SetHtmlDocument(HtmlDocument document)
        {
            // A null document is rejected here, whereas the main-frame base accepts one.
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            // バージョン情報の表記
            HtmlElement revisionElement = document.GetElementById(FooterPage.ID_P_VERSION);
            // The attribute is read only when the element exists, so a page without it skips the
            // lookup.
            if (revisionElement != null)
            {
                // The text comes from the assembly attributes of this library, not from
                // resources.
                Attribute descriptionAttribute =
                    Attribute.GetCustomAttribute(
                        Assembly.GetExecutingAssembly(),
                        typeof(AssemblyDescriptionAttribute));

                AssemblyDescriptionAttribute description =
                    descriptionAttribute as AssemblyDescriptionAttribute;
                // The assembly must carry an AssemblyDescriptionAttribute. Without one the as cast
                // gives null and this access throws NullReferenceException.
                revisionElement.InnerText = description.Description;
            }

            // 著作権表示
            HtmlElement copyrightElement =
                document.GetElementById(FooterPage.ID_P_COPYRIGHT);

            if (copyrightElement != null)
            {
                Attribute copyrightAttribute =
                    Attribute.GetCustomAttribute(
                        Assembly.GetExecutingAssembly(),
                        typeof(AssemblyCopyrightAttribute));

                AssemblyCopyrightAttribute copyright =
                    copyrightAttribute as AssemblyCopyrightAttribute;

                // Likewise needs an AssemblyCopyrightAttribute on the executing assembly, or this
                // access throws NullReferenceException.
                copyrightElement.InnerText = copyright.Copyright;
            }
        }

        #endregion
    }
}
