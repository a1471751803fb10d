/*
 * State in which the download-only page is shown. Its one handler starts a download-only run. It
 * first checks that this process holds the execution right, and if not it shows a
 * multiple-execution error and stays in this state. It then builds the entities to execute and
 * moves to StartingToDownloadUpdates with the progress view.
 */
using System;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Controller;
using CaltaTor.MicomTool.Update.Controller.State.Execution;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Controller.State.AfterReception
{
    /// <summary>
    /// <c cref="GuiController">GUI</c>のダウンロードのみのためのページが表示中の状態を表すクラス
    /// </summary>
    public class ReadyForDownloading : AbstractAfterReceptionBase
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReadyForDownloading()
        {
        }
        #endregion

        #region メソッド

        /// <summary>
        /// ダウンロードのみを行う状態への遷移・実行を行います。
        /// </summary>
        /// <param name="context"><see cref="IUpdateControllerContext" />オブジェクト</param>
        internal override void HandleDownloading(IUpdateControllerContext context)
        {
            // Without the execution right nothing is created and the state does not change.
            if (AbstractUpdateControllerStateBase.HasExecutionRight == false)
            {
                String message = LibraryMessage.GetMessageBody(
                    LibraryMessageNumbers.MultipleExecution);
                String title = LibraryMessage.GetMessageTitle(
                    LibraryMessageNumbers.MultipleExecution);

                GuiController.ShowErrorMessage(message, title);

                return;
            }

            try
            {
                // The arguments true, false are passed through to CreateExecutingEntities. A
                // FileModifyException from it carries the title and body that are shown to the
                // user.
                AbstractUpdateControllerStateBase.CreateExecutingEntities(
                    context, true, false);
            }
            catch (FileModifyException ex)
            {
                // After a failure, the mutex is released and the state stays as it is.
                UpdateManagerEnvironment.ExecutionRight.ReleaseMutex();
                GuiController.ShowErrorMessage(ex.MessageBody, ex.MessageTitle);
                return;
            }

            // The state is switched only after the entities were created, and before the progress
            // view is shown.
            context.State = new StartingToDownloadUpdates();
            context.Gui.ShowUpdateProgress();
        }
        #endregion
    }
}
