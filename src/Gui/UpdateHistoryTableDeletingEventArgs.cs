namespace CaltaTor.MicomTool.Update.Gui
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// <see cref="EventArgs"/> 型の派生クラスです。<see cref="UpdateHistoryTableDeletingEventArgs"/> の情報を格納します。
    /// <para>このクラスは更新履歴コントロールの <see cref="Forms.Pages.AbstractPageBase.UpdateHistoryTableDeleting"/> イベントで使用します。</para>
    /// </summary>
    public class UpdateHistoryTableDeletingEventArgs : EventArgs
    {
        /// <summary>
        /// 削除するルートディレクトリへのパスを示します。
        /// </summary>
        private ReadOnlyCollection<string> paths;

        /// <summary>
        /// <see cref="UpdateHistoryTableDeletingEventArgs"/> の新しいインスタンスを初期化します。 
        /// </summary>
        public UpdateHistoryTableDeletingEventArgs()
            : base()
        {
        }

        /// <summary>
        /// ルートディレクトリを指定し
        /// <see cref="UpdateHistoryTableDeletingEventArgs"/> の新しいインスタンスを初期化します。 
        /// </summary>
        /// <param name="paths">ルートディレクトリへのパスを示す文字列のコレクション。</param>
        public UpdateHistoryTableDeletingEventArgs(IList<string> paths)
            : base()
        {
            // A null list makes the ReadOnlyCollection constructor throw. The wrapper shows later
            // changes made to the caller's list.
            this.paths = new ReadOnlyCollection<string>(paths);
        }

        /// <summary>
        /// 削除するルートディレクトリへのパスを取得します。
        /// </summary>
        public ReadOnlyCollection<string> Paths
        {
            // This is null when the parameterless constructor was used.
            get { return this.paths; }
        }
    }
}
