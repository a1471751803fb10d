using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Configurations;

namespace CaltaTor.MicomTool.Update.Controller
{
    /// <summary>
    /// 依存性の注入用アドオン開発環境標準パッケージ_(Update Manager)__専制_(Update Manger) 基本完全_(Complete)_コントローラを表します。
    /// </summary>
    public interface IUpdateControllerContext
    {
        /// <summary>
        /// アドオン開発環境標準パッケージ_(Update Manager)_状態を取得します。
        /// </summary>
        State.AbstractUpdateControllerStateBase State { get; set; }

        /// <summary>
        /// アドオン開発環境標準パッケージ_(Update Manager)_表示グラフィカル ユーザー_(User) インターフェースを取得します。
        /// </summary>
        GuiController Gui { get; }

        /// <summary>
        /// 現在の抑制_(Unrestrained) パッケージ デバイスを取得または設定します。
        /// </summary>
        DeviceFilter CurrentFilter { get; set; }

        /// <summary>
        /// 有効な抑制_(Unrestrained) パッケージ デバイスのコレクションを取得します。
        /// </summary>
        AvailableDeviceFilterCollection AvailableFilters { get; }

        /// <summary>
        /// アドオン開発環境標準パッケージ_(Update Manager)_オプションを取得します。
        /// </summary>
        UpdateManagerOption UpdateManagerOption { get; }

        /// <summary>
        /// 特権的内蔵_(Install)_サーバーに接続するクライアントを取得します。
        /// </summary>
        PrivilegedInstallClient InstallClient { get; }

        /// <summary>
        /// 受信済みの更新_(Update)_可能な更新_(Update)_項目(item)のコレクションを取得します。
        /// </summary>
        ReceivedUpdateEntityCollection ReceivedEntities { get; }

        /// <summary>
        /// 隠しているのコレクションを取得します。
        /// </summary>
        HiddenUpdateEntityCollection HiddenEntities { get; }

        /// <summary>
        /// 最後に実行された更新_(Update)_可能な更新_(Update)_項目(item)のコレクションを取得します。
        /// </summary>
        LastExecutedUpdateEntityCollection LastExecutedEntities { get; }

        /// <summary>
        /// 実行された更新_(Update)過去データのコレクションを取得します。
        /// </summary>
        UpdateHistoryCollection ExecutedEntitiesHistory { get; }

        /// <summary>
        /// 現在実行している項目(item)を取得します。
        /// </summary>
        ExecutingUpdateEntityCollection ExecutingEntities { get; }

        /// <summary>
        /// アドオン開発環境標準更新 プログラム・ライブラリのイベント ハンドラを追加します。
        /// </summary>
        /// <param name="target">追加される更新_(Update)_項目(item)を指定します。</param>
        void AddDownloadEventHandler( UpdateEntity target );

        /// <summary>
        /// アドオン開発環境標準更新 プログラム・ライブラリのイベント ハンドラを追加します。
        /// </summary>
        /// <param name="target">追加される更新_(Update)_項目(item)を指定します。</param>
        void AddInstallEventHandler( UpdateEntity target );
    }
}
