using System;

namespace CaltaTor.MicomTool.Update.Gui {
    /// <summary>
    ///     サーバー通信の結果として開始される <see cref="GuiController.NavigatingWeb" /> のイベントデータが含まれています。
    /// </summary>
    public class NavigatingWebEventArgs : EventArgs {
        /// <summary>
        /// Null until set; nothing here checks that it is absolute or reachable.
        /// </summary>
        private Uri destination;

        /// <summary>
        ///     ウェブブラウザを開いて通信を開始する場合の通信先 URI を取得、設定します。
        /// </summary>
        /// <value>ウェブブラウザを開いて通信を開始する場合の通信先 URI</value>
        public Uri Destination {
            get {
                return destination;
            }

            set {
                destination = value;
            }
        }
    }
}
