/*
 * Checks the app's singleton managers against the shipped config.xml and language files beside the
 * tests, and against the event stream that DeviceManager raises. The tests share those singletons,
 * so state set in one, such as the loaded config or the current language, is seen by the others.
 * For that reason the language test puts LCID 1033 back at its end, and the log test reads the
 * current LCID instead of assuming one.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using Peldabex.Util;
using TunesCare.Helper;
using TunesCare.Managers;
using WebLogWrapper;
using Xunit;

namespace TunesCare.Tests
{
    public class ConfigManagerTests
    {
        [Fact]
        public void WrittenConfig_IsReadBack_AndIsTheShippedOne()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // WriteConfig writes to a fresh temporary name, and the last assertion requires that
            // text to equal the shipped config.xml exactly.
            ConfigManager.GetInstance().WriteConfig(file);

            ConfigManager.GetInstance().ReadConfig(file);

            ConfigInfo config = ConfigManager.GetInstance().AppConfig;
            Assert.Equal(101, config.SiteInfo.SiteID);
            Assert.Equal(1033, config.SiteInfo.LanguageInfo.LCID);
            Assert.Equal("https://social.example/product/", config.SiteInfo.FaceBookURL);
            Assert.Equal("1.0.0.0", config.VersionInfo.Version);
            Assert.Equal(21, config.VersionInfo.ProductID);
            Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "config.xml")), File.ReadAllText(file));
            File.Delete(file);
        }

        [Fact]
        public void ReadConfig_OfAMissingFile_Throws()
        {
            Assert.Throws<FileNotFoundException>(() => ConfigManager.GetInstance().ReadConfig(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
        }
    }

    public class LanguageHelperTests
    {
        [Fact]
        public void Strings_AreInTheCurrentLanguage_UntilItChanges()
        {
            // The assertions below start from en-US (LCID 1033), so the UI culture is set to it
            // before the helper is fetched and loaded.
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            LanguageHelper languages = LanguageHelper.GetInstance();

            languages.LoadLanguageFile(AppDomain.CurrentDomain.BaseDirectory + "Languages");

            // Two language files are expected, listed in this order by culture name.
            Assert.Equal(new[] { "de-DE", "en-US" }, languages.LanguageInfos.ConvertAll(l => l.Culture.Name));
            Assert.Equal(1033, languages.GetCurrentLCID());
            Assert.Equal("iTunes will restart in {0} seconds.", languages.GetString("page_repair_restart"));

            languages.ChangeLanguage(CultureInfo.GetCultureInfo("de-DE").LCID);

            Assert.Equal(1031, languages.GetCurrentLCID());
            Assert.Equal("iTunes startet in {0} Sekunden neu.", languages.GetString("page_repair_restart"));
            // A key that has no string comes back unchanged.
            Assert.Equal("no_such_key", languages.GetString("no_such_key"));
            // Restores English for the other tests that share this singleton.
            languages.ChangeLanguage(1033);
        }
    }

    public class DeviceManagerTests
    {
        [Fact]
        public void DeviceStates_FollowTheDevice()
        {
            using (DeviceFolder devices = new DeviceFolder())
            {
                string folder = devices.Add("a", "DeviceName=Anna's iPhone", "ActivationState=Activated");
                BlockingCollection<Tuple<object, DeviceModeEventArg>> events = new BlockingCollection<Tuple<object, DeviceModeEventArg>>();
                DeviceManager manager = DeviceManager.GetInstance();
                Assert.True(manager.IsDeviceInit());
                // The handler is subscribed before ConnectDevice so the first Connected event is
                // not missed. Events are queued in a BlockingCollection, so the test thread can
                // take them in order with Next.
                manager.DeviceModePropertyChanged += (sender, e) => events.Add(Tuple.Create(sender, e));

                manager.ConnectDevice();

                Tuple<object, DeviceModeEventArg> connected = DeviceFolder.Next(events);
                Assert.Equal(DeviceService.DeviceState.Connected, connected.Item2.State);
                Assert.Equal("Anna's iPhone", ((DeviceInfo)connected.Item1).DeviceName);
                Assert.Same(connected.Item1, manager.CurrentDevice);
                // With a device connected, UpdateCDBFile returns 0, yet no iTunesCDB file appears
                // under the device folder.
                Assert.Equal(0, manager.UpdateCDBFile());
                Assert.False(File.Exists(Path.Combine(folder, "Media", "iTunes_Control", "iTunes", "iTunesCDB")));

                // Each change to the device folder below is matched with the next event. Not
                // trusted gives InItunesMode, and unactivated but trusted gives
                // Connected_NeedActivate.
                DeviceFolder.SetIni(folder, "DeviceName=Anna's iPhone", "Mode=ENUM_DEVICE_STATE_NOT_TRUST");
                Assert.Equal(DeviceService.DeviceState.InItunesMode, DeviceFolder.Next(events).Item2.State);

                DeviceFolder.SetIni(folder, "DeviceName=Anna's iPhone", "ActivationState=Unactivated", "Mode=ENUM_DEVICE_STATE_TRUST");
                Assert.Equal(DeviceService.DeviceState.Connected_NeedActivate, DeviceFolder.Next(events).Item2.State);

                // Removing the folder reports state None and leaves CurrentDevice in state None
                // rather than null; UpdateCDBFile then returns -1.
                Directory.Delete(folder, true);
                Tuple<object, DeviceModeEventArg> removed = DeviceFolder.Next(events);
                Assert.Equal(DeviceService.DeviceState.None, removed.Item2.State);
                Assert.Equal(DeviceService.DeviceState.None, manager.CurrentDevice.State);
                Assert.Equal(-1, manager.UpdateCDBFile());
            }
        }
    }

    public class LogHelperTests
    {
        [Fact]
        public void WebLog_StoresEachRecordWithTheConfiguredProduct()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The variable is set before any record is written, so the lines land in this
            // temporary file.
            Environment.SetEnvironmentVariable("WEBLOG_FILE", file);
            ConfigManager.GetInstance().ReadConfig(Path.Combine(AppContext.BaseDirectory, "config.xml"));

            LogHelper.GetInstance().WriteWebLog(UserOperation.USER_OPERATION_STARTUP);
            LogHelper.GetInstance().WriteWebLog(UserOperation.USER_OPERATION_EXIT);

            int language = LanguageHelper.GetInstance().GetCurrentLCID();
            // Each call writes one tab-separated line: the operation code (10201 for startup,
            // 10202 for exit), then product, LCID, site and version, then a trailing tab. Under
            // en-US the first line holds 10201, 21, 1033, 101 and 1.0.0.0.
            Assert.Equal(new[]
            {
                "10201\t21\t" + language + "\t101\t1.0.0.0\t",
                "10202\t21\t" + language + "\t101\t1.0.0.0\t"
            }, File.ReadAllLines(file));
            File.Delete(file);
        }

        [Fact]
        public void WebLogWrapper_DisposedTwice_ReleasesTheNativeLogOnce()
        {
            // The true argument lets Activator use a non-public constructor.
            CWebLogWrapper webLog = (CWebLogWrapper)Activator.CreateInstance(typeof(CWebLogWrapper), true);

            webLog.Dispose();
            webLog.Dispose();

            // A second Dispose must not throw, and afterwards the wrapper reports itself as not
            // initialised.
            Assert.False(webLog.IsInit());
        }
    }
}
