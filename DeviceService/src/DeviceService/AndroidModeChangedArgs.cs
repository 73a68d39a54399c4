/*
 * Subclass of DeviceModeChangedArgs that adds no members of its own.
 */
using DeviceServiceCpp;

namespace DeviceService
{
    public class AndroidModeChangedArgs : DeviceModeChangedArgs
    {

    }
}
