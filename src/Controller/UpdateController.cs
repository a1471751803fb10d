/*
 * Runs the update manager's sessions as a state machine. Each entry method loads what it needs
 * from the persisted filters, history, hidden items and options, then picks a starting state
 * object. It then creates a GuiController, wires its events and shows a window. Every GUI,
 * download, install, receive and install-server event is forwarded to the matching Handle method
 * of the current state, with this controller as the context, and states move the session on by
 * replacing State. Download, install, server and abort callbacks take stateLock so those calls
 * reach the state one at a time. ResumesSuspendedInstallation instead prepares and launches a
 * separate process to finish installations left pending.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text;
using System.Threading;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Controller.State;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Controller
{
    /// <summary>
    /// 依存性の注入用アドオン開発環境標準パッケージ_(Update Manager)__専制_(Update Manger) 基本完全_(Complete)_コントローラを実装します。
    /// </summary>
    public class UpdateController : IUpdateControllerContext, IDisposable
    {
        // 内部状態
        private bool wasDisposed;
        /// <summary>
        /// Current state object. Every event handler below reads this field at the moment its event
        /// fires, so assigning State changes which state handles the next event.
        /// </summary>
        private State.AbstractUpdateControllerStateBase state;
        /// <summary>
        /// Monitor object taken around the download, install, server and abort callbacks, so only
        /// one of those calls into the state at a time. The window handlers and receive handlers
        /// run without it.
        /// </summary>
        private object stateLock = new object();
        /// <summary>
        /// Stays null until a Received event supplies a collection or InstallSuspendedUpdates
        /// builds one from the suspended list.
        /// </summary>
        private ReceivedUpdateEntityCollection receivedEntities;
        private HiddenUpdateEntityCollection hiddenEntities;
        /// <summary>
        /// The only collection created with the controller. The others below stay null until an
        /// entry method loads or builds them, so the properties returning them can yield null
        /// before that.
        /// </summary>
        private ExecutingUpdateEntityCollection executingEntities = new ExecutingUpdateEntityCollection();
        /// <summary>
        /// Written only through the CurrentFilter setter, which also records the value in
        /// availableFilters and saves it.
        /// </summary>
        private DeviceFilter currentFilter;
        private AvailableDeviceFilterCollection availableFilters;
        private GuiController gui;
        /// <summary>
        /// Created lazily by InstallClient on first access and reused afterwards.
        /// </summary>
        private PrivilegedInstallClient installClient;
        private LastExecutedUpdateEntityCollection lastExecutedEntities;
        private UpdateHistoryCollection executedEntitiesHistory;
        /// <summary>
        /// Loaded by every entry method except ResumesSuspendedInstallation. Its window size is
        /// passed when a window is shown, and its AutoUpdate list feeds showOption.
        /// </summary>
        private UpdateManagerOption option;

        /// <summary>
        /// 初期化済み_(with_the_exception_of_initialized)_アドオン開発環境標準パッケージ_(Update Manager)__専制パッケージ_(Update Manger) 基本完全_(Complete)_基本完全_(Complete)_コントローラの新しいインスタンスを作成します。
        /// </summary>
        public UpdateController()
        {
        }

        /// <summary>
        /// アドオン開発環境標準パッケージ_(Update Manager)__専制_(Update Manger) 基本完全_(Complete)_基本完全_(Complete)_オブジェクトが破棄済みである否かを示す値を取得します。
        /// </summary>
        public bool IsDisposed
        {
            // Becomes true on the first Dispose call and is never reset.
            get
            { return this.wasDisposed; }
        }

        /// <summary>
        /// 引数で与えられた対象の製品についての更新_(Update)_可能な更新_(Update)_項目(item)を取得するためアドオン開発環境標準パッケージ_(Update Manager)_オブジェクトを新しく生成し、更新_(Update)_可能な更新_(Update)_項目(item)の確認を開始します。
        /// </summary>
        /// <param name="filter">対象の製品が定義されている抑制_(Unrestrained)設定のインスタンスを指定します。</param>
        internal void CheckForUpdates( DeviceFilter filter )
        {
            // Two installation checks come first. Each failure shows its own message box and
            // returns before any file is read or any state is set.
            if ( false == UpdateManagerEnvironment.IsInstalled )
            {
                GuiController.ShowErrorMessage( LibraryMessage.GetMessageBody( LibraryMessageNumbers.NotInstalled ),
                  LibraryMessage.GetMessageTitle( LibraryMessageNumbers.NotInstalled ) );
                return;
            }

            if ( false == UpdateLibrary.IsInstalled() )
            {
                GuiController.ShowErrorMessage( LibraryMessage.GetMessageBody( LibraryMessageNumbers.CannotLaunchFromNonInstalledLocation ),
                  LibraryMessage.GetMessageTitle( LibraryMessageNumbers.CannotLaunchFromNonInstalledLocation ) );
                return;
            }

            // All five settings files are loaded in one try. If any Load throws FileReadException,
            // the fields already assigned keep their values, but the method returns before a state
            // or GUI exists.
            try
            {
                this.availableFilters = AvailableDeviceFilterCollection.Load();
                this.lastExecutedEntities = LastExecutedUpdateEntityCollection.Load();
                this.executedEntitiesHistory = UpdateHistoryCollection.Load();
                this.hiddenEntities = HiddenUpdateEntityCollection.Load();
                this.option = UpdateManagerOption.Load();
            }
            catch ( FileReadException e )
            {
                // The failure message fills the FileReadExceptionFailedToLaunch template with the
                // exception's MessageBody and the UpdateManager resource text.
                GuiController
                    .ShowErrorMessage(
                        LibraryMessage
                            .GetMessageBody(
                                LibraryMessageNumbers.FileReadExceptionFailedToLaunch,
                                e.MessageBody,
                                Resources.UpdateManager ),
                        LibraryMessage
                            .GetMessageTitle( LibraryMessageNumbers.FileReadExceptionFailedToLaunch ) );
                return;
            }
            // Must follow the AvailableDeviceFilterCollection load, because the setter adds the
            // filter to availableFilters and saves it.
            this.CurrentFilter = filter;

            // The state is assigned before the GUI exists, so events raised while the window is
            // being shown already have a state to handle them.
            this.state = new State.StartingToCheckUpdates();
            // The using statement disposes the GuiController when the block ends, also on an
            // exception. Dispose(bool) checks gui.IsDisposed, so a later Dispose of this
            // controller does not dispose it a second time.
            using ( this.gui = new GuiController() )
            {
                // Handlers are attached after gui is assigned, since addGuiEventHandler throws
                // otherwise. They are also attached before the window is shown, so events from
                // showing it reach the state.
                this.addReceivedUpdateEntitiesEventHandler();
                this.addGuiEventHandler();
                this.addPrivilegedInstallClientEventHandler();
                this.gui.ShowUpdateMangerWindow( this.option.UpdateManagerWindowSize );
            }
        }

        /// <summary>
        /// 引数で与えられた対象の製品についての更新_(Update)_可能な更新_(Update)_項目(item)を取得するためアドオン開発環境標準パッケージ_(Update Manager)_オブジェクトを新しく生成し、更新_(Update)_可能な更新_(Update)_項目(item)の確認をバックグラウンド動作にて開始します。
        /// </summary>
        /// <param name="filter">対象の製品が定義されている抑制_(Unrestrained)_に関する情報オブジェクトを指定します。</param>
        internal void CheckForUpdatesBackground( DeviceFilter filter )
        {
            // Unlike CheckForUpdates, installation failures here return silently without any
            // message box.
            if ( false == UpdateManagerEnvironment.IsInstalled )
            {
                return;
            }

            if ( false == UpdateLibrary.IsInstalled() )
            {
                return;
            }

            // これ以上進む前に確実に実行権を取得する
            try
            {
                // Blocks until the execution-right mutex is free. If a previous owner ended
                // without releasing it, WaitOne throws AbandonedMutexException but still grants
                // ownership to this thread. The exception is therefore ignored and the method
                // continues as owner.
                UpdateManagerEnvironment.ExecutionRight.WaitOne();
            }
            catch ( AbandonedMutexException )
            {
                // 何もしない
            }

            try
            {
                this.availableFilters = AvailableDeviceFilterCollection.Load();
                this.lastExecutedEntities = LastExecutedUpdateEntityCollection.Load();
                this.executedEntitiesHistory = UpdateHistoryCollection.Load();
                this.hiddenEntities = HiddenUpdateEntityCollection.Load();
                this.option = UpdateManagerOption.Load();
            }
            catch ( FileReadException )
            {
                // Releases the mutex before returning, so a failed load does not leave the
                // execution right held by this thread.
                UpdateManagerEnvironment.ExecutionRight.ReleaseMutex();
                return;
            }            
            this.CurrentFilter = filter;

            // Uses a different starting state from CheckForUpdates and shows the window through
            // ShowUpdateMangerWindowBackground. The load and handler wiring otherwise follow the
            // same order.
            this.state = new State.StartingToCheckUpdatesBackground();
            using ( this.gui = new GuiController() )
            {
                this.addReceivedUpdateEntitiesEventHandler();
                this.addGuiEventHandler();
                this.addPrivilegedInstallClientEventHandler();
                this.gui.ShowUpdateMangerWindowBackground( this.option.UpdateManagerWindowSize );
            }
        }

        /// <summary>
        /// 実行が保留されている更新_(Update)_可能な更新_(Update)_項目(item)の実行を開始します。
        /// </summary>
        /// <remarks><para>保留されている項目(item)があれば自動的に実行する動作となっています。</para></remarks>
        internal void InstallSuspendedUpdates()
        {
            try
            {
                // Only the last-executed list, the history and the options are read from disk, and
                // no installation checks are made here. A load failure is reported with the same
                // template as CheckForUpdates.
                this.lastExecutedEntities = LastExecutedUpdateEntityCollection.Load();
                this.executedEntitiesHistory = UpdateHistoryCollection.Load();
                this.option = UpdateManagerOption.Load();
            }
            catch ( FileReadException e )
            {
                GuiController
                    .ShowErrorMessage(
                        LibraryMessage
                            .GetMessageBody(
                                LibraryMessageNumbers.FileReadExceptionFailedToLaunch,
                                e.MessageBody,
                                Resources.UpdateManager ),
                        LibraryMessage
                            .GetMessageTitle( LibraryMessageNumbers.FileReadExceptionFailedToLaunch ) );
                return;
            }

            // Filters and hidden items start as new, empty collections instead of being loaded
            // from disk.
            this.availableFilters = new AvailableDeviceFilterCollection();
            this.hiddenEntities = new HiddenUpdateEntityCollection();
            this.receivedEntities = new ReceivedUpdateEntityCollection();
            // Each suspended installation becomes a received entity, so the states see the pending
            // items as if a check had just returned them. For example, two suspended items give a
            // received collection of two.
            foreach ( UpdateEntity updateEntity in this.lastExecutedEntities.SuspendedInstallation )
            {
                this.receivedEntities.Add(updateEntity);
            }
            this.state = new State.StartingToResumeSuspendedUpdates();
            using ( this.gui = new GuiController() )
            {
                // No received-entities handler is added on this path, because the entities come
                // from the suspended list rather than from a receive.
                this.addGuiEventHandler();
                this.addPrivilegedInstallClientEventHandler();
                this.gui.ShowUpdateMangerWindow( this.option.UpdateManagerWindowSize );
            }
        }

        /// <summary>
        /// アドオン開発環境標準パッケージ_(Update Manager)_オプション画面でを開きます。
        /// </summary>
        public void OpenUpdateManagerOption()
        {
            // Same two installation checks and messages as CheckForUpdates.
            if ( false == UpdateManagerEnvironment.IsInstalled )
            {
                GuiController.ShowErrorMessage( LibraryMessage.GetMessageBody( LibraryMessageNumbers.NotInstalled ),
                  LibraryMessage.GetMessageTitle( LibraryMessageNumbers.NotInstalled ) );
                return;
            }

            if ( false == UpdateLibrary.IsInstalled() )
            {
                GuiController.ShowErrorMessage( LibraryMessage.GetMessageBody( LibraryMessageNumbers.CannotLaunchFromNonInstalledLocation ),
                  LibraryMessage.GetMessageTitle( LibraryMessageNumbers.CannotLaunchFromNonInstalledLocation ) );
                return;
            }

            try
            {
                // Only the options are loaded. On failure the exception's own body and title are
                // shown instead of the launch-failure template.
                this.option = UpdateManagerOption.Load();
            }
            catch ( FileReadException e )
            {
                GuiController.ShowErrorMessage( e.MessageBody, e.MessageTitle );
                return;
            }
            // ChangingOption is set before the GUI is created, so option events from the window go
            // to that state.
            this.state = new State.ChangingOption();
            using ( this.gui = new GuiController() )
            {
                // Only GUI handlers are attached, with no receive or install-server handlers. The
                // options screen is opened through showOption rather than through the main window.
                this.addGuiEventHandler();
                this.showOption();
            }
        }

        /// <summary>
        /// 中断された内蔵_(Install)操作_(Operation)_を再開可能かを判断し、可能である場合には再開のための引数を登録する。
        /// </summary>
        /// <param name="fileName">再開する処理の実行ファイルのパスを指定します。</param>
        /// <param name="arguments">再開する処理のコマンド ライン引数を指定します。</param>
        /// <returns>再開するための設定が完了できたなら真、再開できないまたは再開しない場合は偽を返します。</returns>
        public bool ResumesSuspendedInstallation( string fileName, string arguments )
        {
            // Both arguments are checked before any file is touched. A null throws, while an empty
            // string goes on to PendingTool.Save.
            if ( null == fileName )
            {
                throw new ArgumentNullException( "fileName" );
            }
            if ( null == arguments )
            {
                throw new ArgumentNullException( "arguments" );
            }

            // A read failure is treated as nothing to resume and returns false without any
            // message.
            try
            {
                this.lastExecutedEntities = LastExecutedUpdateEntityCollection.Load();
            }
            catch ( FileReadException )
            {
                return false;
            }

            // With no suspended installations there is nothing to resume, so false is returned.
            var suspended = this.lastExecutedEntities.SuspendedInstallation;
            if ( 0 == suspended.Count )
            {
                return false;
            }            

            // Asks for the running processes that block the suspended items. The loop repeats
            // until none remain or the user declines a retry.
            var processes = ExternalProcesses.FindBlocking( suspended, true );
            while ( 0 != processes.Count )
            {
                // Each blocking process title is put in quotes on its own line. For example, two
                // blocking programs give two quoted lines inserted into the retry message.
                var sb = new StringBuilder();
                foreach( Process process in processes )
                {
                    sb.Append( "\"" + ExternalProcesses.GetProcessTitle( process ) + "\"" + Environment.NewLine );
                }
            	var message = LibraryMessage.GetMessageBody(
            		LibraryMessageNumbers.CanLaunchConfirmRetryResumeInstallation,
            		sb.ToString());
            	var title = LibraryMessage.GetMessageTitle(
            		LibraryMessageNumbers.CanLaunchConfirmRetryResumeInstallation);
                // Declining the retry returns false. Accepting re-queries the blocking processes,
                // so the prompt reappears while any of them still run.
                if(!GuiController.RequestRetry(message, title, true))
                {
                    return false;
                }
                processes = ExternalProcesses.FindBlocking( suspended, true );
            }

            {
                // Lists every suspended item's Title, quoted and one per line, for the
                // confirmation prompt.
                var sb = new StringBuilder();
                foreach( var item in suspended )
                {
                    sb.Append("\"" + item.Title +"\""+ Environment.NewLine);
                }
                var message = LibraryMessage.GetMessageBody(
                    LibraryMessageNumbers.CanLaunchConfirmResumeInstallation,
            	    sb.ToString());
                var title = LibraryMessage.GetMessageTitle(
                    LibraryMessageNumbers.CanLaunchConfirmResumeInstallation);
                // If the user does not agree, false is returned before anything is saved or
                // launched.
                if ( !GuiController.RequestAgreement( message, title, true) )
                {
                    return false;
                }
                try
                {
                    // Records the caller's fileName and arguments through PendingTool before
                    // anything is launched. A FileModifyException ends the method with a
                    // launch-failure message and false.
                    PendingTool.Save(fileName, arguments);
                }
                catch ( FileModifyException modify )
                {
                    GuiController.ShowErrorMessage(
                      LibraryMessage.GetMessageBody( LibraryMessageNumbers.FileModifyExceptionFailedToLaunch, modify.MessageBody, Resources.UpdateManager) ,
                      LibraryMessage.GetMessageTitle( LibraryMessageNumbers.FileModifyExceptionFailedToLaunch) );                    
                    return false;
                }

                // Chooses which program finishes the installation. Without a suspended
                // update-manager entry, the installed UpdateManager is launched with the resume
                // arguments. With one, the installed UpdateManagerUpdater is launched instead.
                var processInfo = new ProcessStartInfo();
                var suspendedUpdateManager = this.lastExecutedEntities.SuspendedUpdateManagerInstallation;
                if ( null == suspendedUpdateManager )
                {

                    processInfo.FileName = UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.UpdateManager);
                    processInfo.Arguments = CommandLineArguments.ResumeInstallationArguments;
                }
                else
                {
                    try
                    {
                        // The downloaded update-manager installer must pass Installer.IsTrusted
                        // before the updater is launched. An untrusted file, or a
                        // FileReadException while checking it, shows a message and returns false.
                        if ( false == Installer.IsTrusted( suspendedUpdateManager.DownloadedFilePath ) )
                        {
                            GuiController.ShowErrorMessage(
                              LibraryMessage.GetMessageBody( LibraryMessageNumbers.InstallUntrustedInstaller ),
                              LibraryMessage.GetMessageTitle( LibraryMessageNumbers.InstallUntrustedInstaller ) );
                            return false;
                        }
                    }
                    catch ( FileReadException read )
                    {
                        GuiController.ShowErrorMessage( read.MessageBody, read.MessageTitle );
                        return false;
                    }

                    processInfo.FileName = UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.UpdateManagerUpdater);
                    // The flag is true only when more than one item is suspended: one suspended
                    // item gives false, three give true.
                    processInfo.Arguments = CommandLineArguments.GetUpdateManagerUpdaterArguments(1 < this.lastExecutedEntities.SuspendedInstallation.Count);
                }

                var process = new Process();
                process.StartInfo = processInfo;
                try
                {
                    // Returns true as soon as the process has started; this method does not wait
                    // for it to finish.
                    process.Start();
                    return true;
                }
                catch ( System.ComponentModel.Win32Exception )
                {
                    // Process.Start throws Win32Exception when the file cannot be started. The
                    // message names the FileName that failed, and false is returned.
                    GuiController
                        .ShowErrorMessage(
                            LibraryMessage
                                .GetMessageBody( LibraryMessageNumbers.FailedToLaunch, process.StartInfo.FileName ),
                            LibraryMessage
                                .GetMessageTitle( LibraryMessageNumbers.FailedToLaunch ) );
                    return false;
                }
                finally
                {
                    // Runs after either return. Disposing the Process object releases only this
                    // component's resources and leaves the started program running.
                    process.Dispose();
                }
            }
        }
        
        #region プロパティ

        /// <summary>
        /// アドオン開発環境標準パッケージ_(Update Manager)_状態を取得します。
        /// </summary>
        public State.AbstractUpdateControllerStateBase State
        {
            get
            {
                return this.state;
            }
            set
            {
                // Lets state objects replace the current state. No lock is taken here.
                this.state = value;
            }
        }

        /// <summary>
        /// アドオン開発環境標準パッケージ_(Update Manager)_表示グラフィカル ユーザー_(User) インターフェースを取得します。
        /// </summary>
        public GuiController Gui
        {
            // Null until an entry method creates a GuiController. After that method's using block
            // ends, it still refers to the now-disposed instance.
            get
            {
                return this.gui;
            }
        }

        /// <summary>
        /// 現在の抑制_(Unrestrained)_パッケージ デバイスを取得または設定します。
        /// </summary>
        public DeviceFilter CurrentFilter
        {
            get
            {
                return this.currentFilter;
            }
            // Precondition: availableFilters must already be loaded, because this setter
            // dereferences it.
            set
            {
                this.currentFilter = value;
                // An entry already in the collection is removed before Add, so the filter is
                // re-added rather than added beside itself.
                if ( this.availableFilters.Contains( value ) )
                {
                    this.availableFilters.Remove( value );
                }
                this.availableFilters.Add( value );
                
                // The collection is saved at once. A FileModifyException is swallowed, which
                // leaves the in-memory change in place without persisting it.
                try
                {
                    this.availableFilters.Save();
                }
                catch ( FileModifyException )
                {
                }
            }
        }

        /// <summary>
        /// 有効な抑制_(Unrestrained)_パッケージ デバイスのコレクションを取得します。
        /// </summary>
        public AvailableDeviceFilterCollection AvailableFilters
        {
            get
            {
                return this.availableFilters;
            }
        }

        /// <summary>
        /// アドオン開発環境標準パッケージ_(Update Manager)_オプションを取得します。
        /// </summary>
        public UpdateManagerOption UpdateManagerOption
        {
            get
            {
                return this.option;
            }
        }

        /// <summary>
        /// 特権的内蔵_(Install)_サーバーに接続するクライアントを取得します。
        /// </summary>
        public PrivilegedInstallClient InstallClient
        {
            get
            {
                // Created on first access; later reads return the same client.
                if ( null == this.installClient )
                {
                    this.installClient = new PrivilegedInstallClient();
                }
                return this.installClient;
            }
        }

        /// <summary>
        /// 受信済みの更新_(Update)_可能な更新_(Update)_項目(item)のコレクションを取得します。
        /// </summary>
        public ReceivedUpdateEntityCollection ReceivedEntities
        {
            get
            {
                return this.receivedEntities;
            }
        }

        /// <summary>
        /// 隠しているのコレクションを取得する。
        /// </summary>
        public HiddenUpdateEntityCollection HiddenEntities
        {
            get
            {
                return this.hiddenEntities;
            }
        }

        /// <summary>
        /// 最後に実行された更新_(Update)_可能な更新_(Update)_項目(item)のコレクションを取得します。
        /// </summary>
        public LastExecutedUpdateEntityCollection LastExecutedEntities
        {
            get
            {
                return this.lastExecutedEntities;
            }
        }

        /// <summary>
        /// 実行された更新_(Update)_過去データのコレクションを取得する。
        /// </summary>
        public UpdateHistoryCollection ExecutedEntitiesHistory
        {
            get
            {
                return this.executedEntitiesHistory;
            }
        }

        /// <summary>
        /// 現在実行している項目(item)を取得する。
        /// </summary>
        public ExecutingUpdateEntityCollection ExecutingEntities
        {
            get
            {
                return this.executingEntities;
            }
        }

        #endregion

        #region パブリック メソッド

        /// <summary>
        /// アドオン開発環境標準更新_(Update)_プログラム・ライブラリのイベント ハンドラを追加します。
        /// </summary>
        /// <param name="target">追加される更新_(Update)_項目(item)を指定します。</param>
        public void AddDownloadEventHandler( UpdateEntity target )
        {
            // A null target throws before any handler is attached.
            if ( null == target )
            {
                throw new ArgumentNullException( "target" );
            }
            // Each download callback takes stateLock and then forwards to the state. It passes the
            // sender cast to UpdateEntity, which is null if the sender is another type, together
            // with the progress values from the event.
            target.ChangedDownloadProgress += new EventHandler<UpdateEntityChangedDownloadProgressEventArgs>(
                delegate( object sender, UpdateEntityChangedDownloadProgressEventArgs e )
                {
                    lock ( this.stateLock )
                    {
                        this.state.HandleChangedDownloadProgress( this, sender as UpdateEntity,
                                                                  e.DownloadedSize, e.PercentageProgress );
                    }
                } );
            target.Downloaded += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    lock ( this.stateLock )
                    {
                        this.state.HandleDownloaded( this, sender as UpdateEntity );
                    }
                } );
            // Proxy requests from an entity reach the same state handler as those from the receive
            // path, but here under stateLock.
            target.RequiredProxyAuthentication += new EventHandler<RequiredProxyAuthenticationEventArgs>(
                delegate( object sender, RequiredProxyAuthenticationEventArgs e )
                {
                    lock ( this.stateLock )
                    {
                        this.state.HandleRequiredProxyAuthentication( this, e.Request );
                    }
                } );
        }

        /// <summary>
        /// アドオン開発環境標準パッケージ_(Update Manager)_プログラム・ライブラリのイベント ハンドラを追加します。
        /// </summary>
        /// <param name="target">追加される更新_(Update)_項目(item)を指定します。</param>
        public void AddInstallEventHandler( UpdateEntity target )
        {
            if ( null == target )
            {
                throw new ArgumentNullException( "target" );
            }
            // Install callbacks follow the same lock-then-forward pattern as the download
            // callbacks.
            target.Installing += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    lock ( this.stateLock )
                    {
                        this.state.HandleInstalling( this, sender as UpdateEntity );
                    }
                } );
            target.Installed += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    lock ( this.stateLock )
                    {
                        this.state.HandleInstalled( this, sender as UpdateEntity );
                    }
                } );
        }

        /// <summary>
        /// システムおよび引数で指定されたアンマネージ_(Unmanaged)_リソースを解放します。
        /// </summary>
        public void Dispose()
        {
            // Suppresses finalization after the managed cleanup in Dispose(true), following the
            // standard dispose pattern.
            this.Dispose( true );
            GC.SuppressFinalize( this );
        }

        #endregion

        #region protected メソッド

        /// <summary>
        /// システムおよび引数で指定されたアンマネージ_(Unmanaged)_リソースを解放します。
        /// </summary>
        /// <param name="disposing">マネージ オブジェクトを解放する場合は真を、解放しない場合は偽を指定します。</param>
        protected virtual void Dispose( bool disposing )
        {
            // wasDisposed is set before the GUI is disposed, so repeated calls do nothing. The gui
            // is disposed only when disposing is true and it exists and is not already disposed.
            if ( !this.wasDisposed )
            {
                this.wasDisposed = true;
                if ( disposing )
                {
                    if ( null != this.gui
                         && false == this.gui.IsDisposed )
                    {
                        this.gui.Dispose();
                    }
                }
            }
        }

        #endregion

        #region プライベート メソッド

        private void addGuiEventHandler()
        {
            // Throws InvalidOperationException when no GuiController has been assigned yet. Every
            // caller assigns gui in its using statement before calling this.
            if ( null == gui )
            {
                throw new InvalidOperationException();
            }

            // Each window event is forwarded to the state handler of the same purpose, using the
            // state current when the event fires. These handlers do not take stateLock.
            this.gui.ShownUpdateMangerWindow += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleShownUpdateMangerWindow( this );
                } );
            this.gui.ShownCheckingUpdates += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleShownCheckingUpdates( this );
                } );
            this.gui.ShownUpdateChecked += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleShownUpdateChecked( this );
                } );
            this.gui.ShownUpdateResult += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleShownUpdateResult( this );
                } );
            this.gui.NotifiedUpdatesFound += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleNotifiedUpdatesFound( this );
                } );
            this.gui.ShowingUpdateMangerWindowForeground += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleShowingUpdateMangerWindowForeground( this );
                } );
            this.gui.ShownUpdateProgress += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleShownUpdateProgress( this );
                } );
            this.gui.HidUpdateProgress += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleHidUpdateProgress( this );
                } );
            // Passes the filter name chosen in the window on to the state.
            this.gui.ShowingUpdateSelection += new EventHandler<UpdateSelectionFilterEventArgs>(
                delegate( object sender, UpdateSelectionFilterEventArgs e )
                {
                    this.state.HandleShowingUpdateSelection( this, e.FilterName );
                } );
            this.gui.ShowingDownloadAndInstall += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleShowingDownloadAndInstall( this );
                } );
            this.gui.ShowingDownloadOnly += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleShowingDownloadOnly( this );
                } );
            this.gui.ShowingHistory += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleShowingHistory( this );
                } );
            this.gui.ShowingHiddenUpdates += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleShowingHiddenUpdates( this );
                } );
            // Opening the options bypasses the state and rebuilds the option items directly
            // through showOption.
            this.gui.ShowingOption += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.showOption();
                } );
            this.gui.ShowingHelp += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleShowingHelp( this );
                } );
            // Passes the window size at closing time to the state.
            this.gui.ClosingUpdateManagerWindow += new EventHandler<ClosingUpdateManagerWindowEventArgs>(
                delegate( object sender, ClosingUpdateManagerWindowEventArgs e )
                {
                    this.state.HandleClosingUpdateManagerWindow( this, e.WindowSize );
                } );
            this.gui.CheckingUpdatesAgain += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleCheckingUpdatesAgain( this );
                } );
            this.gui.UpdateCatalogTableSelectedItemsChanged += new EventHandler<UpdateCatalogSelectedItemsChangedEventArgs>(
                delegate( object sender, UpdateCatalogSelectedItemsChangedEventArgs e )
                {
                    this.state.HandleUpdateCatalogTableSelectedItemsChanged( this, e.SelectedItems );
                } );
            this.gui.UpdateCatalogTableHidingItem += new EventHandler<UpdateCatalogItemEventArgs>(
                delegate( object sender, UpdateCatalogItemEventArgs e )
                {
                    this.state.HandleUpdateCatalogTableHidingItem( this, e.Item );
                } );
            this.gui.UpdateCatalogTableRestoringHiddenItem += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleUpdateCatalogTableRestoringHiddenItem( this );
                } );
            this.gui.UpdateHistoryTableCopying += new EventHandler<UpdateHistoryTableCopyingEventArgs>(
                delegate( object sender, UpdateHistoryTableCopyingEventArgs e )
                {
                    this.state.HandleUpdateHistoryTableCopying( this, e.Paths );
                } );
            this.gui.UpdateHistoryTableDeleting += new EventHandler<UpdateHistoryTableDeletingEventArgs>(
                delegate( object sender, UpdateHistoryTableDeletingEventArgs e )
                {
                    this.state.HandleUpdateHistoryTableDeleting( this, e.Paths );
                } );
            this.gui.DownloadingAndInstalling += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleDownloadingAndInstalling( this );
                } );
            this.gui.Downloading += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    this.state.HandleDownloading( this );
                } );
            // The abort handler runs on a new thread that waits for stateLock. The GUI event
            // therefore returns at once instead of blocking while a download, install or server
            // callback holds the lock.
            this.gui.AbortingUpdate += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    var thread = new Thread( new ThreadStart(
                                                 delegate
                                                 {
                                                     lock ( this.stateLock )
                                                     {
                                                         this.state.HandleAbortingUpdate( this );
                                                     }
                                                 } ) );
                    thread.Start();
                } );
            this.gui.ChangingOption += new EventHandler<OptionEventArgs>(
                delegate( object sender, OptionEventArgs e )
                {
                    this.state.HandleChangingOption( this, e.Items );
                } );
            this.gui.NavigatingWeb += new EventHandler<NavigatingWebEventArgs>(
                delegate( object sender, NavigatingWebEventArgs e )
                {
                    this.state.HandleNavigatingWeb( this, e.Destination );
                } );
        }

        private void addReceivedUpdateEntitiesEventHandler()
        {
            // These are static events on ReceivedUpdateEntityCollection, not instance events. Each
            // call adds another set of handlers that stay attached and keep referring to this
            // controller.
            ReceivedUpdateEntityCollection.Received += new EventHandler<ReceivedUpdateEntityCollectionReceivedEventArgs>(
                delegate( object sender, ReceivedUpdateEntityCollectionReceivedEventArgs e )
                {
                    // The received collection replaces receivedEntities before the state is
                    // notified, so HandleReceived sees the new items.
                    this.receivedEntities = e.Entities;
                    this.state.HandleReceived( this );
                } );
            ReceivedUpdateEntityCollection.FailedToReceive +=
                new EventHandler<ReceivedUpdateEntityCollectionFailedToReceiveEventArgs>(
                    delegate( object sender, ReceivedUpdateEntityCollectionFailedToReceiveEventArgs e )
                    {
                        this.state.HandleFailedToReceive( this, e.MessageBody, e.MessageTitle, e.InlineMessage );
                    } );
            ReceivedUpdateEntityCollection.RequiredProxyAuthentication += new EventHandler<RequiredProxyAuthenticationEventArgs>(
                delegate( object sender, RequiredProxyAuthenticationEventArgs e )
                {
                    this.state.HandleRequiredProxyAuthentication( this, e.Request );
                } );
        }

        private void addPrivilegedInstallClientEventHandler()
        {
            // Also static events. Server start and termination are forwarded under stateLock, like
            // the download and install callbacks.
            PrivilegedInstallClient.BegunServer += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    lock ( this.stateLock )
                    {
                        this.state.HandleBegunServer( this );
                    }
                } );
            PrivilegedInstallClient.TerminatedServer += new EventHandler(
                delegate( object sender, EventArgs e )
                {
                    lock ( this.stateLock )
                    {
                        this.state.HandleTerminatedServer( this );
                    }
                } );
        }

        /// <summary>
        /// Builds one display item per AutoUpdate entry. Each category is turned into a display
        /// name through UpdateEntity.GetCategoryName and then
        /// AutoUpdateOption.GetDisplayedOptionCategoryName.
        /// </summary>
        private void showOption()
        {
            var items = new List<OptionItem>();
            foreach ( AutoUpdateOption autoUpdate in this.option.AutoUpdate )
            {
                var item = new OptionItem();
                item.Category
                    = AutoUpdateOption.GetDisplayedOptionCategoryName(
                        UpdateEntity.GetCategoryName( autoUpdate.Category ) );
                // Maps the stored action to the GUI choice. DoNothing and any value not listed
                // both become DoNothing; for example, a NotifyOnly entry yields NotifyOnly.
                switch ( autoUpdate.Action )
                {
                    case AutoUpdateAction.DownloadAndNotify:
                        item.Action = AutoUpdateActionChoice.DownloadAndNotify;
                        break;
                    case AutoUpdateAction.NotifyOnly:
                        item.Action = AutoUpdateActionChoice.NotifyOnly;
                        break;
                    case AutoUpdateAction.DoNothing:
                    default:
                        item.Action = AutoUpdateActionChoice.DoNothing;
                        break;
                }
                items.Add( item );
            }
            // The list is wrapped read-only before it is handed to the GUI. This step needs gui
            // assigned and option loaded, which both callers ensure first.
            this.gui.ShowUpdateManagerOption( new ReadOnlyCollection<OptionItem>( items ) );
        }

        #endregion
    }
}
