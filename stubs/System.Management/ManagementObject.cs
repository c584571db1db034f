// Stand-in for Windows' management service (System.Management), which this machine lacks and
// Mono's own System.Management does not implement (Get() throws NotImplementedException).
// Only what _3fifty.TransferVideoFile calls: a win32_logicaldisk object named by its deviceid,
// Get(), and its "Size" and "FreeSpace" read from the real drive through System.IO.DriveInfo.
// An empty deviceid, as on this machine where the export path's root is "/", is the root file system.
using System.IO;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly string deviceId;
        private DriveInfo drive;

        public ManagementObject(string path)
        {
            int start = path.IndexOf('\'');
            deviceId = start < 0 ? "" : path.Substring(start + 1, path.LastIndexOf('\'') - start - 1);
        }

        public void Get()
        {
            drive = new DriveInfo(deviceId.Length == 0 ? "/" : deviceId + Path.DirectorySeparatorChar);
        }

        public object this[string propertyName]
        {
            get
            {
                switch (propertyName)
                {
                    case "Size": return (ulong)drive.TotalSize;
                    case "FreeSpace": return (ulong)drive.AvailableFreeSpace;
                    default: throw new ArgumentException("Not found", propertyName);
                }
            }
        }
    }
}
