/*
 * Waits for the elevated install server to start, then resumes the run held in ExecutingEntities.
 * A pending download is started first, and installation begins only when no download remains. If
 * the server terminates instead, the controller enters the install-cancel state, shows the
 * privilege-escalation error and hides the progress view.
 */
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Controller.State.Execution
{
	/// <summary>
	/// インストールのために権限昇格したインストールサーバーの起動を待っている状態を表現
	/// </summary>
	public class StartingPrivilegedInstallServerForInstall : AbstractUpdateControllerStateBase
	{
		/// <summary>
		/// <see cref="StartingPrivilegedInstallServerForInstall"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public StartingPrivilegedInstallServerForInstall()
		{
		}

		internal override void HandleBegunServer(IUpdateControllerContext context)
		{
			// 準備が完了したので、権限昇格プロセスへ要求を行う

			UpdateEntity nextDownload = context.ExecutingEntities.NextDownload;
			// A null NextDownload means no download is pending, so the first install target is
			// started directly.
			if (nextDownload != null)
			{
				context.State = new DownloadingUpdates();
				Download(context, nextDownload);
			}
			else
			{
				// Install状態に状態遷移する
				context.State = new InstallingUpdates();
				Install(context, context.ExecutingEntities.NextInstall);
			}
		}

		internal override void HandleTerminatedServer(IUpdateControllerContext context)
		{
			// The state is set to the cancel state before the error dialog is shown and progress
			// is hidden.
			context.State = new CancelingToInstall();
			GuiController.ShowErrorMessage(LibraryMessage.GetMessageBody(LibraryMessageNumbers.ExecutionPrivilegeEscalationFailed), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.ExecutionPrivilegeEscalationFailed));
			context.Gui.HideUpdateProgress();
		}
	}
}
