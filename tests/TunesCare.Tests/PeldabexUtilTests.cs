/*
 * Tests Verify.IsEmail and UpgradeHelper's version check and downloads against TestServer, a local
 * server whose Add returns the URL of the bytes it will serve. BeginDownload returns before the
 * download ends, so the download tests wait on ManualResetEventSlim with a 20-second limit before
 * asserting.
 */
using System.IO;
using System.Threading;
using Peldabex.Util;
using Peldabex.Util.NetUtils;
using Xunit;

namespace TunesCare.Tests
{
    public class PeldabexUtilTests
    {
        [Theory]
        [InlineData("user@example.com", true)]
        [InlineData("user.example.com", false)]
        [InlineData("user@example", false)]
        [InlineData("user name@example.com", false)]
        [InlineData(null, false)]
        public void IsEmail_AcceptsOnlyAddresses(string text, bool expected)
        {
            // No @, no dot after the @, a space, and null are all expected to give false, null
            // without throwing.
            Assert.Equal(expected, Verify.IsEmail(text));
        }

        [Fact]
        public void HasNewVersion_ComparesWithTheVersionFile()
        {
            using (TestServer server = new TestServer())
            {
                string versionFile = server.Add("TunesCare.txt", System.Text.Encoding.UTF8.GetBytes("1.2.0.0\r\n"));
                UpgradeHelper helper = new UpgradeHelper(server.Prefix + "setup.exe");

                Assert.True(helper.HasNewVersion(versionFile, "1.0.0.0"));
                Assert.Equal("1.2.0.0", helper.NewVersion);
                Assert.False(helper.HasNewVersion(versionFile, "1.2.0.0"));
            }
            // A port with nothing listening, so the request fails; HasNewVersion is expected to
            // return false rather than throw.
            UpgradeHelper offline = new UpgradeHelper("http://127.0.0.1:" + TestServer.FreePort() + "/setup.exe");
            Assert.False(offline.HasNewVersion("http://127.0.0.1:" + TestServer.FreePort() + "/TunesCare.txt", "1.0.0.0"));
        }

        [Fact]
        public void Download_ReportsProgressAndCompletesWithTheServedBytes()
        {
            byte[] content = TestServer.Bytes(100000);
            using (TestServer server = new TestServer())
            {
                UpgradeHelper helper = new UpgradeHelper(server.Add("setup.exe", content));
                helper.FileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                long lastGot = 0, lastTotal = 0;
                string completed = null;
                ManualResetEventSlim done = new ManualResetEventSlim();
                helper.DownloadProgressHandle += (got, total, speed) => { lastGot = got; lastTotal = total; };
                helper.DownloadCompletedHandle += file => { completed = file; done.Set(); };

                helper.BeginDownload();

                Assert.True(done.Wait(20000));
                Assert.Equal(DownloadStatus.Completed, helper.Status);
                Assert.Equal(helper.FileName, completed);
                // The last progress call must report the whole body, got and total both 100000.
                Assert.Equal(content.Length, lastGot);
                Assert.Equal(content.Length, lastTotal);
                Assert.Equal(content, File.ReadAllBytes(helper.FileName));
                File.Delete(helper.FileName);
            }
        }

        [Fact]
        public void Download_PausedThenResumed_EndsWithTheSameBytes()
        {
            byte[] content = TestServer.Bytes(300000);
            using (TestServer server = new TestServer())
            {
                UpgradeHelper helper = new UpgradeHelper(server.Add("setup.exe", content));
                helper.FileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                ManualResetEventSlim started = new ManualResetEventSlim();
                ManualResetEventSlim done = new ManualResetEventSlim();
                helper.DownloadProgressHandle += (got, total, speed) => started.Set();
                helper.DownloadCompletedHandle += file => done.Set();

                // The gate stays reset from before BeginDownload until just before Resume, so
                // Pause finds part of the file on disk, as the InRange check requires.
                server.Gate.Reset();
                helper.BeginDownload();
                Assert.True(started.Wait(20000));
                helper.Pause();
                long kept = new FileInfo(helper.FileName).Length;

                Assert.Equal(DownloadStatus.Paused, helper.Status);
                // Between 1 and 299999 bytes: some of the file, but not all.
                Assert.InRange(kept, 1, content.Length - 1);

                server.Gate.Set();
                helper.Resume();

                Assert.True(done.Wait(20000));
                Assert.Equal(content, File.ReadAllBytes(helper.FileName));
                // Resume is expected to ask only for the missing tail: with 65536 bytes kept the
                // request carries bytes=65536-.
                Assert.Contains("bytes=" + kept + "-", server.Ranges);
                File.Delete(helper.FileName);
            }
        }
    }
}
