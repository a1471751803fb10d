using System;
using System.Windows.Forms;

using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// エラーページ
    /// </summary>
    public class ErrorPage : AbstractMainFramePageBase
    {
		/// <summary>
		/// エラーメッセージ
		/// </summary>
		private const string ID_P_MESSAGE = "pMessage";

		/// <summary>
		/// 再チェック ボタン
		/// </summary>
		private const string ID_INPUT_RETRY = "inputRetry";

		/// <summary>
		/// 初期化
		/// </summary>
		public ErrorPage() : base()
		{
		}


		/// <summary>
		/// エラーページを表示する
		/// </summary>
		/// <param name="message">エラー内容</param>
		/// <param name="title">ページのタイトル</param>
		public void Show(string message, string title)
		{
			try
			{
				SetTitle(title);
				SetBody(Resources.ErrorPageDivMain);
			}
			catch (InvalidOperationException)
			{
				// A failure in SetTitle or SetBody propagates, and the message and retry handlers
				// are never attached.
				throw;
			}

			// エラー内容設定
			var messageElement = Document.GetElementById(ID_P_MESSAGE);
			// The message is set through InnerText, so markup in it is shown as text and not
			// parsed.
			if (messageElement != null) messageElement.InnerText = message;

			// 再チェックするボタンのイベント処理追加
			var retry = Document.GetElementById(ID_INPUT_RETRY);
			// The handler is attached on each call, so showing the page again against the same
			// element adds another handler.
			if (retry != null) retry.Click += (sender, e) =>
			{
				RaiseCheckingUpdatesAgainEvent();
			};
		}
    }
}
