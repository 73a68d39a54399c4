/*
 * Checks for a newer TunesCare version and downloads it through UpgradeHelper, exposing state,
 * progress, size and speed for binding. Commands check, start, pause, stop and resume the
 * download; the helper's events update State and the progress properties.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Peldabex.UI;
using Peldabex.UI.Command;
using Peldabex.Util;
using Peldabex.Util.NetUtils;
using TunesCare.Dialog;
using TunesCare.Managers;

namespace TunesCare.ViewModel
{
    public class UpdateViewModel : ViewModelBase
    {
        /// <summary>
        /// Creates a fresh helper for the configured download URL and wires its events to the bound
        /// properties; it is called by the constructor and again by every DownloadCommand.
        /// </summary>
        public void InitDownloader()
        {
            helper = new UpgradeHelper(ConfigManager.GetInstance().AppConfig.SiteInfo.DownloadURL);
            helper.StatusChangedHandle += (status) =>
            {
                // Only the Error status changes State, to DownloadTimeOut; other statuses are
                // ignored here.
                switch (status)
                {
                    case Peldabex.Util.NetUtils.DownloadStatus.Error:
                        State = UpdateStatues.DownloadTimeOut;
                        break;
                }
            };
            helper.DownloadCompletedHandle += (p) =>
            {
                State = UpdateStatues.DownloadComplete;
            };
            helper.DownloadProgressHandle += (got, total, speed) =>
            {
                DownloadSpeed = speed;
                DownloadTotalSize = total;
                DownloadSize = got;
                // The progress stays a 0–1 fraction, and a zero total is skipped to avoid dividing
                // by zero.
                if (total != 0)
                {
                    DownloadProgressValue = Convert.ToDouble(got) / Convert.ToDouble(total);
                }
            };
        }
        UpgradeHelper helper=null;
        public UpdateViewModel()
        {
            InitDownloader();
        }
        private UpdateStatues state;
        public UpdateStatues State
        {
            get { return state; }
            set
            {
                if(state!=value)
                {
                    state = value;
                    RaisePropertyChanged("State");
                }
            }
        }
        private string newVersionNotifyText;
        public string NewVersionNotifyText
        {
            get { return newVersionNotifyText; }
            set
            {
                newVersionNotifyText = value;
                RaisePropertyChanged("NewVersionNotifyText");
            }
        }
        private double downloadSpeed;
        public double DownloadSpeed
        {
            get { return downloadSpeed; }
            set
            {
                downloadSpeed = value;
                RaisePropertyChanged("DownloadSpeed");
            }
        }
        private double downloadTotalSize;
        public double DownloadTotalSize
        {
            get { return downloadTotalSize; }
            set
            {
                downloadTotalSize = value;
                RaisePropertyChanged("DownloadTotalSize");
            }
        }
        private double downloadSize;
        public double DownloadSize
        {
            get { return downloadSize; }
            set
            {
                downloadSize = value;
                RaisePropertyChanged("DownloadSize");
            }
        }
        private double downloadProgressValue;
        public double DownloadProgressValue
        {
            get { return downloadProgressValue; }
            set
            {
                downloadProgressValue = value;
                RaisePropertyChanged("DownloadProgressValue");
            }
        }
        public RelayCommand CheckVersionCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    State = UpdateStatues.Checking;
                    // The version check runs on a background task, so State and the notice text
                    // are set off the UI thread.
                    Task.Factory.StartNew(()=>
                    {
                        if(helper.HasNewVersion("http://updates.example/downloads/TunesCare.txt", ConfigManager.GetInstance().AppConfig.VersionInfo.Version))
                        {
                            State = UpdateStatues.HasNewVersion;
                            // The notice shows the helper's new version next to the configured
                            // current version.
                            NewVersionNotifyText = string.Format("TunesCare {0} is now available - you have {1}. Would you like to download it now?", helper.NewVersion, ConfigManager.GetInstance().AppConfig.VersionInfo.Version);
                        }
                        else
                        {
                            State = UpdateStatues.NoNewVersion;
                        }
                    });
                }, null);
            }
        }
        public RelayCommand DownloadCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Each download starts with a newly built helper, replacing the one used for
                    // the version check.
                    InitDownloader();
                    State = UpdateStatues.Downloading;
                    helper.BeginDownload();
                }, null);
            }
        }
        public RelayCommand PauseDownloadCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Pausing sets State to CancelDownload; ResumeDownloadCommand returns it to
                    // Downloading.
                    State = UpdateStatues.CancelDownload;
                    helper.Pause();
                }, null);
            }
        }
        public RelayCommand StopDownloadCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Stopping resets the size and progress values but leaves State unchanged.
                    helper.Stop();
                    DownloadTotalSize = 0;
                    DownloadProgressValue = 0;
                    DownloadSize = 0;
                }, null);
            }
        }
        public RelayCommand ResumeDownloadCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    State = UpdateStatues.Downloading;
                    helper.Resume();
                }, null);
            }
        }
    }
}
