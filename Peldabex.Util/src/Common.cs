using System.IO;
using System.Linq;

namespace Peldabex.Util
{
    public static class Common
    {
        /// <summary>
        /// Root of the ready fixed drive with the most free space.
        /// </summary>
        public static string GetHardDiskLargestFreeSpace()
        {
            return DriveInfo.GetDrives()
                .Where(d => d.DriveType == DriveType.Fixed && d.IsReady)
                .OrderByDescending(d => d.AvailableFreeSpace)
                .First().RootDirectory.FullName;
        }

        /// <summary>
        /// Bytes free to the user on the drive of the given root.
        /// </summary>
        public static long GetHardDiskFreeSpace(string root)
        {
            return new DriveInfo(root).AvailableFreeSpace;
        }

        /// <summary>
        /// Deletes the folder with everything in it, read-only files included.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
            Directory.Delete(path, true);
        }
    }
}
