using System.Collections.ObjectModel;

namespace CaltaTor.MicomTool.Update.Controller
{
    /// <summary>
    /// The requests that the privileged install server takes from <see cref="PrivilegedInstallClient"/> over IPC.
    /// </summary>
    public interface IPrivilegedInstallRequest
    {
        void ReceiveRequestOfInstallation(string path, bool allowsAllToolsExecuting, Collection<string> exceptiveToolsPath, Collection<string> targetToolsSubfolders);

        void ReceiveRequestOfTermination();
    }
}
