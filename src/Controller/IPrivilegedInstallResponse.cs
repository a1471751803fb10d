namespace CaltaTor.MicomTool.Update.Controller
{
    /// <summary>
    /// The notices that <see cref="PrivilegedInstallClient"/> takes from the privileged install server over IPC.
    /// </summary>
    public interface IPrivilegedInstallResponse
    {
        /// <summary>
        /// Takes the notice that the server has started.
        /// </summary>
        void ReceiveNoticeOfBeginningOfServer();

        /// <summary>
        /// Takes the notice that the server has ended.
        /// </summary>
        void ReceiveNoticeOfServerTermination();

        /// <summary>
        /// Takes the notice that an installation has begun.
        /// </summary>
        void ReceiveNoticeOfBeginningOfInstallation();

        /// <summary>
        /// Takes the notice that an installation succeeded, and whether a reboot is required.
        /// </summary>
        void ReceiveNoticeOfCompletionOfInstallation(bool isRebootRequired);

        /// <summary>
        /// Takes the notice that an installation did not succeed, with its state and the message to show.
        /// </summary>
        void ReceiveNoticeOfCompletionOfInstallation(string state, string messageBody, string messageTitle, string inlineMessage);

        /// <summary>
        /// Takes the heartbeat the server sends while it waits for requests.
        /// </summary>
        void ReceiveHeartbeat();
    }
}
