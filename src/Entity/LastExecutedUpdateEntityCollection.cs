/*
 * Holds the entities from the most recent download or download-and-install run and saves them to
 * an XML file under the common application data base path. SuspendedInstallation collects entities
 * whose install was suspended. SuspendedUpdateManagerInstallation returns the first suspended
 * update-manager entity, but only if every item matched by its preconditions was installed
 * successfully. LastExecuteTime uses the file's write time, and falls back to the start of 1601
 * UTC in local time when the loaded collection is empty or loading fails.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// <para>前回実行された直近のダウンロード、またはダウンロードとインストールの結果を示す
    /// <see cref="UpdateEntityCollection" />です。</para>
    /// </summary>
    [Serializable]
    public class LastExecutedUpdateEntityCollection : UpdateEntityCollection
    {
        #region フィールド & コンスタント

        /// <summary>
        /// シリアライズされた直近の実行結果情報を記録するファイルのパス
        /// </summary>
        private static readonly string filePath = Path.Combine(
            UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerCommonApplicationData),
            "LatestResult.xml");

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LastExecutedUpdateEntityCollection()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 前回の実行でインストールが中止されたプログラムアップデートを
        /// 示すコレクションを取得します
        /// </summary>
        public Collection<UpdateEntity> SuspendedInstallation
        {
            get
            {
                // Keeps collection order. An empty collection gives an empty result, never null.
                Collection<UpdateEntity> suspended =
                    new Collection<UpdateEntity>();

                foreach (UpdateEntity entity in this)
                {
                    if (entity.InstallState == ExecutionState.Suspended)
                    {
                        suspended.Add(entity);
                    }
                }

                return suspended;
            }
        }

        /// <summary>
        /// 前回の実行でインストールが中止された、アップデートマネージャーの
        /// 更新に関するプログラムアップデートを取得します
        /// </summary>
        public UpdateEntity SuspendedUpdateManagerInstallation
        {
            get
            {
                // Only the first entity that is both an update manager and suspended is evaluated.
                // If it is rejected, later ones are never considered.
                foreach (UpdateEntity entity in this)
                {
                    // インストールが未実施の UpdateManager を含む
                    if (entity.IsUpdateManager &&
                        entity.InstallState == ExecutionState.Suspended)
                    {
                        // 前提条件が含まれていない場合は更新対象
                        if (entity.Preconditions == null ||
                            entity.Preconditions.Count == 0)
                        {
                            // With no preconditions the entity is returned at once.
                            return entity;
                        }

                        // すべての前提条件を確認
                        foreach (String precondition in entity.Preconditions)
                        {
                            // A null precondition rejects the whole entity instead of being
                            // skipped.
                            if (precondition == null)
                            {
                                return null;
                            }

                            // 前提条件の文字列で始まるすべての項目を取得する
                            System.Collections.ObjectModel.Collection<UpdateEntity> entities =
                                this.ItemsStartedWith(precondition);

                            // Every entity returned by ItemsStartedWith for this prefix must have
                            // InstallState Succeed. If nothing matches, the precondition counts as
                            // met.
                            foreach (UpdateEntity prec in entities)
                            {
                                // 指定した項目がインストールされていなかった場合は更新対象外
                                if (prec.InstallState != ExecutionState.Succeed)
                                {
                                    // One non-succeeded match is enough. For example, matches with
                                    // states Succeed and Suspended make the result null.
                                    return null;
                                }
                            }
                        }

                        // すべての条件が完了していた場合は、更新対象と判定する
                        return entity;
                    }
                }

                // Reached when no suspended update-manager entity exists.
                return null;
            }
        }

        /// <summary>
        /// 直近に実行した時刻を取得します
        /// </summary>
        public static DateTime LastExecuteTime
        {
            get
            {
                try
                {
                    // 直近の実行結果が取得できない場合は、過去日時(1601/01/01)を設定する
                    LastExecutedUpdateEntityCollection latest = Load();
                    // An empty stored result is treated like no result, so the file time is used
                    // only when at least one entity was recorded.
                    if (0 < latest.Count)
                    {
                        // The result is the file's last write time in local time, not a value
                        // stored inside the file.
                        return File.GetLastWriteTime(filePath);
                    }
                    // 1601-01-01 UTC is the Windows file time epoch. Converting it to local
                    // matches the local time that GetLastWriteTime returns.
                    return new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
                }
                catch (Exception)
                {
                    // シリアライズされた情報の取得に失敗した
                    // 場合や、ファイルのアクセスで例外が発生
                    // した場合でも、過去日時を返却する
                    return new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
                }
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// シリアライズされた直近の実行結果情報を記録するファイルからオブジェクトを
        /// 復元します
        /// </summary>
        /// <returns>復元された<see cref="LastExecutedUpdateEntityCollection" />オブジェクト</returns>
        /// <exception cref="System.Runtime.Serialization.SerializationException">
        /// 復元するデータが形式に準拠しない場合にスローされます。<br />
        /// このオブジェクトは直近の実行結果情報を記録するファイルからのみ復元が可能です。
        /// </exception>
        public static LastExecutedUpdateEntityCollection Load()
        {
            // Returns null if the content deserializes to a different type. In LastExecuteTime,
            // that null's Count access throws and lands in the catch.
            return Serializer.Load(
                LastExecutedUpdateEntityCollection.filePath,
                typeof(LastExecutedUpdateEntityCollection)) as LastExecutedUpdateEntityCollection;
        }

        /// <summary>
        /// 直近の実行結果情報を記録するファイルにオブジェクトをシリアライズします
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// シリアル化するのに失敗した場合にスローされます。
        /// </exception>
        public void Save()
        {
            Serializer.Save(filePath, this);
        }
        #endregion
    }
}
