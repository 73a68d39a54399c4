/*
 * Exposes an unmanaged app-list record through managed properties: a caller hands over the pointer
 * once through the write-only AppInfo setter, and AppSize, DocumentSize and Icon then read from it
 * on each access. Until a non-null pointer is set, the sizes return a boxed 0L and Icon returns
 * null. Only the pointer is held, so the record must stay valid while these properties are read.
 */
namespace DeviceService
{
    using System;
    using System.Runtime.InteropServices;

    public class AppInfoWrapper
    {
        private unsafe AppListInfo_t* m_AppInfo;

        public unsafe AppInfoWrapper()
        {
            this.m_AppInfo = null;
        }

        public unsafe ValueType AppSize
        {
            get
            {
                if (null != this.m_AppInfo)
                {
                    return this.m_AppInfo->liAppSize;
                }
                return 0L;
            }
        }

        public unsafe ValueType DocumentSize
        {
            get
            {
                if (null != this.m_AppInfo)
                {
                    return this.m_AppInfo->liDocumentSize;
                }
                return 0L;
            }
        }

        public unsafe byte[] Icon
        {
            get
            {
                if (null != this.m_AppInfo)
                {
                    // Copies ulIconSize bytes into a new managed array, so the returned bytes do
                    // not share the native icon buffer.
                    byte[] destination = new byte[this.m_AppInfo->ulIconSize];
                    Marshal.Copy((IntPtr) this.m_AppInfo->pIconData, destination, 0, (int) this.m_AppInfo->ulIconSize);
                    return destination;
                }
                return null;
            }
        }

        public unsafe AppListInfo_t* AppInfo
        {
            set
            {
                // A null assignment is ignored, so once a record is set it cannot be cleared and
                // keeps the earlier pointer.
                if (value != null)
                {
                    this.m_AppInfo = value;
                }
            }
        }
    }
}
