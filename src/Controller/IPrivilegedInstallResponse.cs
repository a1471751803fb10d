namespace CaltaTor.MicomTool.Update.Controller
{
    /// <summary>
    /// The notices that <see cref="PrivilegedInstallClient"/> takes from the privileged install server over IPC.
    /// </summary>
    public interface IPrivilegedInstallResponse
    {
        void ReceiveNoticeOfBeginningOfServer();

        void ReceiveNoticeOfServerTermination();

        void ReceiveNoticeOfBeginningOfInstallation();

        void ReceiveNoticeOfCompletionOfInstallation(bool isRebootRequired);

        void ReceiveNoticeOfCompletionOfInstallation(string state, string messageBody, string messageTitle, string inlineMessage);

        void ReceiveHeartbeat();
    }
}
