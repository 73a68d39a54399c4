/*
 * Defines numeric codes for user actions and a plain record for one log entry. The record's Opcode
 * is an int, so an enum value must be cast to fill it. Nothing in this code ties the two together
 * or checks that a stored code is a defined member.
 */
using System;

namespace Peldabex.Util
{
    /// <summary>
    /// Every member has an explicit value, so reordering or inserting members leaves existing codes
    /// unchanged. Values are not in ascending order: USER_OPERATION_LAUNCH_SERVICE is 10273 within
    /// the 110xx/107xx group.
    /// </summary>
    public enum UserOperation
    {
        //Buy
        USER_OPERATION_BUY = 10017,

        //Start-Exit
        USER_OPERATION_STARTUP = 10201,
        /// <summary>
        /// The startup and exit codes are consecutive (10201, 10202), while the market pair skips
        /// one (10205, 10207).
        /// </summary>
        USER_OPERATION_EXIT = 10202,

        //market
        USER_OPERATION_ENTER_MARKET_LINK = 10205,
        USER_OPERATION_EXIT_MARKET_DIALOG = 10207,


        //Recovery
        USER_OPERATION_ENTER_RECOVER_MODE = 10903,
        USER_OPERATION_EXIT_RECOVERY_MODE = 10904,


        //分享到facebook
        USER_OPERATION_FACEBOOK = 10018,
        //分享到MSN
        USER_OPERATION_SHARE = 10019,

        //ios用户统计
        USER_OPERATION_CHECK_ITUNES = 11001,
        USER_OPERATION_INSTALL_ITUNES = 11005,
        USER_OPERATION_DELETE_ITUNESCDB = 11006,
        USER_OPERATION_LAUNCH_SERVICE = 10273,
        USER_OPERATION_IOS_IS_NORMAL = 10711,
        USER_OPERATION_ENTER_DOWNLOAD_PAGE = 10712,
        USER_OPERATION_BACKUP_IOS = 10713,
        USER_OPERATION_CHECK_FIRMWARE = 10714,
        USER_OPERATION_REPAIR_SUCCESS = 10715,
        USER_OPERATION_REPAIR_FAIL = 10716,
        USER_OPERATION_IMPORT_FIRMWARE = 10717,
        USER_OPERATION_BEGIN_DOWNLOAD_FIRMWARE = 10718,
        USER_OPERATION_CHECK_FIRMWARE_SUCCESS = 10719,
        USER_OPERATION_CHECK_FIRMWARE_FAIL = 10720
    }
    /// <summary>
    /// All properties are unvalidated auto-properties; until set, the strings are null and the ints
    /// are 0.
    /// </summary>
    public class LogInfo
    {
        /// <summary>
        /// 信息对应编码
        /// </summary>
        public int Opcode { get; set; }

        /// <summary>
        /// 产品
        /// </summary>
        public int ProductID { get; set; }

        /// <summary>
        /// 语言
        /// </summary>
        public int LanguageID { get; set; }

        /// <summary>
        /// 站点
        /// </summary>
        public int SiteID { get; set; }

        /// <summary>
        /// 软件版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 所用的注册码
        /// </summary>
        public string RegisterName { get; set; }
    }
}
