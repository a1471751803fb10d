/*
 * Resumes suspended updates. When the update manager window is shown, the controller switches to
 * ReadyForResuming and the menu is shown with the available filter names. The download-and-install
 * view is then displayed through the base class helper ShowDownloadAndInstall.
 */
using System;
using System.Collections.ObjectModel;

namespace CaltaTor.MicomTool.Update.Controller.State
{
    /// <summary>
    /// サスペンドされていたプログラム更新を再開する開始状態です。
    /// </summary>
    public class StartingToResumeSuspendedUpdates : AbstractUpdateControllerStateBase
    {
        /// <summary>
        /// サスペンドされていたプログラム更新を再開する開始状態を初期化します。
        /// </summary>
        public StartingToResumeSuspendedUpdates()
            : base()
        {
        }

        /// <summary>
        /// プログラム更新管理ウィンドウ表示イベントハンドラです。
        /// </summary>
        /// <param name="context">コントローラのコンテキストインスタンス</param>
        internal override void HandleShownUpdateMangerWindow(IUpdateControllerContext context)
        {
            context.State = new ReadyForResuming();
            // ReadOnlyCollection wraps the names list without copying it, so the GUI gets a
            // read-only view of AvailableFilters.Names rather than a snapshot.
            context.Gui.ShowMenu(
                new ReadOnlyCollection<String>(context.AvailableFilters.Names),
                false, true, false, false);
            ShowDownloadAndInstall(context);
        }
    }
}
