using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

using CaltaTor.MicomTool.Update.Controller;
using CaltaTor.MicomTool.Update.Entity.Conditions;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// Declares the structure of each update entity.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "webAccess", Justification = "We clean up after WebAccess when the progress state is no longer `InProcess'.")]
    public class UpdateEntity
    {
        private const int LCID_JA_JP = 1041;
        private const string TOOL_NAME = "UpdateManager";
        private const string PROXY_SETTING = "ProxyServer";

        private Collection<DeviceFilter> relatedDevices = new Collection<DeviceFilter>();
        private Collection<string> exceptiveToolsPath = new Collection<string>();
        private Collection<string> preconditions = new Collection<string>();
        private Collection<string> concurrentConditions = new Collection<string>();
        private Collection<byte> sha256Hash = new Collection<byte>();
        private Collection<string> targetToolsSubfolders = new Collection<string>();
        /// <summary>
        /// Initializes a new instance of the UpdateEntity class.
        /// </summary>
        public UpdateEntity()
        {
        }

        /// <summary>
        /// Occurs when the downloaded size is changed.
        /// </summary>
        public event EventHandler<UpdateEntityChangedDownloadProgressEventArgs> ChangedDownloadProgress;

        /// <summary>
        /// Occurs when a HTTP request is challenged to proxy authorization.
        /// </summary>
        public event EventHandler<RequiredProxyAuthenticationEventArgs> RequiredProxyAuthentication;

        /// <summary>
        /// Occurs when the download succeeded or failed.
        /// </summary>
        public event EventHandler Downloaded;

        /// <summary>
        /// Occurs when the installation started.
        /// </summary>
        public event EventHandler Installing;

        /// <summary>
        /// Occurs when the installation completed.
        /// </summary>
        public event EventHandler Installed;

        /// <summary>
        /// Gets or sets the format revision indicating how to treat this;
        /// <c>1</c> is the same as at v1.10.2 or earlier; and
        /// <c>2</c> since v1.10.3.
        /// </summary>
        public int FormatRevision
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the identification of the update.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        private string id;

        /// <summary>
        /// Gets the title of the update.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                this.title = value;
            }
        }

        private string title;

        /// <summary>
        /// Gets the category of the update.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public string Category
        {
            get
            {
                return this.category;
            }

            set
            {
                this.category = value;
            }
        }

        private string category;

        /// <summary>
        /// Gets how to display the update category on GUI.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public string DisplayedCategory
        {
            get
            {
                return this.displayedCategory;
            }

            set
            {
                this.displayedCategory = value;
            }
        }

        private string displayedCategory;

        /// <summary>
        /// Gets or sets the byte size at most the downloaded file can have.
        /// </summary>
        public int AccurateSize
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the kilobyte size the downloaded file can have.
        /// </summary>
        public int Size
        {
            get
            {
                return this.size;
            }

            set
            {
                this.size = value;
            }
        }

        private int size;

        /// <summary>
        /// Gets the detail information of the update.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public string DetailedInformation
        {
            get
            {
                return this.detailedInformation;
            }

            set
            {
                this.detailedInformation = value;
            }
        }

        private string detailedInformation;

        /// <summary>
        /// Gets the description of the update.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
            }
        }

        private string description;

        /// <summary>
        /// Gets or sets a value indicating whether the update entity is selected or not.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.isSelected = value;
            }
        }

        private bool isSelected;

        public bool IsDownloadable
        {
            get
            {
                // Only a Size above 1 kilobyte counts as downloadable; 0 and 1 are treated as
                // having no package.
                return 1 < this.size;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the update entity is a new or not.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        public bool IsNew
        {
            get
            {
                return this.isNew;
            }

            set
            {
                this.isNew = value;
            }
        }

        private bool isNew;

        /// <summary>
        /// Gets a collection of the conditions on devices to apply this.
        /// </summary>
        public Collection<DeviceFilter> RelatedDevices
        {
            get
            {
                return this.relatedDevices;
            }
        }

        /// <summary>
        /// Gets the file name of the installer to be launched on the client PC.
        /// </summary>
        public string ToolName
        {
            get
            {
                return this.toolName;
            }

            set
            {
                this.toolName = value;
            }
        }

        private string toolName;

        /// <summary>
        /// Gets the category name of license required to install this.
        /// This is a value of HKLM:Software\CaltaTor\Elmerex License Manager\InstalledFeatureList\PackageFeatures\Package .
        /// </summary>
        public string RequiredLicense
        {
            get
            {
                return this.requiredLicense;
            }

            set
            {
                this.requiredLicense = value;
            }
        }

        private string requiredLicense;

        /// <summary>
        /// Gets a value indicating whether to allow other tools run while an installer of this is running.
        /// </summary>
        public bool AllowsAllToolsExecuting
        {
            get
            {
                return this.allowsAllToolsExecuting;
            }

            set
            {
                this.allowsAllToolsExecuting = value;
            }
        }

        private bool allowsAllToolsExecuting;

        /// <summary>
        /// Gets a collection of the different tools to preclude other tools from running while an installer of this is running.
        /// </summary>
        public Collection<string> ExceptiveToolsPath
        {
            get
            {
                return this.exceptiveToolsPath;
            }
        }

        /// <summary>
        /// Gets a collection of relative paths to precondition files to launch an installer of this.
        /// </summary>
        public Collection<string> Preconditions
        {
            get
            {
                return this.preconditions;
            }
        }

        /// <summary>
        /// Gets a collection of relative paths to precondition files concurrently to launch an installer of this.
        /// </summary>
        public Collection<string> ConcurrentConditions
        {
            get
            {
                return this.concurrentConditions;
            }
        }

        /// <summary>
        /// Gets or sets the file path to which the update file is to be downloaded.
        /// </summary>
        public string DownloadedFilePath
        {
            get
            {
                return this.downloadedFilePath;
            }

            set
            {
                this.downloadedFilePath = value;
            }
        }

        private string downloadedFilePath;

        /// <summary>
        /// Gets the progress state of the download execution.
        /// </summary>
        public ExecutionState DownloadState
        {
            get
            {
                return this.downloadState;
            }

            set
            {
                this.downloadState = value;
            }
        }

        private ExecutionState downloadState;

        /// <summary>
        /// Gets the progress state of the installation execution.
        /// </summary>
        public ExecutionState InstallState
        {
            get
            {
                return this.installState;
            }

            set
            {
                this.installState = value;
            }
        }

        private ExecutionState installState;

        public bool IsRebootRequired
        {
            get
            {
                return this.isRebootRequired;
            }

            set
            {
                this.isRebootRequired = value;
            }
        }

        private bool isRebootRequired;

        /// <summary>
        /// Gets the detail information of the down load or installation cause.
        /// </summary>
        public string MessageBody
        {
            get
            {
                return this.messageBody;
            }

            set
            {
                this.messageBody = value;
            }
        }

        public string MessageTitle
        {
            get
            {
                return this.messageTitle;
            }

            set
            {
                this.messageTitle = value;
            }
        }

        private string messageBody;
        private string messageTitle;

        public string InlineMessage
        {
            get
            {
                return this.inlineMessage;
            }

            set
            {
                this.inlineMessage = value;
            }
        }

        /// <summary>
        /// Gets the date and time the installer of check file last ran.
        /// </summary>
        public DateTime LastExecuted
        {
            get
            {
                return this.lastExecuted;
            }

            set
            {
                this.lastExecuted = value;
            }
        }

        private string inlineMessage;
        private DateTime lastExecuted;
        private WebAccess webAccess;

        /// <summary>
        /// Gets a value indicating whether the tool of this is Update Manager or not.
        /// </summary>
        public bool IsUpdateManager
        {
            get
            {
                if (string.IsNullOrEmpty(this.toolName))
                {
                    return false;
                }

                // The comparison is ordinal and case-sensitive, so "updatemanager" does not match.
                return this.toolName.Equals(TOOL_NAME, StringComparison.Ordinal);
            }
        }

        public AbstractUpdateConditionBase UpdateCondition
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a collection of the binary SHA-256 hash checksum to verify the content of the installer.
        /// </summary>
        public Collection<byte> SHA256Hash
        {
            get
            {
                return this.sha256Hash;
            }
        }

        public string DownloadLocation
        {
            get;
            set;
        }

        public Collection<string> TargetToolsSubfolders
        {
            get
            {
                return this.targetToolsSubfolders;
            }
        }

        /// <summary>
        /// Decides whether this update is related to the device uses or not.
        /// </summary>
        /// <param name="deviceFilter">Specify <c>null</c> to avoid filtering.</param>
        public bool HasRelation(DeviceFilter deviceFilter)
        {
            // With no device filter, or no related devices listed, the update applies to every
            // device.
            if (deviceFilter == null || this.relatedDevices == null || this.relatedDevices.Count == 0)
            {
                return true;
            }

            foreach (DeviceFilter filter in this.relatedDevices)
            {
                if (deviceFilter.HasRelation(filter))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Starts to download this update.
        /// </summary>
        public void StartDownload()
        {
            // Progress is reset to zero before anything else so listeners drop values from an
            // earlier run. ChangedDownloadProgress is invoked without a null check, so it must
            // have a subscriber before this is called.
            var args = new UpdateEntityChangedDownloadProgressEventArgs();
            args.DownloadedSize = 0;
            args.PercentageProgress = 0;
            this.ChangedDownloadProgress(this, args);

            try
            {
                // webAccess is created before anything that can throw, because every catch below
                // ends in riseDownloadedEvent, which disposes webAccess.
                this.webAccess = new WebAccess();
                this.addDownloadEventHandler();
                string basePath = Configurations.UpdateManagerEnvironment.GetBasePath(Configurations.BasePath.UpdateManagerCommonApplicationData);
                // The file is placed at base\id\DownloadLocation. DownloadLocation is also the
                // relative URI passed to DownloadFile below, so this one string picks both the
                // source and the target.
                this.downloadedFilePath = Path.Combine(Path.Combine(basePath, this.id), this.DownloadLocation);
                // The ArgumentException thrown here, like one from a null id or an invalid path
                // above, is reported as an invalid destination.
                if (!isInsideFolder(this.downloadedFilePath, basePath))
                {
                    throw new ArgumentException();
                }

                // A file that is already present and matches the expected hash is reused. Nothing
                // is downloaded, and Downloaded is raised as succeeded at once.
                if (this.isVerified())
                {
                    this.riseDownloadedEvent(ExecutionState.Succeed);
                    return;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(this.downloadedFilePath));
                // InProcess is set just before the transfer starts. The outcome arrives later
                // through the DownloadFileCompleted handler, not through this method.
                this.downloadState = ExecutionState.InProcess;
                this.webAccess.DownloadFile(new Uri(this.DownloadLocation, UriKind.Relative), this.downloadedFilePath, this.AccurateSize);
            }
            catch (ArgumentException)
            {
                this.inlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadDestinationInvalid);
                this.messageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.DownloadDestinationInvalid);
                this.messageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.DownloadDestinationInvalid);
                this.riseDownloadedEvent(ExecutionState.Failed);
            }
            catch (PathTooLongException)
            {
                // PathTooLongException and DirectoryNotFoundException derive from IOException.
                // Their catch clauses must stay ahead of the IOException one, or their specific
                // messages are never shown.
                this.inlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadDestinationPathTooLong);
                this.messageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.DownloadDestinationPathTooLong);
                this.messageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.DownloadDestinationPathTooLong);
                this.riseDownloadedEvent(ExecutionState.Failed);
            }
            catch (DirectoryNotFoundException)
            {
                this.inlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadDestinationDirectoryNotFound);
                this.messageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.DownloadDestinationDirectoryNotFound);
                this.messageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.DownloadDestinationDirectoryNotFound);
                this.riseDownloadedEvent(ExecutionState.Failed);
            }
            catch (NotSupportedException)
            {
                this.inlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadDestinationNotSupported);
                this.messageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.DownloadDestinationNotSupported);
                this.messageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.DownloadDestinationNotSupported);
                this.riseDownloadedEvent(ExecutionState.Failed);
            }
            catch (IOException)
            {
                string[] parameters = { this.downloadedFilePath, };
                this.inlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadDestinationCannotWrite, parameters);
                this.messageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.DownloadDestinationCannotWrite, parameters);
                this.messageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.DownloadDestinationCannotWrite);
                this.riseDownloadedEvent(ExecutionState.Failed);
            }
            catch (UnauthorizedAccessException)
            {
                string[] parameters = { this.downloadedFilePath, };
                this.inlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadDestinationUnauthorisedAccess, parameters);
                this.messageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.DownloadDestinationUnauthorisedAccess, parameters);
                this.messageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.DownloadDestinationUnauthorisedAccess);
                this.riseDownloadedEvent(ExecutionState.Failed);
            }
            catch (WebAccessException e)
            {
                // WebAccessException already carries user-facing text, so its messages are copied
                // as they are instead of being looked up.
                this.inlineMessage = e.Message;
                this.messageBody = e.MessageBody;
                this.messageTitle = e.MessageTitle;
                this.riseDownloadedEvent(ExecutionState.Failed);
            }
        }

        /// <summary>
        /// Aborts downloading this update.
        /// </summary>
        public void AbortDownload()
        {
            // Succeed means the download has finished, so the abort passes on to the installation,
            // which changes only a waiting install. InProcess cancels the transfer and then shares
            // the Waiting bookkeeping. Any other state is left as it is.
            switch (this.downloadState)
            {
                case ExecutionState.Succeed:
                    this.AbortInstallation();
                    return;
                case ExecutionState.InProcess:
                    this.webAccess.CancelDownload();
                    goto case ExecutionState.Waiting; // Fall through
                case ExecutionState.Waiting:
                    this.downloadState = ExecutionState.Aborted;
                    this.lastExecuted = DateTime.Now;
                    this.messageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.DownloadAborted);
                    this.messageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.DownloadAborted);
                    this.inlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadAborted);
                    break;
                default:
                    break;
            }

            // Every path except Succeed reaches this line, including states the switch leaves
            // untouched.
            this.installState = ExecutionState.None;
        }

        /// <summary>
        /// Aborts downloading this update about the timeout issue in the authentication for the proxy server.
        /// </summary>
        /// <param name="messageBody">Specify a string for UpdateEntity.MessageBody initial value when the timeout occurred in an authentication for the proxy server.</param>
        /// <param name="messageTitle">Specify a string for UpdateEntity.MessageTitle initial value when the timeout occurred in an authentication for the proxy server.</param>
        /// <param name="inlineMessage">Specify a string for UpdateEntity.InlineMessage initial value when the timeout occurred in an authentication for the proxy server.</param>
        public void AbortDownloadByProxyAuthenticationFailure(string messageBody, string messageTitle, string inlineMessage)
        {
            // The two states end differently here. InProcess becomes Failed with the caller's
            // messages, while Waiting becomes Aborted with the fixed proxy authentication message.
            switch (this.downloadState)
            {
                case ExecutionState.Succeed:
                    this.AbortInstallation();
                    return;
                case ExecutionState.InProcess:
                    this.downloadState = ExecutionState.Failed;
                    this.lastExecuted = DateTime.Now;
                    this.messageBody = messageBody;
                    this.messageTitle = messageTitle;
                    this.inlineMessage = inlineMessage;
                    break;
                case ExecutionState.Waiting:
                    this.downloadState = ExecutionState.Aborted;
                    this.lastExecuted = DateTime.Now;
                    this.messageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.WebExceptionProxyAuthenticationFailed);
                    this.messageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.WebExceptionProxyAuthenticationFailed);
                    this.inlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.WebExceptionProxyAuthenticationFailed);
                    break;
                default:
                    break;
            }

            this.installState = ExecutionState.None;
        }

        /// <summary>
        /// Starts to install an installer of this update.
        /// </summary>
        public void StartInstallation()
        {
            this.addInstallEventHandler();
            // Handlers are attached before the request so neither Installing nor Installed is
            // missed. They are detached only in handleInstalledEvent.
            PrivilegedInstallClient.RequestInstall(this.downloadedFilePath, this.allowsAllToolsExecuting, this.exceptiveToolsPath, this.targetToolsSubfolders);
        }

        /// <summary>
        /// Aborts installing the installer of this update.
        /// </summary>
        public void AbortInstallation()
        {
            // Only an install that is still waiting can be aborted; one that is running or
            // finished keeps its state and messages.
            if (this.installState != ExecutionState.Waiting)
            {
                return;
            }

            this.installState = ExecutionState.Aborted;
            this.lastExecuted = DateTime.Now;
            this.messageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.InstallAborted);
            this.messageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.InstallAborted);
            this.inlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.InstallAborted);
        }

        /// <summary>
        /// Updates the install state.
        /// </summary>
        /// <param name="result">The new state.</param>
        public void UpdateInstallState(InstallationResult result)
        {
            // An empty array selects the message texts without format parameters.
            this.UpdateInstallState(result, new string[0]);
        }

        /// <summary>
        /// Updates the install state.
        /// </summary>
        /// <param name="result">The new state.</param>
        /// <param name="parameters">These values are applied to install this update as command line arguments.</param>
        public void UpdateInstallState(InstallationResult result, string[] parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            this.lastExecuted = DateTime.Now;

            string resourceName;
            switch (result)
            {
                case InstallationResult.Succeed:
                    this.installState = ExecutionState.Succeed;
                    resourceName = string.Empty;
                    break;

                case InstallationResult.NotFound:
                    this.installState = ExecutionState.Failed;
                    resourceName = LibraryMessageNumbers.InstallerNotFound;
                    break;

                case InstallationResult.FailedToLaunch:
                    this.installState = ExecutionState.Failed;
                    resourceName = LibraryMessageNumbers.FailedToLaunch;
                    break;

                case InstallationResult.Aborted:
                    this.installState = ExecutionState.Aborted;
                    resourceName = LibraryMessageNumbers.InstallAborted;
                    break;

                default:
                    this.installState = ExecutionState.Failed;
                    resourceName = LibraryMessageNumbers.InstallFailed;
                    break;

            }

            // Success clears all three messages so no text from an earlier failure is left behind.
            if (this.installState == ExecutionState.Succeed)
            {
                this.messageBody = string.Empty;
                this.messageTitle = string.Empty;
                this.inlineMessage = string.Empty;
                return;
            }

            if (parameters.Length == 0)
            {
                this.messageBody = LibraryMessage.GetMessageBody(resourceName);
                this.messageTitle = LibraryMessage.GetMessageTitle(resourceName);
                this.inlineMessage = LibraryMessage.GetInlineMessage(resourceName);
                return;
            }

            // The title takes no parameters; only the body and the inline message are formatted.
            this.messageBody = LibraryMessage.GetMessageBody(resourceName, parameters);
            this.messageTitle = LibraryMessage.GetMessageTitle(resourceName);
            this.inlineMessage = LibraryMessage.GetInlineMessage(resourceName, parameters);
        }

        public static string GetCategoryName(Configurations.DefaultUpdateCategory defaultCategory)
        {
            switch (defaultCategory)
            {
                case Configurations.DefaultUpdateCategory.MicomTool:
                    return Properties.Resources.DefaultCategoryMicomTool;
                case Configurations.DefaultUpdateCategory.DeviceDependentInformation:
                    return Properties.Resources.DefaultCategoryDeviceDependentInformation;
                case Configurations.DefaultUpdateCategory.FlashProgrammingTool:
                    return Properties.Resources.DefaultCategoryFlashProgrammingTool;
                case Configurations.DefaultUpdateCategory.UpdateManager:
                    return Properties.Resources.DefaultCategoryUpdateManager;
                case Configurations.DefaultUpdateCategory.Others:
                    return Properties.Resources.DefaultCategoryOthers;
                default:
                    // Any value not listed above is rejected rather than mapped to a default
                    // category.
                    throw InternalError.CreateArgumentException("defaultCategory", null);
            }
        }

        /// <summary>
        /// Adds an event handler to this and webAccess.
        /// </summary>
        private void addDownloadEventHandler()
        {
            this.webAccess.DownloadProgressChanged += delegate(object sender, System.ComponentModel.ProgressChangedEventArgs e)
                {
                    var args = new UpdateEntityChangedDownloadProgressEventArgs();
                    args.PercentageProgress = e.ProgressPercentage;
                    var webAccess = sender as WebAccess;
                    args.DownloadedSize = webAccess.DownloadedSize;
                    this.ChangedDownloadProgress(this, args);
                };
            this.webAccess.DownloadFileCompleted += delegate(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
                {
                    // The completion arguments carry everything that is read below, so webAccess
                    // can be disposed first.
                    this.webAccess.Dispose();
                    if (e.Error != null)
                    {
                        var we = e.Error as WebAccessException;
                        this.messageBody = we.MessageBody;
                        this.messageTitle = we.MessageTitle;
                        this.inlineMessage = we.Message;
                        // No proxy authentication scheme means an ordinary failure. Otherwise the messages are kept and
                        // RequiredProxyAuthentication is raised instead of Downloaded, leaving
                        // downloadState at InProcess.
                        if (we.RequiredProxyAuthentication == System.Net.AuthenticationSchemes.None)
                        {
                            this.riseDownloadedEvent(ExecutionState.Failed);
                            return;
                        }

                        this.lastExecuted = DateTime.Now;
                        var args = new RequiredProxyAuthenticationEventArgs(we);
                        this.webAccess.Dispose();
                        this.RequiredProxyAuthentication(this, args);
                        return;
                    }

                    // The file is verified against the expected hash after every completed
                    // transfer; a mismatch fails with DownloadInvalidHash.
                    if (this.isVerified())
                    {
                        this.riseDownloadedEvent(ExecutionState.Succeed);
                        return;
                    }

                    this.messageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.DownloadInvalidHash);
                    this.messageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.DownloadInvalidHash);
                    this.inlineMessage = LibraryMessage.GetInlineMessage(LibraryMessageNumbers.DownloadInvalidHash);
                    this.riseDownloadedEvent(ExecutionState.Failed);
                };
        }

        /// <summary>
        /// Adds an event handler to this and PrivilegedInstallClient for installation.
        /// </summary>
        private void addInstallEventHandler()
        {
            PrivilegedInstallClient.Installing += this.handleInstallingEvent;
            PrivilegedInstallClient.Installed += this.handleInstalledEvent;
        }

        /// <summary>
        /// Removes an event handler to this and PrivilegedInstallClient for installation.
        /// </summary>
        private void removeInstallEventHandler()
        {
            PrivilegedInstallClient.Installing -= this.handleInstallingEvent;
            PrivilegedInstallClient.Installed -= this.handleInstalledEvent;
        }

        private void handleInstallingEvent(object sender, EventArgs e)
        {
            this.installState = ExecutionState.InProcess;
            // The Installing event is invoked without a null check, so it needs a subscriber
            // before installation starts.
            this.Installing(this, EventArgs.Empty);
        }

        private void handleInstalledEvent(object sender, PrivilegedInstallClientInstalledEventArgs e)
        {
            // Null arguments are ignored and the handlers stay attached.
            if (e == null)
            {
                return;
            }

            this.lastExecuted = DateTime.Now;
            // The handlers are detached because PrivilegedInstallClient is static. Otherwise a
            // later install, started by another entity, would update this one too.
            this.removeInstallEventHandler();
            this.installState = e.State;
            this.isRebootRequired = e.IsRebootRequired;
            // On success the existing messages are left unchanged.
            if (e.State != ExecutionState.Succeed)
            {
                this.messageBody = e.MessageBody;
                this.messageTitle = e.MessageTitle;
                this.inlineMessage = e.InlineMessage;
            }

            this.Installed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Decides whether the path lies under the folder.
        /// </summary>
        private static bool isInsideFolder(string path, string folder)
        {
            // Trailing separators are trimmed and exactly one is added back, so a sibling folder
            // such as "base2" does not match the prefix "base\". An empty folder falls back to the
            // current directory.
            string fullFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // GetFullPath resolves ".." segments first, so a DownloadLocation such as "..\..\x"
            // that climbs out of the base folder fails this test. Case is ignored to match Windows
            // path rules.
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        private void riseDownloadedEvent(ExecutionState state)
        {
            // The state and time are stored before the event fires so handlers see the final
            // values.
            this.downloadState = state;
            this.lastExecuted = DateTime.Now;
            this.webAccess.Dispose();
            this.Downloaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Verifies the downloaded file.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool isVerified()
        {
            // i counts the leading bytes that match, and only a full 32 returns true. A missing
            // file, a stored hash whose length is not 32, or any read error leaves i below 32.
            int i = 0;
            if (File.Exists(this.downloadedFilePath) && this.sha256Hash.Count == 32)
            {
                try
                {
                    using (FileStream stream = File.OpenRead(this.downloadedFilePath))
                    {
                        SHA256 algorithm = new SHA256Managed();
                        byte[] hash = algorithm.ComputeHash(stream);
                        // A SHA-256 digest is 32 bytes, the same length required of the stored
                        // hash.
                        if (hash.Length == 32)
                        {
                            for (; i < 32; i++)
                            {
                                if (hash[i] != this.sha256Hash[i])
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return (i == 32);
        }
    }
}
