using System;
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
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // creating an instance.
                lock (_lock)
                {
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
            // Activity_ID is always zero and Reg_Email always empty here.
            WebLogInfo infoObj = new WebLogInfo
            {
                Activity_ID = 0,
                Language_ID = (int)LanguageHelper.GetInstance().GetCurrentLCID(),
                OP_ID = (int)op,
                Product_ID = Convert.ToInt32(ConfigManager.GetInstance().AppConfig.ProductID),
                Reg_Email = "",
                Site_ID = Convert.ToInt32(ConfigManager.GetInstance().AppConfig.SiteID),
                Version = ConfigManager.GetInstance().AppConfig.Version,
                Version_ID = Convert.ToInt32(ConfigManager.GetInstance().AppConfig.VersionID)
            };
            // Convert.ToInt32 above throws on non-numeric ProductID, SiteID or VersionID text, so
            // no entry is sent in that case.
            CWebLogWrapper.getInstance().AddUserLog(infoObj);
        }

        private static readonly object _lock = new object();
    }
}
