namespace TunesCare.Managers
{
    using TunesCare.Helper;
    using System;
    using System.Windows;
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
}
