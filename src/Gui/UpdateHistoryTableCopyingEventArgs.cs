/*
 * Passes a read-only view of a list of file paths to handlers of the update history table copy
 * event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CaltaTor.MicomTool.Update.Gui
{
	/// <summary>アップデート履歴テーブルのコピー時に発生するイベントのデータを含んでいるクラスです。</summary>
	public class UpdateHistoryTableCopyingEventArgs : EventArgs
	{
		#region Fields
		/// <summary>コンストラクタで渡されたファイルパスの読み取り専用リスト。</summary>
		private ReadOnlyCollection<string> paths;
		#endregion

		#region Ctor
		/// <summary>既定のコンストラクタ。</summary>
		/// <remarks>本コンストラクタは何の動作も行わない。</remarks>
		public UpdateHistoryTableCopyingEventArgs()
			: base()
		{

		}

		/// <summary>ファイルパス文字列のジェネリックリストを読み込むコンストラクタ。</summary>
		/// <param name="paths">イベントに渡すファイルパスリスト。</param>
		public UpdateHistoryTableCopyingEventArgs(IList<string> paths)
			: base()
		{
			// ReadOnlyCollection wraps the caller's list without copying it, so later changes to
			// that list show through Paths; a null list throws ArgumentNullException.
			this.paths = new ReadOnlyCollection<string>(paths);
		}
		#endregion
		
		#region Properties
		/// <summary>引数付きコンストラクタでセットされた<see cref="ReadOnlyCollection{T}"/>型のファイルパスリストを返します。</summary>
		public ReadOnlyCollection<string> Paths
        {
			get
            {
				// Returns null when the parameterless constructor was used, so handlers must check
				// before enumerating.
				return (this.paths);
            }
        }
		#endregion
	}
}
