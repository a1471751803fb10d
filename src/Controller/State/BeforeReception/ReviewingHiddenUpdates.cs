/*
 * Handles table events while the user reviews hidden updates. Selection changes update the hidden
 * entity collection, not the received one. A restore request is passed to the inherited
 * RestoreHiddenUpdateEntity helper.
 */
using System.Collections.ObjectModel;

namespace CaltaTor.MicomTool.Update.Controller.State.BeforeReception
{
	/// <summary>
	/// 非表示にしたアップデートの一覧を確認・選択操作中の状態を表現する。
	/// </summary>
	public class ReviewingHiddenUpdates : AbstractBeforeReceptionBase
	{
		/// <summary>
		/// <see cref="ReviewingHiddenUpdates"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ReviewingHiddenUpdates()
		{
		}

		internal override void HandleUpdateCatalogTableSelectedItemsChanged(IUpdateControllerContext context, ReadOnlyCollection<string> selectedItems)
		{
			// 非表示情報の選択状態を更新する
			context.HiddenEntities.Select(selectedItems);
		}

		internal override void HandleUpdateCatalogTableRestoringHiddenItem(IUpdateControllerContext context)
		{
			// 非表示にしていた項目を表示に戻す
			RestoreHiddenUpdateEntity(context);
		}
	}
}
