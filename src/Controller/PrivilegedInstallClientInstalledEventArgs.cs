/*
 * Carries the result of installing the privileged install client component to event handlers: an
 * ExecutionState, whether a reboot is needed, a message title and body, and a text to show when
 * reading the message fails. Each value is a plain field behind a read-write property with no
 * validation. The parameterless constructor sets nothing, so whoever raises the event fills the
 * properties after construction and handlers read them back.
 */
using System;
using CaltaTor.MicomTool.Update.Entity;

namespace CaltaTor.MicomTool.Update.Controller
{
    /// <summary>
    /// 特権インストールクライアントコンポーネントのインストール完了を示す
    /// イベントのイベントデータを格納するクラス
    /// </summary>
    public class PrivilegedInstallClientInstalledEventArgs : EventArgs
    {
        #region フィールド & コンスタント

        /// <summary>
        /// Stateのフィールド
        /// </summary>
        private ExecutionState state;

        /// <summary>
        /// IsRebootRequiredのフィールド
        /// </summary>
        private Boolean isRebootRequired;

        /// <summary>
        /// 出力するメッセージの本文のフィールド
        /// </summary>
        private String messageBody;

        /// <summary>
        /// 出力するメッセージのタイトルのフィールド
        /// </summary>
        private String messageTitle;

        /// <summary>
        /// メッセージ読み込みエラーが発生したとき出力する文章のフィールド
        /// </summary>
        private String inlineMessage;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期値を指定しないコンストラクタ
        /// </summary>
        public PrivilegedInstallClientInstalledEventArgs()
        {
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 特権インストールクライアントをインストールしたときの状態を取得、または設定します
        /// </summary>
        public ExecutionState State
        {
            // Holds default(ExecutionState) until the setter runs, because no constructor assigns
            // it.
            get { return this.state; }
            set { this.state = value; }
        }

        /// <summary>
        /// インストールが完了したとき、再起動する必要のある場合はtrue、だめならfalseを取得、または設定します
        /// </summary>
        public Boolean IsRebootRequired
        {
            // False unless the setter is called.
            get { return this.isRebootRequired; }
            set { this.isRebootRequired = value; }
        }

        /// <summary>
        /// 出力するメッセージの本文を取得、または設定します
        /// </summary>
        public String MessageBody
        {
            // The three message strings stay null until assigned, and no property checks them for
            // null or empty.
            get { return this.messageBody; }
            set { this.messageBody = value; }
        }

        /// <summary>
        /// 出力するメッセージのタイトルを取得、または設定します
        /// </summary>
        public String MessageTitle
        {
            get { return this.messageTitle; }
            set { this.messageTitle = value; }
        }

        /// <summary>
        /// メッセージ読み込みエラーが発生したとき出力する文章を取得、または設定します
        /// </summary>
        public String InlineMessage
        {
            get { return this.inlineMessage; }
            set { this.inlineMessage = value; }
        }
        #endregion
    }
}
