/*
 * Handles table events while the user reviews the updates received from the check. Selection
 * changes go to the received entity collection. Hiding an item clears its selection, adds it to
 * the hidden list, saves that list and removes the row from the view. If the save fails, the
 * entity is taken back out of the hidden list and its earlier selection flag is restored.
 */
using System.Collections.ObjectModel;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Gui;

namespace CaltaTor.MicomTool.Update.Controller.State.AfterReception
{
	/// <summary>
	/// 事前受信完了後、受け取ったアップデートの確認・選択操作中であることを表現する。
	/// </summary>
	public class ConfirmingReceivedUpdates : AbstractAfterReceptionBase
	{
		/// <summary>
		/// <see cref="ConfirmingReceivedUpdates"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ConfirmingReceivedUpdates()
		{
		}

		internal override void HandleUpdateCatalogTableSelectedItemsChanged(IUpdateControllerContext context, ReadOnlyCollection<string> selectedItems)
		{
			context.ReceivedEntities.Select(selectedItems);
		}

		/// <summary>
		/// 指定された<see cref="IUpdateControllerContext"/>、非表示にするキー情報を使用して、
		/// UpdateCatalogを描画していた非表示操作ボタンが押されたことに対する挙動を処理します。
		/// </summary>
		/// <param name="context">プロセス間の状態・情報を含んだコンテキスト</param>
		/// <param name="target">updateごとに割り当てられているキー</param>
		internal override void HandleUpdateCatalogTableHidingItem(IUpdateControllerContext context, string target)
		{
			UpdateEntity entity = context.ReceivedEntities[target];
			// The earlier flag is kept so the catch block can restore it if saving the hidden list
			// fails.
			bool wasSelected = entity.IsSelected;
			// 非表示にする項目は未選択状態にする
			entity.IsSelected = false;

			// 選択していた内容を非表示リストに登録する
			context.HiddenEntities.Add(entity);
			// The row is hidden in the view only after Save succeeds, so a failed save leaves the
			// row visible and the entity in its earlier state.
			try
			{
				// 非表示リストを保存する
				context.HiddenEntities.Save();

				// View上非表示となったindividualID項目を非表示にする
				context.Gui.HideUpdateSelectionCatalogItem(target);
			}
			catch (FileModifyException exception)
			{
				// ファイル更新に失敗したので閉塞は抑止しておく
				GuiController.ShowErrorMessage(exception.MessageBody, exception.MessageTitle);

				// ファイル更新に失敗したので、非表示リストから除いて操作前の状態に戻す
				context.HiddenEntities.Remove(entity);
				entity.IsSelected = wasSelected;
			}
		}
	}
}
