/*
 * Handles the download-and-install request when an update is to be resumed. Without the execution
 * right it only shows an error. Otherwise, when installing with administrator privileges is
 * possible, it builds the executing entities from the data of the earlier update, moves the
 * context to StartingToResumeUpdates and shows the GUI progress. When that privilege check fails,
 * the request is ignored.
 */
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Controller.State
{
    /// <summary>
    /// アップデートの再開前の制御状態を制御するクラスです。
    /// </summary>
    public class ReadyForResuming : AbstractUpdateControllerStateBase
    {
         /// <summary>
         /// デフォルトコンストラクタです。
         /// </summary>
         public ReadyForResuming()
             :base()
        {
            //処理なし。
        }


         #region ハンドリングメソッド

         /// <summary>
         /// ダウンロードとインストールの要求を受けた時の処理を行います。
         /// </summary>
         /// <param name="context">制御コンテキスト。</param>
         internal override void HandleDownloadingAndInstalling(IUpdateControllerContext context)
         {
             //実行権の有無を判定
             if (!HasExecutionRight)
             {
                 //事前に作成している実行権用のミューテックスに実行の排他制御を任せる
                 string msgBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.MultipleExecution);
                 string msgTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.MultipleExecution);
                 // The error goes through the static GuiController, not context.Gui.
                 GuiController.ShowErrorMessage(msgBody, msgTitle);
                 // Returning leaves the state unchanged, so the controller stays in
                 // ReadyForResuming.
                 return;
             }

             //アップデート開始の前処理文を行う。
             //管理者権限でインストールが可能な状態を判定する。
             if (CanInstallWithAdministratorPrivileges())
             {
                //管理者特権モードで起動している

                //直前のネットワークアップデートで作成したデータを使用するために新規では作成しないので、
                //ダウンロード状態はクリアする
                //実行用エンティティ群の作成
                try
                {
                    // If building the entities fails with FileModifyException, the execution-right
                    // mutex is released before the error appears and the state stays
                    // ReadyForResuming.
                    CreateExecutingEntities(context, false, true);
                }
                catch (FileModifyException e) 
                {
                    // ミューテックスの開放
                    UpdateManagerEnvironment.ExecutionRight.ReleaseMutex();
                    // エラーメッセージを表示
                    GuiController.ShowErrorMessage(e.MessageBody, e.MessageTitle);
                    return;
                }

                //アップデート再開開始直後の制御状態に移行する
                context.State = new Execution.StartingToResumeUpdates();

                //GUIのアップデート進捗を表示させる
                context.Gui.ShowUpdateProgress();
            }
        }

        #endregion ハンドリングメソッド
    }
}
