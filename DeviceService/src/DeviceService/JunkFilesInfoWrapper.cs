/*
 * Holds one file's name and size as plain mutable values with no checks; JunkFilesTypeInfo
 * collects these in its JunkFiles list.
 */
namespace DeviceService
{
    public class JunkFilesInfoWrapper
    {
        private string fileName;
        private long fileSize;

        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }

        public long FileSize
        {
            get
            {
                return this.fileSize;
            }
            set
            {
                this.fileSize = value;
            }
        }
    }
}
