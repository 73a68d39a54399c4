/*
 * Carries a device mode change to event handlers: the new mode, the device handle and a device
 * info wrapper, each as a settable property.
 */
using System;

namespace DeviceServiceCpp
{
    public class DeviceModeChangedArgs : EventArgs
    {
        private Enum mode;

        private ValueType deviceHandle;

        private DeviceInfoWrapper device;

        public Enum Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }

        public ValueType DeviceHandle
        {
            get
            {
                return this.deviceHandle;
            }
            set
            {
                this.deviceHandle = value;
            }
        }

        public DeviceInfoWrapper Device
        {
            get
            {
                return this.device;
            }
            set
            {
                this.device = value;
            }
        }

        public DeviceModeChangedArgs()
        {
            // Mode and DeviceHandle are typed as Enum and ValueType, so these defaults are boxed,
            // with 0 boxed as an int.
            this.deviceHandle = 0;
            this.mode = DeviceState.ENUM_DEVICE_STATE_NONE;
        }
    }
}
