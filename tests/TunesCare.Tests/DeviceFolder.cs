using System;
using System.Collections.Concurrent;
using System.IO;
using Xunit;

// The device and web log stand-ins read process-wide environment variables.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TunesCare.Tests
{
    /// <summary>
    /// A temporary devices folder for the device stand-in, named by DEVICESERVICE_DEVICES.
    /// </summary>
    public sealed class DeviceFolder : IDisposable
    {
        public DeviceFolder()
        {
            Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("DEVICESERVICE_DEVICES", Root);
        }

        public string Root { get; }

        /// <summary>
        /// Connects a device whose iTunes library database exists.
        /// </summary>
        public string Add(string name, params string[] iniLines)
        {
            // Made aside and moved in whole, so the stand-in never sees half a device.
            string made = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string library = Path.Combine(made, "Media", "iTunes_Control", "iTunes");
            Directory.CreateDirectory(library);
            File.WriteAllText(Path.Combine(library, "iTunesCDB"), "library");
            File.WriteAllLines(Path.Combine(made, "device.ini"), iniLines);
            string folder = Path.Combine(Root, name);
            Directory.Move(made, folder);
            return folder;
        }

        /// <summary>
        /// Replaces a device's device.ini in one step, so the stand-in never reads half of it.
        /// </summary>
        public static void SetIni(string folder, params string[] iniLines)
        {
            string made = Path.Combine(folder, "device.new");
            File.WriteAllLines(made, iniLines);
            File.Move(made, Path.Combine(folder, "device.ini"), true);
        }

        public static T Next<T>(BlockingCollection<T> events)
        {
            Assert.True(events.TryTake(out T item, TimeSpan.FromSeconds(10)), "no event came");
            return item;
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
