/*
 * Wraps a native iOS device service in a lazily created singleton and turns its mode-change
 * callbacks into DeviceInfo objects and a managed event. The constructor gets the service from
 * DeviceServiceFactory, records whether it is the DeviceServiceReiBoot instance, and subscribes to
 * mode changes before any ConnectDevice call can go through this manager. Each change replaces
 * CurrentDevice first and then raises DeviceModePropertyChanged with that DeviceInfo as sender.
 * CurrentDevice stays null until the first change arrives.
 */
namespace TunesCare.Managers
{
    using TunesCare.Helper;
    using System;
    using System.Windows;
    using DeviceServiceCpp;
    using Peldabex.Util;

    /// <summary>
    /// page_main reads State from this argument and takes the event sender as the DeviceInfo.
    /// </summary>
    public class DeviceModeEventArg:EventArgs
    {
        public DeviceService.DeviceState State { get; set; }
        public DeviceModeEventArg(DeviceService.DeviceState state)
        {
            this.State = state;
        }
    }

    /// <summary>
    /// page_main shows DeviceName and compares State with Connected and Connected_NeedActivate.
    /// </summary>
    public class DeviceInfo
    {
        public int DeviceHandle { get; set; }
        public string DeviceName { get; set; }
        public string DeviceType { get; set; }
        public string OSVersion { get; set; }
        public string ProductVersion { get; set; }
        public DeviceService.DeviceState State { get; set; }
    }

    /// <summary>
    /// The iOS device service that DeviceServiceFactory creates, and the state of the device that
    /// changed last.
    /// </summary>
    public class DeviceManager
    {
        private static readonly object _lock = new object();
        private static DeviceManager Instance;
        private readonly IDeviceService service;
        private readonly bool isDeviceInit;

        private DeviceManager()
        {
            // The service is requested by the type name of DeviceServiceReiBoot, the same class
            // UpdateCDBFile casts to.
            service = new DeviceServiceFactory().GetInstance("DeviceServiceCpp.DeviceServiceReiBoot");
            // Reference comparison: true only when the factory returned the very object held by
            // DeviceServiceReiBoot.Instance.
            isDeviceInit = DeviceServiceReiBoot.Instance == service;
            // Subscribed once for the life of the singleton and never removed.
            service.DeviceModeChangedEvent += this.Service_DeviceModeChangedEvent;
        }

        public static DeviceManager GetInstance()
        {
            if (Instance == null)
            {
                lock (_lock)
                {
                    // The second check inside the lock stops two racing threads from each building
                    // a manager, which would also subscribe to the service twice.
                    if (Instance == null)
                    {
                        Instance = new DeviceManager();
                    }
                }
            }
            return Instance;
        }

        /// <summary>
        /// Raised with the DeviceInfo as sender.
        /// </summary>
        public event EventHandler<DeviceModeEventArg> DeviceModePropertyChanged;

        public DeviceInfo CurrentDevice { get; private set; }

        /// <summary>
        /// Whether the native device layer started.
        /// </summary>
        public bool IsDeviceInit()
        {
            return isDeviceInit;
        }

        public int ConnectDevice()
        {
            return service.ConnectDevice();
        }

        /// <summary>
        /// Removes the current device's iTunes library database: 0 when done.
        /// </summary>
        public int UpdateCDBFile()
        {
            // The cast throws InvalidCastException unless the factory returned a
            // DeviceServiceReiBoot.
            return ((DeviceServiceReiBoot)service).UpdateiTunesCDBFile();
        }

        private void Service_DeviceModeChangedEvent(object sender, DeviceModeChangedArgs arg)
        {
            DeviceInfo info = new DeviceInfo
            {
                DeviceHandle = (int)arg.DeviceHandle,
                DeviceName = arg.Device.DeviceName,
                DeviceType = arg.Device.ProductType,
                ProductVersion = arg.Device.ProductVersion,
                State = StateOf((DeviceServiceCpp.DeviceState)arg.Mode, arg.Device)
            };
            // Set before the event is raised, so a handler that reads CurrentDevice sees this same
            // update.
            CurrentDevice = info;
            // With no subscribers the null-conditional call does nothing.
            DeviceModePropertyChanged?.Invoke(info, new DeviceModeEventArg(info.State));
        }

        private static DeviceService.DeviceState StateOf(DeviceServiceCpp.DeviceState mode, DeviceInfoWrapper device)
        {
            switch (mode)
            {
                case DeviceServiceCpp.DeviceState.ENUM_DEVICE_STATE_NORMAL:
                case DeviceServiceCpp.DeviceState.ENUM_DEVICE_STATE_TRUST:
                    // NORMAL or TRUST with ActivationState "Unactivated" gives
                    // Connected_NeedActivate; any other activation value, null included, gives
                    // Connected.
                    return device.ActivationState == "Unactivated"
                        ? DeviceService.DeviceState.Connected_NeedActivate
                        : DeviceService.DeviceState.Connected;
                case DeviceServiceCpp.DeviceState.ENUM_DEVICE_STATE_NOT_TRUST:
                    // page_main answers InItunesMode by opening its trust dialog.
                    return DeviceService.DeviceState.InItunesMode;
                // Every other native mode becomes None, which page_main shows as disconnected.
                default:
                    return DeviceService.DeviceState.None;
            }
        }
    }
}
