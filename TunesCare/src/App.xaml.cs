using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Threading;

using TunesCare.Helper;
using TunesCare.Managers;

using Peldabex.Util;

using WebLogWrapper;

namespace TunesCare
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// -----------------------------------------------------------------------------
        /// <summary>
        ///     Handles the UnhandledException event of the CurrentDomain control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="UnhandledExceptionEventArgs" /> instance containing the event data.</param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

        /// <summary>
        ///     Handles the DispatcherUnhandledException event of the Current control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DispatcherUnhandledExceptionEventArgs" /> instance containing the event data.</param>
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // When another copy is already running, it is handed to HandleRunningInstance and this
            // process ends if there are no arguments; otherwise it is asked to close and start-up
            // continues in this process.
            Process instance = Peldabex.Util.MultProcessUtil.RunningInstance();
            if (null != instance)
            {
                if (e.Args.Length == 0)
                {
                    Peldabex.Util.MultProcessUtil.HandleRunningInstance(instance);
                    // Ends before the StartupUri window is made or anything is started.
                    Environment.Exit(0);
                }
                else
                {
                    // CloseMainWindow only posts a close request and Dispose only frees the
                    // handle, so the other process may still be alive while this one goes on.
                    instance.CloseMainWindow();
                    instance.Dispose();
                }
            }

            this.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // This must run before the main window opens, because that window's Closing handler
            // calls DispatcherHelper.CheckBeginInvokeOnUI.
            DispatcherHelper.Initialize();
            // Strings and config are loaded before the StartupUri window is created, since the
            // window reads help links and the Facebook URL from them.
            LanguageHelper.GetInstance().LoadLanguageFile(AppDomain.CurrentDomain.BaseDirectory + "Languages");
            ConfigManager.GetInstance().ReadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"));

            // The driver installer is started and not awaited. Start-up never waits for it or
            // reads its exit code.
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo = new System.Diagnostics.ProcessStartInfo(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppleDriver", "InstallDriver.exe"));
            proc.StartInfo.CreateNoWindow = true;
            // CreateNoWindow only takes effect when UseShellExecute is false, and a missing exe
            // then throws from Start; that is logged and start-up goes on.
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            try
            {
                proc.Start();
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                LogHelper.GetInstance().WriteError(ex.Message, ex);
            }

            ///-----------------------------------------------------------------------------
            /// 添加启动web log

            LogHelper.GetInstance().WriteWebLog(UserOperation.USER_OPERATION_STARTUP);

            /// -----------------------------------------------------------------------------

            base.OnStartup(e);
        }
    }
}
