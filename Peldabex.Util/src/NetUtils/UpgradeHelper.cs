/*
 * Each instance runs at most one HTTP download at a time, on a thread-pool task with its own
 * CancellationTokenSource. BeginDownload, Pause, Resume and Stop all take one lock, and cancel and
 * wait out the running transfer before starting another or changing status. The transfer appends
 * to FileName with a Range request when the file already has bytes. It reports progress and status
 * through events, raised on the transfer's thread or on the caller's. HasNewVersion stands apart
 * and compares version numbers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Peldabex.Util.NetUtils
{
    /// <summary>
    /// Paused is set only by Pause, Stopped only by Stop, and Error only by a transfer that failed
    /// without being cancelled.
    /// </summary>
    public enum DownloadStatus
    {
        None,
        Downloading,
        Paused,
        Completed,
        Stopped,
        Error
    }

    /// <summary>
    /// Checks a version file for a newer version and downloads one file over HTTP in the
    /// background; a paused download keeps its part and resumes with a range request.
    /// </summary>
    public class UpgradeHelper
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly string url;
        private readonly object sync = new object();
        private CancellationTokenSource cancel;
        /// <summary>
        /// Starts as a finished task so the first Cancel can wait on it without a null check.
        /// </summary>
        private Task transfer = Task.CompletedTask;

        public UpgradeHelper(string url)
        {
            this.url = url;
            // The default name is the URL's last path segment, so ".../download/win64" gives
            // "win64" in the temp folder. The Uri constructor throws for a relative or malformed
            // url.
            FileName = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(url).LocalPath));
        }

        /// <summary>
        /// Where the download is written; the system's temporary folder unless set.
        /// </summary>
        public string FileName { get; set; }

        public string NewVersion { get; private set; }

        public DownloadStatus Status { get; private set; }

        public event Action<DownloadStatus> StatusChangedHandle;

        /// <summary>
        /// Bytes received so far, total bytes (0 when unknown) and bytes per second.
        /// </summary>
        public event Action<long, long, double> DownloadProgressHandle;

        public event Action<string> DownloadCompletedHandle;

        /// <summary>
        /// True when the version file names a version above currentVersion; false when it does not
        /// or cannot be read.
        /// </summary>
        public bool HasNewVersion(string versionFileUrl, string currentVersion)
        {
            try
            {
                // Trimmed so a trailing newline does not make Version.Parse fail. NewVersion keeps
                // the text even when parsing below throws. Parts compare as numbers, so "1.10" is
                // above "1.9".
                NewVersion = client.GetStringAsync(versionFileUrl).GetAwaiter().GetResult().Trim();
                return Version.Parse(NewVersion) > Version.Parse(currentVersion);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts afresh, dropping what an earlier download left.
        /// </summary>
        public void BeginDownload()
        {
            lock (sync)
            {
                // Cancel waits for the old transfer to return, so it no longer holds the file open
                // when the file is deleted.
                Cancel();
                File.Delete(FileName);
                Start();
            }
        }

        public void Pause()
        {
            lock (sync)
            {
                // Only a running download pauses. A completed or failed one keeps its status.
                if (Status == DownloadStatus.Downloading)
                {
                    Cancel();
                    SetStatus(DownloadStatus.Paused);
                }
            }
        }

        /// <summary>
        /// Goes on from what is already in FileName.
        /// </summary>
        public void Resume()
        {
            lock (sync)
            {
                // Resume also restarts after Completed. It then asks for a range starting at the
                // full length, and a 416 reply completes again at once.
                if (Status != DownloadStatus.Downloading)
                {
                    Cancel();
                    Start();
                }
            }
        }

        public void Stop()
        {
            lock (sync)
            {
                Cancel();
                File.Delete(FileName);
                // Deletes the file even after Completed, so nothing downloaded is kept.
                SetStatus(DownloadStatus.Stopped);
            }
        }

        private void Cancel()
        {
            cancel?.Cancel();
            // Blocks the caller until the cancelled transfer returns, so only one transfer writes
            // FileName at a time. Transfer catches its own exceptions, so Wait does not throw.
            transfer.Wait();
        }

        private void Start()
        {
            cancel = new CancellationTokenSource();
            CancellationToken token = cancel.Token;
            // Status is Downloading before the task runs, so a Pause straight after Start sees it
            // and cancels.
            SetStatus(DownloadStatus.Downloading);
            // The token is captured for this run, so a later Start's new source does not affect
            // this transfer's checks.
            transfer = Task.Run(() => Transfer(token));
        }

        private void SetStatus(DownloadStatus status)
        {
            Status = status;
            StatusChangedHandle?.Invoke(status);
        }

        private async Task Transfer(CancellationToken token)
        {
            try
            {
                // The bytes already on disk decide whether this is a resume: 4096 bytes give a
                // Range of bytes=4096-.
                long got = File.Exists(FileName) ? new FileInfo(FileName).Length : 0;
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    if (got > 0)
                    {
                        request.Headers.Range = new RangeHeaderValue(got, null);
                    }
                    // ResponseHeadersRead returns once the headers arrive, so the body is streamed
                    // in chunks rather than held in memory whole.
                    using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
                    {
                        // The part already held is the whole file.
                        if (response.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable && got > 0)
                        {
                            DownloadProgressHandle?.Invoke(got, got, 0);
                            Complete();
                            return;
                        }
                        response.EnsureSuccessStatusCode();
                        // A 200 reply to a Range request carries the whole file, so the count
                        // restarts at 0 and the file is recreated below.
                        if (response.StatusCode != HttpStatusCode.PartialContent)
                        {
                            got = 0;
                        }
                        long? length = response.Content.Headers.ContentLength;
                        // A 206 reply's length counts only the rest: with 4096 held and 6000 sent,
                        // total is 10096. No length gives a total of 0.
                        long total = length.HasValue ? got + length.Value : 0;
                        long start = got;
                        Stopwatch watch = Stopwatch.StartNew();
                        using (Stream body = await response.Content.ReadAsStreamAsync(token))
                        using (FileStream file = new FileStream(FileName, got > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write))
                        {
                            byte[] buffer = new byte[81920];
                            int read;
                            while ((read = await body.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                            {
                                file.Write(buffer, 0, read);
                                got += read;
                                // The speed counts only this run's bytes, and the 0.001-second
                                // floor keeps the first read from dividing by zero. For example,
                                // 1048576 bytes in 0.5 s gives 2097152 bytes per second.
                                DownloadProgressHandle?.Invoke(got, total, (got - start) / Math.Max(watch.Elapsed.TotalSeconds, 0.001));
                            }
                        }
                    }
                }
                Complete();
            }
            catch (Exception)
            {
                // A pause or stop cancels the transfer and sets the status itself.
                if (!token.IsCancellationRequested)
                {
                    // An HTTP error status, a network failure or a file error all end here, and
                    // the partial file is left for a later Resume.
                    SetStatus(DownloadStatus.Error);
                }
            }
        }

        private void Complete()
        {
            // The status is set before DownloadCompletedHandle, so a handler of either event reads
            // Completed.
            SetStatus(DownloadStatus.Completed);
            DownloadCompletedHandle?.Invoke(FileName);
        }
    }
}
