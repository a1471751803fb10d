/*
 * Handles controller events while update entities download: it forwards progress and completion to
 * the GUI and chains the work. When a download finishes it starts the next one; once no download
 * remains, it switches the context to InstallingUpdates and starts the first install. Abort
 * requests and a cancelled proxy login abort every entity still downloading and then finish the
 * update through CompleteUpdate. A supplied proxy login is stored and the current download is
 * started again.
 */
using System;

namespace CaltaTor.MicomTool.Update.Controller.State.Execution
{
    /// <summary>
    /// 更新対象をダウンロード中の更新制御状態を制御するクラスです。
    /// </summary>
    public class DownloadingUpdates : AbstractUpdateControllerStateBase
    {
        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public DownloadingUpdates()
            : base()
        {
            //処理なし。
        }


        #region ハンドリングメソッド

        /// <summary>
        /// 更新対象のダウンロード進捗状態が変更された時の処理を行います。
        /// </summary>
        /// <param name="context">制御コンテキスト。</param>
        /// <param name="entity">進捗状態が変更されたデータ。</param>
        /// <param name="downloadedSize">ダウンロード済みサイズ(Byte)。</param>
        /// <param name="percentageProgress">進捗パーセンテージ(%)。</param>
        internal override void HandleChangedDownloadProgress(IUpdateControllerContext context, Entity.UpdateEntity entity, long downloadedSize, int percentageProgress)
        {
            //GUIへ出力を要求する
            context.Gui.ShowDownloadProgress(
                entity.Title,
                percentageProgress,
                context.ExecutingEntities.Downloaded.Count,
                context.ExecutingEntities.Downloading.Count);
        }

        /// <summary>
        /// 更新対象のダウンロードが完了した時の処理を行います。
        /// </summary>
        /// <param name="context">制御コンテキスト。</param>
        /// <param name="entity">ダウンロードが完了したデータ。</param>
        internal override void HandleDownloaded(IUpdateControllerContext context, Entity.UpdateEntity entity)
        {
            //GUIへ出力を要求する
            context.Gui.ShowDownloadComplete(entity.Title);

            //次のダウンロード対象を取得してダウンロードを開始する
            Entity.UpdateEntity nextDownload = context.ExecutingEntities.NextDownload;
            // All downloads are drained before any install begins. With entities A and B: A
            // finishes, NextDownload yields B and B is downloaded; B finishes, NextDownload is
            // null, so NextInstall yields A below.
            if (nextDownload != null)
            {
                //ダウンロード開始
                Download(context, nextDownload);
                return;
            }

            //次のインストール対象を取得してインストールを開始する
            Entity.UpdateEntity nextInstall = context.ExecutingEntities.NextInstall;
            // The state is replaced before Install is called, so install events raised from then
            // on are handled by InstallingUpdates rather than this class.
            if (nextInstall != null)
            {
                //制御状態をインストール中に移行する
                context.State = new InstallingUpdates();

                //インストール開始
                Install(context, nextInstall);
                return;
            }
            //どちらの次対象も取得できない場合

            //アップデート終了。作成した実行用エンティティをクリア。
            CompleteUpdate(context);
        }

        /// <summary>
        /// 更新対象の更新処理を終了する処理を行います。
        /// </summary>
        /// <param name="context">制御コンテキスト。</param>
        internal override void HandleAbortingUpdate(IUpdateControllerContext context)
        {
            //非同期ダウンロード時は実行用エンティティ群からダウンロードを中止できる
            foreach (var entity in context.ExecutingEntities.Downloading)
            {
                // Every entity still listed as downloading is asked to stop, then the update is
                // finished whatever their state.
                entity.AbortDownload();
            }

            //アップデート終了。作成した実行用エンティティをクリア。
            CompleteUpdate(context);
        }


        /// <summary>
        /// プロキシの認証用の情報を要求する処理を行います。
        /// </summary>
        /// <param name="context">制御コンテキスト。</param>
        /// <param name="exception">プロキシ認証要求時に発生したWebアクセス例外。</param>
        internal override void HandleRequiredProxyAuthentication(IUpdateControllerContext context, WebAccessException exception)
        {
            //GUIのプロキシ認証情報入力ダイアログを表示する
            string id = null;
            System.Security.SecureString pass = null;
            // The dialog shows the host from the response URI of the inner exception, which the
            // cast expects to be a WebException carrying a response; it returns true with the
            // entered ID and password when the user confirms.
            if (context.Gui.RequestCredential(
                ((System.Net.WebException)exception.InnerException).Response.ResponseUri.Host,
                exception.MessageTitle,
                exception.MessageBody,
                out id,
                out pass))
            {
                //ダイアログが入力してくれたIDとパスをプロキシ認証情報にセット
                WebAccess.SetProxyCredential(exception.RequiredProxyAuthentication, id, pass);

                //再度ダウンロードを要求する
                Download(context, context.ExecutingEntities.CurrentDownload);
            }
            else
            {
                //認証情報入力がキャンセルされた場合

                //ダウンロード中の実行用エンティティ群からダウンロードを中止する
                foreach (var entity in context.ExecutingEntities.Downloading)
                {
                    //中止要求
                    string exMsg = Messaging.LibraryMessage.GetMessageBody(Messaging.LibraryMessageNumbers.WebExceptionProxyAuthenticationCancel, exception.RequiredProxyHost);
                    // On cancel, each downloading entity is aborted with the same cancel message
                    // body, title and inline text, all built with the proxy host from the
                    // exception.
                    entity.AbortDownloadByProxyAuthenticationFailure(
                        exMsg,
                        Messaging.LibraryMessage.GetMessageTitle(Messaging.LibraryMessageNumbers.WebExceptionProxyAuthenticationCancel),
                        Messaging.LibraryMessage.GetInlineMessage(Messaging.LibraryMessageNumbers.WebExceptionProxyAuthenticationCancel, exception.RequiredProxyHost));
                }

                //アップデート終了
                CompleteUpdate(context);
            }
        }

        #endregion ハンドリングメソッド
    }
}
