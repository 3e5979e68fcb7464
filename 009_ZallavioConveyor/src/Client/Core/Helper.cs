using System;

namespace Zallavio.Conveyor.Client.Core
{
    public static class Helper
    {
        /// <summary>
        /// The folder under which Conveyor keeps its settings, log and certificates.
        /// </summary>
        public static Environment.SpecialFolder GetApplicationDataFolder()
        {
            return Environment.SpecialFolder.LocalApplicationData;
        }
    }
}
