/*
 * Event data that carries a device handle and a mode, each kept as a boxed value behind a property
 * that reads and writes the field directly.
 */
using System;

namespace DeviceService
{
    public class ReiBootModeChangedArgs : EventArgs
    {
        public ValueType mode;

        public ValueType deviceHandle;

        public ValueType Mode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }

        public ValueType DeviceHandle
        {
            get { return this.deviceHandle; }
            set { this.deviceHandle = value; }
        }

        public ReiBootModeChangedArgs()
        {
            // Both start as a boxed Int32 zero, so unboxing either as any other type throws.
            this.deviceHandle = 0;
            this.mode = 0;
        }
    }
}
