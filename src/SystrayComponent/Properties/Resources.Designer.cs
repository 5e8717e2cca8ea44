namespace SystrayComponent.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SystrayComponent.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static System.Drawing.Icon controlcenter_TorvoMex {
            get {
                object obj = ResourceManager.GetObject("controlcenter_TorvoMex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_Cyberex {
            get {
                object obj = ResourceManager.GetObject("controlcenter_Cyberex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_QUADATIX {
            get {
                object obj = ResourceManager.GetObject("controlcenter_QUADATIX", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_ZENDELIN {
            get {
                object obj = ResourceManager.GetObject("controlcenter_ZENDELIN", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_BRIRATIX {
            get {
                object obj = ResourceManager.GetObject("controlcenter_BRIRATIX", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_Zenvalio {
            get {
                object obj = ResourceManager.GetObject("controlcenter_Zenvalio", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_Elsavia {
            get {
                object obj = ResourceManager.GetObject("controlcenter_Elsavia", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_TorveDex {
            get {
                object obj = ResourceManager.GetObject("controlcenter_TorveDex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_BRABEVIA {
            get {
                object obj = ResourceManager.GetObject("controlcenter_BRABEVIA", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_Monster {
            get {
                object obj = ResourceManager.GetObject("controlcenter_Monster", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_MR {
            get {
                object obj = ResourceManager.GetObject("controlcenter_MR", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_Veldarex {
            get {
                object obj = ResourceManager.GetObject("controlcenter_Veldarex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon controlcenter_CYBELIO {
            get {
                object obj = ResourceManager.GetObject("controlcenter_CYBELIO", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon gamingcenter_STD {
            get {
                object obj = ResourceManager.GetObject("gamingcenter_STD", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_TorvoMex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_TorvoMex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_Cyberex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_Cyberex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_QUADATIX {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_QUADATIX", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_ZENDELIN {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_ZENDELIN", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_BRIRATIX {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_BRIRATIX", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_Zenvalio {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_Zenvalio", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_Elsavia {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_Elsavia", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_TorveDex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_TorveDex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_BRABEVIA {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_BRABEVIA", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_Monster {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_Monster", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_MR {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_MR", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_Veldarex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_Veldarex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_gaming_mode_CYBELIO {
            get {
                object obj = ResourceManager.GetObject("tray_icon_gaming_mode_CYBELIO", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_TorvoMex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_TorvoMex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_Cyberex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_Cyberex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_QUADATIX {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_QUADATIX", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_ZENDELIN {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_ZENDELIN", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_BRIRATIX {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_BRIRATIX", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_Zenvalio {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_Zenvalio", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_Elsavia {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_Elsavia", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_TorveDex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_TorveDex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_BRABEVIA {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_BRABEVIA", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_Monster {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_Monster", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_MR {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_MR", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_Veldarex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_Veldarex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_office_mode_CYBELIO {
            get {
                object obj = ResourceManager.GetObject("tray_icon_office_mode_CYBELIO", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_TorvoMex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_TorvoMex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_Cyberex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_Cyberex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_QUADATIX {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_QUADATIX", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_ZENDELIN {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_ZENDELIN", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_BRIRATIX {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_BRIRATIX", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_Zenvalio {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_Zenvalio", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_Elsavia {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_Elsavia", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_TorveDex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_TorveDex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_BRABEVIA {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_BRABEVIA", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_Monster {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_Monster", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_MR {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_MR", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_Veldarex {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_Veldarex", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon tray_icon_turbo_mode_CYBELIO {
            get {
                object obj = ResourceManager.GetObject("tray_icon_turbo_mode_CYBELIO", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
