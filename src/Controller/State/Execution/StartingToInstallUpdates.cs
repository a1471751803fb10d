/*
 * Runs when the update progress page is shown. It moves the controller to the state for starting
 * the privileged install server, starts the context's install client, and then launches the
 * privileged install server process. If that launch throws a Win32Exception, the install is
 * cancelled instead.
 */
using System.ComponentModel;

namespace CaltaTor.MicomTool.Update.Controller.State.Execution
{
    public class StartingToInstallUpdates : AbstractUpdateControllerStateBase
    {
        /// <summary>
        /// アップデートインストール実行開始状態を初期化します。
        /// </summary>
        public StartingToInstallUpdates()
            : base()
        {
        }

        /// <summary>
        /// プログラム更新プログレスページ表示イベントハンドラです。
        /// </summary>
        /// <param name="context">コントローラのコンテキストインスタンス</param>
        internal override void HandleShownUpdateProgress(IUpdateControllerContext context)
        {
            // The state is replaced before anything is started, so the context is already in the
            // new state when the client and the server process begin.
            context.State = new StartingPrivilegedInstallServerForInstall();
            context.InstallClient.Start();

            try
            {
                PrivilegedInstallClient.StartServerProcess();
            }
            catch (Win32Exception ex)
            {
                // When the server process cannot be launched, the controller moves to the cancel
                // state. The native error code from the exception is passed to
                // CancelDownloadAndInstall, and then the progress page is hidden.
                context.State = new CancelingToInstall();
                CancelDownloadAndInstall(ex.NativeErrorCode);
                context.Gui.HideUpdateProgress();
            }
        }
    }
}
