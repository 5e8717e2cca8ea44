namespace SystrayComponent.Resources_String {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class zh_tw {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal zh_tw() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SystrayComponent.Resources_String.zh-tw", typeof(zh_tw).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string strTray20dbMode {
            get {
                return ResourceManager.GetString("strTray20dbMode", resourceCulture);
            }
        }
        
        internal static string strTrayBalanceMode {
            get {
                return ResourceManager.GetString("strTrayBalanceMode", resourceCulture);
            }
        }
        
        internal static string strTrayBasicMode {
            get {
                return ResourceManager.GetString("strTrayBasicMode", resourceCulture);
            }
        }
        
        internal static string strTrayExit {
            get {
                return ResourceManager.GetString("strTrayExit", resourceCulture);
            }
        }
        
        internal static string strTrayGamingMode {
            get {
                return ResourceManager.GetString("strTrayGamingMode", resourceCulture);
            }
        }
        
        internal static string strTrayLaunch {
            get {
                return ResourceManager.GetString("strTrayLaunch", resourceCulture);
            }
        }
        
        internal static string strTrayLaunchControlCenter {
            get {
                return ResourceManager.GetString("strTrayLaunchControlCenter", resourceCulture);
            }
        }
        
        internal static string strTrayOfficeMode {
            get {
                return ResourceManager.GetString("strTrayOfficeMode", resourceCulture);
            }
        }
        
        internal static string strTrayOperatingModes {
            get {
                return ResourceManager.GetString("strTrayOperatingModes", resourceCulture);
            }
        }
        
        internal static string strTraySilentMode {
            get {
                return ResourceManager.GetString("strTraySilentMode", resourceCulture);
            }
        }
        
        internal static string strTrayTurboMode {
            get {
                return ResourceManager.GetString("strTrayTurboMode", resourceCulture);
            }
        }
    }
}
