/*
 * Page that shows update results. It checks its input and document, fills the title and body from
 * resources, builds an UpdateResultList from the items and attaches it to the ulResult element of
 * that body.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
	/// <summary>
	/// アップデートの結果を表示するページです。
	/// </summary>
	public class UpdateResultPage
		: AbstractMainFramePageBase
	{
		/// <summary>
		/// Must match an element id in the UpdateResultPageDivMain body; if that element is absent,
		/// the list is silently not attached.
		/// </summary>
		private const string ID_UL_RESULT = "ulResult";

		public UpdateResultPage()
			: base()
		{
		}

		/// <summary>
		/// アップデートの実行結果を表示します。
		/// </summary>
		/// <param name="result">アップデートの結果</param>
		/// <exception cref="System.ArgumentNullException">resultがnullの場合</exception>
		/// <exception cref="System.InvalidOperationException">このインスタンスにDocumentがセットされてない場合</exception>
		public void Show(ReadOnlyCollection<UpdateResultItem> result)
		{
			if (result == null)
			{
				throw new ArgumentNullException("result");
			}

			// MainFrame::Documentの初期化が行われていない場合は、InvalidOperationExceptionが発生する！
			if (base.Document == null)
			{
				// Checked before SetTitle and SetBody, so nothing is written when no document is
				// set.
				throw new InvalidOperationException();
			}

			base.SetTitle(Resources.UpdateResultPageTitle);
			base.SetBody(Resources.UpdateResultPageDivMain);

			// 更新結果リストを生成
			UpdateResultList updateResultList = new UpdateResultList();
			try
			{
				// An ArgumentException from CreateList propagates after the title and body have
				// already been replaced.
				updateResultList.CreateList(result);
			}
			catch (ArgumentException)
			{
				throw;
			}

			// 結果リストのulタグ要素を取得
			HtmlElement list = base.Document.GetElementById(ID_UL_RESULT);
			if (list != null)
			{
				updateResultList.SetList(list);
			}
		}
	}
}
