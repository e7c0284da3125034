/*
 * Reads operating system facts once, in the constructor, from a WMI query on Win32_OperatingSystem
 * and from the Windows NT CurrentVersion registry key. The two sources sit in separate try blocks,
 * so a failure in one still lets the other fill its properties. Any value that can't be read keeps
 * its default, null for strings and 0 for numbers.
 */
using System;
using System.Linq;
using System.Management;
using Microsoft.Win32;

namespace torneTec.SetupGen.PreMastersetup.Core.SystemInfo
{
    /// <summary>
    /// Facts about the operating system from WMI's Win32_OperatingSystem and from the registry;
    /// a value that can't be read stays null or 0.
    /// </summary>
    public class OsInformation
    {
        public string Version { get; private set; }

        public string BuildNumber { get; private set; }

        public string ReleaseId { get; private set; }

        public string BranchInfo { get; private set; }

        public string Caption { get; private set; }

        public uint OsLanguage { get; private set; }

        public uint OperatingSystemSku { get; private set; }

        public ushort ServicePackMajorVersion { get; private set; }

        public ushort ServicePackMinorVersion { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public OsInformation()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Version, BuildNumber, Caption, OSLanguage, OperatingSystemSKU, ServicePackMajorVersion, ServicePackMinorVersion FROM Win32_OperatingSystem"))
                using (var results = searcher.Get())
                {
                    // Only the first returned instance is used; if the query returns none, every
                    // WMI-backed property keeps its default.
                    var os = results.Cast<ManagementBaseObject>().FirstOrDefault();
                    if (os != null)
                    {
                        Version = os["Version"] as string;
                        BuildNumber = os["BuildNumber"] as string;
                        Caption = os["Caption"] as string;
                        // Convert maps a null value to 0; a value that can't be converted throws
                        // into the catch below, leaving this and every later property unset while
                        // Version, BuildNumber and Caption are already filled.
                        OsLanguage = Convert.ToUInt32(os["OSLanguage"]);
                        OperatingSystemSku = Convert.ToUInt32(os["OperatingSystemSKU"]);
                        ServicePackMajorVersion = Convert.ToUInt16(os["ServicePackMajorVersion"]);
                        ServicePackMinorVersion = Convert.ToUInt16(os["ServicePackMinorVersion"]);
                    }
                }
            }
            catch (Exception)
            {
                // WMI is not available; the values stay unset.
            }

            // A separate try block, so the registry values are still read when WMI failed.
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    // A missing key, a missing value, or a value that isn't a string all give
                    // null.
                    ReleaseId = key?.GetValue("ReleaseId") as string;
                    BranchInfo = key?.GetValue("BuildBranch") as string;
                }
            }
            catch (Exception)
            {
                // The registry can't be read; the values stay null.
            }
        }
    }
}
