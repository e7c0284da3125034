using System;
using Microsoft.Win32;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;

namespace torneTec.SetupGen.PreMastersetup.Core.SystemInfo
{
    /// <summary>
    /// Names the operating system as DVDInfo.xml's OSName entries do.
    /// </summary>
    public class OsInfo
    {
        private readonly IPreMsLogger logger;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">The logger to use.</param>
        public OsInfo(IPreMsLogger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Gets the product name of the operating system, e.g. "Windows 10 Pro".
        /// </summary>
        /// <returns>The product name, or "unknown" if it can't be read.</returns>
        public string GetOSString()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    if (key?.GetValue("ProductName") is string productName && !string.IsNullOrWhiteSpace(productName))
                    {
                        return productName;
                    }
                }
                logger.Warn("Could not read the name of the operating system from the registry.");
            }
            catch (Exception e)
            {
                logger.Warn("Could not read the name of the operating system from the registry. Reason: " + e.Message);
            }
            return "unknown";
        }

        /// <summary>
        /// Gets the bit size of the operating system.
        /// </summary>
        /// <returns>64 on a 64 bit operating system, otherwise 32.</returns>
        public static int GetOsBitSize()
        {
            return Environment.Is64BitOperatingSystem ? 64 : 32;
        }
    }
}
