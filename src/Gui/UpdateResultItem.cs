/*
 * Data record for one update result, bound to the UI. Every property is a plain get/set over a
 * private field with no validation, so null strings and default values are accepted.
 */
using System;

namespace CaltaTor.MicomTool.Update.Gui
{
	/// <summary>
	/// アップデートの実行結果をデータ化したクラスです。
	/// </summary>
	public class UpdateResultItem
	{
		private string id;
		private string title;

		/// <summary>
		/// アイテムのIdを取得、設定します。
		/// </summary>
		public string Id
		{
			get { return this.id; }
			set { this.id = value; }
		}
		/// <summary>
		/// アイテムのタイトルを取得、設定します。
		/// </summary>
		public string Title
		{
			get { return this.title; }
			set { this.title = value; }
		}

		/// <summary>
		/// The execution kind and its outcome are kept apart, in two separate fields.
		/// </summary>
		private ExecutionTypes executed;
		private ResultType type;
		/// <summary>
		/// Holds DateTime.MinValue until it is set.
		/// </summary>
		private DateTime date;
		/// <summary>
		/// Null until set, for example when nothing was downloaded.
		/// </summary>
		private string downloadedFilePath;

		/// <summary>
		/// Title, detailed body and one-line text: the same three message forms built through
		/// LibraryMessage for exceptions.
		/// </summary>
		private string messageTitle;
		private string messageBody;
		private string inlineMessage;

		/// <summary>
		/// Selection state only; it starts false and no other field depends on it.
		/// </summary>
		private bool isSelected;

		// ＵＩにデータバインドするため、プロパティをこのように記述します。

		/// <summary>
		/// アップデートの実行結果タイプを取得、設定します。
		/// </summary>
		public ExecutionTypes Executed
		{
			get { return this.executed; }
			set { this.executed = value; }
		}
		/// <summary>
		/// アップデートの実行結果を取得、設定します。
		/// </summary>
		public ResultType ResultType
		{
			get { return this.type; }
			set { this.type = value; }
		}
		/// <summary>
		/// 実行日を取得、設定します。
		/// </summary>
		public DateTime Date
		{
			get { return this.date; }
			set { this.date = value; }
		}
		/// <summary>
		/// ダウンロードしたファイルのパスを取得、設定します。
		/// </summary>
		public string DownloadedFilePath
		{
			get { return this.downloadedFilePath; }
			set { this.downloadedFilePath = value; }
		}

		/// <summary>
		/// 設定したメッセージタイトルを取得、設定します。
		/// </summary>
		public string MessageTitle
		{
			get { return this.messageTitle; }
			set { this.messageTitle = value; }
		}
		/// <summary>
		/// 詳細メッセージを取得、設定します。
		/// </summary>
		public string MessageBody
		{
			get { return this.messageBody; }
			set { this.messageBody = value; }
		}
		/// <summary>
		/// 一行メッセージを取得、設定します。
		/// </summary>
		public string InlineMessage
		{
			get { return this.inlineMessage; }
			set { this.inlineMessage = value; }
		}

		/// <summary>
		/// アイテムが選択されているかどうを示す値を取得、設定します。
		/// </summary>
		public bool IsSelected
		{
			get { return isSelected; }
			set { isSelected = value; }
		}
	}
}
