namespace CaltaTor.MicomTool.Update.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("CaltaTor.MicomTool.Update.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AutoUpdateFoundUpdatesMessage {
            get {
                return ResourceManager.GetString("AutoUpdateFoundUpdatesMessage", resourceCulture);
            }
        }

        internal static string AutoUpdateFoundUpdatesTitle {
            get {
                return ResourceManager.GetString("AutoUpdateFoundUpdatesTitle", resourceCulture);
            }
        }

        internal static string AutoUpdateNotifyIconChecking {
            get {
                return ResourceManager.GetString("AutoUpdateNotifyIconChecking", resourceCulture);
            }
        }

        internal static string AutoUpdateNotifyIconDownloading {
            get {
                return ResourceManager.GetString("AutoUpdateNotifyIconDownloading", resourceCulture);
            }
        }

        internal static string ButtonCancel {
            get {
                return ResourceManager.GetString("ButtonCancel", resourceCulture);
            }
        }

        internal static string ButtonNo {
            get {
                return ResourceManager.GetString("ButtonNo", resourceCulture);
            }
        }

        internal static string ButtonOK {
            get {
                return ResourceManager.GetString("ButtonOK", resourceCulture);
            }
        }

        internal static string ButtonYes {
            get {
                return ResourceManager.GetString("ButtonYes", resourceCulture);
            }
        }

        internal static string DefaultCategoryDeviceDependentInformation {
            get {
                return ResourceManager.GetString("DefaultCategoryDeviceDependentInformation", resourceCulture);
            }
        }

        internal static string DefaultCategoryFlashProgrammingTool {
            get {
                return ResourceManager.GetString("DefaultCategoryFlashProgrammingTool", resourceCulture);
            }
        }

        internal static string DefaultCategoryMicomTool {
            get {
                return ResourceManager.GetString("DefaultCategoryMicomTool", resourceCulture);
            }
        }

        internal static string DefaultCategoryOthers {
            get {
                return ResourceManager.GetString("DefaultCategoryOthers", resourceCulture);
            }
        }

        internal static string DefaultCategoryUpdateManager {
            get {
                return ResourceManager.GetString("DefaultCategoryUpdateManager", resourceCulture);
            }
        }

        internal static string DefaultDisplayedCategoryMicomTool {
            get {
                return ResourceManager.GetString("DefaultDisplayedCategoryMicomTool", resourceCulture);
            }
        }

        internal static string Detail {
            get {
                return ResourceManager.GetString("Detail", resourceCulture);
            }
        }

        internal static string DownloadAndInstallPageDivMain {
            get {
                return ResourceManager.GetString("DownloadAndInstallPageDivMain", resourceCulture);
            }
        }

        internal static string DownloadAndInstallPageTitle {
            get {
                return ResourceManager.GetString("DownloadAndInstallPageTitle", resourceCulture);
            }
        }

        internal static string DownloadOnlyPageDivMain {
            get {
                return ResourceManager.GetString("DownloadOnlyPageDivMain", resourceCulture);
            }
        }

        internal static string DownloadOnlyPageTitle {
            get {
                return ResourceManager.GetString("DownloadOnlyPageTitle", resourceCulture);
            }
        }

        internal static string ErrorPageDivMain {
            get {
                return ResourceManager.GetString("ErrorPageDivMain", resourceCulture);
            }
        }

        internal static string FolderBrowserDialogCopyDescription {
            get {
                return ResourceManager.GetString("FolderBrowserDialogCopyDescription", resourceCulture);
            }
        }

        internal static string FormOptionsDoNothing {
            get {
                return ResourceManager.GetString("FormOptionsDoNothing", resourceCulture);
            }
        }

        internal static string FormOptionsDownloadAndNotify {
            get {
                return ResourceManager.GetString("FormOptionsDownloadAndNotify", resourceCulture);
            }
        }

        internal static string FormOptionsNotifyOnly {
            get {
                return ResourceManager.GetString("FormOptionsNotifyOnly", resourceCulture);
            }
        }

        internal static string FormUpdateProgressDownloaded {
            get {
                return ResourceManager.GetString("FormUpdateProgressDownloaded", resourceCulture);
            }
        }

        internal static string FormUpdateProgressDownloadedTasks {
            get {
                return ResourceManager.GetString("FormUpdateProgressDownloadedTasks", resourceCulture);
            }
        }

        internal static string FormUpdateProgressDownloading {
            get {
                return ResourceManager.GetString("FormUpdateProgressDownloading", resourceCulture);
            }
        }

        internal static string FormUpdateProgressInstalled {
            get {
                return ResourceManager.GetString("FormUpdateProgressInstalled", resourceCulture);
            }
        }

        internal static string FormUpdateProgressInstalledTasks {
            get {
                return ResourceManager.GetString("FormUpdateProgressInstalledTasks", resourceCulture);
            }
        }

        internal static string FormUpdateProgressInstalling {
            get {
                return ResourceManager.GetString("FormUpdateProgressInstalling", resourceCulture);
            }
        }

        internal static string HistoryPageDivMain {
            get {
                return ResourceManager.GetString("HistoryPageDivMain", resourceCulture);
            }
        }

        internal static string HistoryPageThDate {
            get {
                return ResourceManager.GetString("HistoryPageThDate", resourceCulture);
            }
        }

        internal static string HistoryPageThState {
            get {
                return ResourceManager.GetString("HistoryPageThState", resourceCulture);
            }
        }

        internal static string HistoryPageThTitle {
            get {
                return ResourceManager.GetString("HistoryPageThTitle", resourceCulture);
            }
        }

        internal static string HistoryPageTitle {
            get {
                return ResourceManager.GetString("HistoryPageTitle", resourceCulture);
            }
        }

        internal static string HomePageDivMain {
            get {
                return ResourceManager.GetString("HomePageDivMain", resourceCulture);
            }
        }

        internal static string HomePageTitle {
            get {
                return ResourceManager.GetString("HomePageTitle", resourceCulture);
            }
        }

        internal static string MenuPageDivMenu {
            get {
                return ResourceManager.GetString("MenuPageDivMenu", resourceCulture);
            }
        }

        internal static string MessageBoxTitleError {
            get {
                return ResourceManager.GetString("MessageBoxTitleError", resourceCulture);
            }
        }

        internal static string MessageBoxTitleInformation {
            get {
                return ResourceManager.GetString("MessageBoxTitleInformation", resourceCulture);
            }
        }

        internal static string MessageBoxTitleQuestion {
            get {
                return ResourceManager.GetString("MessageBoxTitleQuestion", resourceCulture);
            }
        }

        internal static string MessageBoxTitleWarning {
            get {
                return ResourceManager.GetString("MessageBoxTitleWarning", resourceCulture);
            }
        }

        internal static string PromptForCredentialPassword {
            get {
                return ResourceManager.GetString("PromptForCredentialPassword", resourceCulture);
            }
        }

        internal static string PromptForCredentialUserName {
            get {
                return ResourceManager.GetString("PromptForCredentialUserName", resourceCulture);
            }
        }

        internal static string ProxyAuthenticationMessageWarning {
            get {
                return ResourceManager.GetString("ProxyAuthenticationMessageWarning", resourceCulture);
            }
        }

        internal static string ProxyAuthenticationMessageWithRealm {
            get {
                return ResourceManager.GetString("ProxyAuthenticationMessageWithRealm", resourceCulture);
            }
        }

        internal static string ProxyAuthenticationMessageWithoutRealm {
            get {
                return ResourceManager.GetString("ProxyAuthenticationMessageWithoutRealm", resourceCulture);
            }
        }

        internal static string ProxyAuthenticationTitle {
            get {
                return ResourceManager.GetString("ProxyAuthenticationTitle", resourceCulture);
            }
        }

        internal static string RestoreHiddenUpdatesPageDivMain {
            get {
                return ResourceManager.GetString("RestoreHiddenUpdatesPageDivMain", resourceCulture);
            }
        }

        internal static string RestoreHiddenUpdatesPageDivTitle {
            get {
                return ResourceManager.GetString("RestoreHiddenUpdatesPageDivTitle", resourceCulture);
            }
        }

        internal static string TotalDownloadSize {
            get {
                return ResourceManager.GetString("TotalDownloadSize", resourceCulture);
            }
        }

        internal static string UpdateCatalogTableADetail {
            get {
                return ResourceManager.GetString("UpdateCatalogTableADetail", resourceCulture);
            }
        }

        internal static string UpdateCatalogTableInputHide {
            get {
                return ResourceManager.GetString("UpdateCatalogTableInputHide", resourceCulture);
            }
        }

        internal static string UpdateCatalogTablePDownloadSize {
            get {
                return ResourceManager.GetString("UpdateCatalogTablePDownloadSize", resourceCulture);
            }
        }

        internal static string UpdateManager {
            get {
                return ResourceManager.GetString("UpdateManager", resourceCulture);
            }
        }

        internal static string UpdateResultImgDownload {
            get {
                return ResourceManager.GetString("UpdateResultImgDownload", resourceCulture);
            }
        }

        internal static string UpdateResultImgFailed {
            get {
                return ResourceManager.GetString("UpdateResultImgFailed", resourceCulture);
            }
        }

        internal static string UpdateResultImgInstall {
            get {
                return ResourceManager.GetString("UpdateResultImgInstall", resourceCulture);
            }
        }

        internal static string UpdateResultImgSuccess {
            get {
                return ResourceManager.GetString("UpdateResultImgSuccess", resourceCulture);
            }
        }

        internal static string UpdateResultImgSuspended {
            get {
                return ResourceManager.GetString("UpdateResultImgSuspended", resourceCulture);
            }
        }

        internal static string UpdateResultPageDivMain {
            get {
                return ResourceManager.GetString("UpdateResultPageDivMain", resourceCulture);
            }
        }

        internal static string UpdateResultPageLiFailed {
            get {
                return ResourceManager.GetString("UpdateResultPageLiFailed", resourceCulture);
            }
        }

        internal static string UpdateResultPageLiSuccess {
            get {
                return ResourceManager.GetString("UpdateResultPageLiSuccess", resourceCulture);
            }
        }

        internal static string UpdateResultPageLiSuspended {
            get {
                return ResourceManager.GetString("UpdateResultPageLiSuspended", resourceCulture);
            }
        }

        internal static string UpdateResultPageTitle {
            get {
                return ResourceManager.GetString("UpdateResultPageTitle", resourceCulture);
            }
        }

        internal static string UpdateSelectionPageDivMain {
            get {
                return ResourceManager.GetString("UpdateSelectionPageDivMain", resourceCulture);
            }
        }

        internal static string UpdateSelectionPageTitle {
            get {
                return ResourceManager.GetString("UpdateSelectionPageTitle", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon Update16 {
            get {
                return new global::System.Drawing.Icon(typeof(Resources).Assembly.GetManifestResourceStream("CaltaTor.MicomTool.Update.Properties.Update16.ico"));
            }
        }

        internal static global::System.Drawing.Icon updatenew {
            get {
                return new global::System.Drawing.Icon(typeof(Resources).Assembly.GetManifestResourceStream("CaltaTor.MicomTool.Update.Properties.updatenew.ico"));
            }
        }
    }
}
