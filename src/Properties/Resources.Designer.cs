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

        internal static string UpdateManager {
            get {
                return ResourceManager.GetString("UpdateManager", resourceCulture);
            }
        }
    }
}
