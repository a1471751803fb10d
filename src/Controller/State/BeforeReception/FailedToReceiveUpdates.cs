using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Controller.State.BeforeReception
{
	/// <summary>
	/// update catalog の受け取りに失敗した状態を表現
	/// </summary>
	public class FailedToReceiveUpdates : AbstractBeforeReceptionBase
	{
		/// <summary>
		/// <see cref="FailedToReceiveUpdates"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public FailedToReceiveUpdates()
		{
		}

		/// <summary>
		/// アップデートの受け取りができなかったときにもう一度update catalog の再取得を行う動作を行います。
		/// </summary>
		/// <param name="context">update catalog を再確認を行う際使用するコンテキスト</param>
		internal override void HandleCheckingUpdatesAgain(IUpdateControllerContext context)
		{
			// 多重起動抑止処理
			if (HasExecutionRight)
			{
				// 入力可能状態にする
				context.State = new ReadyForCheckUpdates();

				// 再取得する
				context.Gui.ShowCheckingUpdates();
			}
			else
			{
				context.Gui.ShowUpdateCheckError(LibraryMessage.GetMessageBody(LibraryMessageNumbers.MultipleExecution), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.MultipleExecution));
			}
		}
	}
}
