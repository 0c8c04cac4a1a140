using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Utils;
using Container;
using Logging.Interface;
using ExceptionProcessing;
using DorroBex;

namespace DorroBex {
    static class Program {
        private static readonly string LOG_TAG = typeof(Program).Name;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {
            //Create DiagnosticMessage file first thing
            Logger.Init(newLog: new Logging.DiagnosticLog(new LogFileInfo(
                level: (LogLevel)Properties.Settings.Default.LogLevel,
                filePath: Properties.Settings.Default.LogFilePath,
                fileSize: Properties.Settings.Default.LogFileSize,
                numberOfLogFiles: Properties.Settings.Default.NumberOfLogFiles,
                tags: Properties.Settings.Default.TagsToLog)));
            Logger.Log.Start();
            Logger.Log.I(LOG_TAG, Environment.OSVersion.ToString());
            Logger.Log.I(LOG_TAG, ".NET " + Environment.Version);
            // Runs before any form exists, so every form and thread created afterwards picks up
            // en-US as its default culture.
            SetDefaultCulture(new System.Globalization.CultureInfo("en-US"));

            Application.EnableVisualStyles();                                       //In Windows 7 and earlier MUST be before any new forms created, otherwise no visual styles
            Application.SetCompatibleTextRenderingDefault(false);                   //In Windows 7 and earlier MUST be before any new forms created, otherwise no visual styles

            // Without a debugger, exceptions are caught below and shown in a dialog. Under a
            // debugger, no handlers or try/catch are installed, so exceptions stop in the
            // debugger.
            bool isBeingDebugged = AppDomain.CurrentDomain.FriendlyName.Contains("vshost");

            if (isBeingDebugged == false) {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                Application.ThreadException += Application_ThreadException;
            }

            // This stays null if the MainForm constructor throws, and the cleanup below handles
            // that case.
            MainForm mainForm = null;
            if (isBeingDebugged) {
                mainForm = new MainForm();
                Application.Run(mainForm);
            } else {
                try {
                    mainForm = new MainForm();
                    Application.Run(mainForm);
                } catch (Exception ex) {
                    Logger.Log.E(LOG_TAG, "Main Exception", ex);
                    ErrorDialog.Show(ex, MainForm.InstalledVersion + " Fatal Exception");
                }
            }

            // Logging stops before the form is closed, so nothing during shutdown is logged;
            // shutdown exceptions are swallowed.
            Logger.Log.Stop();
            try {
                if (mainForm == null) {
                    Application.Exit();
                } else if (mainForm.IsDisposed) {
                    Application.Exit();
                } else {
                    mainForm.Close();
                    mainForm.Dispose();
                }
            } catch (Exception) { }

        }

        /// <summary>
        /// Sets private static default-culture fields by reflection. Each pair has its own try, so
        /// a field name the running framework lacks is skipped without stopping startup.
        /// </summary>
        private static void SetDefaultCulture(System.Globalization.CultureInfo culture) {
            Type culture_type = typeof(System.Globalization.CultureInfo);

            //Microsoft made this static type private for .NET 2.0+, but we can reflect it to public!
            try {
                culture_type.InvokeMember("s_userDefaultCulture", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.SetField, null, culture, new object[] { culture });
                culture_type.InvokeMember("s_userDefaultUICulture", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.SetField, null, culture, new object[] { culture });
            } catch (Exception) { }

            //VB.Net exposes Culture Info Set Properties with CurrentCulture and CurrentUICulture.
            //It is internally mapped to set from m_UserDefaultCulture and m_UserDefaultUICulture.
            try {
                culture_type.InvokeMember("m_userDefaultCulture", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.SetField, null, culture, new object[] { culture });
                culture_type.InvokeMember("m_userDefaultUICulture", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.SetField, null, culture, new object[] { culture });
            } catch (Exception) { }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            // The log is stopped before the dialog, so the entry is written even if the process
            // then ends. A non-Exception ExceptionObject reaches both calls as null.
            Logger.Log.Fatal(LOG_TAG, MainForm.InstalledVersion + " Fatal Exception", e.ExceptionObject as Exception);
            Logger.Log.Stop();
            if (e.IsTerminating) {
                ErrorDialog.Show(e.ExceptionObject as Exception, MainForm.InstalledVersion + " Fatal Exception");
            } else {
                ErrorDialog.Show(e.ExceptionObject as Exception, MainForm.InstalledVersion + " Fatal Exception");
            }
        }

        /// <summary>
        /// With this handler attached, the WinForms message loop keeps running after the dialog
        /// closes.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e) {
            Logger.Log.Fatal(LOG_TAG, MainForm.InstalledVersion + " Fatal Exception", e.Exception);
            Logger.Log.Stop();
            ErrorDialog.Show(e.Exception, MainForm.InstalledVersion + " Fatal Exception");
        }
    }
}
