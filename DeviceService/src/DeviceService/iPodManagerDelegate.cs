/*
 * Progress callback taking current and total progress, returning an int.
 */
namespace DeviceService
{
    public delegate int BookManagerProgressCallBack(long iCurProgress, long tatolProgress);
}
