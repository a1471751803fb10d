using System.Collections.ObjectModel;

namespace CaltaTor.MicomTool.Update.Controller
{
    /// <summary>
    /// The requests that the privileged install server takes from <see cref="PrivilegedInstallClient"/> over IPC.
    /// </summary>
    public interface IPrivilegedInstallRequest
    {
        /// <summary>
        /// Takes a request to run the installer at the specified path.
        /// </summary>
        void ReceiveRequestOfInstallation(string path, bool allowsAllToolsExecuting, Collection<string> exceptiveToolsPath, Collection<string> targetToolsSubfolders);

        /// <summary>
        /// Takes a request to end the server once the requested installations are done.
        /// </summary>
        void ReceiveRequestOfTermination();
    }
}
