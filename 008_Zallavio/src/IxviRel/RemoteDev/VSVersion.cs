using System;
using System.Diagnostics;

namespace IxviRel.RemoteDev
{
    /// <summary>
    /// The version of the running Visual Studio and of the operating system, for the log.
    /// </summary>
    public static class VSVersion
    {
        private static Version fullVersion;

        /// <summary>The file version of the host process (devenv.exe).</summary>
        public static Version FullVersion
        {
            get
            {
                if (fullVersion == null)
                {
                    var info = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
                    fullVersion = new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
                }
                return fullVersion;
            }
        }

        public static string OSVersion
        {
            get { return Environment.OSVersion.VersionString; }
        }
    }
}
