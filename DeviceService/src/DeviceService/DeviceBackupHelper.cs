/*
 * Keeps one process-wide helper holding backup state for a single device handle, created lazily by
 * GetInstance under a shared mutex. SetDeviceHandle and HaveBeenInitialized tie the init flag and
 * cached disk info to whichever handle was stored last. SetBackupPath turns a managed path into a
 * native wide-character pointer and hands it to a directory-creation call. StopBackup and
 * GetBackupStatus write and read one status field, and the Dispose pair does no cleanup of its
 * own.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;

namespace DeviceService
{
    public class DeviceBackupHelper : IDisposable
    {
        private unsafe IIanyManager* m_ianyMgr = null;
        private unsafe IToolManager* m_iToolMgr = null;
        private unsafe IFileManager* m_iFileMgr = null;

        /// <summary>
        /// Created on first GetInstance call and returned to every later caller.
        /// </summary>
        private static DeviceBackupHelper m_instance;

        private bool m_haveBeenInited = false;
        private DeviceDiskInfo m_deviceDiskInfo;
        /// <summary>
        /// Starts at -1 with the init flag false, so HaveBeenInitialized returns false for any
        /// handle until SetDeviceHandle stores one.
        /// </summary>
        private int m_deviceHandle = -1;
        private unsafe char* m_backupPath;
        private bool m_isSuccessful;
        private bool m_isBackuping = true;
        private bool m_backedUpCompleted = false;
        private double m_currentProgress = 0;
        private BackupStatus m_backupState = BackupStatus.BACKUP_STATUS_NONE;
        private bool isBackuping = false;
        public static Mutex _mut = new Mutex();
        private bool isRecoverying = false;
        private double m_RecoveryProgress = 0;

        public static DeviceBackupHelper GetInstance()
        {
            if (null == m_instance)
            {
                DeviceBackupHelper._mut.WaitOne();
                // Rechecked under the mutex so two callers that both saw null build only one
                // instance.
                if (null == m_instance)
                {
                    m_instance = new DeviceBackupHelper();
                }
                DeviceBackupHelper._mut.ReleaseMutex();
            }
            return m_instance;
        }

        public void SetDeviceHandle(int _deviceHandle)
        {
            // Passing the current handle again keeps the state; a different handle clears the init
            // flag and disk info so the old device's values are not reported.
            if (m_deviceHandle != _deviceHandle)
            {
                m_deviceHandle = _deviceHandle;
                m_haveBeenInited = false;
                m_deviceDiskInfo = null;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool HaveBeenInitialized(int _deviceHandle)
        {
            // A handle other than the stored one gets false even when the stored device is
            // initialized.
            if (_deviceHandle == m_deviceHandle)
            {
                return m_haveBeenInited;
            }
            return false;
        }

        public unsafe void SetBackupPath(string bakupPath)
        {
            // The converted pointer is stored in m_backupPath and then passed to the directory
            // call, with zero as the second argument.
            m_backupPath = Module1.FromStringHandleToUnicode(bakupPath);
            Module1.CreateDirectoryW(m_backupPath, 0);
        }

        public void StopBackup()
        {
            // Only records the canceled state; nothing in this method interrupts backup work.
            m_backupState = BackupStatus.BACKUP_STATUS_CANCELED;
        }

        public BackupStatus GetBackupStatus()
        {
            return m_backupState;
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run a finalizer for this object once Dispose has been
            // called.
            GC.SuppressFinalize(this);
        }

        public double GetRecoveryProgress()
        {
            return m_RecoveryProgress;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }
    }

    /// <summary>
    /// Values returned by GetBackupStatus: NONE (-1) is the initial value of m_backupState and
    /// CANCELED is what StopBackup sets.
    /// </summary>
    public enum BackupStatus
    {
        BACKUP_STATUS_NONE = -1,
        BACKUP_STATUS_NOT_STARTRD = 0,
        BACKUP_STATUS_BACKING_UP = 1,
        BACKUP_STATUS_GETTING_BACKUP_SIZE = 2,
        BACKUP_STATUS_CANCELED = 3,
        BACKUP_STATUS_FAILED = 4,
        BACKUP_STATUS_SUCCESSFUL = 5,
        BACKUP_STATUS_DISK_NO_ENOUGH = 6
    }
}
