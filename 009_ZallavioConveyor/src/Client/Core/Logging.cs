using System;
using System.IO;

namespace Zallavio.Conveyor.Client.Core
{
    /// <summary>
    /// Writes the log file Conveyor\{fileName}.log under the application-data folder.
    /// </summary>
    public class Logging
    {
        /// <summary>
        /// Static, so every Logging instance shares one lock, even those writing the same file.
        /// </summary>
        private static readonly object fileLock = new object();
        private readonly string component;
        private readonly string filePath;

        public Logging(string component, string fileName)
        {
            this.component = component;
            // The path is fixed here; the folder is created again on each write in case it was
            // removed.
            filePath = Path.Combine(Environment.GetFolderPath(Helper.GetApplicationDataFolder()), "Conveyor", fileName + ".log");
        }

        public void WriteOutputLog(string message)
        {
            try
            {
                lock (fileLock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    File.AppendAllText(filePath, DateTime.Now.ToString("s") + " " + component + ": " + message + Environment.NewLine);
                }
            }
            catch (IOException)
            {
                // logging never stops the program
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
