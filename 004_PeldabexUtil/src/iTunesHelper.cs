using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Peldabex.Util
{
    /// <summary>
    /// Reads the installed iTunes from its Windows registration; both give "" when it is not
    /// installed.
    /// </summary>
    public static class iTunesHelper
    {
        private const string AppPathKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\iTunes.exe";

        public static string GetiTunesPath()
        {
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(AppPathKey))
            {
                string path = key?.GetValue(null) as string;
                return path != null && File.Exists(path) ? path : string.Empty;
            }
        }

        public static string GetiTunesVersion()
        {
            string path = GetiTunesPath();
            return path.Length == 0 ? string.Empty : FileVersionInfo.GetVersionInfo(path).FileVersion ?? string.Empty;
        }
    }
}
