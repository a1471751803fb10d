/*
 * Initial controller state: once the checking screen has been shown, it switches to
 * ReceivingUpdates before starting to receive update information, so events raised by receiving
 * are handled by the new state.
 */
using CaltaTor.MicomTool.Update.Entity;

namespace CaltaTor.MicomTool.Update.Controller.State
{
	/// <summary>
	/// アップデート情報取得前の初期状態。
	/// </summary>
	public class ReadyForCheckUpdates
		: AbstractUpdateControllerStateBase
	{
		public ReadyForCheckUpdates()
			: base()
		{

		}

		/// <summary>
		/// 表示完了したときの処理を行います。
		/// </summary>
		/// <param name="context">コンテキスト</param>
		internal override void HandleShownCheckingUpdates(IUpdateControllerContext context)
		{
			// 状態をアップデート情報取得中状態に変更
			context.State = new ReceivingUpdates();

			// アップデート情報取得のためのダウンロードを開始する
			ReceivedUpdateEntityCollection.Receive();
		}
	}
}
