namespace DorroBex.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DorroBex.Properties.Resources", typeof(Resources).Assembly);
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
        
        /// <summary>
        ///   The gauge preset that each monitor gauge loads (Basic_LED.txt).
        /// </summary>
        internal static string Basic_LED {
            get {
                return ResourceManager.GetString("Basic_LED", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ScanIp16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ScanIp16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap ScanIp32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ScanIp32", resourceCulture)));
            }
        }
    }
}
