namespace AMLIDE.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("AMLIDE.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static System.Drawing.Bitmap Play16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Play16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap StepOver16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("StepOver16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Continue16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Continue16", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Debug16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Debug16", resourceCulture)));
            }
        }
    }
}
