/*
 * Tracks the download and install progress of update entities during one execution and picks what
 * runs next. Read-only views filter on each entity's DownloadState or InstallState, building new
 * collections or counts from the current states on every read. NextDownload and CurrentDownload
 * only search. NextInstall also rewrites the install states and messages of waiting entities whose
 * own download or dependencies rule them out, so reading it changes the contained entities. The
 * private helpers resolve each dependency ID through ItemsStartedWith and test the states of the
 * matched entities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// 実行中のアップデート情報。
    /// </summary>
    public class ExecutingUpdateEntityCollection : UpdateEntityCollection
    {
        /// <summary>
        /// Initializes an instance of the CaltaTor.MicomTool.Update.Entity.ExecutingUpdateEntityCollection class.
        /// </summary>
        public ExecutingUpdateEntityCollection()
            : base()
        {
            return;
        }

        #region プロパティ
        /// <summary>
        /// 自分が含有するUpdateEntityオブジェクトのうち
        /// ダウンロード処理の状態がNone以外のものを戻します。
        /// </summary>
        public Collection<UpdateEntity> Downloading
        {
            // Builds a new collection on each read, so adding to or removing from the result does
            // not change this collection.
            get
            {
                Collection<UpdateEntity> result = new Collection<UpdateEntity>();
                foreach (UpdateEntity each in this)
                {
                    // Any state other than None counts, so Waiting and InProcess entities are
                    // included along with every entity that Downloaded returns.
                    if (each.DownloadState != ExecutionState.None)
                    {
                        result.Add(each);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 自分が含有するUpdateEntityオブジェクトのうち
        /// ダウンロード処理がSuspended, Aborted, Succeed, Failedだったものを戻します。
        /// </summary>
        public Collection<UpdateEntity> Downloaded
        {
            get
            {
                Collection<UpdateEntity> result = new Collection<UpdateEntity>();
                foreach (UpdateEntity each in this)
                {
                    // Only the four finished states are collected; None, Waiting and InProcess
                    // entities are left out.
                    switch (each.DownloadState)
                    {
                        case ExecutionState.Suspended:
                        case ExecutionState.Aborted:
                        case ExecutionState.Succeed:
                        case ExecutionState.Failed:
                            result.Add(each);
                            break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 自分が含有するUpdateEntityオブジェクトのうち
        /// インストール処理の状態がNone以外のものの数を戻します。
        /// </summary>
        public int InstallingCount
        {
            get
            {
                Int32 result = 0;
                foreach (UpdateEntity each in this)
                {
                    // Counts every entity with install work assigned, finished or not.
                    // InstalledCount counts a subset of these, so it is never larger.
                    if (each.InstallState != ExecutionState.None)
                    {
                        result++;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 自分が含有するUpdateEntityオブジェクトのうち
        /// インストール処理がSuspended, Aborted, Suceed, Failedだったものの数を戻します。
        /// </summary>
        public Int32 InstalledCount
        {
            get
            {
                Int32 result = 0;
                foreach (UpdateEntity each in this)
                {
                    switch (each.InstallState)
                    {
                        case ExecutionState.Suspended:
                        case ExecutionState.Aborted:
                        case ExecutionState.Succeed:
                        case ExecutionState.Failed:
                            result++;
                            break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 自分が含有するUpdateEntityオブジェクトのうち
        /// DownloadStateがInProcessものを戻します。
        /// 存在しない時はnullが返ります。
        /// </summary>
        public UpdateEntity CurrentDownload
        {
            get
            {
                // Returns the first InProcess entity in enumeration order. If several are
                // InProcess, only that first one is reported.
                foreach (UpdateEntity each in this)
                {
                    if (each.DownloadState == ExecutionState.InProcess)
                    {
                        return each;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 自分が含有するUpdateEntityオブジェクトのうち
        /// 次にダウンロードすべきものを戻します。
        /// </summary>
        /// <value>
        /// 存在しない時はnullが返ります。
        /// </value>
        /// <remarks>
        /// この値がnullならその時点で更新リストの中に実行待ちのものはないということです。
        /// </remarks>
        public UpdateEntity NextDownload
        {
            get
            {
                foreach (UpdateEntity each in this)
                {
                    // Enumeration order decides which waiting entity is downloaded first.
                    if (each.DownloadState == ExecutionState.Waiting)
                    {
                        return each;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 自分が含有するUpdateEntityオブジェクトのうち
        /// 次にインストールすべきものを戻します。
        /// </summary>
        /// <remarks>
        /// この値がnullならその時点で更新リストの中に実行可能状態で実行待ちのものはないということです。
        /// </remarks>
        public UpdateEntity NextInstall
        {
            get
            {
                // Scans waiting entities in order and returns the first one that can be installed
                // now. Entities that cannot are updated along the way: reset to None, marked
                // Aborted or marked Suspended, each with the matching messages. An entity matching
                // none of the branches stays Waiting, and the scan goes on.
                foreach (UpdateEntity each in this)
                {
                    if (each.InstallState == ExecutionState.Waiting)
                    {
                        // An entity whose own download is not None or Succeed drops back to None
                        // without a message. For example, a DownloadState of Failed or InProcess
                        // both land here.
                        if (!isDownloaded(each))
                        {
                            each.InstallState = ExecutionState.None;
                        }
                        else if (areInstalled(each.Preconditions) && areDownloaded(each.ConcurrentConditions))
                        {
                            return each;
                        }
                        else if (getFailedToInstall(each.Preconditions) != null)
                        {
                            each.InstallState = ExecutionState.Aborted;
                            each.MessageBody = Messaging.LibraryMessage.GetMessageBody(Messaging.LibraryMessageNumbers.InstallFailedToInstallRelatedUpdates);
                            each.MessageTitle = Messaging.LibraryMessage.GetMessageTitle(Messaging.LibraryMessageNumbers.InstallFailedToInstallRelatedUpdates);
                            each.InlineMessage = Messaging.LibraryMessage.GetInlineMessage(Messaging.LibraryMessageNumbers.InstallFailedToInstallRelatedUpdates);
                        }
                        else if (!areDownloaded(each.Preconditions) || !areDownloaded(each.ConcurrentConditions))
                        {
                            each.InstallState = ExecutionState.Aborted;
                            each.MessageBody = Messaging.LibraryMessage.GetMessageBody(Messaging.LibraryMessageNumbers.InstallFailedToDownloadRelatedUpdates);
                            each.MessageTitle = Messaging.LibraryMessage.GetMessageTitle(Messaging.LibraryMessageNumbers.InstallFailedToDownloadRelatedUpdates);
                            each.InlineMessage = Messaging.LibraryMessage.GetInlineMessage(Messaging.LibraryMessageNumbers.InstallFailedToDownloadRelatedUpdates);
                        }
                        else if (hasSuspendedToInstall(each.Preconditions))
                        {
                            each.InstallState = ExecutionState.Suspended;
                            each.MessageBody = Messaging.LibraryMessage.GetMessageBody(Messaging.LibraryMessageNumbers.InstallSuspendedByRelatedUpdates);
                            each.MessageTitle = Messaging.LibraryMessage.GetMessageTitle(Messaging.LibraryMessageNumbers.InstallSuspendedByRelatedUpdates);
                            each.InlineMessage = Messaging.LibraryMessage.GetInlineMessage(Messaging.LibraryMessageNumbers.InstallSuspendedByRelatedUpdates);
                        }
                    }
                }

                // ここに到達した時点でWaitingのまま残っているのは、
                // インストール不可能な状態で待機しているEntry。
                foreach (UpdateEntity each in this)
                {
                    // Runs only when the first loop found nothing, because a found entity returns
                    // immediately. Example: A waits on precondition X, which is downloaded but
                    // still InProcess for install. No branch above matches, so A stays Waiting and
                    // is aborted here with the InstallAborted messages.
                    if (each.InstallState == ExecutionState.Waiting)
                    {
                        each.InstallState = ExecutionState.Aborted;
                        each.MessageBody = Messaging.LibraryMessage.GetMessageBody(Messaging.LibraryMessageNumbers.InstallAborted);
                        each.MessageTitle = Messaging.LibraryMessage.GetMessageTitle(Messaging.LibraryMessageNumbers.InstallAborted);
                        each.InlineMessage = Messaging.LibraryMessage.GetInlineMessage(Messaging.LibraryMessageNumbers.InstallAborted);
                    }
                }
                return null;
            }
        }
        #endregion

        /// <summary>
        /// ダウンロードが完了しているかを調べます。
        /// </summary>
        /// <param name="target">
        /// 取り扱いを決定するUpdateEntityオブジェクト。
        /// </param>
        /// <returns>
        /// ダウンロードが不要か、すでにダウンロードが完了しているならtrue。
        /// </returns>
        private static Boolean isDownloaded(UpdateEntity target)
        {
            // Null is rejected with an exception rather than treated as not downloaded.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // None means no download is needed, so it counts as done just like Succeed.
            return target.DownloadState == ExecutionState.None || target.DownloadState == ExecutionState.Succeed;
        }

        /// <summary>
        /// 指定されたIDを参照して、そのIDが示す更新情報が
        /// すべてダウンロード済みかどうかを調べます。
        /// </summary>
        /// <param name="targets">
        /// 参照する、前提条件や同時条件が格納されたコレクション。
        /// </param>
        /// <returns>
        /// すべて完了していればtrue。
        /// </returns>
        private Boolean areDownloaded(IEnumerable<String> targets)
        {
            // A null list or a null ID imposes no requirement, so an entity with no dependencies
            // passes. An ID that matches no entity also passes, because the inner loop has nothing
            // to test.
            if (targets != null)
            {
                foreach (String eachId in targets)
                {
                    if (eachId != null)
                    {
                        foreach (UpdateEntity each in ItemsStartedWith(eachId))
                        {
                            if (!isDownloaded(each))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 指定されたIDを参照して、そのIDが示す更新情報が
        /// すべてインストール済みかどうかを調べます。
        /// </summary>
        /// <param name="targets">
        /// 参照する、前提条件が格納されたコレクション。
        /// </param>
        /// <returns>
        /// すべて完了していればtrue。
        /// </returns>
        private Boolean areInstalled(IEnumerable<String> targets)
        {
            if (targets != null)
            {
                foreach (String eachId in targets)
                {
                    if (eachId != null)
                    {
                        foreach (UpdateEntity each in ItemsStartedWith(eachId))
                        {
                            // Only Succeed counts as installed. None fails this test, unlike
                            // isDownloaded, where None passes.
                            if (each.InstallState != ExecutionState.Succeed)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 指定されたIDを参照して、そのIDが示す更新情報内にインストール失敗の更新情報があるかどうかを調べます。
        /// </summary>
        /// <param name="targets">
        /// 参照する、前提条件が格納されたコレクション。
        /// </param>
        /// <returns>
        /// インストール失敗済みの更新情報オブジェクトの中身。
        /// ない場合はnull。
        /// </returns>
        private UpdateEntity getFailedToInstall(IEnumerable<String> targets)
        {
            if (targets != null)
            {
                foreach (String eachId in targets)
                {
                    if (eachId != null)
                    {
                        foreach (UpdateEntity each in ItemsStartedWith(eachId))
                        {
                            // Failed and Aborted are both treated as install failures, and the
                            // first match found is returned. NextInstall only tests the result for
                            // null.
                            if (each.InstallState == ExecutionState.Failed || each.InstallState == ExecutionState.Aborted)
                            {
                                return each;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 指定されたIDを参照して、そのIDが示す更新情報内にインストール中断中のものがあるかを調べます。
        /// </summary>
        /// <param name="targets">
        /// 参照する、前提条件が格納されたコレクション。
        /// </param>
        /// <returns>
        /// 1つでも中断中のものがあればtrue。
        /// </returns>
        private Boolean hasSuspendedToInstall(IEnumerable<String> targets)
        {
            if (targets != null)
            {
                foreach (String eachId in targets)
                {
                    if (eachId != null)
                    {
                        foreach (UpdateEntity each in ItemsStartedWith(eachId))
                        {
                            // Returns true on the first Suspended match; an ID with no matching
                            // entity contributes nothing.
                            if (each.InstallState == ExecutionState.Suspended)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

    }
}
