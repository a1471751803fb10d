using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Controller
{
    /// <summary>
    /// The privileged side of installing: the second copy of the update manager, started with
    /// administrator rights, that runs the installers the <see cref="PrivilegedInstallClient"/> of
    /// the first copy asks for, one after another, and tells it how each went.
    /// </summary>
    public class PrivilegedInstallServer : AbstractPrivilegedInstallBase, IPrivilegedInstallRequest
    {
        /// <summary>
        /// How often, in milliseconds, the server makes sure that the client is still there.
        /// </summary>
        private const int HEARTBEAT_INTERVAL = 1000;

        private readonly BlockingCollection<Action> requests = new BlockingCollection<Action>();
        private IPrivilegedInstallResponse client;

        /// <summary>
        /// Serves the client's requests until it asks the server to end, or goes away.
        /// </summary>
        /// <param name="clientAccount">The account of the client's user, who alone may call the server.</param>
        public void Run(string clientAccount)
        {
            IDictionary properties = new Hashtable();
            properties["portName"] = REQUEST_CHANNEL_NAME;
            properties["authorizedGroup"] = clientAccount;
            RemotingServices.Marshal(this, REQUEST_RELATIVE_URI);
            ChannelServices.RegisterChannel(new IpcServerChannel(properties, null), false);
            ChannelServices.RegisterChannel(new IpcClientChannel(RESPONSE_CHANNEL_NAME, new BinaryClientFormatterSinkProvider()), false);
            this.client = (IPrivilegedInstallResponse)Activator.GetObject(typeof(IPrivilegedInstallResponse), RESPONSE_ABSOLUTE_URL);
            try
            {
                this.client.ReceiveNoticeOfBeginningOfServer();
                while (!this.requests.IsCompleted)
                {
                    Action request;
                    if (this.requests.TryTake(out request, HEARTBEAT_INTERVAL))
                    {
                        request();
                    }
                    else if (!this.requests.IsCompleted)
                    {
                        this.client.ReceiveHeartbeat();
                    }
                }
                this.client.ReceiveNoticeOfServerTermination();
            }
            catch (RemotingException)
            {
                // The client has gone.
            }
            catch (IOException)
            {
                // The client has gone.
            }
        }

        /// <summary>
        /// Queues the installation of the installer at the specified path.
        /// </summary>
        public void ReceiveRequestOfInstallation(string path, bool allowsAllToolsExecuting, Collection<string> exceptiveToolsPath, Collection<string> targetToolsSubfolders)
        {
            // The installation runs on the serving thread, so that the client's call returns at once.
            this.requests.Add(() => this.install(path, allowsAllToolsExecuting, exceptiveToolsPath, targetToolsSubfolders));
        }

        /// <summary>
        /// Ends the server once the installations asked for before are done.
        /// </summary>
        public void ReceiveRequestOfTermination()
        {
            // The installations asked for before end first.
            this.requests.CompleteAdding();
        }

        /// <summary>
        /// The server serves as long as it runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private void install(string path, bool allowsAllToolsExecuting, Collection<string> exceptiveToolsPath, Collection<string> targetToolsSubfolders)
        {
            this.client.ReceiveNoticeOfBeginningOfInstallation();
            ExecutionState state = ExecutionState.Failed;
            string messageNumber;
            string[] parameters = new string[0];
            if (!File.Exists(path))
            {
                messageNumber = LibraryMessageNumbers.InstallerNotFound;
            }
            else if (!Installer.IsTrusted(path))
            {
                messageNumber = LibraryMessageNumbers.InstallUntrustedInstaller;
            }
            else if (0 < ExternalProcesses.FindBlocking(new Collection<UpdateEntity> { blockedBy(allowsAllToolsExecuting, exceptiveToolsPath, targetToolsSubfolders) }, true).Count)
            {
                state = ExecutionState.Suspended;
                messageNumber = LibraryMessageNumbers.InstallSuspended;
            }
            else
            {
                try
                {
                    int exitCode = Installer.Run(path);
                    if (Installer.IsSuccessful(exitCode) || Installer.IsRebootRequired(exitCode))
                    {
                        this.client.ReceiveNoticeOfCompletionOfInstallation(Installer.IsRebootRequired(exitCode));
                        return;
                    }
                    messageNumber = LibraryMessageNumbers.InstallFailed;
                }
                catch (Win32Exception)
                {
                    messageNumber = LibraryMessageNumbers.FailedToLaunch;
                }
                parameters = new string[] { path };
            }
            this.client.ReceiveNoticeOfCompletionOfInstallation(state.ToString(),
                LibraryMessage.GetMessageBody(messageNumber, parameters),
                LibraryMessage.GetMessageTitle(messageNumber),
                LibraryMessage.GetInlineMessage(messageNumber, parameters));
        }

        /// <summary>
        /// An update that is blocked as the request says.
        /// </summary>
        private static UpdateEntity blockedBy(bool allowsAllToolsExecuting, Collection<string> exceptiveToolsPath, Collection<string> targetToolsSubfolders)
        {
            UpdateEntity entity = new UpdateEntity { AllowsAllToolsExecuting = allowsAllToolsExecuting };
            foreach (string exceptive in exceptiveToolsPath)
            {
                entity.ExceptiveToolsPath.Add(exceptive);
            }
            foreach (string subfolder in targetToolsSubfolders)
            {
                entity.TargetToolsSubfolders.Add(subfolder);
            }
            return entity;
        }
    }
}
