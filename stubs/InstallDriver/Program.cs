// Stand-in for AppleDriver/InstallDriver.exe, Apple's device driver installer that TunesCare
// starts at start-up. The real driver cannot be had here: this only says so and exits.
using System;

namespace InstallDriver
{
    public static class Program
    {
        public static int Main()
        {
            Console.WriteLine("InstallDriver stand-in: no Apple device driver is installed on this machine.");
            return 0;
        }
    }
}
