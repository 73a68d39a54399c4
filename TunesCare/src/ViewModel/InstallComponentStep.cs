namespace TunesCare.ViewModel
{
    /// <summary>
    /// The repair page's steps: iTunes's state, then download and install.
    /// </summary>
    public enum InstallComponentStep
    {
        State_Error,
        State_OK,
        Downloading,
        DownloadFinished,
        DownloadTimeOut,
        DownloadLowDisk,
        Installing,
        InstallSucceed,
        InstallFailed,
        InstallLowSysDisk
    }
}
