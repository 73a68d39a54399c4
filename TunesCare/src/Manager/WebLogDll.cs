/*
 * Binds the same native report-sending entry point as InfoReportDll, with the same four
 * caller-owned pointer arguments.
 */
using System;
using System.Runtime.InteropServices;

namespace TunesCare.Manager
{
    public class WebLogDll
    {
        [DllImport("InfoReport.dll", EntryPoint = "?SendInfoReport@@YAHPAD000@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendInfoReport(IntPtr ProductName, IntPtr UserEmail, IntPtr Content, IntPtr MiniDumpFile);
    }
}
