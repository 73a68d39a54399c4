/*
 * Code-behind for the main window. Menu items collapse the popup menu_root, then open modal
 * dialogs owned by the window, open web links through the shell, or navigate mainFrame. The
 * background set in XAML is saved at construction and put back when the frame returns to the main
 * page. Closing is always cancelled and then decided on the UI thread. If a driver download or
 * install is running, the user must confirm first; otherwise, or after OK, the exit is logged and
 * the process ends with Environment.Exit.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using Peldabex.Util;

using Peldabex.UI.Controls;
using Peldabex.UI.Navigation;

using TunesCare.Dialog;
using TunesCare.Helper;
using TunesCare.Managers;
using TunesCare.ViewModel;

using WebLogWrapper;

namespace TunesCare
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Starts true and is set false when no download or install is running or the user
        /// confirms; once false it is never set back.
        /// </summary>
        private bool stopCloseWindow = true;

        /// <summary>
        /// 主窗口背景
        /// </summary>
        private Brush winBackBrush;

        public MainWindow()
        {
            InitializeComponent();

            // Read after InitializeComponent, so this is the brush the XAML assigned.
            winBackBrush = Background;
        }

        private void menu_about_Click(object sender, RoutedEventArgs e)
        {
            // The handler ignores its event args, so passing null just collapses menu_root before
            // the dialog opens.
            mainFrame_PreviewMouseDown(sender, null);
            AboutDialog ad = new AboutDialog();
            ad.Owner = this;
            ad.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ad.ShowDialog();
        }

        private void menu_update_Checked(object sender, RoutedEventArgs e)
        {
            mainFrame_PreviewMouseDown(sender, null);
            // The version check starts before the dialog is shown; ShowDialog then blocks until
            // the dialog closes.
            ViewModelLocator.GetInstance().Update.CheckVersionCommand.Execute(null);
            UpdateDialog ud = new UpdateDialog();
            ud.Owner = this;
            ud.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ud.ShowDialog();
        }

        private void menu_Submit_Click(object sender, RoutedEventArgs e)
        {
            mainFrame_PreviewMouseDown(sender, null);
            FeedbackDialog fd = new FeedbackDialog();
            fd.Owner = Application.Current.MainWindow;
            fd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            fd.ShowDialog();
        }

        private void btn_faceBook_Click(object sender, RoutedEventArgs e)
        {
            mainFrame_PreviewMouseDown(sender, null);
            LogHelper.GetInstance().WriteWebLog(UserOperation.USER_OPERATION_FACEBOOK);
            // UseShellExecute lets the configured URL open in the system's default handler.
            Process.Start(new ProcessStartInfo(ConfigManager.GetInstance().AppConfig.SiteInfo.FaceBookURL) { UseShellExecute = true });
        }

        private void menu_help_Click(object sender, RoutedEventArgs e)
        {
            // The help address comes from the language string table, so it follows the current
            // language.
            Process.Start(new ProcessStartInfo(LanguageHelper.GetInstance().GetString("website_help")) { UseShellExecute = true });
        }

        private void mainFrame_Navigated(object sender, NavigationEventArgs e)
        {
            // Only the main page restores the saved brush; navigating anywhere else leaves
            // Background as it is.
            if (e.Source.Equals("/Pages/page_main.xaml"))
                Background = winBackBrush;
        }

        private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The window never closes through this event. The task posts the decision back to the
            // UI thread, so the prompt appears after this handler returns.
            e.Cancel = true;
            Task.Factory.StartNew(() =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Example: if Step is Downloading, the flag stays true and a prompt
                        // appears; OK ends the app, any other answer keeps it open. If Step is
                        // neither, the flag becomes false, no prompt is shown and the app exits.
                        if (ViewModelLocator.GetInstance().InstallComponent.Step != InstallComponentStep.Installing
                            && ViewModelLocator.GetInstance().InstallComponent.Step != InstallComponentStep.Downloading)
                        {
                            this.stopCloseWindow = false;
                        }

                        MessageDialogResult result = MessageDialogResult.None;

                        // 正在修复中
                        if (ViewModelLocator.GetInstance().InstallComponent.Step == InstallComponentStep.Downloading)
                        {
                            result = MessageDialog.Show(Application.Current.MainWindow,
                                    MessageDialogType.QuestionWithOKCancelTemplate,
                                    LanguageHelper.GetInstance().GetString("messagebox_Are_you_sure_to_stop_downloading_the_drivers"));
                        }
                        else if (ViewModelLocator.GetInstance().InstallComponent.Step == InstallComponentStep.Installing)
                        {
                            result = MessageDialog.Show(Application.Current.MainWindow,
                                    MessageDialogType.QuestionWithOKCancelTemplate,
                                    LanguageHelper.GetInstance().GetString("messagebox_Are_you_sure_to_stop_installing_the_drivers"));
                        }


                        if (result == MessageDialogResult.OK)
                        {
                            this.stopCloseWindow = false;
                        }
                        if (false == stopCloseWindow)
                        {
                            // Minimizing and hiding from the taskbar makes the window disappear
                            // before the exit log call runs and Environment.Exit ends the process.
                            WindowState = System.Windows.WindowState.Minimized;
                            ShowInTaskbar = false;
                            LogHelper.GetInstance().WriteWebLog(UserOperation.USER_OPERATION_EXIT);
                            Environment.Exit(0);
                        }                        
                    });

            });
        }

        private void btn_reboot_Click(object sender, RoutedEventArgs e)
        {
            // Starts a new copy of the exe from the application folder, then ends this process.
            Process.Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TunesCare.exe"));
            Environment.Exit(0);
        }

        private void menu_iBook_Click(object sender, RoutedEventArgs e)
        {
            mainFrame.Source = new Uri("/Pages/page_iBook.xaml", UriKind.Relative);
        }

        private void btn_MainMenu_Click(object sender, RoutedEventArgs e)
        {
            menu_root.Visibility = System.Windows.Visibility.Visible;
        }

        private void mainFrame_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Also called directly by the menu handlers with null args to hide the menu.
            menu_root.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void MetroWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses whose original source is a Grid hide the menu; presses on other
            // elements leave it visible.
            if (e.OriginalSource is Grid)
            {
                menu_root.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void menu_language_Click(object sender, RoutedEventArgs e)
        {
            mainFrame_PreviewMouseDown(sender, null);
            LanguageDialog ld = new LanguageDialog();
            ld.Owner = this;
            ld.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ld.ShowDialog();
        }

        private void MetroWindow_Closed(object sender, EventArgs e)
        {
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {

            // Removing first keeps a repeated Loaded event from attaching the handler twice.
            this.WindowButtonCommands.ClosingWindow -= this.WindowButtonCommands_ClosingWindow;
            this.WindowButtonCommands.ClosingWindow += new WindowButtonCommands.ClosingWindowEventHandler(this.WindowButtonCommands_ClosingWindow);
        }

        private void WindowButtonCommands_ClosingWindow(object sender, ClosingWindowEventHandlerArgs args)
        {
        }
    }
}
