/*
 * Handles the result of a foreground update-catalog receive. On success it sends the filter menu
 * to the GUI, enters the confirming state and shows the selection list. On failure it enters the
 * failed state and shows the error. When a proxy asks for authentication, the user is prompted for
 * credentials. If they supply them, the credential is set and the receive is started again.
 * Otherwise the attempt is treated as a failure and a proxy-cancel message is shown.
 */
using System.Collections.ObjectModel;
using CaltaTor.MicomTool.Update.Controller.State.AfterReception;
using CaltaTor.MicomTool.Update.Controller.State.BeforeReception;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Controller.State
{
	/// <summary>
	/// update catalog の受け取り結果を扱う状態を表現
	/// </summary>
	public class ReceivingUpdates : AbstractUpdateControllerStateBase
	{
		/// <summary>
		/// <see cref="ReceivingUpdates"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ReceivingUpdates()
		{
		}

		internal override void HandleReceived(IUpdateControllerContext context)
		{
			// フィルターメニューをGUIへ送る
			context.Gui.ShowMenu(new ReadOnlyCollection<string>(context.AvailableFilters.Names), true, true, true, true);

			// ConfirmingReceivedUpdates状態に移行する
			context.State = new ConfirmingReceivedUpdates();

			// 受け取った情報を表示する
			ShowUpdateSelection(context);
		}

		internal override void HandleFailedToReceive(IUpdateControllerContext context, string messageBody, string messageTitle, string inlineMessage)
		{
			// 受け取り失敗
			// FailedToReceive状態に移行する
			context.State = new FailedToReceiveUpdates();

			// エラーを表示する
			context.Gui.ShowUpdateCheckError(messageBody, messageTitle);
		}

		internal override void HandleRequiredProxyAuthentication(IUpdateControllerContext context, WebAccessException exception)
		{
			string userName = null;
			System.Security.SecureString password = null;

			// The host shown in the prompt comes from the response URI of the inner web exception.
			// A false return leads to the cancel error in the else branch.
			if (context.Gui.RequestCredential(((System.Net.WebException)exception.InnerException).Response.ResponseUri.Host, exception.MessageTitle, exception.MessageBody, out userName, out password))
			{
				WebAccess.SetProxyCredential(exception.RequiredProxyAuthentication, userName, password);
				// The state is left unchanged, so the result of the retried receive is handled
				// again by this class.
				ReceivedUpdateEntityCollection.Receive();
			}
			else
			{
				// FailedToReceive状態に移行する
				context.State = new FailedToReceiveUpdates();

				// 認証失敗エラーを表示する
				context.Gui.ShowUpdateCheckError(
					LibraryMessage.GetMessageBody(LibraryMessageNumbers.WebExceptionProxyAuthenticationCancel, exception.RequiredProxyHost),
					LibraryMessage.GetMessageTitle(LibraryMessageNumbers.WebExceptionProxyAuthenticationCancel));
			}
		}
	}
}
