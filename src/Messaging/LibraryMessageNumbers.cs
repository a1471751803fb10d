/*
 * Exposes strings from the embedded resource LibraryMessageNumbers as static properties. Each
 * getter looks up the entry whose name is the property name, through one shared ResourceManager
 * that is created on first use. The lookup uses the culture stored in Culture. In
 * ReadyForDownloadingAndInstalling, the value of MultipleExecution is passed to
 * LibraryMessage.GetMessageBody and LibraryMessage.GetMessageTitle to get a dialog's text. The
 * class holds no instance state.
 */
namespace CaltaTor.MicomTool.Update.Messaging {
    /// <summary>
    /// Marks the members as non-user code, so by default the debugger steps over these accessors.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class LibraryMessageNumbers {
        
        /// <summary>
        /// Starts as null and is filled by the first read of ResourceManager. There is no lock, so
        /// two threads reading for the first time can each build a manager, and the last assignment
        /// is kept.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null until Culture is set. ResourceManager.GetString treats a null culture as the
        /// current thread's CurrentUICulture, so by default each lookup follows the calling
        /// thread's UI language.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        

        /// <summary>
        /// Every member is static, so an instance adds nothing.
        /// </summary>
        internal LibraryMessageNumbers() {
        }
        
        /// <summary>
        /// Marked Advanced so that editors can hide it from ordinary member lists.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // ReferenceEquals checks for null without calling any overloaded equality
                // operator.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded .resources name exactly. If it does
                    // not, the first lookup throws MissingManifestResourceException instead of
                    // returning a string.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CaltaTor.MicomTool.Update.Messaging.LibraryMessageNumbers", typeof(LibraryMessageNumbers).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// A static override of the lookup culture, shared by every thread and every property
        /// below.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // A new value applies to every later property read. Strings that were already read
            // keep their old values. Setting null restores the per-thread UI culture.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Each property passes its own name as a literal key. If an entry with that name is
        /// missing from both the culture-specific and the neutral resources, GetString returns null
        /// and no exception is thrown.
        /// </summary>
        internal static string ArgumentExceptionEmpty {
            get {
                return ResourceManager.GetString("ArgumentExceptionEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// Every read performs a new lookup. The ResourceManager caches the loaded resource sets
        /// itself, so repeated reads do not reload the resource data.
        /// </summary>
        internal static string ArgumentExceptionTooLarge {
            get {
                return ResourceManager.GetString("ArgumentExceptionTooLarge", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal is separate from the property name. Renaming the property alone leaves
        /// the lookup unchanged, while renaming only the literal breaks it.
        /// </summary>
        internal static string ArgumentExceptionUnexpected {
            get {
                return ResourceManager.GetString("ArgumentExceptionUnexpected", resourceCulture);
            }
        }
        
        /// <summary>
        /// The two confirmation keys differ only by the word Retry. Each one needs its own entry.
        /// </summary>
        internal static string CanLaunchConfirmResumeInstallation {
            get {
                return ResourceManager.GetString("CanLaunchConfirmResumeInstallation", resourceCulture);
            }
        }
        
        internal static string CanLaunchConfirmRetryResumeInstallation {
            get {
                return ResourceManager.GetString("CanLaunchConfirmRetryResumeInstallation", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last of the launch-related keys. The Download* keys that follow are looked
        /// up in the same way.
        /// </summary>
        internal static string CannotLaunchFromNonInstalledLocation {
            get {
                return ResourceManager.GetString("CannotLaunchFromNonInstalledLocation", resourceCulture);
            }
        }
        
        /// <summary>
        /// The first of the Download* entries, which run through DownloadSourceNull. Each one is
        /// looked up independently, so a missing entry affects only its own property.
        /// </summary>
        internal static string DownloadAborted {
            get {
                return ResourceManager.GetString("DownloadAborted", resourceCulture);
            }
        }
        
        internal static string DownloadContentLengthTooLarge {
            get {
                return ResourceManager.GetString("DownloadContentLengthTooLarge", resourceCulture);
            }
        }
        
        internal static string DownloadContentLengthTooSmall {
            get {
                return ResourceManager.GetString("DownloadContentLengthTooSmall", resourceCulture);
            }
        }
        
        /// <summary>
        /// The DownloadDestination* keys share a common prefix. Each still needs its own entry
        /// under its full name.
        /// </summary>
        internal static string DownloadDestinationCannotRead {
            get {
                return ResourceManager.GetString("DownloadDestinationCannotRead", resourceCulture);
            }
        }
        
        internal static string DownloadDestinationCannotWrite {
            get {
                return ResourceManager.GetString("DownloadDestinationCannotWrite", resourceCulture);
            }
        }
        
        internal static string DownloadDestinationDirectoryNotFound {
            get {
                return ResourceManager.GetString("DownloadDestinationDirectoryNotFound", resourceCulture);
            }
        }
        
        internal static string DownloadDestinationFileNotFound {
            get {
                return ResourceManager.GetString("DownloadDestinationFileNotFound", resourceCulture);
            }
        }
        
        internal static string DownloadDestinationInvalid {
            get {
                return ResourceManager.GetString("DownloadDestinationInvalid", resourceCulture);
            }
        }
        
        internal static string DownloadDestinationNotSupported {
            get {
                return ResourceManager.GetString("DownloadDestinationNotSupported", resourceCulture);
            }
        }
        
        internal static string DownloadDestinationNull {
            get {
                return ResourceManager.GetString("DownloadDestinationNull", resourceCulture);
            }
        }
        
        internal static string DownloadDestinationPathTooLong {
            get {
                return ResourceManager.GetString("DownloadDestinationPathTooLong", resourceCulture);
            }
        }
        
        internal static string DownloadDestinationUnauthorisedAccess {
            get {
                return ResourceManager.GetString("DownloadDestinationUnauthorisedAccess", resourceCulture);
            }
        }
        
        internal static string DownloadFailed {
            get {
                return ResourceManager.GetString("DownloadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The DownloadGuid* keys form a separate group from the DownloadDestination* keys, and
        /// each is resolved on its own.
        /// </summary>
        internal static string DownloadGuidCannotWrite {
            get {
                return ResourceManager.GetString("DownloadGuidCannotWrite", resourceCulture);
            }
        }
        
        internal static string DownloadGuidDirectoryNotFound {
            get {
                return ResourceManager.GetString("DownloadGuidDirectoryNotFound", resourceCulture);
            }
        }
        
        internal static string DownloadGuidPathTooLong {
            get {
                return ResourceManager.GetString("DownloadGuidPathTooLong", resourceCulture);
            }
        }
        
        internal static string DownloadGuidUnauthorisedAccess {
            get {
                return ResourceManager.GetString("DownloadGuidUnauthorisedAccess", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key names are case-sensitive as given here. ResourceManager matches names by ordinal
        /// comparison unless IgnoreCase is set, which this class never does.
        /// </summary>
        internal static string DownloadInvalidHash {
            get {
                return ResourceManager.GetString("DownloadInvalidHash", resourceCulture);
            }
        }
        
        internal static string DownloadIOError {
            get {
                return ResourceManager.GetString("DownloadIOError", resourceCulture);
            }
        }
        
        internal static string DownloadMultiple {
            get {
                return ResourceManager.GetString("DownloadMultiple", resourceCulture);
            }
        }
        
        internal static string DownloadSecurityException {
            get {
                return ResourceManager.GetString("DownloadSecurityException", resourceCulture);
            }
        }
        
        internal static string DownloadSourceInvalid {
            get {
                return ResourceManager.GetString("DownloadSourceInvalid", resourceCulture);
            }
        }
        
        internal static string DownloadSourceNull {
            get {
                return ResourceManager.GetString("DownloadSourceNull", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Execution* and FailedTo* keys follow, looked up the same way.
        /// </summary>
        internal static string ExecutionConfirmPrivilegeEscalation {
            get {
                return ResourceManager.GetString("ExecutionConfirmPrivilegeEscalation", resourceCulture);
            }
        }
        
        internal static string ExecutionPrivilegeEscalationFailed {
            get {
                return ResourceManager.GetString("ExecutionPrivilegeEscalationFailed", resourceCulture);
            }
        }
        
        internal static string FailedToLaunch {
            get {
                return ResourceManager.GetString("FailedToLaunch", resourceCulture);
            }
        }
        
        internal static string FailedToRestart {
            get {
                return ResourceManager.GetString("FailedToRestart", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each FileModifyException key and FileReadException key has a FailedToLaunch variant.
        /// Every variant is a separate entry.
        /// </summary>
        internal static string FileModifyException {
            get {
                return ResourceManager.GetString("FileModifyException", resourceCulture);
            }
        }
        
        internal static string FileModifyExceptionFailedToLaunch {
            get {
                return ResourceManager.GetString("FileModifyExceptionFailedToLaunch", resourceCulture);
            }
        }
        
        internal static string FileReadException {
            get {
                return ResourceManager.GetString("FileReadException", resourceCulture);
            }
        }
        
        internal static string FileReadExceptionFailedToLaunch {
            get {
                return ResourceManager.GetString("FileReadExceptionFailedToLaunch", resourceCulture);
            }
        }
        
        /// <summary>
        /// The help and history keys start here.
        /// </summary>
        internal static string HelpNotFound {
            get {
                return ResourceManager.GetString("HelpNotFound", resourceCulture);
            }
        }
        
        internal static string HiddenRestoreTargetNotSelected {
            get {
                return ResourceManager.GetString("HiddenRestoreTargetNotSelected", resourceCulture);
            }
        }
        
        internal static string HistoryConfirmDelete {
            get {
                return ResourceManager.GetString("HistoryConfirmDelete", resourceCulture);
            }
        }
        
        internal static string HistoryCopyTargetNotSelected {
            get {
                return ResourceManager.GetString("HistoryCopyTargetNotSelected", resourceCulture);
            }
        }
        
        internal static string HistoryDeleteTargetNotSelected {
            get {
                return ResourceManager.GetString("HistoryDeleteTargetNotSelected", resourceCulture);
            }
        }
        
        internal static string HistoryFailedToDelete {
            get {
                return ResourceManager.GetString("HistoryFailedToDelete", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Install* keys run through InstallUntrustedInstaller.
        /// </summary>
        internal static string InstallAborted {
            get {
                return ResourceManager.GetString("InstallAborted", resourceCulture);
            }
        }
        
        internal static string InstallerNotFound {
            get {
                return ResourceManager.GetString("InstallerNotFound", resourceCulture);
            }
        }
        
        internal static string InstallFailed {
            get {
                return ResourceManager.GetString("InstallFailed", resourceCulture);
            }
        }
        
        internal static string InstallFailedToDownloadRelatedUpdates {
            get {
                return ResourceManager.GetString("InstallFailedToDownloadRelatedUpdates", resourceCulture);
            }
        }
        
        internal static string InstallFailedToInstallRelatedUpdates {
            get {
                return ResourceManager.GetString("InstallFailedToInstallRelatedUpdates", resourceCulture);
            }
        }
        
        internal static string InstallSuspended {
            get {
                return ResourceManager.GetString("InstallSuspended", resourceCulture);
            }
        }
        
        internal static string InstallSuspendedByRelatedUpdates {
            get {
                return ResourceManager.GetString("InstallSuspendedByRelatedUpdates", resourceCulture);
            }
        }
        
        internal static string InstallUntrustedInstaller {
            get {
                return ResourceManager.GetString("InstallUntrustedInstaller", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Invalid* keys are looked up in the same way.
        /// </summary>
        internal static string InvalidEnvironmentVariable {
            get {
                return ResourceManager.GetString("InvalidEnvironmentVariable", resourceCulture);
            }
        }
        
        internal static string InvalidProductVersion {
            get {
                return ResourceManager.GetString("InvalidProductVersion", resourceCulture);
            }
        }
        
        internal static string InvalidRegistryPath {
            get {
                return ResourceManager.GetString("InvalidRegistryPath", resourceCulture);
            }
        }
        
        internal static string InvalidRelativePath {
            get {
                return ResourceManager.GetString("InvalidRelativePath", resourceCulture);
            }
        }
        
        internal static string LibraryNotLoaded {
            get {
                return ResourceManager.GetString("LibraryNotLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        /// ReadyForDownloadingAndInstalling passes this value to both LibraryMessage.GetMessageBody
        /// and LibraryMessage.GetMessageTitle, so a body and a title both come from the string
        /// returned here.
        /// </summary>
        internal static string MultipleExecution {
            get {
                return ResourceManager.GetString("MultipleExecution", resourceCulture);
            }
        }
        
        internal static string NotInstalled {
            get {
                return ResourceManager.GetString("NotInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        /// Lookups that use the Culture override fall back to the neutral resources when the chosen
        /// culture has no entry for a key.
        /// </summary>
        internal static string ResultRequireWindowsRestart {
            get {
                return ResourceManager.GetString("ResultRequireWindowsRestart", resourceCulture);
            }
        }
        
        internal static string SelectionConfirmSelectDependentUpdates {
            get {
                return ResourceManager.GetString("SelectionConfirmSelectDependentUpdates", resourceCulture);
            }
        }
        
        /// <summary>
        /// The TempFile* keys are entries of their own, separate from the File* keys above.
        /// </summary>
        internal static string TempFileModifyException {
            get {
                return ResourceManager.GetString("TempFileModifyException", resourceCulture);
            }
        }
        
        internal static string TempFileReadException {
            get {
                return ResourceManager.GetString("TempFileReadException", resourceCulture);
            }
        }
        
        internal static string UpdateCheckInvalidXml {
            get {
                return ResourceManager.GetString("UpdateCheckInvalidXml", resourceCulture);
            }
        }
        
        /// <summary>
        /// The first of the WebException* entries, which run to the end of the class.
        /// </summary>
        internal static string WebExceptionCacheEntryNotFound {
            get {
                return ResourceManager.GetString("WebExceptionCacheEntryNotFound", resourceCulture);
            }
        }
        
        internal static string WebExceptionConnectFailure {
            get {
                return ResourceManager.GetString("WebExceptionConnectFailure", resourceCulture);
            }
        }
        
        internal static string WebExceptionConnectionClosed {
            get {
                return ResourceManager.GetString("WebExceptionConnectionClosed", resourceCulture);
            }
        }
        
        internal static string WebExceptionDefault {
            get {
                return ResourceManager.GetString("WebExceptionDefault", resourceCulture);
            }
        }
        
        internal static string WebExceptionKeepAliveFailure {
            get {
                return ResourceManager.GetString("WebExceptionKeepAliveFailure", resourceCulture);
            }
        }
        
        internal static string WebExceptionMessageLengthLimitExceeded {
            get {
                return ResourceManager.GetString("WebExceptionMessageLengthLimitExceeded", resourceCulture);
            }
        }
        
        internal static string WebExceptionNameResolutionFailure {
            get {
                return ResourceManager.GetString("WebExceptionNameResolutionFailure", resourceCulture);
            }
        }
        
        internal static string WebExceptionPending {
            get {
                return ResourceManager.GetString("WebExceptionPending", resourceCulture);
            }
        }
        
        internal static string WebExceptionPipelineFailure {
            get {
                return ResourceManager.GetString("WebExceptionPipelineFailure", resourceCulture);
            }
        }
        
        internal static string WebExceptionProtocolError {
            get {
                return ResourceManager.GetString("WebExceptionProtocolError", resourceCulture);
            }
        }
        
        /// <summary>
        /// The suffixes 200, 503, Null and Redirect are part of the key literals, so each variant
        /// needs an entry with exactly that name.
        /// </summary>
        internal static string WebExceptionProtocolError200 {
            get {
                return ResourceManager.GetString("WebExceptionProtocolError200", resourceCulture);
            }
        }
        
        internal static string WebExceptionProtocolError503 {
            get {
                return ResourceManager.GetString("WebExceptionProtocolError503", resourceCulture);
            }
        }
        
        internal static string WebExceptionProtocolErrorNull {
            get {
                return ResourceManager.GetString("WebExceptionProtocolErrorNull", resourceCulture);
            }
        }
        
        internal static string WebExceptionProtocolErrorRedirect {
            get {
                return ResourceManager.GetString("WebExceptionProtocolErrorRedirect", resourceCulture);
            }
        }
        
        /// <summary>
        /// The two ProxyAuthentication keys here differ only in their last word. Each one is a
        /// separate entry.
        /// </summary>
        internal static string WebExceptionProxyAuthenticationCancel {
            get {
                return ResourceManager.GetString("WebExceptionProxyAuthenticationCancel", resourceCulture);
            }
        }
        
        internal static string WebExceptionProxyAuthenticationFailed {
            get {
                return ResourceManager.GetString("WebExceptionProxyAuthenticationFailed", resourceCulture);
            }
        }
        
        internal static string WebExceptionProxyNameResolutionFailure {
            get {
                return ResourceManager.GetString("WebExceptionProxyNameResolutionFailure", resourceCulture);
            }
        }
        
        internal static string WebExceptionReceiveFailure {
            get {
                return ResourceManager.GetString("WebExceptionReceiveFailure", resourceCulture);
            }
        }
        
        /// <summary>
        /// The keys with RequestCanceled and Request* prefixes are each resolved on their own, with
        /// no shared fallback between them.
        /// </summary>
        internal static string WebExceptionRequestCanceled {
            get {
                return ResourceManager.GetString("WebExceptionRequestCanceled", resourceCulture);
            }
        }
        
        internal static string WebExceptionRequestProhibitedByCachePolicy {
            get {
                return ResourceManager.GetString("WebExceptionRequestProhibitedByCachePolicy", resourceCulture);
            }
        }
        
        internal static string WebExceptionRequestProhibitedByProxy {
            get {
                return ResourceManager.GetString("WebExceptionRequestProhibitedByProxy", resourceCulture);
            }
        }
        
        internal static string WebExceptionRequestUnclassifiedCancel {
            get {
                return ResourceManager.GetString("WebExceptionRequestUnclassifiedCancel", resourceCulture);
            }
        }
        
        internal static string WebExceptionSecureChannelFailure {
            get {
                return ResourceManager.GetString("WebExceptionSecureChannelFailure", resourceCulture);
            }
        }
        
        internal static string WebExceptionSendFailure {
            get {
                return ResourceManager.GetString("WebExceptionSendFailure", resourceCulture);
            }
        }
        
        internal static string WebExceptionServerProtocolViolation {
            get {
                return ResourceManager.GetString("WebExceptionServerProtocolViolation", resourceCulture);
            }
        }
        
        internal static string WebExceptionTimeout {
            get {
                return ResourceManager.GetString("WebExceptionTimeout", resourceCulture);
            }
        }
        
        internal static string WebExceptionTrustFailure {
            get {
                return ResourceManager.GetString("WebExceptionTrustFailure", resourceCulture);
            }
        }
        
        internal static string WebExceptionUnexpectedProxyAuthentication {
            get {
                return ResourceManager.GetString("WebExceptionUnexpectedProxyAuthentication", resourceCulture);
            }
        }
        
        internal static string WebExceptionUnknownError {
            get {
                return ResourceManager.GetString("WebExceptionUnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last accessor. It reads the shared manager with the same culture as every
        /// other key.
        /// </summary>
        internal static string WebExceptionUnknownProxyAuthenticationScheme {
            get {
                return ResourceManager.GetString("WebExceptionUnknownProxyAuthenticationScheme", resourceCulture);
            }
        }
    }
}
