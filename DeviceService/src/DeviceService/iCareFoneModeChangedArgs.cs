/*
 * A mode-change argument type adding no members to DeviceModeChangedArgs.
 */
using DeviceServiceCpp;

namespace DeviceService
{
    public class iCareFoneModeChangedArgs : DeviceModeChangedArgs
    {
    }
}
