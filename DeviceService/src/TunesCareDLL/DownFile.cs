/*
 * Download states plus callback signatures for installer progress and byte-count download
 * progress.
 */
using System;

namespace TunesCareDLL
{
    public enum DwonloadStatus
    {
        None,
        Downloading,
        Paused,
        Complete,
    }
    public delegate void InstallCallBack(Int32 msiCount, string currentInstallName, Int32 iProgress, Int32 iProgressTotal);
    /// <summary>
    /// Byte sizes use Int64, so totals above Int32.MaxValue still fit.
    /// </summary>
    public delegate void ProgressCallBack(Int64 downSize, Int64 allSize);
}
