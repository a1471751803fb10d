using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.Threading;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;

namespace CaltaTor.MicomTool.Update.Controller {
    /// <summary>
    /// A class to manage the remote procedure calls(RPC) to be sent to the privileged installation as a client.
    /// </summary>
    /// <remarks>
    /// The server is the update manager process started for privileged installation, and some methods
    /// perform by Remoting.
    /// </remarks>
    public class PrivilegedInstallClient : AbstractPrivilegedInstallBase, IPrivilegedInstallResponse {
        /// <summary>
        /// The fields and events are static while Remoting creates its own singleton instance for
        /// the response URI, so the instance built by the caller and the one receiving notices
        /// share state only through these statics.
        /// </summary>
        private static IpcClientChannel clientChannel;
        private static IpcServerChannel serverChannel;
        private static IPrivilegedInstallRequest server;
        private static bool existsServer;
        private static ExecutionState state;
        private static bool isRebootRequired;
        private static string messageBody;
        private static string messageTitle;
        private static string inlineMessage;

        /// <summary>
        /// Occurs when the server for privilede install completes to begin.
        /// </summary>
        public static event EventHandler BegunServer = delegate { };

        /// <summary>
        /// Occurs when the server for privilede install completes to terminate.
        /// </summary>
        public static event EventHandler TerminatedServer = delegate { };

        /// <summary>
        /// Occurs when the updates are begun to install.
        /// </summary>
        public static event EventHandler Installing = delegate { };

        /// <summary>
        /// Occurs when the updates are completed the installation and the updates are arleady installed.
        /// </summary>
        public static event EventHandler<PrivilegedInstallClientInstalledEventArgs> Installed = delegate { };

        /// <summary>
        /// These events carry notices from Remoting threads to the single response thread, so the
        /// public events are always raised on that thread, one at a time, and never on the Remoting
        /// call thread.
        /// </summary>
        private static AutoResetEvent begunServer = new AutoResetEvent(false);
        private static AutoResetEvent terminatedServer = new AutoResetEvent(false);
        private static AutoResetEvent begunInstallation = new AutoResetEvent(false);
        private static AutoResetEvent installed = new AutoResetEvent(false);
        private static AutoResetEvent exitThread = new AutoResetEvent(false);

        /// <summary>
        /// A consturctor to start as the client for priviledged installation.
        /// </summary>
        public PrivilegedInstallClient() {
        }

        /// <summary>
        /// Gets whether or not the server for privilede install exists.
        /// </summary>
        /// <value>
        /// true if the server for privilede install exists; otherwise, false.
        /// </value>
        public static bool ExistsServer {
            get {
                return existsServer;
            }
        }

        /// <summary>
        /// Starts this client and registers the channel for receiving the notification of the state of the server start and end or the state of the installation from the server.
        /// </summary>
        public void Start() {
            // A non-null server proxy means the channels are already registered; registering them
            // a second time would make ChannelServices throw.
            if (server == null) {
                // Registers the service for privileged installation.
                // The binary formatter is the channel's default; Mono needs the provider given.
                clientChannel = new IpcClientChannel(REQUEST_CHANNEL_NAME, new BinaryClientFormatterSinkProvider());
                ChannelServices.RegisterChannel(clientChannel, false);
                // This creates only a proxy; no connection is made until the first call, so an
                // absent server shows up as a RemotingException at RequestInstall or RequestExit
                // time.
                server = Activator.GetObject(typeof(IPrivilegedInstallRequest), REQUEST_ABSOLUTE_URL) as IPrivilegedInstallRequest;

                // Registers the service for receiving notifications from the server.
                IDictionary serverProperties = new Hashtable();
                serverProperties["portName"] = RESPONSE_CHANNEL_NAME;
                // Only authenticated users may call back into this process. The channel's own
                // property says so; the constructor taking a security descriptor does not exist in
                // Mono.
                serverProperties["authorizedGroup"] = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null).Translate(typeof(NTAccount)).Value;
                // The response service type must be registered before the server channel starts
                // listening, so no incoming notice arrives for an unregistered URI.
                // It is registered once a process: a later Start would register it again, which
                // Mono refuses.
                if (RemotingConfiguration.GetRegisteredWellKnownServiceTypes().Length == 0) {
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(PrivilegedInstallClient), RESPONSE_RELATIVE_URI, WellKnownObjectMode.Singleton);
                }
                serverChannel = new IpcServerChannel(serverProperties, null);
                ChannelServices.RegisterChannel(serverChannel, false);

