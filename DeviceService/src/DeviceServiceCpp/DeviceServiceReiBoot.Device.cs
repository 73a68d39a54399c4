using System;
using System.Runtime.InteropServices;
using DeviceService;

namespace DeviceServiceCpp
{
    /// <summary>
    /// Listening for devices: the native layer reports each mode change through a callback.
    /// </summary>
    public unsafe partial class DeviceServiceReiBoot
    {
        /// <summary>
        /// Kept referenced for as long as the native side may call it.
        /// </summary>
        private DelegateMode_callback_t m_modeCallback;

        static DeviceServiceReiBoot()
        {
            m_iTunesCDBFilePath = (char*)Marshal.StringToHGlobalUni("/iTunes_Control/iTunes/iTunesCDB");
        }

        /// <summary>
        /// Starts listening; 0 when it started.
        /// </summary>
        public virtual int ConnectDevice()
        {
            this.m_modeCallback = (handle, mode) =>
            {
                ReiBootModeChangedArgs args = new ReiBootModeChangedArgs();
                args.DeviceHandle = handle;
                args.Mode = mode;
                this.OnDeviceModeChanged(this, args);
                return 0;
            };
            return Module1.StartListenDevice(this.m_modeCallback);
        }

        /// <summary>
        /// Points the current device info at the current device's native info; -1 when there is
        /// none.
        /// </summary>
        public virtual int GetDeviceInfo()
        {
            DeviceInfo* info = Module1.GetDeviceInfo(this.m_currentDeviceHandle);
            if (info == null)
            {
                return -1;
            }
            this.m_currentDeviceInfo = new DeviceInfoWrapper();
            this.m_currentDeviceInfo.deviceInfo = info;
            return 0;
        }

        /// <summary>
        /// arg must be a ReiBootModeChangedArgs. The device becomes the current one, and
        /// DeviceModeChangedEvent carries its mode, handle and info.
        /// </summary>
        public void OnDeviceModeChanged(object sender, EventArgs arg)
        {
            ReiBootModeChangedArgs reiBootArgs = (ReiBootModeChangedArgs)arg;
            this.m_currentDeviceHandle = (int)reiBootArgs.DeviceHandle;
            this.m_currentMode = (DeviceState)(int)reiBootArgs.Mode;
            this.GetDeviceInfo();

            DeviceModeChangedArgs args = new DeviceModeChangedArgs();
            args.Mode = this.m_currentMode;
            args.DeviceHandle = this.m_currentDeviceHandle;
            args.Device = this.m_currentDeviceInfo;
            // Handler exceptions are written to the console so they do not end the listener.
            try
            {
                this.raise_DeviceModeChangedEvent(sender, args);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
