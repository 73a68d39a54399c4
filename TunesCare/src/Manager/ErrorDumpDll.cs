/*
 * Declares native calls that register a crash-dump callback and upload a report file. The caller
 * allocates and frees each string pointer.
 */
namespace TunesCare.Manager
{
    using System;
    using System.Runtime.InteropServices;
    public class ErrorDumpDll
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate void HandlerFun();

        [DllImport("updataError.dll", EntryPoint = "?UpdataReportFile@@YAHPA_W@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UpdataReportFile(IntPtr filename);

        /// <summary>
        /// The native side may call the passed delegate later, so the caller keeps a reference to
        /// it for as long as dumps can occur.
        /// </summary>
        [DllImport("errordump.dll", EntryPoint = "?SetdumpCall@@YAHPA_WP6AXXZ@Z", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetdumpCall(IntPtr dumpFilePath, HandlerFun fun);
    }
}
