// Stand-in for the native web log (IWebLog) and the vendor's statistics server it sends user
// actions to; neither can be had here. Each record is stored as one tab-separated line (op code,
// product, language, site, version, e-mail) in the file that the environment variable WEBLOG_FILE
// names, else weblog.txt beside the program.
using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// The native log object; it counts the records handed to it.
/// </summary>
internal struct IWebLog
{
    public int RecordCount;
}

internal static unsafe partial class Module1
{
    private static readonly object webLogLock = new object();

    public static IWebLog* CreateExportObj()
    {
        return (IWebLog*)NativeMemory.AllocZeroed((nuint)sizeof(IWebLog));
    }

    public static void DestroyExportObj(IWebLog* webLog)
    {
        NativeMemory.Free(webLog);
    }

    public static int AddUserLog(IWebLog* webLog, int opcode, int productId, int languageId, int siteId, char* version, char* email)
    {
        string file = Environment.GetEnvironmentVariable("WEBLOG_FILE");
        if (string.IsNullOrEmpty(file))
        {
            file = Path.Combine(AppContext.BaseDirectory, "weblog.txt");
        }
        lock (webLogLock)
        {
            File.AppendAllText(file, string.Join("\t", opcode, productId, languageId, siteId, new string(version), new string(email)) + Environment.NewLine);
            webLog->RecordCount++;
        }
        return 0;
    }
}
