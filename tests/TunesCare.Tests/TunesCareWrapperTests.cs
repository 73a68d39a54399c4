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
        [Fact]
        public void DownloadItunes_WritesTheServedBytesAndReportsProgress()
        {
            byte[] content = TestServer.Bytes(120000);
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (TestServer server = new TestServer())
            {
                Environment.SetEnvironmentVariable("ITUNES_DOWNLOAD_URL", server.Add("iTunesSetup.exe", content));
                long lastGot = 0, lastTotal = 0;

                int result = TunesCareWrapper.DownloadItunes(file, (got, total) => { lastGot = got; lastTotal = total; });

                Assert.Equal(0, result);
                Assert.Equal(DwonloadStatus.Complete, TunesCareWrapper.GetDownloadState());
                Assert.Equal(content.Length, lastGot);
                Assert.Equal(content.Length, lastTotal);
                Assert.Equal(content, File.ReadAllBytes(file));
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

                server.Gate.Reset();
                Task<int> download = Task.Run(() => TunesCareWrapper.DownloadItunes(file, (got, total) => started.Set()));
                Assert.True(started.Wait(20000));
                TunesCareWrapper.PauseDownloadItunes();

                Assert.Equal(DwonloadStatus.Paused, TunesCareWrapper.GetDownloadState());
                Assert.False(download.Wait(300));

                server.Gate.Set();
                TunesCareWrapper.ResumeDownloadItunes();

                Assert.True(download.Wait(20000));
                Assert.Equal(0, download.Result);
                Assert.Equal(content, File.ReadAllBytes(file));
            }
            File.Delete(file);
        }

        [Fact]
        public void DownloadItunes_FromAnUnreachableAddress_Fails()
        {
            Environment.SetEnvironmentVariable("ITUNES_DOWNLOAD_URL", "http://127.0.0.1:" + TestServer.FreePort() + "/iTunesSetup.exe");

            Assert.NotEqual(0, TunesCareWrapper.DownloadItunes(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), (got, total) => { }));
        }
    }
}
