/*
 * Defines the device states, the handler type for mode-change events, and the contract an
 * IDeviceService implementation offers: connecting, reading device info, recovery-mode entry and
 * exit, and reporting the current mode.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace DeviceServiceCpp
{ 
    public enum DeviceState : int
    { 
	    /// <summary>
	    /// DeviceModeChangedArgs uses this value as its default mode.
	    /// </summary>
	    ENUM_DEVICE_STATE_NONE = -1,
	    ENUM_DEVICE_STATE_NORMAL = 1,
	    ENUM_DEVICR_STATE_NO_CONNECT = 2,
	    ENUM_DEVICE_STATE_DFU = 3,
	    ENUM_DEVICE_STATE_NOT_DFU = 4,
	    ENUM_DEVICE_STATE_RECOVERY = 5,
	    ENUM_DEVICE_STATE_NOT_RECOVERY = 6,	
        ENUM_DEVICE_STATE_TRUST = 44,
        ENUM_DEVICE_STATE_NOT_TRUST = 55,
	    ENUM_DEVICE_STATE_RESTART_NOT_UNLOCK = 88
    }

    /// <summary>
    /// Handlers receive the sender and a DeviceModeChangedArgs carrying mode, handle and device.
    /// </summary>
    public delegate void DeviceModeChangedEventHander(object sender, DeviceModeChangedArgs arg);

    public interface IDeviceService
    {
        int ConnectDevice();

        int GetDeviceInfo();

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsUnlock();

        [return: MarshalAs(UnmanagedType.U1)]
        bool WiFiConnect(object device);

        int IntoRecovery();

        int OutRecovery();

        DeviceState GetCurrentMode();

        event DeviceModeChangedEventHander DeviceModeChangedEvent;

        void OnDeviceModeChanged(object sender, EventArgs arg);        
    }
}
