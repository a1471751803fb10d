/*
 * Starts a background update check. When the update manager window is shown, the controller
 * switches to ReceivingUpdatesBackground, starts receiving update entities, and tells the GUI that
 * updates are being checked.
 */
using CaltaTor.MicomTool.Update.Entity;

namespace CaltaTor.MicomTool.Update.Controller.State
{
    public class StartingToCheckUpdatesBackground : AbstractUpdateControllerStateBase
    {
        /// <summary>
        /// バックグラウンドのアップデート確認開始状態を初期化します。
        /// </summary>
        public StartingToCheckUpdatesBackground()
            : base()
        {
        }

        /// <summary>
        /// プログラム更新管理ウィンドウ表示イベントハンドラです。
        /// </summary>
        /// <param name="context">コントローラのコンテキストインスタンス</param>
        internal override void HandleShownUpdateMangerWindow(IUpdateControllerContext context)
        {
            // The state changes before Receive is called, so the context is already in the
            // receiving state while entities arrive.
            context.State = new ReceivingUpdatesBackground();
            ReceivedUpdateEntityCollection.Receive();
            context.Gui.NotifyCheckingUpdates();
        }
    }
}
