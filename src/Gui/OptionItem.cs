/*
 * Plain holder pairing a category name with its AutoUpdateActionChoice; both properties read and
 * write private fields without checks.
 */
using System;

namespace CaltaTor.MicomTool.Update.Gui
{
	/// <summary>
	/// オプション設定データのアイテムを格納するクラスです。
	/// </summary>
	public class OptionItem
	{
		/// <summary>
		/// カテゴリを取得、設定します。
		/// </summary>
		public string Category
		{
			get { return this.category; }
			set { this.category = value; }
		}
		/// <summary>
		/// アクションを取得、設定します。
		/// </summary>
		public AutoUpdateActionChoice Action
		{
			get { return this.action; }
			set { this.action = value; }
		}

		string category;
		AutoUpdateActionChoice action;
	}
}
