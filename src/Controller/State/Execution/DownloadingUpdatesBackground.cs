/*
 * Controller state for background download mode, reacting to progress, completion and
 * proxy-authentication events. Progress is shown as one overall percentage: the sizes in
 * Downloading give the total, and the sizes in Downloaded plus the bytes of the current file give
 * the part done. Each completion either starts the next download or, when none remain, writes the
 * last-executed entities, moves to NotifiedUpdatesFound and tells the GUI whether any notifiable
 * entity is new. A proxy challenge asks the user for a credential and retries the current
 * download, or aborts every pending download and finishes the same way.
 */
using System.Collections.ObjectModel;
using System.Net;

using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Controller.State.Execution
{
	/// <summary>
	/// バックグラウンドダウンロードモード時のダウンロード処理中状態。
	/// </summary>
	public class DownloadingUpdatesBackground
		: AbstractUpdateControllerStateBase
	{
		public DownloadingUpdatesBackground()
			: base()
		{

		}

		/// <summary>
		/// パラメータで指定された引数を元に、ダウンロード進捗状況を呼び出し元に通知するイベントを発生させます。
		/// </summary>
		/// <param name="context">コンテキスト</param>
		/// <param name="entity">ダウンロード対象のアップデートエンティティ</param>
		/// <param name="downloadedSize">ダウンロードした長さ</param>
		/// <param name="percentageProgress">進捗状況(0～100[%])</param>
		internal override void HandleChangedDownloadProgress(
			IUpdateControllerContext context,
			UpdateEntity entity,
			long downloadedSize,
			int percentageProgress)
		{
			// ダウンロード対象の合計長さを取得する
			long allSize = 0;
			// The whole Downloading set is the denominator, so the percentage covers all files of
			// the run and not only the current one.
			foreach (UpdateEntity downloading in context.ExecutingEntities.Downloading)
			{
				allSize += downloading.AccurateSize;
			}

			// ダウンロードした長さを加算する
			long downloadedTotal = 0;
			foreach (UpdateEntity downloaded in context.ExecutingEntities.Downloaded)
			{
				downloadedTotal += downloaded.AccurateSize;
			}

			// パーセントに変換する
			long percent;
			if (allSize != 0)
			{
				// Example: Downloading sizes 300 and 700 give 1000, Downloaded totals 300, and
				// downloadedSize is 200, so (300+200)*100/1000 = 50. Integer division truncates
				// the result.
				percent = (downloadedTotal + downloadedSize) * 100 / allSize;
				// Values outside 0–100 are dropped, not clamped, so the GUI keeps its previous
				// value.
				if (0 <= percent && percent <= 100)
				{
					// ダウンロード進捗ダイアログの表示を更新するイベントを発生させる
					context.Gui.NotifyDownloadProgress((int)percent);
				}
			}
		}

		/// <summary>
		/// ダウンロードが完了したときに、呼び出し元に通知するイベントを発生させます。
		/// </summary>
		/// <param name="context">コンテキスト</param>
		/// <param name="entity">ダウンロードの完了したアップデートエンティティ</param>
		internal override void HandleDownloaded(IUpdateControllerContext context, UpdateEntity entity)
		{
			// ダウンロードするエンティティがまだある場合
			UpdateEntity nextDownload = context.ExecutingEntities.NextDownload;
			if (nextDownload != null)
			{
				// ダウンロード対象の合計長さを取得する
				int allSize = 0;
				foreach (UpdateEntity downloading in context.ExecutingEntities.Downloading)
				{
					allSize += downloading.AccurateSize;
				}

				// ダウンロードした長さを加算する
				int downloadedTotal = 0;
				foreach (UpdateEntity downloaded in context.ExecutingEntities.Downloaded)
				{
					downloadedTotal += downloaded.AccurateSize;
				}

				// パーセントに変換する
				if (allSize != 0)
				{
					// downloadedTotal is widened to long before the multiply by 100, so the
					// product cannot overflow int when the total is above about 21 million.
					context.Gui.NotifyDownloadProgress((int)((long)downloadedTotal * 100 / allSize));
				}
				else
				{
					// A zero total reports 0% instead of dividing by zero.
					context.Gui.NotifyDownloadProgress(0);
				}

				// This state stays current, so the next completion comes back to this method.
				Download(context, nextDownload);
			}
			// ダウンロードするものがなくなった場合
			else
			{
				// UpdateManager.exeで実行したアップデート情報の一時ファイルを更新する
				try
				{
					// Written before the state changes. On failure the window is closed and the
					// method returns without changing state or notifying.
					CreateLastExecutedEntities(context);
				}
				// UpdateManager.exeのファイル更新に失敗したら
				catch (FileModifyException)
				{
					// メインパネルを閉じて、Controllerを終了させる
					context.Gui.CloseUpdateManagerWindow();
					return;
				}

				// 状態をダウンロード完了状態に移行する
				context.State = new NotifiedUpdatesFound();

				// 通知対象のエンティティを取得する
				Collection<UpdateEntity> notifiableEntities = GetNotifiableEntities(context);

				// 新しくダウンロードしたものがあるかどうかを呼び出し元に通知する
				bool isNewDownloaded = false;

				// One new entity is enough to set the flag; later items cannot clear it.
				foreach (UpdateEntity notifiableEntity in notifiableEntities)
				{
					if (notifiableEntity.IsNew)
					{
						isNewDownloaded = true;
					}
				}

				context.Gui.NotifyUpdatesFound(isNewDownloaded);
			}
		}

		/// <summary>
		/// ダウンロード時にProxy認証エラーが発生した場合の処理を行います。
		/// </summary>
		/// <param name="context">コンテキスト</param>
		/// <param name="exception">発生した例外</param>
		internal override void HandleRequiredProxyAuthentication(IUpdateControllerContext context, WebAccessException exception)
		{
			string userName = null;
			System.Security.SecureString password = null;

			WebException webException = (WebException)exception.InnerException;
			// The host of the responding URI is shown in the credential prompt together with the
			// exception's title and body.
			bool isNewCredential = context.Gui.RequestCredential(webException.Response.ResponseUri.Host, exception.MessageTitle, exception.MessageBody, out userName, out password);

			// ユーザー名とパスワードが指定された場合
			if (isNewCredential)
			{
				// The credential is stored for the proxy, and then CurrentDownload is restarted:
				// the same entity, not the next one.
				WebAccess.SetProxyCredential(exception.RequiredProxyAuthentication, userName, password);
				// 再度ダウンロード処理を行う
				Download(context, context.ExecutingEntities.CurrentDownload);
			}
				// ユーザー名とパスワードが指定されなかった場合
			else
			{
				// On cancel, each entity still in Downloading is aborted with the same message
				// naming the proxy host. After that, the finishing steps are the same as the last
				// branch of HandleDownloaded.
				foreach (var target in context.ExecutingEntities.Downloading)
				{
					var message = LibraryMessage.GetMessageBody(LibraryMessageNumbers.WebExceptionProxyAuthenticationCancel, new[] { exception.RequiredProxyHost });
					target.AbortDownloadByProxyAuthenticationFailure(message, LibraryMessage.GetMessageTitle(LibraryMessageNumbers.WebExceptionProxyAuthenticationCancel), LibraryMessage.GetInlineMessage(LibraryMessageNumbers.WebExceptionProxyAuthenticationCancel, new[] { exception.RequiredProxyHost }));
				}

				// UpdateManager.exeで実行したアップデート情報の一時ファイルを更新する
				try
				{
					CreateLastExecutedEntities(context);
				}
				// UpdateManager.exeのファイル更新に失敗したら
				catch (FileModifyException)
				{
					// メインパネルを閉じて、Controllerを終了させる
					context.Gui.CloseUpdateManagerWindow();
					return;
				}

				// 状態をダウンロード完了状態に移行する
				context.State = new NotifiedUpdatesFound();

				// 通知対象のエンティティを取得する
				Collection<UpdateEntity> notifiableEntities = GetNotifiableEntities(context);

				// 新しくダウンロードしたものがあるかどうかを呼び出し元に通知する
				bool isNewDownloaded = false;

				foreach (UpdateEntity notifiableEntity in notifiableEntities)
				{
					if (notifiableEntity.IsNew)
					{
						isNewDownloaded = true;
					}
				}

				context.Gui.NotifyUpdatesFound(isNewDownloaded);
			}
		}
	}
}
