/*
 * Drives the main page from device-state events. It subscribes to the device manager's mode-change
 * event, moves each event onto the UI thread, and switches templates, animations, the fix button
 * and a trust dialog by state. On construction it shows a hint cloud when components need
 * installing. Otherwise it connects the device from a pool thread after a half-second pause. The
 * fix button starts a background cache-file update and reports success after five seconds if a
 * device is still connected. The repair button opens the repair page.
 */
namespace TunesCare.Pages
{
    using TunesCare.Dialog;
    using TunesCare.Helper;
    using TunesCare.Managers;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Peldabex.UI.Navigation;
    using Peldabex.Util;

    /// <summary>
    /// Interaction logic for page_main.xaml
    /// </summary>
    public partial class page_main : UserControl
    {
        /// <summary>
        /// Set only while the device is in iTunes mode. It is reset to null once the dialog closes,
        /// whether the user closes it or a later state does.
        /// </summary>
        TrustDialog trustDialog = null;
        System.Windows.Media.Animation.Storyboard connectStoryboard;
        System.Windows.Media.Animation.Storyboard disconnectStoryboard;
        System.Windows.Media.Animation.Storyboard deviceConnectStoryboardBegin;
        System.Windows.Media.Animation.Storyboard deviceConnectStoryboardEnd;
        public page_main()
        {
            this.InitializeComponent();
            // The library fix stays disabled until a Connected or Connected_NeedActivate event
            // enables it.
            this.btn_fix_iTunes_lib.IsEnabled = false;
            this.btn_repair_iTunes.IsEnabled = true;
            this.ring_FixiTunes.IsActive = false;

            // Events may arrive on any thread, and the handler moves its work onto the UI thread
            // itself.
            DeviceManager.GetInstance().DeviceModePropertyChanged += this.Page_main_DeviceModePropertyChanged;

            if (ViewModel.ViewModelLocator.GetInstance().InstallComponent.IsNeedInstall())
            {
                this.cloud_Exit.Content = "Some errors are found from your iTunes, these solutions will certainly help you out.";
                this.pop_cloud.Visibility = Visibility.Visible;
            }
            // The connect call runs only when nothing needs installing. It runs on a pool thread
            // after 500 ms, so the constructor does not wait on the device.
            ThreadPool.QueueUserWorkItem(p =>
            {
                if (!ViewModel.ViewModelLocator.GetInstance().InstallComponent.IsNeedInstall())
                {
                    Thread.Sleep(500);
                    DeviceManager.GetInstance().ConnectDevice();
                }
            });
            // Any mouse press on the main window dismisses the hint cloud.
            Application.Current.MainWindow.MouseDown += this.MainWindow_MouseDown;
        }
        private void MainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.pop_cloud.Visibility = Visibility.Collapsed;
        }
        void Page_main_DeviceModePropertyChanged(object sender, DeviceModeEventArg e)
        {
            // The three state checks are separate ifs, and a state matching none of them leaves
            // the page unchanged.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (e.State == DeviceService.DeviceState.InItunesMode)
                {
                    this.icon_ok.Visibility = Visibility.Collapsed;
                    this.ring_FixiTunes.IsActive = false;
                    this.tb_FixiTunesLib.ContentTemplate = (DataTemplate)this.tb_FixiTunesLib.TryFindResource("noConnectTemplate");
                    this.btn_fix_iTunes_lib.IsEnabled = false;

                    // ShowDialog blocks this callback but keeps dispatching. A None or Connected
                    // event handled meanwhile closes the dialog through the checks below.
                    if (trustDialog == null)
                    {
                        trustDialog = new TrustDialog();
                        trustDialog.Owner = Application.Current.MainWindow;
                        trustDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    }
                    trustDialog.ShowDialog();
                    // ShowDialog returns once the dialog is closed, and a closed window cannot be
                    // shown again.
                    trustDialog = null;
                }
                if (e.State == DeviceService.DeviceState.None)
                {
                    this.icon_ok.Visibility = Visibility.Collapsed;
                    this.ring_FixiTunes.IsActive = false;
                    this.pop_cloud.Visibility = Visibility.Collapsed;
                    // Each storyboard is null until Frame_main_Loaded has run, so events before
                    // that skip the animation.
                    if (disconnectStoryboard != null)
                    {
                        disconnectStoryboard.Begin();
                    }
                    if (deviceConnectStoryboardEnd != null)
                    {
                        deviceConnectStoryboardEnd.Begin();
                    }
                    if (trustDialog != null)
                    {
                        trustDialog.Close();
                        trustDialog = null;
                    }
                    this.tb_FixiTunesLib.ContentTemplate = (DataTemplate)this.tb_FixiTunesLib.TryFindResource("noConnectTemplate");
                    this.btn_fix_iTunes_lib.IsEnabled = false;
                }
                if (e.State == DeviceService.DeviceState.Connected || e.State == DeviceService.DeviceState.Connected_NeedActivate)
                {
                    // The device name comes from the sender. A sender of another type makes the
                    // cast null, and this line then throws NullReferenceException.
                    this.tb_device.Text = (sender as DeviceInfo).DeviceName;
                    if (connectStoryboard != null)
                    {
                        connectStoryboard.Begin();
                    }
                    if (deviceConnectStoryboardBegin != null)
                    {
                        deviceConnectStoryboardBegin.Begin();
                    }
                    this.tb_FixiTunesLib.ContentTemplate = (DataTemplate)this.tb_FixiTunesLib.TryFindResource("connectTemplate");
                    this.btn_fix_iTunes_lib.IsEnabled = true;
                    if (trustDialog != null)
                    {
                        trustDialog.Close();
                        trustDialog = null;
                    }
                }
            });
        }

        private void btn_repair_iTunes_Click(object sender, RoutedEventArgs e)
        {
            this.pop_cloud.Visibility = Visibility.Collapsed;
            LinkCommands.NavigateLink.Execute("/Pages/page_repair.xaml", null);
            // The repair page is shown on a light grey window background, ARGB FF F0 F0 F0.
            Application.Current.MainWindow.Background = new SolidColorBrush(Color.FromArgb(0xFF, 0xF0, 0xF0, 0xF0));
        }



        private void Frame_main_Loaded(object sender, RoutedEventArgs e)
        {
            this.PART_NotifyContent.Visibility = Visibility.Collapsed;
            // TryFindResource returns null for a missing key, which the event handler's null
            // checks tolerate.
            connectStoryboard = (System.Windows.Media.Animation.Storyboard)this.TryFindResource("ConnectedStoryboard");
            disconnectStoryboard = (System.Windows.Media.Animation.Storyboard)this.TryFindResource("DisconnectedStoryboard");
            deviceConnectStoryboardBegin = (System.Windows.Media.Animation.Storyboard)this.TryFindResource("DeviceConnectStoryboardBegin");
            deviceConnectStoryboardEnd = (System.Windows.Media.Animation.Storyboard)this.TryFindResource("DeviceConnectStoryboardEnd");
        }

        /// <summary>
        /// The spinning ring and repairing template are set before any device check. When no device
        /// is initialized or connected, they stay as set here.
        /// </summary>
        private void btn_fix_iTunes_lib_Click(object sender, RoutedEventArgs e)
        {
            this.ring_FixiTunes.IsActive = true;
            this.icon_ok.Visibility = Visibility.Hidden;
            this.pop_cloud.Visibility = Visibility.Collapsed;
            this.tb_FixiTunesLib.ContentTemplate = (DataTemplate)this.tb_FixiTunesLib.TryFindResource("repairingTemplate");
            if (TunesCare.Managers.DeviceManager.GetInstance().IsDeviceInit())
            {
                if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Connected ||
                    DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Connected_NeedActivate)
                {
                    // The update and the wait run on a task so the UI stays responsive during the
                    // five seconds.
                    Task.Factory.StartNew(() =>
                    {
                    LogHelper.GetInstance().WriteWebLog(UserOperation.USER_OPERATION_DELETE_ITUNESCDB);
                        DeviceManager.GetInstance().UpdateCDBFile();

                        // After a fixed 5000 ms pause, success is shown only if the device is
                        // still Connected or Connected_NeedActivate. Otherwise the ring keeps
                        // spinning and the repairing template stays.
                        Thread.Sleep(5000);

                        if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Connected_NeedActivate ||
                            DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Connected)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                this.tb_FixiTunesLib.ContentTemplate = (DataTemplate)this.tb_FixiTunesLib.TryFindResource("fixSucceedTemplate");
                                this.ring_FixiTunes.IsActive = false;
                                this.icon_ok.Visibility = Visibility.Visible;
                                this.pop_cloud.Visibility = Visibility.Visible;
                            });
                        }
                    });
                }
            }
        }

        private void btn_help_Click(object sender, RoutedEventArgs e)
        {
            this.pop_cloud.Visibility = Visibility.Collapsed;
            // Help swaps the hint cloud for the notify panel, which the close button and each
            // frame load hide again.
            this.PART_NotifyContent.Visibility = Visibility.Visible;
        }

        private void btn_closeiTunesNotifyDialog_Click(object sender, RoutedEventArgs e)
        {
            this.PART_NotifyContent.Visibility = Visibility.Collapsed;
        }
    }
}
