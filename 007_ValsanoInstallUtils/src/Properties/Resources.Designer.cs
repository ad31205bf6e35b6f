namespace Valsano.Install.Utils.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valsano.Install.Utils.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string MSG_ACCESS_OVER {
            get {
                return ResourceManager.GetString("MSG_ACCESS_OVER", resourceCulture);
            }
        }
        
        internal static string MSG_FORMAT_DOWNLOAD_FAILED {
            get {
                return ResourceManager.GetString("MSG_FORMAT_DOWNLOAD_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_HTTP_OFF_LINE {
            get {
                return ResourceManager.GetString("MSG_HTTP_OFF_LINE", resourceCulture);
            }
        }
        
        internal static string MSG_NG_SUPPORTID_OR_EXPIRED {
            get {
                return ResourceManager.GetString("MSG_NG_SUPPORTID_OR_EXPIRED", resourceCulture);
            }
        }
        
        internal static string MSG_SERVER_MAINTENANCE {
            get {
                return ResourceManager.GetString("MSG_SERVER_MAINTENANCE", resourceCulture);
            }
        }
        
        internal static string MSG_SERVER_MAINTENANCE_EXCEPTION {
            get {
                return ResourceManager.GetString("MSG_SERVER_MAINTENANCE_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string TXT_PROCESS_CONNECTING {
            get {
                return ResourceManager.GetString("TXT_PROCESS_CONNECTING", resourceCulture);
            }
        }
        
        internal static string TXT_PROCESS_DOWNLOADING {
            get {
                return ResourceManager.GetString("TXT_PROCESS_DOWNLOADING", resourceCulture);
            }
        }
        
        internal static string TXT_PROCESS_INSTALLING {
            get {
                return ResourceManager.GetString("TXT_PROCESS_INSTALLING", resourceCulture);
            }
        }
    }
}
