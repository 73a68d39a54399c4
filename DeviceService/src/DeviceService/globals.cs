/*
 * Defines two enums that name categories of device data, one for scanning and one for recovery,
 * each ending in a member equal to the number of categories before it.
 */
namespace DeviceService
{
    public enum ScanType
    {
        ENUM_SCAN_TYPE_CONTACTS = 0x0,
        ENUM_SCAN_TYPE_MESSAGING = 0x1,
        ENUM_SCAN_TYPE_CALL_HISTORY = 0x2,
        ENUM_SCAN_TYPE_WHATSAPP_MSG = 0x3,
        ENUM_SCAN_TYPE_WHATSAPP_ATTACH_MSG = 0x4,
        ENUM_SCAN_TYPE_GALLERY = 0x5,
        ENUM_SCAN_TYPE_AUDIO = 0x6,
        ENUM_SCAN_TYPE_VIDEOS = 0x7,
        ENUM_SCAN_TYPE_DOCUMENT = 0x8,
        /// <summary>
        /// Equals 9, the count of scan categories listed above it.
        /// </summary>
        ENUM_SCAN_TYPE_NUM = 0x9,
    }

    public enum RecoverType
    {
        ENUM_RCOVER_TYPE_CONTACTS,
        ENUM_RCOVER_TYPE_MESSAGING,
        ENUM_RCOVER_TYPE_CALL_HISTORY,
        ENUM_RCOVER_TYPE_WHATSAPP_MSG,
        /// <summary>
        /// Implicitly 4, while ScanType.ENUM_SCAN_TYPE_GALLERY is 5, because there is no attachment
        /// member here, so values from here on do not line up with ScanType numbers.
        /// </summary>
        ENUM_RCOVER_TYPE_PHOTOS,
        ENUM_RCOVER_TYPE_AUDIO,
        ENUM_RCOVER_TYPE_VIDEOS,
        ENUM_RCOVER_TYPE_DOCUMENT,
        ENUM_RCOVER_TYPE_NUM,
    }
}
