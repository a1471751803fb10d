/*
 * Handles controller events while entities install: it reports start and completion to the GUI
 * with the installed and installing counts. After each install it begins the next one given by
 * NextInstall until none is left, then ends the update with CompleteUpdate.
 */
using CaltaTor.MicomTool.Update.Entity;

namespace CaltaTor.MicomTool.Update.Controller.State.Execution
{
    /// <summary>
    /// 更新対象をインストール中の更新制御状態を制御するクラスです。
    /// </summary>
    public class InstallingUpdates : AbstractUpdateControllerStateBase
    {
        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public InstallingUpdates()
            : base()
        {
            //処理なし。
        }


        #region ハンドリングメソッド

        /// <summary>
        /// 更新対象のインストール開始時の処理を行います。
        /// </summary>
        /// <param name="context">制御コンテキスト。</param>
        /// <param name="entity">インストールの開始したデータ。</param>
        internal override void HandleInstalling(IUpdateControllerContext context, UpdateEntity entity)
        {
            //GUIへ出力を要求する
            context.Gui.ShowInstallBeginning(entity.Title, context.ExecutingEntities.InstalledCount, context.ExecutingEntities.InstallingCount);
        }

        /// <summary>
        /// 更新対象のインストール終了時の処理を行います。
        /// </summary>
        /// <param name="context">制御コンテキスト。</param>
        /// <param name="entity">インストール終了したデータ。</param>
        internal override void HandleInstalled(IUpdateControllerContext context, UpdateEntity entity)
        {
            //GUIへ出力を要求する
            context.Gui.ShowInstallComplete(entity.Title, context.ExecutingEntities.InstalledCount, context.ExecutingEntities.InstallingCount);

            //次のインストール対象を取得してインストールを開始する
            UpdateEntity nextInstall = context.ExecutingEntities.NextInstall;
            // Installs run one after another; a null NextInstall means the last install has
            // finished.
            if (nextInstall != null)
            {
                //インストール開始
                Install(context, nextInstall);
                // Returning keeps CompleteUpdate from running while another install is starting.
                return;
            }

            //アップデート終了。作成した実行用エンティティをクリア。
            CompleteUpdate(context);
        }


        /// <summary>
        /// 更新対象の更新処理を終了する処理を行います。
        /// </summary>
        /// <param name="context">制御コンテキスト。</param>
        internal override void HandleAbortingUpdate(IUpdateControllerContext context)
        {
            //インストール中の実行用エンティティ群に対し、インストールの中止要求を出す
            foreach (var entity in context.ExecutingEntities)
            {
                // Each entity the executing collection enumerates is asked to stop installing;
                // this handler neither changes the state nor calls CompleteUpdate.
                entity.AbortInstallation();
            }
        }

        #endregion ハンドリングメソッド
    }
}
