/*
 * Persists the updates the user has hidden as an XML file in the update manager's common
 * application data folder. Load reads the whole collection from that file through Serializer, and
 * Save writes the current instance back to the same path. Entities are keyed by Id through the
 * base collection.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// 非表示設定された更新エンティティを表します。
    /// </summary>
    [Serializable()]
    public class HiddenUpdateEntityCollection : UpdateEntityCollection
    {
        #region フィールド

        /// <summary>
        /// Built once when the type is first used, so Load and Save share this single path for the
        /// life of the process.
        /// </summary>
        private static readonly string filePath = Path.Combine(
            UpdateManagerEnvironment.GetBasePath(
            BasePath.UpdateManagerCommonApplicationData),
            "HiddenUpdates.xml");

        #endregion

        #region コンストラクタ
        /// <summary>
        /// HiddenUpdateEntityCollectionクラスのインスタンスを初期化します。
        /// </summary>
        public HiddenUpdateEntityCollection()
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 非表示設定された更新エンティティをファイルから読み込みます。
        /// </summary>
        /// <returns>非表示設定された更新エンティティ。</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public static HiddenUpdateEntityCollection Load()
        {
            // The as cast gives null rather than throwing when Serializer returns an object of
            // another type, so callers must check the result for null.
            return Serializer.Load(filePath, typeof(HiddenUpdateEntityCollection))
                as HiddenUpdateEntityCollection;
        }

        /// <summary>
        /// 非表示設定された更新エンティティをファイルに保存します。
        /// </summary>
        public void Save()
        {
            // Writes every entity this collection currently holds to the same file that Load
            // reads.
            Serializer.Save(filePath, this);
        }

        #endregion
    }
}
