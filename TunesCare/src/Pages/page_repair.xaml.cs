/*
 * Code-behind for the repair page, bound to the shared install-component view model. It listens
 * for step changes to close message dialogs that no longer apply and to lock or unlock the back
 * button. Back and stop clicks check the current step to decide whether to warn, to stop the
 * download and reset the step, or to return to the main page. A countdown on a loaded text block,
 * or the restart button, launches a new copy of the application with a Restart argument plus
 * iTunes, then shuts this instance down.
 */
namespace TunesCare.Pages
{
    using TunesCare.Dialog;
    using TunesCare.Helper;
    using TunesCare.ViewModel;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Peldabex.UI.Navigation;

    /// <summary>
    /// page_repair.xaml 的交互逻辑
    /// </summary>
    public partial class page_repair : UserControl
    {
        /// <summary>
        /// Each field is filled through the out argument of MessageDialog.Show, so the step
        /// callback can close a dialog still open when its step passes.
        /// </summary>
        MessageDialog stopDownloadDialog;
        MessageDialog confirmStopDownloadDialog;
        MessageDialog stopRepairDialog;
        public page_repair()
        {
            this.InitializeComponent();
            this.DataContext = ViewModel.ViewModelLocator.GetInstance().InstallComponent;
            // Each page instance adds its own handler to the shared view model's callback.
            ViewModel.ViewModelLocator.GetInstance().InstallComponent.StepChangedCallBack += step =>
            {
                switch (step)
                {
                    // Once downloading ends, a stop warning or stop confirmation no longer
                    // applies, so both are closed and cleared.
                    case ViewModel.InstallComponentStep.DownloadFinished:
                        if (stopDownloadDialog != null)
                        {
                            stopDownloadDialog.Close();
                            stopDownloadDialog = null;
                        }
                        if (confirmStopDownloadDialog != null)
                        {
                            confirmStopDownloadDialog.Close();
                            confirmStopDownloadDialog = null;
                        }
                        break;
                    // After a successful install, back stays disabled and the still-fixing notice
                    // is closed.
                    case ViewModel.InstallComponentStep.InstallSucceed:
                        this.btn_back.IsEnabled = false;
                        if (stopRepairDialog != null)
                        {
                            stopRepairDialog.Close();
                            stopRepairDialog = null;
                        }
                        break;
                    case ViewModel.InstallComponentStep.InstallFailed:
                        this.btn_back.IsEnabled = true;
                        break;
                }
            };
        }

        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            // While downloading or installing, back only shows a notice and the page stays open.
            if (ViewModelLocator.GetInstance().InstallComponent.Step == InstallComponentStep.Downloading)
            {
                MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.InformationWithOKTemplate, LanguageHelper.GetInstance().GetString("messagebox_click_stop_then_return"), out stopDownloadDialog);
            }
            else if (ViewModelLocator.GetInstance().InstallComponent.Step == ViewModel.InstallComponentStep.Installing)
            {
                MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.InformationWithOKTemplate, LanguageHelper.GetInstance().GetString("page_repair_fixing_iTunes"), out stopRepairDialog);
            }
            else if (ViewModelLocator.GetInstance().InstallComponent.Step == InstallComponentStep.DownloadTimeOut)
            {
                // On a download timeout, back stops any stoppable download. It then sets the step
                // to State_Error or State_OK depending on whether installing is still needed,
                // without navigating.
                if (ViewModelLocator.GetInstance().InstallComponent.CanStopDownload)
                {
                    ViewModelLocator.GetInstance().InstallComponent.StopDownloadCommand.Execute(null);
                }
                if (ViewModel.ViewModelLocator.GetInstance().InstallComponent.IsNeedInstall())
                {
                    ViewModel.ViewModelLocator.GetInstance().InstallComponent.Step = ViewModel.InstallComponentStep.State_Error;
                }
                else
                {
                    ViewModel.ViewModelLocator.GetInstance().InstallComponent.Step = ViewModel.InstallComponentStep.State_OK;
                }
            }
            else
            {
                // For every other step, the download is stopped if it can be, and the main page is
                // shown.
                if (ViewModelLocator.GetInstance().InstallComponent.CanStopDownload)
                {
                    ViewModelLocator.GetInstance().InstallComponent.StopDownloadCommand.Execute(null);
                }
                LinkCommands.NavigateLink.Execute("/Pages/page_main.xaml", null);
            }
        }

        private void btn_stop_Click(object sender, RoutedEventArgs e)
        {
            // Only an OK answer stops the download. The step then becomes State_Error if
            // installation is still needed, and State_OK otherwise.
            MessageDialogResult result = MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.QuestionWithOKCancelTemplate, LanguageHelper.GetInstance().GetString("messagebox_Are_you_sure_to_stop_downloading_the_drivers"), out confirmStopDownloadDialog);
            if (result == MessageDialogResult.OK)
            {
                ViewModelLocator.GetInstance().InstallComponent.StopDownloadCommand.Execute(null);
                if (ViewModel.ViewModelLocator.GetInstance().InstallComponent.IsNeedInstall())
                {
                    ViewModel.ViewModelLocator.GetInstance().InstallComponent.Step = ViewModel.InstallComponentStep.State_Error;
                }
                else
                {
                    ViewModel.ViewModelLocator.GetInstance().InstallComponent.Step = ViewModel.InstallComponentStep.State_OK;
                }
            }
        }

        private void FeedBack_Click(object sender, RoutedEventArgs e)
        {
            FeedbackDialog dialog = new FeedbackDialog();
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Blocks until the feedback dialog is closed.
            dialog.ShowDialog();
        }

        private void RestartITunes_Click(object sender, RoutedEventArgs e)
        {
            Restart();
        }

        private void reboot_time_Loaded(object sender, RoutedEventArgs e)
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 1);
            // Ticks one to five show 5 down to 1, because second-- yields its value before
            // decrementing. The sixth tick, about six seconds in, finds 0, calls Restart and then
            // shows 0.
            int second = 5;
            timer.Tick += (p, q) =>
                {
                    if (second == 0)
                    {
                        Restart();
                    }
                    (sender as TextBlock).Text = string.Format(LanguageHelper.GetInstance().GetString("page_repair_restart"), second--);
                };
            // Leaving the view stops this countdown; showing it again starts a new one.
            (sender as TextBlock).Unloaded += (p, q) => timer.Stop();
            timer.IsEnabled = true;
            timer.Start();
        }

        private void Restart()
        {
            // Starts a fresh copy of the application from its base directory with the Restart
            // argument, without using the shell.
            ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TunesCare.exe"));
            psi.Arguments = "Restart";
            psi.UseShellExecute = false;
            Process.Start(psi);
            Process.Start(Peldabex.Util.iTunesHelper.GetiTunesPath());
            // The shutdown comes only after both processes are started, leaving the new copy to
            // take over.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            Application.Current.Shutdown();
        }
    }
}
