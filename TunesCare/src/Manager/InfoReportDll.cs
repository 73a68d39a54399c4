/*
 * Exposes one native call that sends a report with product, email, content and dump file, each as
 * a caller-owned pointer.
 */
namespace TunesCare.Manager
{
    using System;
    using System.Runtime.InteropServices;

    public class InfoReportDll
    {
        [DllImport("InfoReport.dll", EntryPoint = "?SendInfoReport@@YAHPAD000@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendInfoReport(IntPtr ProductName, IntPtr UserEmail, IntPtr Content, IntPtr MiniDumpFile);
    }
}
