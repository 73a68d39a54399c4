/*
 * Sends user-operation records to a web log service and appends INFO or ERROR lines to a local
 * text file through one lazily created shared instance. WriteInfo and WriteError both format
 * through WriteLine, which uses the same static lock that guards creation.
 */
using System;
using System.IO;
using Peldabex.Util;
using TunesCare.Managers;
using WebLogWrapper;

namespace TunesCare.Helper
{
    public class LogHelper
    {
        private static LogHelper Instance;
        private LogHelper()
        { 

        }

        public static LogHelper GetInstance()
        {
            if (Instance == null)
            {
                lock (_lock)
                {
                    // Checked again inside the lock so that two threads passing the first check
                    // still create only one instance.
                    if (Instance == null)
                    {
                        Instance = new LogHelper();
                    }
                }
            }

            return Instance;
        }

        public void WriteWebLog(UserOperation op)
        {
            // The register name is always empty here.
            LogInfo infoObj = new LogInfo
            {
                Opcode = (int)op,
                LanguageID = LanguageHelper.GetInstance().GetCurrentLCID(),
                ProductID = ConfigManager.GetInstance().AppConfig.VersionInfo.ProductID,
                SiteID = ConfigManager.GetInstance().AppConfig.SiteInfo.SiteID,
                Version = ConfigManager.GetInstance().AppConfig.VersionInfo.Version,
                RegisterName = ""
            };
            // Language, product, site and version are read at call time, not cached in this class.
            CWebLogWrapper.getInstance().AddUserLog(infoObj);
        }

        public void WriteInfo(string message)
        {
            WriteLine("INFO", message);
        }

        public void WriteError(string message, Exception ex)
        {
            // The exception is appended in its string form on its own line; a null exception adds
            // only the newline.
            WriteLine("ERROR", message + Environment.NewLine + ex);
        }

        /// <summary>
        /// Appends a dated line to Log/TunesCare.log beside the program.
        /// </summary>
        private void WriteLine(string level, string message)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            // Serialises writes so that threads in this process do not interleave lines.
            lock (_lock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "TunesCare.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + message + Environment.NewLine);
            }
        }

        private static readonly object _lock = new object();
    }
}
