/*
 * Runs TunesCareWrapper.DownloadItunes against a TestServer, whose URL is passed in through the
 * ITUNES_DOWNLOAD_URL variable, and compares the file on disk with the served bytes. Progress
 * arrives through a callback of bytes got and total, which the tests use to learn when the
 * download has started or finished. Pause and resume are exercised both by the caller and by the
 * server dropping the connection halfway.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using TunesCareDLL;
using Xunit;

namespace TunesCare.Tests
{
    public class TunesCareWrapperTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DownloadItunes_CallsWithGotEqualToTotalOnTheWholeClosedFile(bool noLength)
        {
            // 120000 bytes span 15 server chunks of 8192, and the theory covers both a reply with
            // a known length and a chunked reply with none.
            byte[] content = TestServer.Bytes(120000);
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (TestServer server = new TestServer { NoLength = noLength })
            {
                Environment.SetEnvironmentVariable("ITUNES_DOWNLOAD_URL", server.Add("iTunesSetup.exe", content));
                byte[] atThatCall = null;

                int result = TunesCareWrapper.DownloadItunes(file, (got, total) =>
                {
                    if (got == total)
                    {
                        // A FileShare.None open succeeds only if no other handle is open, so
                        // reading here shows the file is already closed and whole when got equals
                        // total.
                        using (FileStream whole = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
                        {
                            atThatCall = new byte[whole.Length];
                            whole.ReadExactly(atThatCall);
                        }
                    }
                });

                Assert.Equal(0, result);
                Assert.Equal(DwonloadStatus.Complete, TunesCareWrapper.GetDownloadState());
                Assert.Equal(content, atThatCall);
            }
            File.Delete(file);
        }

        [Fact]
        public void DownloadItunes_PausedAndResumed_EndsWithTheSameBytes()
        {
            byte[] content = TestServer.Bytes(300000);
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (TestServer server = new TestServer())
            {
                Environment.SetEnvironmentVariable("ITUNES_DOWNLOAD_URL", server.Add("iTunesSetup.exe", content));
                ManualResetEventSlim started = new ManualResetEventSlim();

                // The Gate is reset first so the server stalls after the first half, which keeps
                // the download running when it is paused.
                server.Gate.Reset();
                Task<int> download = Task.Run(() => TunesCareWrapper.DownloadItunes(file, (got, total) => started.Set()));
                // started is set by the first progress callback, which shows bytes are flowing
                // before the pause.
                Assert.True(started.Wait(20000));
                TunesCareWrapper.PauseDownloadItunes();

                Assert.Equal(DwonloadStatus.Paused, TunesCareWrapper.GetDownloadState());
                Assert.False(download.Wait(300));

                // The Gate is released before resuming so the server can send the rest, whether to
                // the held response or to a new request.
                server.Gate.Set();
                TunesCareWrapper.ResumeDownloadItunes();

                Assert.True(download.Wait(20000));
                Assert.Equal(0, download.Result);
                Assert.Equal(content, File.ReadAllBytes(file));
            }
            File.Delete(file);
        }

        [Fact]
        public void DownloadItunes_BrokenOff_ReportsPausedAndResumesToTheWholeFile()
        {
            byte[] content = TestServer.Bytes(300000);
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (TestServer server = new TestServer { BreakOff = true })
            {
                Environment.SetEnvironmentVariable("ITUNES_DOWNLOAD_URL", server.Add("iTunesSetup.exe", content));
                ManualResetEventSlim whole = new ManualResetEventSlim();

                // With BreakOff set, the server aborts at the halfway chunk, so the call returns
                // non-zero and leaves the download Paused.
                Assert.NotEqual(0, TunesCareWrapper.DownloadItunes(file, (got, total) => { if (got == total) whole.Set(); }));
                Assert.Equal(DwonloadStatus.Paused, TunesCareWrapper.GetDownloadState());

                server.BreakOff = false;
                TunesCareWrapper.ResumeDownloadItunes();

                Assert.True(whole.Wait(20000));
                Assert.Equal(content, File.ReadAllBytes(file));
            }
            File.Delete(file);
        }

        [Fact]
        public void DownloadItunes_FromAnUnreachableAddress_Fails()
        {
            // FreePort returns a port that has already been released with nothing listening on it,
            // so the connection is refused.
            Environment.SetEnvironmentVariable("ITUNES_DOWNLOAD_URL", "http://127.0.0.1:" + TestServer.FreePort() + "/iTunesSetup.exe");

            Assert.NotEqual(0, TunesCareWrapper.DownloadItunes(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), (got, total) => { }));
        }
    }
}
