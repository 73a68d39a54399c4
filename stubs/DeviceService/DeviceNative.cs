// Stand-in for the native device layer: Apple's driver and the iOS device itself, which
// DeviceService.dll calls through Module1 and reads through the DeviceInfo struct. Neither can be
// had here. It reads its devices from the folder that the environment variable
// DEVICESERVICE_DEVICES names: each subfolder is one connected device (handles 1, 2, ... in name
// order), its device.ini holds Key=Value lines (any DeviceInfo field by name, Mode= a DeviceState
// name, WiFi=true|false) and its Media folder stands for the device's media partition.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using DeviceServiceCpp;

namespace DeviceServiceCpp
{
    /// <summary>
    /// The device's details as the native layer hands them out: UTF-8 strings and numbers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct DeviceInfo
    {
        public fixed sbyte DeviceName[128];
        public fixed sbyte DeviceClass[128];
        public fixed sbyte ProductType[128];
        public fixed sbyte ProductVersion[128];
        public fixed sbyte SerialNumber[128];
        public fixed sbyte UniqueDeviceID[128];
        public fixed sbyte ModelNumber[128];
        public fixed sbyte BuildVersion[128];
        public fixed sbyte HardwareModel[128];
        public fixed sbyte BorderColor[128];
        public fixed sbyte DeviceColor[128];
        public fixed sbyte RegionInfo[128];
        public fixed sbyte CPUArchitecture[128];
        public fixed sbyte WiFiAddress[128];
        public fixed sbyte BluetoothAddress[128];
        public fixed sbyte PartitionType[128];
        public fixed sbyte FirmwareVersion[128];
        public fixed sbyte ActivationState[128];
        public fixed sbyte ActivationStateAcknowledged[128];
        public fixed sbyte BasebandVersion[128];
        public fixed sbyte BasebandBootloaderVersion[128];
        public fixed sbyte BasebandChipId[128];
        public fixed sbyte BasebandGoldCertId[128];
        public fixed sbyte IntegratedCircuitCardIdentity[128];
        public fixed sbyte InternationalMobileEquipmentIdentity[128];
        public fixed sbyte InternationalMobileSubscriberIdentity[128];
        public fixed sbyte MLBSerialNumber[128];
        public fixed sbyte MobileSubscriberCountryCode[128];
        public fixed sbyte MobileSubscriberNetworkCode[128];
        public fixed sbyte PasswordProtected[128];
        public fixed sbyte PhoneNumber[128];
        public fixed sbyte ProductionSOC[128];
        public fixed sbyte ProtocolVersion[128];
        public fixed sbyte SDIOProductInfo[128];
        public fixed sbyte SIMStatus[128];
        public fixed sbyte SoftwareBundleVersion[128];
        public fixed sbyte SupportedDeviceFamilies[128];
        public fixed sbyte SomebodySetTimeZone[128];
        public fixed sbyte TimeIntervalSince1970[128];
        public fixed sbyte TimeZone[128];
        public fixed sbyte TimeZoneOffsetFromUTC[128];
        public fixed sbyte UniqueChipID[128];
        public fixed sbyte Uses24HourClock[128];
        public fixed sbyte iTunesHasConnected[128];
        public long CurrentBatteryCapacity;
        public long FullChargeCapacity;
        public long DesignChargeCapacity;
        public long TotalDiskCapacity;
        public long TotalDataCapacity;
        public long TotalDataAvailable;
        public long TotalSystemCapacity;
        public long TotalSystemAvailable;
        public int BatteryIsCharging;
        public long ECID;
    }
}

internal static unsafe partial class Module1
{
    private sealed class Device
    {
        public int Handle;
        public string Folder;
        public DeviceInfo* Info;
    }

    private static readonly object devicesLock = new object();
    private static readonly Dictionary<string, Device> devices = new Dictionary<string, Device>();
    private static string devicesRoot;
    private static int listenGeneration;

    /// <summary>
    /// 0 when the devices folder exists; -1 as without Apple's driver.
    /// </summary>
    public static int modification_init()
    {
        lock (devicesLock)
        {
            Interlocked.Increment(ref listenGeneration);
            devices.Clear();
            string root = Environment.GetEnvironmentVariable("DEVICESERVICE_DEVICES");
            devicesRoot = !string.IsNullOrEmpty(root) && Directory.Exists(root) ? root : null;
            return devicesRoot != null ? 0 : -1;
        }
    }

    /// <summary>
    /// Reports every device's mode to callback, then each change about once a second, until
    /// listening starts again.
    /// </summary>
    public static int StartListenDevice(DelegateMode_callback_t callback)
    {
        if (devicesRoot == null)
        {
            return -1;
        }
        int generation = Interlocked.Increment(ref listenGeneration);
        Thread listener = new Thread(() =>
        {
            Dictionary<int, DeviceState> seen = new Dictionary<int, DeviceState>();
            while (generation == listenGeneration)
            {
                List<KeyValuePair<int, DeviceState>> changes;
                try
                {
                    changes = Scan(seen);
                }
                catch (IOException)
                {
                    // A device folder changed while it was read: look again next round.
                    changes = new List<KeyValuePair<int, DeviceState>>();
                }
                foreach (KeyValuePair<int, DeviceState> change in changes)
                {
                    callback(change.Key, (int)change.Value);
                }
                Thread.Sleep(1000);
            }
        });
        listener.IsBackground = true;
        listener.Start();
        return 0;
    }

    public static DeviceInfo* GetDeviceInfo(int handle)
    {
        lock (devicesLock)
        {
            Device device = devices.Values.FirstOrDefault(d => d.Handle == handle);
            return device != null ? device.Info : null;
        }
    }

