/*
 * Wraps a native tractInfo pointer together with managed selection and list-position state. The
 * media values are read from the pointer on each access; before a pointer is set, MediaType,
 * Timelen and ID return -1 and Size returns 0. IsSelected, PlayListPos and TractListPos live in
 * the wrapper itself, so they keep their values when the pointer is replaced.
 */
namespace DeviceService
{
    using System.Runtime.InteropServices;

    public class MediaInfoWrapper
    {
        private unsafe tractInfo* m_pTractInfoInfo;
        private bool isSelected;
        private int playListPos;
        private int tractListPos;

        public unsafe MediaInfoWrapper()
        {
            this.m_pTractInfoInfo = null;
            // Only the selection flag is set here; both list positions keep their default value of
            // 0.
            this.isSelected = false;
        }

        public unsafe int MediaType
        {
            get
            {
                if (this.m_pTractInfoInfo != null)
                {
                    return this.m_pTractInfoInfo->mediatype;
                }
                return -1;
            }
        }

        public unsafe long Size
        {
            get
            {
                if (this.m_pTractInfoInfo != null)
                {
                    // Size is taken from the record's capacity field.
                    return this.m_pTractInfoInfo->capacity;
                }
                return 0L;
            }
        }

        public unsafe int Timelen
        {
            get
            {
                if (this.m_pTractInfoInfo != null)
                {
                    return this.m_pTractInfoInfo->timelen;
                }
                return -1;
            }
        }

        public unsafe long ID
        {
            get
            {
                if (this.m_pTractInfoInfo != null)
                {
                    return this.m_pTractInfoInfo->id;
                }
                return -1L;
            }
        }

        public bool IsSelected
        {
            // These attributes marshal the bool as a single byte for interop callers rather than
            // the default four-byte form.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.isSelected;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.isSelected = value;
            }
        }

        public int PlayListPos
        {
            get
            {
                return this.playListPos;
            }
            set
            {
                this.playListPos = value;
            }
        }

        public int TractListPos
        {
            get
            {
                return this.tractListPos;
            }
            set
            {
                this.tractListPos = value;
            }
        }

        public unsafe tractInfo* TractInfo
        {
            set
            {
                // A null assignment is ignored, so the earlier record stays in place.
                if (value != null)
                {
                    this.m_pTractInfoInfo = value;
                }
            }
        }
    }
}
