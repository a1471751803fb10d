using CaltaTor.MicomTool.Update.Gui.Forms;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Messaging;
using System.Xml.XPath;
using System.Xml.Schema;

namespace CaltaTor.MicomTool.Update.Controller.State
{
    /// <summary>
    /// アップデートマネージャーの設定を変更中の状態を実装する
    /// クラス
    /// </summary>
    public class ChangingOption : AbstractUpdateControllerStateBase
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ChangingOption()
        {
        }
        #endregion
    }
}
