/*
 * Represents the controller state used while a cancel request is being carried out, holding the
 * state to move to once cancellation ends. It has to be built with that next state, because the
 * parameterless constructor always throws NotSupportedException.
 */
using System;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;

namespace CaltaTor.MicomTool.Update.Controller.State.Execution
{
    /// <summary>
    /// 更新処理中の中断要求の実行中制御状態を制御するクラスです。
    /// </summary>
    public class CancelingExecution : AbstractUpdateControllerStateBase
    {
         /// <summary>中断処理の終了後に移行する制御状態。</summary>
         private AbstractUpdateControllerStateBase nextState;

         /// <summary>
         /// デフォルトコンストラクタです。
         /// </summary>
         /// <exception cref="System.NotSupportedException">
         /// 引数なしコンストラクタを用いることで、常に発生させられます。
         /// </exception>
         public CancelingExecution()
         { throw new NotSupportedException(); }

         /// <summary>
         /// 中断処理の終了後に移行する制御状態を指定するコンストラクタです。
         /// </summary>
         /// <param name="next">中断処理の終了後に移行する制御状態。</param>
         public CancelingExecution(AbstractUpdateControllerStateBase next)
         {
             // Stored as given, with no null check.
             nextState = next;
         }
    }
}
