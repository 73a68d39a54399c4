/*
 * Wraps native device routines exposed through Module1 behind IDeviceService. The constructor runs
 * native initialization and publishes itself through the static Instance only on success. The
 * recovery-mode, ECID and iTunesCDB deletion calls then act on the stored current device handle.
 * Mode-change subscribers live in one multicast delegate that the protected raise method invokes.
 */
using DeviceServiceCpp;
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace DeviceServiceCpp
{
    /// <summary>
    /// This class is a wrapper of DeviceService.dll wrote in cpp.
    /// </summary>
    public unsafe partial class DeviceServiceReiBoot : IDeviceService
    {
        /// <summary>
        /// Holds the last constructed instance whose native initialization succeeded; a later
        /// construction that fails resets it to null.
        /// </summary>
        public static DeviceServiceReiBoot Instance;

        /// <summary>
        /// Static raw pointer shared by all instances and not tracked by the garbage collector, so
        /// the text it points to must stay valid and fixed whenever UpdateiTunesCDBFile runs.
        /// </summary>
        public static unsafe char* m_iTunesCDBFilePath;

        /// <summary>
        /// Native handle passed to the recovery, ECID and file-deletion calls; 0 after a successful
        /// construction.
        /// </summary>
        private int m_currentDeviceHandle;

        private DeviceState m_currentMode;

        private DeviceInfoWrapper m_currentDeviceInfo;

        private DeviceModeChangedEventHander m_deviceModeChanged;

        #region Construction and Destruction

        public DeviceServiceReiBoot()
        {
            // On a nonzero native init result, the handle and device info keep their defaults and
            // Instance is cleared.
            if (Module1.modification_init() != 0)
            {
                DeviceServiceReiBoot.Instance = null;
            }
            else
            {
                this.m_currentDeviceHandle = 0;
                this.m_currentDeviceInfo = new DeviceInfoWrapper();
                DeviceServiceReiBoot.Instance = this;
            }
        }
        #endregion

        public virtual int RefreshDevice()
        {
            return 0;
        }

        /// <summary>
        /// Device state.
        /// </summary>
        /// <returns>Return current mode of device.</returns>
        public virtual DeviceState GetCurrentMode()
        {
            return this.m_currentMode;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool WiFiConnect(object device)
        {
            // Uses the handle given by the caller rather than the current one; Convert.ToInt32
            // turns null into 0 and throws for objects it cannot convert.
            return Module1.IsWiFiConnect(Convert.ToInt32(device));
        }

        /// <summary>
        /// Into Recovery mode.
        /// </summary>
        public virtual int IntoRecovery()
        {
            return Module1.intorecovery(this.m_currentDeviceHandle);
        }

        /// <summary>
        /// Quit Recovery mode.
        /// </summary>
        public virtual int OutRecovery()
        {
            return Module1.outrecovery(this.m_currentDeviceHandle);
        }

        /// <summary>
        /// Is iDevice clean.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsUnlock()
        {
            return true;
        }

        public virtual ulong GetRecoveryModeECID()
        {
            return Module1.GetRecoveryModeECID(this.m_currentDeviceHandle);
        }

        public virtual ulong GetDFUModeECID()
        {
            return Module1.GetDFUModeECID(this.m_currentDeviceHandle);
        }

        public virtual event DeviceModeChangedEventHander DeviceModeChangedEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Synchronized locks on this instance, so concurrent subscribe and unsubscribe
                // calls cannot lose a handler from the combined delegate.
                this.m_deviceModeChanged = (DeviceModeChangedEventHander)Delegate.Combine(this.m_deviceModeChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_deviceModeChanged = (DeviceModeChangedEventHander)Delegate.Remove(this.m_deviceModeChanged, value);
            }
        }

        [SpecialName]
        protected virtual void raise_DeviceModeChangedEvent(object sender, DeviceModeChangedArgs args)
        {
            // Copies the delegate to a local first, so a removal on another thread between the
            // null check and the call cannot leave a null to invoke.
            DeviceModeChangedEventHander deviceModeChangedEventHander = this.m_deviceModeChanged;
            if (deviceModeChangedEventHander != null)
            {
                deviceModeChangedEventHander(sender, args);
            }
        }

        /// <summary>
        /// Removes the current device's iTunesCDB, which the device then rebuilds: 0 when removed,
        /// -1 when no device is connected or the file cannot be removed.
        /// </summary>
        public int UpdateiTunesCDBFile()
        {
            return Module1.DeleteDeviceFile(this.m_currentDeviceHandle, m_iTunesCDBFilePath);
        }
    }
}
