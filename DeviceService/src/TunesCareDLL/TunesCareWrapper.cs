using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Peldabex.Util.NetUtils;

namespace TunesCareDLL
{
    /// <summary>
    /// Downloads the iTunes installer and installs its packages. The address is the environment
    /// variable ITUNES_DOWNLOAD_URL, else Apple's public iTunes download address.
    /// </summary>
    public static class TunesCareWrapper
    {
        private const string DefaultDownloadUrl = "https://www.apple.com/itunes/download/win64";

        private static UpgradeHelper downloader;

        private static string DownloadUrl
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("ITUNES_DOWNLOAD_URL");
                return string.IsNullOrEmpty(url) ? DefaultDownloadUrl : url;
            }
        }

        /// <summary>
        /// Downloads into file, going on from what it already holds, and returns once complete
        /// (0) or failed (non-zero); while paused it waits. A download still running is paused
        /// first. The call with got == total comes once the file is whole and closed.
        /// </summary>
        public static int DownloadItunes(string file, ProgressCallBack callBack)
        {
            PauseDownloadItunes();
            UpgradeHelper helper = new UpgradeHelper(DownloadUrl);
            helper.FileName = file;
            ManualResetEventSlim finished = new ManualResetEventSlim();
            helper.DownloadProgressHandle += (got, total, speed) =>
            {
                if (got != total)
                {
                    callBack(got, total);
                }
            };
            helper.StatusChangedHandle += status =>
            {
                if (status == DownloadStatus.Completed)
                {
                    long length = new FileInfo(file).Length;
                    callBack(length, length);
                }
                if (status == DownloadStatus.Completed || status == DownloadStatus.Error || status == DownloadStatus.Stopped)
                {
                    finished.Set();
                }
            };
            downloader = helper;
            helper.Resume();
            finished.Wait();
            return helper.Status == DownloadStatus.Completed ? 0 : -1;
        }

        /// <summary>
        /// Stops the download; the part received is kept.
        /// </summary>
        public static void PauseDownloadItunes()
        {
            downloader?.Pause();
        }

        /// <summary>
        /// Goes on from what the file holds, also after a download that ended in an error.
        /// </summary>
        public static void ResumeDownloadItunes()
        {
            downloader?.Resume();
        }

        public static DwonloadStatus GetDownloadState()
        {
            switch (downloader?.Status)
            {
                case DownloadStatus.Downloading:
                    return DwonloadStatus.Downloading;
                case DownloadStatus.Paused:
                case DownloadStatus.Error:
                    return DwonloadStatus.Paused;
                case DownloadStatus.Completed:
                    return DwonloadStatus.Complete;
                default:
                    return DwonloadStatus.None;
            }
        }

        /// <summary>
        /// Unpacks the installer's packages into extractDir and installs each with Windows
        /// Installer, iTunes itself last; 0 once all are installed.
        /// </summary>
        public static int InstallItunes(string file, string extractDir, InstallCallBack callBack)
        {
            try
            {
                Directory.CreateDirectory(extractDir);
                if (Run(file, "/extract \"" + extractDir + "\"") != 0)
                {
                    return -1;
                }
                List<string> packages = Directory.GetFiles(extractDir, "*.msi")
                    .OrderBy(p => Path.GetFileName(p).StartsWith("iTunes", StringComparison.OrdinalIgnoreCase))
                    .ThenBy(p => p, StringComparer.OrdinalIgnoreCase)
                    .ToList();
                if (packages.Count == 0)
                {
                    return -1;
                }
                foreach (string package in packages)
                {
                    string name = Path.GetFileNameWithoutExtension(package);
                    callBack(packages.Count, name, 0, 100);
                    int exitCode = Run("msiexec.exe", "/i \"" + package + "\" /qn /norestart");
                    // 3010: installed, a restart is needed.
                    if (exitCode != 0 && exitCode != 3010)
                    {
                        return exitCode;
                    }
                    callBack(packages.Count, name, 100, 100);
                }
                return 0;
            }
            catch (Exception)
            {
                // The installer or Windows Installer could not be started.
                return -1;
            }
        }

        private static int Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments);
            start.UseShellExecute = false;
            start.CreateNoWindow = true;
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
