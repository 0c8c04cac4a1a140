/*
 * Holds the program's settings. The application-scoped ones are read-only and take the defaults
 * given in their attributes, and WindowGeometry is the only user-scoped, writable one. All access
 * goes through the single Default instance.
 */
namespace DorroBex.Properties {
    
    
    /// <summary>
    /// The program's settings: the diagnostic log (level as Logging.Interface.LogLevel, Info = 2; size in MB; tags
    /// ';'-separated), the main window's geometry, where the update checker looks (this machine), and whether the IP
    /// Scan tool only offers loopback adapters.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the single instance, so reads and writes through Default are
        /// serialized across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// This is an int rather than the enum; 0 is Verbose and 5 is Fatal, and entries at or
        /// above the level pass.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int LogLevel {
            get {
                return ((int)(this["LogLevel"]));
            }
        }
        
        /// <summary>
        /// Empty by default, which selects the logger's default folder.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LogFilePath {
            get {
                return ((string)(this["LogFilePath"]));
            }
        }
        
        /// <summary>
        /// Together with NumberOfLogFiles, this sets how much log is kept across rotation: five
        /// files of 5 MB each by default.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int LogFileSize {
            get {
                return ((int)(this["LogFileSize"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int NumberOfLogFiles {
            get {
                return ((int)(this["NumberOfLogFiles"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TagsToLog {
            get {
                return ((string)(this["TagsToLog"]));
            }
        }
        
        /// <summary>
        /// This is the only setting with a setter, so it is the one the program can change at run
        /// time and keep per user; it is empty by default.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string WindowGeometry {
            get {
                return ((string)(this["WindowGeometry"]));
            }
            set {
                this["WindowGeometry"] = value;
            }
        }
        
        /// <summary>
        /// This is application-scoped, so changing where updates are looked for means editing the
        /// configuration file rather than the code.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1/Renderers/ShowMedia.ashx?id=MediaArchive:/IN Control/")]
        public string UpdateUri {
            get {
                return ((string)(this["UpdateUri"]));
            }
        }
        
        /// <summary>
        /// IpScanForm reads this when it fills its adapter list; False lets every IPv4 adapter be
        /// offered.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ScanLoopbackOnly {
            get {
                return ((bool)(this["ScanLoopbackOnly"]));
            }
        }
    }
}
