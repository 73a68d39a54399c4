/*
 * Each property decodes one byte field of m_iBookInfo into a string through
 * BookDiskDataManager.BytetoUTF8String on every read, so nothing is cached and Size and Time come
 * back as text, not numbers.
 */
namespace DeviceService
{
    public partial class iBookInfoWrapper
    {
        public string Name
        {
            get
            {
                return BookDiskDataManager.BytetoUTF8String(this.m_iBookInfo.name);
            }
        }

        public string Format
        {
            get
            {
                return BookDiskDataManager.BytetoUTF8String(this.m_iBookInfo.format);
            }
        }

        public string Size
        {
            get
            {
                return BookDiskDataManager.BytetoUTF8String(this.m_iBookInfo.size);
            }
        }

        public string Time
        {
            get
            {
                return BookDiskDataManager.BytetoUTF8String(this.m_iBookInfo.time);
            }
        }
    }
}
