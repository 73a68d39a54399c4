/*
 * Seven states, numbered 0 (Checking) to 6 (DownloadTimeOut) in declaration order.
 */
namespace TunesCare.ViewModel
{
    public enum UpdateStatues
    {
        Checking,
        NoNewVersion,
        HasNewVersion,
        Downloading,
        DownloadComplete,
        CancelDownload,
        DownloadTimeOut
    }
}
