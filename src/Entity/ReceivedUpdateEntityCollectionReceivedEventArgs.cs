/*
 * Carries one ReceivedUpdateEntityCollection to event handlers. The collection exists from
 * construction and can be changed in place but never replaced.
 */
using System;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// 更新エンティティの受信イベント引数を表します。
    /// </summary>
    public class ReceivedUpdateEntityCollectionReceivedEventArgs : EventArgs
    {
        #region メソッド

        /// <summary>
        /// ReceivedUpdateEntityCollectionReceivedEventArgs クラスのインスタンスを初期化します。
        /// </summary>
        public ReceivedUpdateEntityCollectionReceivedEventArgs()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 受信した更新エンティティの一覧を取得します。
        /// </summary>
        public ReceivedUpdateEntityCollection Entities
        {
            // There is no setter, so every reader and writer works on this same instance.
            get { return entities; }
        }
        #endregion

        #region フィールド

        /// <summary>
        /// Created eagerly so that Entities is never null.
        /// </summary>
        private ReceivedUpdateEntityCollection entities =
            new ReceivedUpdateEntityCollection();
        #endregion
    }
}
