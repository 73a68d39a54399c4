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
            // A 32-bit process reads the 64-bit view, where the 64-bit iTunes registers.
            RegistryView view = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Default;
            using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            using (RegistryKey key = machine.OpenSubKey(AppPathKey))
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
