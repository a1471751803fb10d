/*
 * Keys update entities by their Id and adds selection helpers. GetKeyForItem supplies the key on
 * every add, so each stored entity needs a non-null Id and, as KeyedCollection requires, a
 * distinct one. Select sets every entity's IsSelected flag from a list of product Ids. Selected
 * and ItemsStartedWith return new lists filtered from the current contents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// 更新エンティティのキーコレクションを表します。
    /// </summary>
    [Serializable()]
    [SuppressMessage("Microsoft.Design", "CA1012")]
    public abstract class UpdateEntityCollection :
        KeyedCollection<string, UpdateEntity>
    {
        #region コンストラクタ

        /// <summary>
        /// UpdateEntityCollectionクラスのインスタンスを初期化します。
        /// </summary>
        protected UpdateEntityCollection()
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 選択状態の更新エンティティの一覧を取得します。
        /// </summary>
        public Collection<UpdateEntity> Selected
        {
            [SuppressMessage("Microsoft.Design", "CA1006")]
            get
            {
                // A new list is built on every access. A list taken earlier doesn't reflect later
                // selection changes, and adding to it doesn't change this collection.
                Collection<UpdateEntity> result = new Collection<UpdateEntity>();
                foreach (UpdateEntity update in this)
                {
                    if (update.IsSelected) result.Add(update);
                }
                return result;
            }
        }

        /// <summary>
        /// 指定されたインストールされたProductId 一覧に含まれる更新エンティティを選択状態にします。
        /// </summary>
        /// <param name="items">インストールされたProductId 一覧。</param>
        [SuppressMessage("Microsoft.Naming", "CA1720")]
        [SuppressMessage("Microsoft.Design", "CA1062")]
        public void Select(ICollection<string> items)
        {
            if (items == null) throw new ArgumentNullException("items");
            // Entities whose Id isn't in items are deselected, so this replaces the previous
            // selection rather than adding to it. Matching uses items' own Contains comparison.
            foreach (UpdateEntity update in this)
            {
                // 同一IDが一覧に含まれる場合に選択状態とする
                update.IsSelected = items.Contains(update.Id);
            }
        }

        /// <summary>
        /// 指定されたキー情報で始まる更新エンティティの部分集合を取得します。
        /// </summary>
        /// <param name="key">キー情報。</param>
        /// <returns>指定されたキー情報で始まる更新エンティティの部分集合。</returns>
        [SuppressMessage("Microsoft.Naming", "CA1720")]
        [SuppressMessage("Microsoft.Design", "CA1062")]
        public Collection<UpdateEntity> ItemsStartedWith(string key)
        {
            if (key == null) throw new ArgumentNullException("key");
            Collection<UpdateEntity> items = new Collection<UpdateEntity>();
            foreach (UpdateEntity item in this)
            {
                // This is an ordinal, case-sensitive prefix test. Key "KB12" matches "KB1234" but
                // not "kb1234", and an empty key matches every entity that has an Id.
                if (item.Id != null && item.Id.StartsWith(key, StringComparison.Ordinal))
                {
                    items.Add(item);
                }
            }
            return items;
        }

        #endregion

        #region KeyedCollection のオーバーライド

        /// <summary>
        /// 指定した更新エンティティからキーを取得します。
        /// </summary>
        /// <param name="item">更新エンティティ。</param>
        /// <returns>指定した更新エンティティに関連づけられているキー。</returns>
        [SuppressMessage("Microsoft.Design", "CA1062")]
        protected override string GetKeyForItem(UpdateEntity item)
        {
            if (item == null) throw new ArgumentNullException("item");
            // KeyedCollection needs a key for every stored item, so an entity without an Id is
            // rejected as soon as it is added.
            if (item.Id == null)
            {
                throw InternalError.CreateArgumentException("item", null);
            }
            return item.Id;
        }

        #endregion
    }
}
