/*
 * Groups the file entries found for one ScanItemType with two native pointers, a scan device and a
 * progress record. Every property is a plain get/set with no checks, so a null list or null
 * pointers are stored as given. Only the pointers are kept, so whoever sets them must keep the
 * native objects valid while this object is used.
 */
namespace DeviceService
{
    using System;
    using System.Collections.Generic;

    public class JunkFilesTypeInfo
    {
        private List<JunkFilesInfoWrapper> m_junkFiles;
        private ScanItemType m_ItemType;
        private unsafe ProcessInfo* m_pProcessInfo;
        private unsafe IScanDevice* m_pScanDevice;

        /// <summary>
        /// The getter hands out the stored list itself, so adding to it changes this object's
        /// entries.
        /// </summary>
        public List<JunkFilesInfoWrapper> JunkFiles
        {
            get
            {
                return this.m_junkFiles;
            }
            set
            {
                this.m_junkFiles = value;
            }
        }

        public unsafe IScanDevice* ScanDevice
        {
            get
            {
                return this.m_pScanDevice;
            }
            set
            {
                this.m_pScanDevice = value;
            }
        }

        public unsafe ProcessInfo* Progress
        {
            get
            {
                return this.m_pProcessInfo;
            }
            set
            {
                this.m_pProcessInfo = value;
            }
        }

        public ScanItemType ItemType
        {
            get
            {
                return this.m_ItemType;
            }
            set
            {
                this.m_ItemType = value;
            }
        }
    }
}
