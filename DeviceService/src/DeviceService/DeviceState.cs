namespace DeviceService
{
    /// <summary>
    /// The device's state as TunesCare shows it.
    /// </summary>
    public enum DeviceState
    {
        None,
        Connected,
        Connected_NeedActivate,
        InItunesMode
    }
}
