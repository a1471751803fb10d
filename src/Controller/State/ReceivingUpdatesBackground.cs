/*
 * Handles the result of a receive started in the background without showing any error. Updates
 * that qualify for automatic download are all marked selected and downloaded at once. Otherwise,
 * if any updates are notifiable, the GUI is told that they exist and whether any of them is new.
 * Every other outcome closes the window silently: no updates, a failed receive, a cancelled proxy
 * prompt or a file-update error. Closing the window releases the execution-right mutex.
 */
using System.Drawing;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Controller.State.Execution;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Controller.State
{
	/// <summary>
	/// 背景で update catalog の受け取り結果を扱う状態を表現
	/// </summary>
	public class ReceivingUpdatesBackground : AbstractUpdateControllerStateBase
	{
		/// <summary>
		/// <see cref="ReceivingUpdatesBackground"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ReceivingUpdatesBackground()
		{
		}

		internal override void HandleReceived(IUpdateControllerContext context)
		{
			// Automatic downloads take priority, and notification is considered only when this
			// list is empty.
			var autoDownloadEntities = GetAutoDownloadEntities(context);

			if (autoDownloadEntities.Count != 0)
			{
				// A FileModifyException raised while building the executing set, changing state or
				// starting the download ends the run by closing the window.
				try
				{
					foreach (var eachAutoDownloadEntity in autoDownloadEntities)
					{
						// 自動更新は全て選択状態とする
						eachAutoDownloadEntity.IsSelected = true;
					}

					// ダウンロード状態としてIUpdateControllerContext.ExecutingEntitiesを更新する
					CreateExecutingEntities(context, true, false);

					// ダウンロード状態に遷移する
					context.State = new DownloadingUpdatesBackground();

					// ダウンロードを開始する
					Download(context, context.ExecutingEntities.NextDownload);
				}
				catch (FileModifyException)
				{
					// ファイル更新エラーを検出したら何も表示せず終了する
					context.Gui.CloseUpdateManagerWindow();
				}
			}
			else
			{
				var notifiableEntities = GetNotifiableEntities(context);

				if (notifiableEntities.Count != 0)
				{
					// Notify状態に遷移する
					context.State = new NotifiedUpdatesFound();

					// The loop stops at the first new item. For example, with three notifiable
					// items where only the second is new, it stops after two checks and passes
					// true.
					bool hasNewItem = false;
					foreach (var eachItem in notifiableEntities)
					{
						if (eachItem.IsNew)
						{
							hasNewItem = true;
							break;
						}
					}

					context.Gui.NotifyUpdatesFound(hasNewItem);
				}
				else
				{
					// 通知できるものがないため何も表示せず終了する
					context.Gui.CloseUpdateManagerWindow();
				}
			}
		}

		internal override void HandleFailedToReceive(IUpdateControllerContext context, string messageBody, string messageTitle, string inlineMessage)
		{
			// 受け取り失敗と認識したら何も表示せず終了する
			context.Gui.CloseUpdateManagerWindow();
		}

		internal override void HandleClosingUpdateManagerWindow(IUpdateControllerContext context, Size windowSize)
		{
			// 権利を解放
			UpdateManagerEnvironment.ExecutionRight.ReleaseMutex();
		}

		internal override void HandleRequiredProxyAuthentication(IUpdateControllerContext context, WebAccessException exception)
		{
			string userName = null;
			System.Security.SecureString password = null;

			// Same prompt as the foreground receive, but a cancel here closes the window instead
			// of showing an error.
			if (context.Gui.RequestCredential(((System.Net.WebException)exception.InnerException).Response.ResponseUri.Host, exception.MessageTitle, exception.MessageBody, out userName, out password))
			{
				WebAccess.SetProxyCredential(exception.RequiredProxyAuthentication, userName, password);
				ReceivedUpdateEntityCollection.Receive();
			}
			else
			{
				context.Gui.CloseUpdateManagerWindow();
			}
		}
	}
}
