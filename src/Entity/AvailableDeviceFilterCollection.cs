/*
 * Keeps a short history of device filters, saved to disk, keyed by each filter's ToString text and
 * capped at five entries. Add and Insert ignore null or empty filters and then remove entries from
 * index 0 until the count is at most five. Names returns the texts in reverse of stored order.
 * Load and Save read and write the whole collection as an XML file under the common application
 * data base path, through Serializer.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// 使用可能なデバイスをサブフィルタとして加えたフィルタの値のコレクションです
    /// </summary>
    [Serializable]
    public class AvailableDeviceFilterCollection : KeyedCollection<string, DeviceFilter>
    {
        #region フィールド & コンスタント

        /// <summary>
        /// シリアル化された情報を記録するファイルのパス
        /// </summary>
        private static readonly string filePath = Path.Combine(
            UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerCommonApplicationData),
            "DeviceFilterHistory.xml");

        /// <summary>
        /// コレクションの最大数を表す定数
        /// </summary>
        private const int MAX_COUNT = 5;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AvailableDeviceFilterCollection()
        {
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// フィルタ名のコレクションを取得します
        /// </summary>
        public Collection<String> Names
        {
            get
            {
                Collection<String> names = new Collection<String>();

                foreach (DeviceFilter item in this)
                {
                    // Inserting at 0 reverses the order: stored filters A, B, C give names C, B,
                    // A.
                    names.Insert(0, item.ToString());
                }

                return names;
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// コレクションにフィルタを追加します。追加したときに最大数を超えていたら追加した順に取り除かれます。
        /// </summary>
        /// <param name="item">追加するフィルタの設定</param>
        public new void Add(DeviceFilter item)
        {
            // A filter whose text equals an existing key makes KeyedCollection throw
            // ArgumentException before any trimming happens.
            if (item != null && item.IsEmpty != true)
            {
                base.Add(item);
                // Trims from the front. With five stored and a sixth added, the entry at index 0
                // (the earliest added) is removed.
                while (MAX_COUNT < this.Count)
                {
                    this.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// コレクションの特定のインデックスにフィルタを挿入します。追加したときに最大数を超えていたら追加した順に取り除かれます。
        /// </summary>
        /// <param name="index">要素の挿入先のインデックス</param>
        /// <param name="item">挿入するフィルタの設定</param>
        public new void Insert(int index, DeviceFilter item)
        {
            // Unlike Add, a rejected item still goes through the trimming loop below.
            if (item != null && !item.IsEmpty)
            {
                base.Insert(index, item);
            }

            // Trimming always removes index 0, whatever index was used. For example, Insert(0, x)
            // on five items removes x itself.
            while (MAX_COUNT < this.Count)
            {
                this.RemoveAt(0);
            }
        }

        /// <summary>
        /// シリアル化された情報を記録するファイルからオブジェクトを復元します
        /// </summary>
        /// <returns>復元された <see cref="AvailableDeviceFilterCollection" /> オブジェクト</returns>
        /// <exception cref="System.Runtime.Serialization.SerializationException">
        /// 復元するデータが形式に準拠しない場合にスローされます <br />
        /// このオブジェクトはシリアル化される情報を記録するファイルからのみ復元が可能です
        /// </exception>
        public static AvailableDeviceFilterCollection Load()
        {
            // The as cast yields null if the file deserializes to a different type. A badly formed
            // file instead raises the exception from Serializer.
            return Serializer.Load(
                AvailableDeviceFilterCollection.filePath,
                typeof(AvailableDeviceFilterCollection)) as AvailableDeviceFilterCollection;
        }

        /// <summary>
        /// シリアル化された情報を記録するファイルにオブジェクトをシリアル化します
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// シリアル化するのに失敗した場合にスローされます
        /// </exception>
        public void Save()
        {
            Serializer.Save(filePath, this);
        }
        #endregion

        #region KeyedCollection<TKey,TItem> メンバ
        /// <summary>
        /// アイテムからキーを作成します
        /// </summary>
        /// <param name="item">item <see cref="DeviceFilter" /> のアイテム </param>
        /// <returns>item から作成されたキー</returns>
        protected override string GetKeyForItem(DeviceFilter item)
        {
            // A null item maps to the empty-string key. Otherwise the key is the same text that
            // Names shows.
            if (item == null)
            {
                return string.Empty;
            }
            return item.ToString();
        }
        #endregion
    }
}
