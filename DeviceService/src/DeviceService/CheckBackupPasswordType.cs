/*
 * Defines three numbered values, 0 to 2, naming backup-password operations.
 */
namespace DeviceService
{
    public enum CheckBackupPasswordType
    {
        BACKUP_CBP_SET = 0,
        BACKUP_CBP_REMOVE = 1,
        BACKUP_CBP_CHECK = 2
    }
}