                // Gets ready to synchronize events.
                begunServer.Reset();
                terminatedServer.Reset();
                begunInstallation.Reset();
                installed.Reset();
                exitThread.Reset();

                // Starts the thread for responding to the server
                Thread thread = new Thread(responseServerThread);
                thread.Start();
            }
        }

        /// <summary>
        /// Starts the server process that performas of privileged installation.
        /// </summary>
        public static void StartServerProcess() {
            // Specifies the server path and communication channel name.
            Process process = new Process();
            process.StartInfo.FileName = UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.UpdateManager);
            process.StartInfo.Arguments = CommandLineArguments.PrivilegedInstallArguments;
            // UseShellExecute must be true for the "runas" verb to prompt for elevation.
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
            // An already elevated process starts the helper directly, with no elevation prompt.
            if (!HasAdministratorPrivileges) {
                process.StartInfo.Verb = "runas";
            }
            try {
                process.Start();
            }
            catch (Win32Exception) {
                // A Win32Exception here includes the user cancelling the elevation prompt; the
                // caller decides how to report it.
                throw;
            }
            finally {
                process.Dispose();
            }
        }

        /// <summary>
        /// Requests the server to perform the installation of the updates.
        /// </summary>
        /// <param name="path">
        /// The path of the update to be installed.
        /// </param>
        /// <param name="allowsAllToolsExecuting">
        /// true to allow the installation even if the tools are running; otherwise, false.
        /// </param>
        /// <param name="exceptiveToolsPath">
        /// The absolute paths of the tools to be excepted.
        /// </param>
        /// <param name="targetToolsSubfolders">
        /// The subfolders of the target tools.
        /// </param>
        /// <exception cref="System.InvalidOperationException">
        /// The processing to start the server was not performed.
        /// </exception>
        public static void RequestInstall(string path, bool allowsAllToolsExecuting, Collection<string> exceptiveToolsPath, Collection<string> targetToolsSubfolders) {
            if (server == null) {
                throw new InvalidOperationException();
            }
            server.ReceiveRequestOfInstallation(path, allowsAllToolsExecuting, exceptiveToolsPath, targetToolsSubfolders);
        }

        /// <summary>
        /// Requests the server to perform the termination.
        /// </summary>
        public static void RequestExit() {
            if (server == null) {
                throw new InvalidOperationException();
            }
            server.ReceiveRequestOfTermination();
        }

        /// <summary>
        /// Exits by unregisters the channel for server.
        /// </summary>
        public static void Exit() {
            if (clientChannel != null) {
                try {
                    ChannelServices.UnregisterChannel(clientChannel);
                    clientChannel = null;
                }
                catch(RemotingException) {
                }
            }
            if (serverChannel != null) {
                try {
                    ChannelServices.UnregisterChannel(serverChannel);
                    serverChannel = null;
                    // The proxy is cleared only when the server channel is unregistered, which
                    // lets Start register both channels again later.
                    server = null;
                }
                catch (RemotingException) {
                }
            }
            // Ends the response thread even when unregistering failed, so that thread is not left
            // waiting forever.
            exitThread.Set();
            existsServer = false;
        }

        /// <summary>
        /// Handles the notice of the beginning of the server.
        /// </summary>
        /// <exception cref="System.Runtime.Remoting.RemotingException">
        /// The server is disconnected or not existing.
        /// </exception>
        public void ReceiveNoticeOfBeginningOfServer() {
            // The flag is set before the event is signalled so handlers of BegunServer already see
            // ExistsServer as true.
            existsServer = true;
            begunServer.Set();
        }

        /// <summary>
        /// Handles the notice of the termination of the server.
        /// </summary>
        /// <exception cref="System.Runtime.Remoting.RemotingException">
        /// The server is disconnected or not existing.
        /// </exception>
        public void ReceiveNoticeOfServerTermination() {
            // The flag is cleared before the event is signalled so handlers of TerminatedServer
            // already see ExistsServer as false.
            existsServer = false;
            terminatedServer.Set();
        }

        /// <summary>
        /// Handles the notice of the beginning of the installation.
        /// </summary>
        /// <exception cref="System.Runtime.Remoting.RemotingException">
        /// The server is disconnected or not existing.
        /// </exception>
        public void ReceiveNoticeOfBeginningOfInstallation() {
            begunInstallation.Set();
        }

        /// <summary>
        /// Handles the notice of the completion of the installation.
        /// </summary>
        /// <param name="isRebootRequired">
        /// true to request the reboot; otherwise, false.
        /// </param>
        /// <exception cref="System.Runtime.Remoting.RemotingException">
        /// The server is disconnected or not existing.
        /// </exception>
        public void ReceiveNoticeOfCompletionOfInstallation(bool isRebootRequired) {
            // The result fields are written before installed is set, so the response thread reads
            // a finished result; a second notice arriving before that read can overwrite it.
            state = ExecutionState.Succeed;
            PrivilegedInstallClient.isRebootRequired = isRebootRequired;
            installed.Set();
        }

        /// <summary>
        /// Handles the notice of the completion of the installation.
        /// </summary>
        /// <param name="state">
        /// A string of the ExecutionState value that indicates the previous execution result.
        /// </param>
        /// <param name="messageBody">
        /// A string that represents the message body to show.
        /// </param>
        /// <param name="messageTitle">
        /// A string that represents the message title to show.
        /// </param>
        /// <param name="inlineMessage">
        /// A string that represents the message to show.
        /// </param>
        /// <exception cref="System.Runtime.Remoting.RemotingException">
        /// The server is disconnected or not existing.
        /// </exception>
        public void ReceiveNoticeOfCompletionOfInstallation(string state, string messageBody, string messageTitle, string inlineMessage) {
            // An unknown or null state string from the server is treated as Failed rather than
            // thrown, so the client always gets an Installed event.
            if (state == null || !Enum.IsDefined(typeof(ExecutionState), state)) {
                PrivilegedInstallClient.state = ExecutionState.Failed;
            }
            else {
                PrivilegedInstallClient.state = (ExecutionState)Enum.Parse(typeof(ExecutionState), state);
            }
            isRebootRequired = false;
            PrivilegedInstallClient.messageBody = messageBody;
            PrivilegedInstallClient.messageTitle = messageTitle;
            PrivilegedInstallClient.inlineMessage = inlineMessage;
            installed.Set();
        }

        /// <summary>
        /// Performs heartbeat.
        /// </summary>
        /// <remarks>
        /// Remoting is sent a heartbeat to ensure the time.
        /// </remarks>
        public void ReceiveHeartbeat() {
        }

        void responseServerThread() {
            // The array order fixes the indices in the switch: 0 begun, 1 terminated, 2
            // installing, 3 installed, 4 exit. The two must change together.
            WaitHandle[] waitHandles = new WaitHandle[] { begunServer, terminatedServer, begunInstallation, installed, exitThread };
            while(true) {
                // WaitAny returns the lowest index among the signalled handles, so when several
                // are set at once, server start is handled before termination or the install
                // result.
                int index = WaitHandle.WaitAny(waitHandles);
                switch (index) {
                    case 4:
                        return;
                    case 0:
                        BegunServer(this, EventArgs.Empty);
                        break;
                    case 1:
                        TerminatedServer(this, EventArgs.Empty);
                        break;
                    case 2:
                        Installing(this, EventArgs.Empty);
                        break;
                    case 3:
                        PrivilegedInstallClientInstalledEventArgs args = new PrivilegedInstallClientInstalledEventArgs();
                        args.State = state;
                        args.IsRebootRequired = isRebootRequired;
                        // Messages are passed on only for results other than success; a success
                        // notice never carries messages.
                        if (state != ExecutionState.Succeed) {
                            args.MessageBody = messageBody;
                            args.MessageTitle = messageTitle;
                            args.InlineMessage = inlineMessage;
                        }
                        Installed(this, args);
                        break;
                }
            }
        }
    }
}
