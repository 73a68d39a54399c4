/*
 * Holds one long data-size value that the constructor sets to zero.
 */
namespace DeviceService
{
    public class DeviceDiskInfo
    {
        public long datasize;
        public DeviceDiskInfo()
        {
            datasize = 0;
        }
    }
}
