using System;

namespace Peldabex.Util
{
    public static class OSVersionHelper
    {
        /// <summary>
        /// iTunes needs Windows 7 (6.1) or later.
        /// </summary>
        public static bool ISSupportOSVersion()
        {
            return OperatingSystem.IsWindowsVersionAtLeast(6, 1);
        }
    }
}
