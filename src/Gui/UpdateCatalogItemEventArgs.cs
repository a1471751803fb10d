/*
 * Defines two event argument types for update catalog events. One carries a single settable item
 * string, and the other exposes a read-only collection of the selected items.
 */
using System;
using System.Collections.Generic;

namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// アップデートカタログの項目を扱うイベントの状態を提供します。
    /// </summary>
    public class UpdateCatalogItemEventArgs : EventArgs
    {
        /// <summary>
        /// 項目
        /// </summary>
        private string item;

        /// <summary>
        ///<see cref="UpdateCatalogItemEventArgs"/>の新しいインスタンスを初期化します。
        /// </summary>
        public UpdateCatalogItemEventArgs()
        {
        }

        /// <summary>
        /// アップデートカタログの項目を取得または設定します。
        /// </summary>
        public string Item
        {
            get
            {
                // Null until set, because the constructor assigns nothing.
                return item;
            }
            set
            {
                item = value;
            }
        }
    }

    /// <summary>
    /// 選択されているアップデートカタログの項目が変化したときに発生するイベントのデータを提供します。
    /// </summary>
    public class UpdateCatalogSelectedItemsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 選択しているアップデートカタログの項目を格納する
        /// <see cref="System.Collections.ObjectModel.ReadOnlyCollection{String}"/>型のデータ。
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyCollection<string> selectedItems;

        /// <summary>
        ///<see cref="UpdateCatalogSelectedItemsChangedEventArgs"/>の新しいインスタンスを初期化します。
        /// </summary>
        public UpdateCatalogSelectedItemsChangedEventArgs()
        {
        }

        /// <summary>
        ///<see cref="UpdateCatalogSelectedItemsChangedEventArgs"/>の新しいインスタンスを初期化します。
        ///</summary>
        ///<param name="selectedItems">
        ///項目データが格納された<see cref="IList{String}"/>で実装するオブジェクト。
        ///</param>
        public UpdateCatalogSelectedItemsChangedEventArgs(IList<string> selectedItems)
        {
            // ReadOnlyCollection wraps the given list without copying it, so later changes to that
            // list show through. A null list makes the ReadOnlyCollection constructor throw
            // ArgumentNullException.
            this.selectedItems = new System.Collections.ObjectModel.ReadOnlyCollection<string>(selectedItems);
        }

        /// <summary>
        /// 選択しているアップデートカタログの項目を格納する
        /// <see cref="System.Collections.ObjectModel.ReadOnlyCollection{String}"/>型のデータを取得します。
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<string> SelectedItems
        {
            get
            {
                // Null when the parameterless constructor was used.
                return this.selectedItems;
            }
        }
    }
}
