/*
 * Fetches the published list of update entities in the background and reports the result through
 * three static events. Receive starts a thread that either reads a local replacement file or
 * downloads the list into a temp file. The completion handler deserializes it, keeps entities
 * whose update condition holds, flags IDs not seen before, saves the seen IDs, waits out a delay
 * tied to the last execution time, and raises Received. Most failures become message texts in
 * riseErrorEvent, raised as FailedToReceive, or as RequiredProxyAuthentication when a proxy needs
 * credentials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Threading;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity.Conditions;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// 更新情報を返します。
    /// </summary>
    [Serializable()]
    public class ReceivedUpdateEntityCollection : UpdateEntityCollection
    {
        #region メンバ
        /// <summary>
        /// ダウンロード先の相対パス。
        /// </summary>
        private const String UPDATE_COLLECTION_FILE_NAME = "updateCollection2.xml";

        /// <summary>
        /// ダウンロードするファイルの上限サイズ。
        /// </summary>
        /// <remarks>
        /// 10MByte。
        /// </remarks>
        private const Int32 SOURCE_FILE_SIZE_LIMIT = 10485760;

        /// <summary>
        /// 更新情報のダウンロード元。
        /// </summary>
        private static readonly Uri sourceUri = new Uri(UPDATE_COLLECTION_FILE_NAME, UriKind.Relative);

        /// <summary>
        /// ダウンロードの代わりに読み込む更新情報ファイルのパス。
        /// </summary>
        private static readonly String alternativeSourceUriFile = Path.Combine(UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerLocalApplicationData), UPDATE_COLLECTION_FILE_NAME);

        /// <summary>
        /// 受信済みの更新情報のIDを保存するファイルのパス。
        /// </summary>
        private static readonly String receivedUpdatesFilePath = Path.Combine(UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerLocalApplicationData), "ReceivedUpdates.xml");

        /// <summary>
        /// アプリケーションドメインの境界越えでのイベントハンドレーラの呼び出しがスマートでないプロセスから
        /// 呼び出された時がオーバーロードエラーになることがあるのでその落と穴へのフタ。
        /// </summary>
        private static readonly TimeSpan WAIT_TIME_FOR_REMOTING_BUG = new TimeSpan(0, 0, 20);
        #endregion

        /// <summary>
        /// Initializes an instance of the CaltaTor.MicomTool.Update.Entity.ReceivedUpdateEntityCollection class.
        /// </summary>
        public ReceivedUpdateEntityCollection() : base()
        {
            return;
        }

        #region プロパティの定義
        /// <summary>
        /// このコレクションに含まれているUpdateEntityオブジェクトのCategoriesの和集合を取得します。
        /// </summary>
        /// <value>
        /// CategoryプロパティはKeyに使用できないので、
        /// UpdateEntityCollectionのように単純にKeyedCollectionを継承する訳にはいきませんでした。
        /// </value>
        public Collection<String> Categories
        {
            // Groups names into fixed buckets. The result lists MicomTool first, then
            // device-dependent information, flash programming tool and update manager, and all
            // other categories last. Within a bucket, entities keep enumeration order.
            get
            {
                // 表示順を考慮：
                List<String> forMicomTool = new List<String>();
                List<String> forDeviceDependentInformation = new List<String>();
                List<String> forFlashProgrammingTool = new List<String>();
                List<String> forUpdateManager = new List<String>();
                List<String> forOthers = new List<String>();

                foreach (UpdateEntity child in this)
                {
                    // Entities without a Category are left out entirely, even if they have a
                    // DisplayedCategory.
                    if (child.Category != null)
                    {
                        // The bucket is chosen by Category with an ordinal match, but the name
                        // added is DisplayedCategory when present, so several categories can share
                        // one listed name.
                        if (child.Category.Equals(UpdateEntity.GetCategoryName(DefaultUpdateCategory.MicomTool), StringComparison.Ordinal))
                        {
                            if (child.DisplayedCategory != null)
                            {
                                forMicomTool.Add(child.DisplayedCategory);
                            }
                            else
                            {
                                forMicomTool.Add(child.Category);
                            }
                        }
                        else if (child.Category.Equals(UpdateEntity.GetCategoryName(DefaultUpdateCategory.DeviceDependentInformation), StringComparison.Ordinal))
                        {
                            if (child.DisplayedCategory != null)
                            {
                                forDeviceDependentInformation.Add(child.DisplayedCategory);
                            }
                            else
                            {
                                forDeviceDependentInformation.Add(child.Category);
                            }
                        }
                        else if (child.Category.Equals(UpdateEntity.GetCategoryName(DefaultUpdateCategory.FlashProgrammingTool), StringComparison.Ordinal))
                        {
                            if (child.DisplayedCategory != null)
                            {
                                forFlashProgrammingTool.Add(child.DisplayedCategory);
                            }
                            else
                            {
                                forFlashProgrammingTool.Add(child.Category);
                            }
                        }
                        else if (child.Category.Equals(UpdateEntity.GetCategoryName(DefaultUpdateCategory.UpdateManager), StringComparison.Ordinal))
                        {
                            if (child.DisplayedCategory != null)
                            {
                                forUpdateManager.Add(child.DisplayedCategory);
                            }
                            else
                            {
                                forUpdateManager.Add(child.Category);
                            }
                        }
                        else
                        {
                            if (child.DisplayedCategory != null)
                            {
                                forOthers.Add(child.DisplayedCategory);
                            }
                            else
                            {
                                forOthers.Add(child.Category);
                            }
                        }
                    }
                }

                // Concatenates the buckets into forMicomTool in display order.
                forMicomTool.AddRange(forDeviceDependentInformation);
                forMicomTool.AddRange(forFlashProgrammingTool);
                forMicomTool.AddRange(forUpdateManager);
                forMicomTool.AddRange(forOthers);

                // Removes duplicates and keeps each name at its first position. Example:
                // enumerating an entity with category A, a MicomTool entity displayed as M, and a
                // MicomTool entity without a display name gives M, then the MicomTool name, then
                // A.
                List<String> result = new List<String>();
                foreach (String each in forMicomTool)
                {
                    if (!result.Contains(each))
                    {
                        result.Add(each);
                    }
                }
                // A fresh collection on each read, so edits to it do not affect the entities.
                return new Collection<String>(result);
            }
        }

        /// <summary>
        /// このコレクションに含まれているUpdateEntityオブジェクトのうち、
        /// 依存関係があるけど選択されていないUpdateEntityオブジェクトのコレクションを戻します。
        /// 戻したタイミングでコレクションが変更されているのでIEnumerableではなくCollection。
        /// </summary>
        public Collection<UpdateEntity> UnselectedDependentEntities
        {
            get
            {
                // Walks dependencies breadth-first, starting from Selected and following both
                // Preconditions and ConcurrentConditions.
                Collection<UpdateEntity> result = new Collection<UpdateEntity>();

                Collection<UpdateEntity> batch = Selected;
                // Each round expands only the entities first added in the previous round, and an
                // entity enters result at most once. Cycles among dependencies therefore end the
                // loop instead of repeating it.
                while (0 < batch.Count)
                {
                    Collection<UpdateEntity> nextBatch = new Collection<UpdateEntity>();
                    foreach (UpdateEntity parent in batch)
                    {
                        if (parent.Preconditions != null)
                        {
                            foreach (String precondition in parent.Preconditions)
                            {
                                if (precondition != null)
                                {
                                    foreach (UpdateEntity child in this.ItemsStartedWith(precondition))
                                    {
                                        // Entities that are not downloadable, or are already
                                        // selected, are neither added nor expanded, so
                                        // dependencies reached only through them are not
                                        // collected. Example: selected A needs B, and unselected,
                                        // downloadable B has concurrent condition C. Round one
                                        // adds B, round two adds C, and round three expands C and
                                        // finds nothing.
                                        if (child.IsDownloadable && !child.IsSelected && !result.Contains(child))
                                        {
                                            result.Add(child);
                                            nextBatch.Add(child);
                                        }
                                    }
                                }
                            }
                        }
                        if (parent.ConcurrentConditions != null)
                        {
                            foreach (String concurrentCondition in parent.ConcurrentConditions)
                            {
                                if (concurrentCondition != null)
                                {
                                    foreach (UpdateEntity child in this.ItemsStartedWith(concurrentCondition))
                                    {
                                        if (child.IsDownloadable && !child.IsSelected && !result.Contains(child))
                                        {
                                            result.Add(child);
                                            nextBatch.Add(child);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    batch = nextBatch;
                }

                return result;
            }
        }
        #endregion

        /// <summary>
        /// 更新情報をサーバから非同期で受け取ります。
        /// </summary>
        public static void Receive()
        {
            // Each call starts a separate thread and returns at once. Two calls run two receives
            // side by side, each raising its own events.
            Thread thread = new Thread(new ThreadStart(receiveThread));
            thread.Start();
        }

        /// <summary>
        /// 指定されたデバイスに関係するUpdateEntityオブジェクトを戻します。
        /// </summary>
        /// <param name="deviceFilter">
        /// 絞り込みに使うデバイスの条件。
        /// </param>
        /// <returns>
        /// 関係するUpdateEntityオブジェクトのコレクション。
        /// </returns>
        public Collection<UpdateEntity> GetSelectableEntities(DeviceFilter deviceFilter)
        {
            Collection<UpdateEntity> result = new Collection<UpdateEntity>();
            foreach (UpdateEntity each in this)
            {
                // HasRelation decides membership, and the result follows enumeration order.
                if (each.HasRelation(deviceFilter))
                {
                    result.Add(each);
                }
            }
            return result;
        }

        /// <summary>
        /// 指定されたデバイスに関係し、指定されたカテゴリに含まれるUpdateEntityオブジェクトを戻します。
        /// </summary>
        /// <param name="deviceFilter">
        /// 絞り込みに使うデバイスの条件。
        /// </param>
        /// <param name="categories">
        /// 絞り込みに使うカテゴリ。
        /// </param>
        /// <returns>
        /// 条件に合うUpdateEntityオブジェクトのコレクション。
        /// </returns>
        public Collection<UpdateEntity> GetSelectableEntities(DeviceFilter deviceFilter, IList<String> categories)
        {
            // Checked first, so a null list throws even when no entity relates to the device.
            if (categories == null)
            {
                throw new ArgumentNullException("categories");
            }

            Collection<UpdateEntity> result = new Collection<UpdateEntity>();
            foreach (UpdateEntity each in GetSelectableEntities(deviceFilter))
            {
                // Matched against each entity's Category, not its DisplayedCategory, which
                // Categories may return in its place.
                if (categories.Contains(each.Category))
                {
                    result.Add(each);
                }
            }
            return result;
        }

        /// <summary>
        /// 更新情報を受信するThreadのメインメソッド。
        /// </summary>
        private static void receiveThread()
        {
            // 代わりの更新情報ファイルが存在する場合は、ダウンロードせずにそれを読み込む。
            if (File.Exists(alternativeSourceUriFile))
            {
                // A present replacement file skips the download. The null sender and null
                // arguments mark this path for handleDownloadFileCompleted. That handler does not
                // delete the replacement file, so the file keeps taking effect on every later
                // receive.
                handleDownloadFileCompleted(null, null);
                return;
            }

            String tempFile = String.Empty;
            try
            {
                // GetTempFileName creates an empty file and returns its path. The download writes
                // into it, and the completion handler deletes it.
                tempFile = Path.GetTempFileName();
            }
            catch (IOException)
            {
                // No download was attempted, so only FailedToReceive is raised, with the temp-file
                // message, and Received is not raised.
                ReceivedUpdateEntityCollectionFailedToReceiveEventArgs e = new ReceivedUpdateEntityCollectionFailedToReceiveEventArgs();
                e.InlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.TempFileModifyException);
                e.MessageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.TempFileModifyException);
                e.MessageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.TempFileModifyException);
                if (failedToReceive != null)
                {
                    failedToReceive(null, e);
                }
                return;
            }

            // Once the download has started, the WebAccess object is disposed inside the completion
            // handler, which takes it from the sender argument.
            WebAccess webAccess = new WebAccess();
            webAccess.DownloadFileCompleted += handleDownloadFileCompleted;
            try
            {
                webAccess.DownloadFile(sourceUri, tempFile, 0, SOURCE_FILE_SIZE_LIMIT);
            }
            catch (WebAccessException webAccessException)
            {
                // No completion handler runs for a download that did not start, so the temp file
                // and the WebAccess object are released here.
                webAccess.Dispose();
                File.Delete(tempFile);
                // Built here rather than through riseErrorEvent, so this path does not check
                // RequiredProxyAuthentication. The exception's own texts go to FailedToReceive.
                ReceivedUpdateEntityCollectionFailedToReceiveEventArgs e = new ReceivedUpdateEntityCollectionFailedToReceiveEventArgs();
                e.InlineMessage = webAccessException.Message;
                e.MessageBody = webAccessException.MessageBody;
                e.MessageTitle = webAccessException.MessageTitle;
                if (failedToReceive != null)
                {
                    failedToReceive(null, e);
                }
            }
        }

        /// <summary>
        /// ダウンロードが完了したら行う処理。
        /// </summary>
        /// <param name="sender">
        /// イベント発生元。
        /// </param>
        /// <param name="e">
        /// 各種引数。
        /// </param>
        private static void handleDownloadFileCompleted(Object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // receiveThread passes both arguments as null for the replacement file. Any other
                // call is handled as a download completion, with the WebAccess as sender.
                if (sender == null && e == null)
                {
                    // alternativeSourceUriFileを通った場合はここ。
                    riseReceived(alternativeSourceUriFile);
                }
                else
                {
                    WebAccess webAccess = sender as WebAccess;
                    try
                    {
                        // Disposed before the file is read; only DownloadDestination is used
                        // afterwards.
                        webAccess.Dispose();
                        if (e.Error == null)
                        {
                            riseReceived(webAccess.DownloadDestination);
                        }
                        else
                        {
                            // If e.Error is a WebAccessException that requires proxy
                            // authentication, riseErrorEvent raises RequiredProxyAuthentication
                            // instead of FailedToReceive.
                            riseErrorEvent(e.Error);
                        }
                    }
                    finally
                    {
                        try
                        {
                            // Runs whether reading succeeded or threw, so the temp file is removed
                            // in both cases. Deletion errors are swallowed, so they cannot replace
                            // the outcome already reported or in flight.
                            File.Delete(webAccess.DownloadDestination);
                        }
                        catch (ArgumentNullException)
                        {
                            // 無視
                        }
                        catch (ArgumentException)
                        {
                            // 無視
                        }
                        catch (DirectoryNotFoundException)
                        {
                            // 無視
                        }
                        catch (NotSupportedException)
                        {
                            // 無視
                        }
                        catch (PathTooLongException)
                        {
                            // 無視
                        }
                        catch (IOException)
                        {
                            // 無視
                        }
                        catch (UnauthorizedAccessException)
                        {
                            // 無視
                        }
                        catch (SecurityException)
                        {
                            // 無視
                        }
                    }
                }
            }
            catch (InvalidOperationException exception)
            {
                // Exceptions rethrown by riseReceived end here and become failure events; types
                // not listed still leave the handler. Derived types must stay above their bases
                // (ArgumentNullException above ArgumentException, the path and file exceptions
                // above IOException), or the catch list does not compile.
                riseErrorEvent(exception);
            }
            catch (InvalidInstallInformationException exception)
            {
                riseErrorEvent(exception);
            }
            catch (InvalidUpdateConditionException exception)
            {
                riseErrorEvent(exception);
            }
            catch (InvalidUriException exception)
            {
                riseErrorEvent(exception);
            }
            catch (ArgumentNullException exception)
            {
                riseErrorEvent(exception);
            }
            catch (ArgumentException exception)
            {
                riseErrorEvent(exception);
            }
            catch (PathTooLongException exception)
            {
                riseErrorEvent(exception);
            }
            catch (DirectoryNotFoundException exception)
            {
                riseErrorEvent(exception);
            }
            catch (UnauthorizedAccessException exception)
            {
                riseErrorEvent(exception);
            }
            catch (System.IO.FileNotFoundException exception)
            {
                riseErrorEvent(exception);
            }
            catch (NotSupportedException exception)
            {
                riseErrorEvent(exception);
            }
            catch (IOException exception)
            {
                riseErrorEvent(exception);
            }
            catch (SecurityException exception)
            {
                riseErrorEvent(exception);
            }
        }

        /// <summary>
        /// Receivedイベントを発生させます。
        /// </summary>
        /// <param name="xmlFilePath">
        /// 読みこむ更新情報ファイルへのパス。
        /// </param>
        private static void riseReceived(String xmlFilePath)
        {
            try
            {
                // Filled as entities are accepted, and raised only after the ID file is saved and
                // the wait has passed.
                ReceivedUpdateEntityCollectionReceivedEventArgs e = new ReceivedUpdateEntityCollectionReceivedEventArgs();

                // An InvalidOperationException thrown from here reaches riseErrorEvent, which
                // reports it with the invalid-XML message.
                ReceivedUpdateEntityCollection receivedCollection = Serializer.Deserialize(typeof(ReceivedUpdateEntityCollection), File.ReadAllText(xmlFilePath)) as ReceivedUpdateEntityCollection;

                Collection<String> previouslyReceivedIds = new Collection<String>();
                if (File.Exists(receivedUpdatesFilePath))
                {
                    try
                    {
                        // An unreadable ID file is ignored and the empty collection is kept, so
                        // every accepted entity is then flagged as new.
                        previouslyReceivedIds = Serializer.Load(receivedUpdatesFilePath, typeof(Collection<String>)) as Collection<String>;
                    }
                    catch (FileReadException)
                    {
                        // 無視
                    }
                }

                foreach (UpdateEntity each in receivedCollection)
                {
                    // 新規にインストールしても大丈夫なエントリしか設定しない。
                    if (each.UpdateCondition.IsTrue)
                    {
                        // Only entities whose condition holds are recorded, so an entity rejected
                        // now can still be flagged new on a later receive. IDs are only added
                        // here, never removed, so the saved list grows with each new ID.
                        if (!previouslyReceivedIds.Contains(each.Id))
                        {
                            each.IsNew = true;
                            previouslyReceivedIds.Add(each.Id);
                        }
                        e.Entities.Add(each);
                    }
                }

                try
                {
                    // If saving fails, the same entities are flagged new again next time, and the
                    // failure is not reported.
                    Serializer.Save(receivedUpdatesFilePath, previouslyReceivedIds);
                }
                catch (FileModifyException)
                {
                    // 無視
                }

                // The wait runs on the receiving thread before Received is raised, so subscribers
                // get the result delayed by whatever remains of the twenty-second window.
                waitForRemotingBug();

                if (received != null)
                {
                    // Sender is null because the event is static.
                    received(null, e);
                }
            }
            catch (InvalidOperationException)
            {
                // These catches pass the listed exceptions up unchanged to
                // handleDownloadFileCompleted, which turns them into failure events.
                throw;
            }
            catch (InvalidInstallInformationException)
            {
                throw;
            }
            catch (InvalidUpdateConditionException)
            {
                throw;
            }
            catch (ArgumentNullException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (PathTooLongException)
            {
                throw;
            }
            catch (DirectoryNotFoundException)
            {
                throw;
            }
            catch (UnauthorizedAccessException)
            {
                throw;
            }
            catch (System.IO.FileNotFoundException)
            {
                throw;
            }
            catch (NotSupportedException)
            {
                throw;
            }
            catch (IOException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
        }

        /// <summary>
        /// アプリケーションドメインの境界越えでのイベントハンドレーラの呼び出しがスマートでないプロセスから
        /// 呼び出された時がオーバーロードエラーになることがあるので、前回の実行から一定時間が経つまで待ちます。
        /// </summary>
        private static void waitForRemotingBug()
        {
            // Example: if the last execution was 5 seconds ago, the wait is 20 − 5 = 15 seconds.
            // After 30 seconds it is −10, so there is no sleep.
            TimeSpan waitTime = WAIT_TIME_FOR_REMOTING_BUG - (DateTime.Now - LastExecutedUpdateEntityCollection.LastExecuteTime);
            if (TimeSpan.Zero < waitTime)
            {
                Thread.Sleep(waitTime);
            }
        }

        /// <summary>
        /// エラーイベントの内容を生成して、イベントを発生させます。
        /// </summary>
        /// <param name="exception">
        /// 発生した例外。
        /// </param>
        private static void riseErrorEvent(Exception exception)
        {
            ReceivedUpdateEntityCollectionFailedToReceiveEventArgs e = new ReceivedUpdateEntityCollectionFailedToReceiveEventArgs();
            // Chooses message texts by exception type, and the first matching branch in this order
            // wins.
            if (exception is InvalidOperationException)
            {
                e.InlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.UpdateCheckInvalidXml);
                e.MessageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.UpdateCheckInvalidXml);
                e.MessageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.UpdateCheckInvalidXml);
            }
            else if (exception is InvalidInstallInformationException)
            {
                InvalidInstallInformationException installInformationException = exception as InvalidInstallInformationException;
                e.InlineMessage = installInformationException.Message;
                e.MessageBody = installInformationException.MessageBody;
                e.MessageTitle = installInformationException.MessageTitle;
            }
            else if (exception is InvalidUpdateConditionException)
            {
                InvalidUpdateConditionException conditionException = exception as InvalidUpdateConditionException;
                e.InlineMessage = conditionException.Message;
                e.MessageBody = conditionException.MessageBody;
                e.MessageTitle = conditionException.MessageTitle;
            }
            else if (exception is InvalidUriException)
            {
                InvalidUriException uriException = exception as InvalidUriException;
                e.InlineMessage = uriException.Message;
                e.MessageBody = uriException.MessageBody;
                e.MessageTitle = uriException.MessageTitle;
            }
            else if (exception is WebAccessException)
            {
                WebAccessException webAccessException = exception as WebAccessException;
                // When a proxy scheme is required, only RequiredProxyAuthentication is raised, and
                // the return below skips FailedToReceive.
                if (webAccessException.RequiredProxyAuthentication == System.Net.AuthenticationSchemes.None)
                {
                    e.InlineMessage = webAccessException.Message;
                    e.MessageBody = webAccessException.MessageBody;
                    e.MessageTitle = webAccessException.MessageTitle;
                }
                else
                {
                    // プロキシの認証が必要な例外はさらに特殊な事態なので専用のイベントを発する。
                    RequiredProxyAuthenticationEventArgs cue = new RequiredProxyAuthenticationEventArgs(webAccessException);
                    if (requiredProxyAuthentication != null)
                    {
                        requiredProxyAuthentication(null, cue);
                    }
                    return;
                }
            }
            else
            {
                // Any other exception, such as an IOException while reading the file, gets the
                // temp-file read message.
                e.InlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.TempFileReadException);
                e.MessageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.TempFileReadException);
                e.MessageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.TempFileReadException);
            }
            // An event with no subscribers is not raised, so a caller may subscribe to some of them
            // only.
            if (failedToReceive != null)
            {
                failedToReceive(null, e);
            }
        }

        #region イベントの定義
        /// <summary>
        /// 更新情報取得完了時に発生するイベント。
        /// </summary>
        private static EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs> received;

        /// <summary>
        /// 更新情報取得完了時に発生するイベント。
        /// </summary>
        public static event EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs> Received
        {
            add
            {
                // Lock-free subscription: the combined delegate is stored only if the field still
                // holds the snapshot it was built from. Otherwise CompareExchange returns the
                // newer value, and the loop rebuilds from it. Example: two threads add at once;
                // one wins, and the other sees the changed field, retries and adds to the winner's
                // result, so neither handler is lost.
                EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs> handler = received;
                EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs> desired = (EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs>)Delegate.Combine(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref received, desired, snapshot);
                }
                while (handler != snapshot);
            }
            remove
            {
                // Same retry loop as add. Removing a handler that is not subscribed leaves the
                // list as it was.
                EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs> handler = received;
                EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs> desired = (EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs>)Delegate.Remove(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref received, desired, snapshot);
                }
                while (handler != snapshot);
            }
        }

        /// <summary>
        /// プロキシの認証情報が必要になった時に発生するイベント。
        /// </summary>
        private static EventHandler<RequiredProxyAuthenticationEventArgs> requiredProxyAuthentication;
        /// <summary>
        /// プロキシの認証情報が必要になった時に発生するイベント。
        /// </summary>
        /// <remarks>
        /// このイベントが発生したら、クライアントアプリはユーザに認証情報を要求してください。
        /// </remarks>
        public static event EventHandler<RequiredProxyAuthenticationEventArgs> RequiredProxyAuthentication
        {
            add
            {
                // Same compare-and-swap loop as Received, so concurrent subscribers are not lost.
                EventHandler<RequiredProxyAuthenticationEventArgs> handler = requiredProxyAuthentication;
                EventHandler<RequiredProxyAuthenticationEventArgs> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<RequiredProxyAuthenticationEventArgs> desired = (EventHandler<RequiredProxyAuthenticationEventArgs>)Delegate.Combine(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref requiredProxyAuthentication, desired, snapshot);
                }
                while (handler != snapshot);
            }
            remove
            {
                EventHandler<RequiredProxyAuthenticationEventArgs> handler = requiredProxyAuthentication;
                EventHandler<RequiredProxyAuthenticationEventArgs> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<RequiredProxyAuthenticationEventArgs> desired = (EventHandler<RequiredProxyAuthenticationEventArgs>)Delegate.Remove(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref requiredProxyAuthentication, desired, snapshot);
                }
                while (handler != snapshot);
            }
        }

        /// <summary>
        /// 更新情報取得失敗時に発生するイベント。
        /// </summary>
        private static EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs> failedToReceive;

        /// <summary>
        /// 更新情報取得失敗時に発生するイベント。
        /// </summary>
        public static event EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs> FailedToReceive
        {
            add
            {
                // Same compare-and-swap loop as Received, applied to the failure handlers.
                EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs> handler = failedToReceive;
                EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs> desired = (EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs>)Delegate.Combine(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref failedToReceive, desired, snapshot);
                }
                while (handler != snapshot);
            }
            remove
            {
                EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs> handler = failedToReceive;
                EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs> desired = (EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs>)Delegate.Remove(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref failedToReceive, desired, snapshot);
                }
                while (handler != snapshot);
            }
        }
        #endregion
    }
}
