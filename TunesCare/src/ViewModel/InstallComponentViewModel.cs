/*
 * Checks whether iTunes needs installing, then downloads and installs it, exposing progress, speed
 * and a Step state for the UI. The constructor picks the starting Step from IsNeedInstall.
 * InstallCommand starts DownloadComponent, which runs the native download on a background task;
 * its progress callback feeds DownloadedFileSize and DownloadProgressValue, and reaching 100%
 * stops the timers and calls InstallComponent. Two DispatcherTimers share downloadSizeList to
 * derive DownloadSpeed, and a long run of zero speeds, a failed download or a lost network moves
 * Step to DownloadTimeOut. Every Step change is passed to StepChangedCallBack on the UI thread.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TunesCare.Dialog;
using TunesCare.Helper;
using TunesCareDLL;
using Peldabex.UI;
using Peldabex.UI.Command;
using Peldabex.Util;
using Peldabex.Util.NetUtils;
using TunesCare.Managers;
using WebLogWrapper;

namespace TunesCare.ViewModel
{
    public class InstallComponentViewModel : ViewModelBase
    {
        /// <summary>
        /// Every two seconds turns the collected size samples into DownloadSpeed.
        /// </summary>
        private DispatcherTimer speedTimer;
        /// <summary>
        /// Samples the current downloaded size once a second, so speed windows still get samples
        /// when the native callback is silent.
        /// </summary>
        private DispatcherTimer downloadedFileSizeTimer;

        private double downloadProgressValue;
        /// <summary>
        /// download progress value range from 0 to 1 which presents 0% - 100%
        /// </summary>
        public double DownloadProgressValue
        {
            get
            {
                return downloadProgressValue;
            }
            set
            {
                // The incoming fraction is scaled to a percentage, so the stored and bound value
                // runs 0–100; for example 0.37 becomes 37.
                value *= 100;
                // Exact equality holds when downloaded equals total, because x/x is exactly 1.0
                // and 1.0 * 100 is exactly 100; any shortfall stays in the Downloading branch.
                if (value == 100)
                {
                    // Setting the speed to zero here also counts towards zeroSpeedCount, but Step
                    // changes to DownloadFinished on the next line, so the timeout check only
                    // applies while Downloading.
                    DownloadSpeed = 0;
                    Step = InstallComponentStep.DownloadFinished;
                    speedTimer.IsEnabled = false;
                    speedTimer.Stop();
                    downloadedFileSizeTimer.IsEnabled = false;
                    downloadedFileSizeTimer.Stop();
                    // Installation starts directly from the download callback's thread once the
                    // file is complete.
                    InstallComponent();
                }
                else
                {
                    Step = InstallComponentStep.Downloading;
                }
                downloadProgressValue = value;
                RaisePropertyChanged("DownloadProgressValue");
            }
        }
        private double totalFileSize;
        public double TotalFileSize
        {
            get
            {
                return totalFileSize;
            }
            set
            {
                totalFileSize = value;
                RaisePropertyChanged("TotalFileSize");
            }
        }
        private double downloadedFileSize;
        public double DownloadedFileSize
        {
            get
            {
                return downloadedFileSize;
            }
            set
            {
                downloadedFileSize = value;
                // The setter runs on the download callback's thread while the timers tick on the
                // dispatcher, so all access to the sample list goes through this lock.
                lock (downloadSizeList)
                {
                    downloadSizeList.Add(value);
                }
                RaisePropertyChanged("DownloadedFileSize");
            }
        }
        
        /// <summary>
        /// Number of consecutive zero speed readings; any non-zero reading resets it.
        /// </summary>
        private double zeroSpeedCount = 0;
        /// <summary>
        /// Size samples collected since the last speed calculation; filled by the
        /// DownloadedFileSize setter and the one-second timer, emptied by the two-second timer.
        /// </summary>
        private List<double> downloadSizeList = new List<double>();
        private double downloadSpeed;
        public double DownloadSpeed
        {
            get
            {
                return downloadSpeed;
            }
            set
            {
                if (value == 0)
                {
                    zeroSpeedCount ++;
                }
                else
                {
                    zeroSpeedCount = 0;
                }
                // Twenty-one zero readings in a row (about 42 seconds at the two-second tick)
                // while downloading are treated as a stalled download.
                if (zeroSpeedCount > 20 && Step == InstallComponentStep.Downloading)
                {
                    Step = InstallComponentStep.DownloadTimeOut;
                    zeroSpeedCount = 0;
                }
                downloadSpeed = value;
                RaisePropertyChanged("DownloadSpeed");
            }
        }

        /// <summary>
        /// Installer path on the drive with the most free space; InstallComponent extracts into a
        /// sibling folder named after the file without its extension.
        /// </summary>
        private readonly string iTunesFile = Path.Combine(Common.GetHardDiskLargestFreeSpace(), "Peldabex", "iTunes", "iTunesSetup.exe");

        private string installMessage = string.Empty;
        public string InstallMessage
        {
            get
            {
                return installMessage;
            }

            set
            {
                // The setter wraps the given component name in a localized template, so the getter
                // returns the full message rather than the raw name; InstallComponent depends on
                // this when it compares names.
                installMessage = string.Format(LanguageHelper.GetInstance().GetString("page_repair_install_component"), value);
                RaisePropertyChanged("InstallMessage");
            }
        }
        private double installProgress;
        public double InstallProgress
        {
            get { return installProgress; }
            set
            {
                installProgress = value;
                RaisePropertyChanged("InstallProgress");
            }
        }

        private InstallComponentStep step;
        public InstallComponentStep Step
        {
            get
            {
                return step;
            }
            set
            {
                // Only a real change is published, and the callback is marshalled to the UI thread
                // because Step is also set from background tasks.
                if (step != value)
                {
                    step = value;
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        StepChangedCallBack?.Invoke(value);
                    });
                    RaisePropertyChanged("Step");
                }
            }
        }
        /// <summary>
        /// Optional listener for Step changes; null is allowed and simply skipped.
        /// </summary>
        public Action<InstallComponentStep> StepChangedCallBack;

        public InstallComponentViewModel()
        {
            speedTimer = new DispatcherTimer();
            // The two-second interval matches the divisor in SpeedTimer_Tick.
            speedTimer.Interval = new TimeSpan(0, 0, 2);
            speedTimer.Tick += SpeedTimer_Tick;

            downloadedFileSizeTimer = new DispatcherTimer();
            downloadedFileSizeTimer.Interval = new TimeSpan(0, 0, 0, 1);
            downloadedFileSizeTimer.Tick += DownloadedFileSizeTimer_Tick;

            Step = IsNeedInstall() ? InstallComponentStep.State_Error : InstallComponentStep.State_OK;
            // Regaining the network after a timeout restarts the timers and resumes a paused
            // native download; losing it mid-download marks a timeout, stops the speed timer and
            // pauses the download.
            NetworkStatus.AvailabilityChanged += (sender, e) =>
            {
                if (e.IsAvailable && Step == InstallComponentStep.DownloadTimeOut)
                {
                    Step = InstallComponentStep.Downloading;
                    speedTimer.IsEnabled = true;
                    speedTimer.Start();                    
                    // The one-second sampling timer is not stopped on network loss, so this call
                    // only matters if it was stopped elsewhere.
                    downloadedFileSizeTimer.Start();
                    if (TunesCareWrapper.GetDownloadState() == DwonloadStatus.Paused)
                    {
                        TunesCareWrapper.ResumeDownloadItunes();
                    }
                    
                }
                else if (!e.IsAvailable && Step == InstallComponentStep.Downloading)
                {
                    Step = InstallComponentStep.DownloadTimeOut;
                    speedTimer.IsEnabled = false;
                    speedTimer.Stop();
                    if (TunesCareWrapper.GetDownloadState() == DwonloadStatus.Downloading)
                    {
                        TunesCareWrapper.PauseDownloadItunes();
                    }
                }
            };
        }

        private void DownloadedFileSizeTimer_Tick(object sender, EventArgs e)
        {
            lock (downloadSizeList)
            {
                downloadSizeList.Add(DownloadedFileSize);
            }
        }

        private void SpeedTimer_Tick(object sender, EventArgs e)
        {
            lock (downloadSizeList)
            {
                if (downloadSizeList.Count > 0)
                {
                    // Speed is the growth over the two-second window divided by 2; for example,
                    // samples from 1,000,000 to 3,000,000 give 1,000,000 per second. An empty list
                    // leaves the speed unchanged.
                    DownloadSpeed = (downloadSizeList.Last() - downloadSizeList.First()) / 2;
                    // Clearing starts each window fresh; repeated samples of an unchanged size
                    // give zero speed.
                    downloadSizeList.Clear();
                }
            }
        }
        #region commands
        /// <summary>
        /// A new command is built on each read, with no CanExecute check.
        /// </summary>
        public RelayCommand InstallCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Step is set to Downloading first so the zero-speed timeout and network
                    // handling apply from the start.
                    Step = InstallComponentStep.Downloading;
                    DownloadComponent();
                }, null);
            }
        }
        /// <summary>
        /// Stays false until the first progress callback arrives; each change asks WPF, on the UI
        /// thread, to re-query CanExecute so StopDownloadCommand's button updates.
        /// </summary>
        private bool canStopDownload;
        public bool CanStopDownload
        {
            get
            {
                return canStopDownload;
            }
            set
            {
                if (canStopDownload != value)
                {
                    canStopDownload = value;
                    TunesCare.Helper.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                    RaisePropertyChanged("CanStopDownload");
                }
            }
        }
        
        /// <summary>
        /// 停止下载命令
        /// </summary>
        public RelayCommand StopDownloadCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    CanStopDownload = false;
                    //下载的线程是一个长线程 需要等些时间才返回 故点击后先将按钮禁掉
                    TunesCareWrapper.PauseDownloadItunes();
                }, (q) => { return CanStopDownload; });
            }
        }
        #endregion
        private void DownloadComponent()
        {
            // The stop button stays disabled until the native download reports progress.
            CanStopDownload = false;
            
            if (!Directory.Exists(Path.GetDirectoryName(iTunesFile)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(iTunesFile));
            }
            // The disk check, network check and blocking native download all run off the UI
            // thread.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    #region 磁盘空间不足500M 则返回
                    // The installer's drive needs at least 500 MiB (524,288,000 bytes) free;
                    // otherwise Step becomes DownloadLowDisk, which RetryCommand can restart from.
                    if (Peldabex.Util.Common.GetHardDiskFreeSpace(Path.GetPathRoot(iTunesFile)) < 500 * 1024 * 1024L)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            Step = InstallComponentStep.DownloadLowDisk;
                            //  磁盘空间不足提醒
                            MessageDialog.Show(Application.Current.MainWindow,
                                MessageDialogType.QuestionWithOKTemplate,
                                string.Format(LanguageHelper.GetInstance().GetString("Sorry, the iTunes downloading failed due to insufficient hard disk. Please release enough space (about {0}) in your hard disk and then try again."),"500MB"));
                        });
                        return;
                    }
                    #endregion
                    if (!NetworkStatus.IsAvailable)
                    {
                        Step = InstallComponentStep.DownloadTimeOut;
                        return;
                    }
                    // Stopping before starting restarts the speed timer's interval from this
                    // moment.
                    if (speedTimer != null && speedTimer.IsEnabled)
                    {
                        speedTimer.IsEnabled = false;
                        speedTimer.Stop();
                    }
                    speedTimer.IsEnabled = true;
                    speedTimer.Start();
                    downloadedFileSizeTimer.Start();

                    // A paused native download is resumed instead of started again.
                    if (TunesCareWrapper.GetDownloadState() == DwonloadStatus.Paused)
                    {
                        TunesCareWrapper.ResumeDownloadItunes();
                    }
                    else
                    {
                        int ret = 0;
                        // Each DownloadItunes call blocks until that attempt ends; up to three
                        // attempts are made and 0 means success.
                        for (int i = 0; i < 3; i++)
                        {
                            ret = TunesCareWrapper.DownloadItunes(iTunesFile, new ProgressCallBack((downSize, allSize) =>
                            {
                                CanStopDownload = true;
                                // A zero total is skipped so the fraction never divides by zero.
                                if (allSize != 0)
                                {
                                    DownloadedFileSize = Convert.ToDouble(downSize);
                                    TotalFileSize = Convert.ToDouble(allSize);
                                    DownloadProgressValue = (Convert.ToDouble(downSize) / (Convert.ToDouble(allSize)));
                                }
                            }));
                            if (ret == 0)
                            {
                                break;
                            }
                        }
                        // Three failed attempts leave the download timed out.
                        if (ret != 0)
                        {
                            Step = InstallComponentStep.DownloadTimeOut;
                            return;
                        }
                    }                    
                }
                catch (Exception ex)
                {
                    LogHelper.GetInstance().WriteError(ex.Message, ex);
                    // Any exception during the download flow is logged and reported as a timeout.
                    Step = InstallComponentStep.DownloadTimeOut;
                }
            });
        }
        /// <summary>
        /// Retries only from the two low-disk states: low download space reruns the download and
        /// low system disk reruns the install; any other Step does nothing.
        /// </summary>
        public RelayCommand RetryCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    if (Step == InstallComponentStep.DownloadLowDisk)
                    {
                        DownloadComponent();
                    }else if(Step == InstallComponentStep.InstallLowSysDisk)
                    {
                        InstallComponent();
                    }
                }, null);
            }
        }

        private void InstallComponent()
        {
            //删除之前恢复失败后的文件
            string extractDirectory = Path.Combine(Path.GetDirectoryName(iTunesFile), Path.GetFileNameWithoutExtension(iTunesFile));
            // The extract folder sits next to the installer, named after the installer without its
            // extension.
            if (Directory.Exists(extractDirectory))
            {
                Common.DeleteDirectory(extractDirectory);
            }
            #region 磁盘空间不足则提醒

            // The install needs at least 1 GiB (1,073,741,824 bytes) free on C:\; otherwise Step
            // becomes InstallLowSysDisk for RetryCommand.
            if (Common.GetHardDiskFreeSpace(@"C:\") < 1 * 1024 * 1024 * 1024L)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    Step = InstallComponentStep.InstallLowSysDisk;
                //  磁盘空间不足提醒
                MessageDialog.Show(Application.Current.MainWindow,
                                   MessageDialogType.QuestionWithOKTemplate,
                                   string.Format(LanguageHelper.GetInstance().GetString("Sorry, the iTunes installing failed due to insufficient hard disk. Please release enough space (about {0}) in your system disk and then try again."), "1GB"));
                });
                return;
            }

            #endregion
            Step = InstallComponentStep.Installing;
            // InstallItunes blocks for the whole install, so it runs on a background task and
            // reports each component through the callback.
            Task.Factory.StartNew(() =>
            {
                LogHelper.GetInstance().WriteWebLog(UserOperation.USER_OPERATION_INSTALL_ITUNES);
                if (TunesCareWrapper.InstallItunes(iTunesFile, Path.Combine(
                        Path.GetDirectoryName(iTunesFile),
                        Path.GetFileNameWithoutExtension(iTunesFile)),
                        new InstallCallBack((count, name, progress, totalProgress) =>
                {
                    // When a new component name arrives after an earlier one, the previous bar is
                    // shown full for one second before the message switches; for example, after
                    // component A, a callback for B sets progress to 100, waits, then shows B.
                    if (InstallMessage != string.Empty
                                && !InstallMessage.Equals(string.Format(LanguageHelper.GetInstance().GetString("page_repair_install_component"), name)))
                    {
                        InstallProgress = 100;
                        Thread.Sleep(1000);
                    }
                    InstallMessage = name;
                    if (totalProgress != 0)
                    {
                        // Progress is a percentage of the current component; 3 of 12 gives 25. A
                        // zero total leaves the previous value.
                        InstallProgress = 100 * (Convert.ToDouble(progress) / Convert.ToDouble(totalProgress));
                    }
                    Console.WriteLine($"Count = {count} name = {name} progress={progress} totalProgress = {totalProgress}");
                 })) == 0)
                {
                    // A return of 0 means success; both outcomes reset progress and message for
                    // the next run.
                    Step = InstallComponentStep.InstallSucceed;
                    InstallProgress = 0;
                    InstallMessage = string.Empty;
                }
                else
                {
                    Step = InstallComponentStep.InstallFailed;
                    InstallProgress = 0;
                    InstallMessage = string.Empty;
                }
            });
        }

        public bool IsNeedInstall()
        {
            #region 操作系统检测
            if (!OSVersionHelper.ISSupportOSVersion())
            {
                return false;
            }
            #endregion
            #region iTunes版本检测
            string ituneVersion = iTunesHelper.GetiTunesVersion();
            // A missing or empty version counts as not installed.
            if (string.IsNullOrEmpty(ituneVersion))
            {
                return true;
            }
            // Compared as versions, so 9.x ranks below 12.1.3.0.
            else if(Version.TryParse(ituneVersion, out Version version) && version.CompareTo(new Version("12.1.3.0"))<0)
            {
                return true;
            }
            #endregion
            #region 驱动服务启动
            string serviceName = string.Empty;
            // The service name depends on whether the OS is 64-bit.
            if (Environment.Is64BitOperatingSystem)
            {
                serviceName = @"Apple Mobile Device Service";
            }
            else
            {
                serviceName = @"Apple Mobile Device";
            }
            // A non-zero result from starting the service is treated as a broken install.
            if (ServiceHelper.StartService(serviceName) != 0)
            {
                return true;
            }
            #endregion
            #region 设备连接检测
            if (!DeviceManager.GetInstance().IsDeviceInit())
            {
                return true;
            }
            #endregion
            return false;
        }
    }
}