    public static bool IsWiFiConnect(int handle)
    {
        Dictionary<string, string> ini = ReadIni(handle);
        return ini != null && ini.TryGetValue("WiFi", out string wifi) && bool.Parse(wifi);
    }

    public static int intorecovery(int handle)
    {
        return WriteMode(handle, DeviceState.ENUM_DEVICE_STATE_RECOVERY);
    }

    public static int outrecovery(int handle)
    {
        return WriteMode(handle, DeviceState.ENUM_DEVICE_STATE_NORMAL);
    }

    public static ulong GetRecoveryModeECID(int handle)
    {
        return EcidIn(handle, DeviceState.ENUM_DEVICE_STATE_RECOVERY);
    }

    public static ulong GetDFUModeECID(int handle)
    {
        return EcidIn(handle, DeviceState.ENUM_DEVICE_STATE_DFU);
    }

    /// <summary>
    /// Removes a file from the device's media partition: 0 when removed, -1 otherwise.
    /// </summary>
    public static int DeleteDeviceFile(int handle, char* path)
    {
        string folder = ConnectedFolder(handle);
        if (folder == null)
        {
            return -1;
        }
        string file = Path.Combine(folder, "Media", new string(path).TrimStart('/'));
        if (!File.Exists(file))
        {
            return -1;
        }
        File.Delete(file);
        return 0;
    }

    private static List<KeyValuePair<int, DeviceState>> Scan(Dictionary<int, DeviceState> seen)
    {
        List<KeyValuePair<int, DeviceState>> changes = new List<KeyValuePair<int, DeviceState>>();
        lock (devicesLock)
        {
            HashSet<int> present = new HashSet<int>();
            string[] folders = Directory.Exists(devicesRoot) ? Directory.GetDirectories(devicesRoot) : new string[0];
            foreach (string folder in folders.OrderBy(f => f, StringComparer.Ordinal))
            {
                string name = Path.GetFileName(folder);
                if (!devices.TryGetValue(name, out Device device))
                {
                    device = new Device { Handle = devices.Count + 1, Folder = folder, Info = (DeviceInfo*)NativeMemory.AllocZeroed((nuint)sizeof(DeviceInfo)) };
                    devices.Add(name, device);
                }
                Dictionary<string, string> ini = ReadIni(folder);
                FillInfo(device.Info, ini);
                DeviceState mode = ModeOf(ini);
                present.Add(device.Handle);
                if (!seen.TryGetValue(device.Handle, out DeviceState last) || last != mode)
                {
                    seen[device.Handle] = mode;
                    changes.Add(new KeyValuePair<int, DeviceState>(device.Handle, mode));
                }
            }
            foreach (int handle in seen.Keys.Where(h => !present.Contains(h)).ToList())
            {
                seen.Remove(handle);
                changes.Add(new KeyValuePair<int, DeviceState>(handle, DeviceState.ENUM_DEVICR_STATE_NO_CONNECT));
            }
        }
        return changes;
    }

    private static void FillInfo(DeviceInfo* info, Dictionary<string, string> ini)
    {
        foreach (KeyValuePair<string, string> line in ini)
        {
            FieldInfo field = typeof(DeviceInfo).GetField(line.Key);
            if (field == null)
            {
                continue;
            }
            byte* at = (byte*)info + (long)Marshal.OffsetOf<DeviceInfo>(line.Key);
            FixedBufferAttribute buffer = field.GetCustomAttribute<FixedBufferAttribute>();
            if (buffer != null)
            {
                byte[] text = Encoding.UTF8.GetBytes(line.Value);
                int length = Math.Min(text.Length, buffer.Length - 1);
                Marshal.Copy(text, 0, (IntPtr)at, length);
                at[length] = 0;
            }
            else if (field.FieldType == typeof(int))
            {
                *(int*)at = int.Parse(line.Value);
            }
            else
            {
                *(long*)at = unchecked((long)ulong.Parse(line.Value));
            }
        }
    }

    private static DeviceState ModeOf(Dictionary<string, string> ini)
    {
        return ini.TryGetValue("Mode", out string mode) ? Enum.Parse<DeviceState>(mode) : DeviceState.ENUM_DEVICE_STATE_NORMAL;
    }

    private static ulong EcidIn(int handle, DeviceState mode)
    {
        Dictionary<string, string> ini = ReadIni(handle);
        return ini != null && ModeOf(ini) == mode && ini.TryGetValue("ECID", out string ecid) ? ulong.Parse(ecid) : 0;
    }

    private static int WriteMode(int handle, DeviceState mode)
    {
        lock (devicesLock)
        {
            string folder = ConnectedFolder(handle);
            if (folder == null)
            {
                return -1;
            }
            string file = Path.Combine(folder, "device.ini");
            List<string> lines = File.ReadAllLines(file).Where(l => !l.StartsWith("Mode=")).ToList();
            lines.Add("Mode=" + mode);
            File.WriteAllLines(file, lines);
            return 0;
        }
    }

    private static string ConnectedFolder(int handle)
    {
        lock (devicesLock)
        {
            Device device = devices.Values.FirstOrDefault(d => d.Handle == handle);
            return device != null && Directory.Exists(device.Folder) ? device.Folder : null;
        }
    }

    private static Dictionary<string, string> ReadIni(int handle)
    {
        string folder = ConnectedFolder(handle);
        return folder != null ? ReadIni(folder) : null;
    }

    private static Dictionary<string, string> ReadIni(string folder)
    {
        Dictionary<string, string> ini = new Dictionary<string, string>();
        string file = Path.Combine(folder, "device.ini");
        if (File.Exists(file))
        {
            foreach (string line in File.ReadAllLines(file))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    ini[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        }
        return ini;
    }
}
