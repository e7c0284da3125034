/*
 * Decides whether a restart is pending by reading two kinds of registry entries in both the 32 and
 * 64 bit views. The first is a PendingReboot flag that setup writes itself, stored as the string
 * "true" or "false" and read back case-insensitively. The second compares the Session Manager's
 * PendingFileRenameOperations with its ".Backup" copy and treats any difference, or a missing
 * backup, as a restart need. The flag check stops at the first view that is set, while the rename
 * check always goes through both views so that each view's findings get logged.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using torneTec.SetupGen.PreMastersetup.Core.Constants;
using torneTec.SetupGen.PreMastersetup.Core.Enums;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using torneTec.SetupGen.PreMastersetup.Core.Properties;

namespace torneTec.SetupGen.PreMastersetup.Core.SystemRestart
{
    /// <summary>
    /// Reads and writes the registry entries that tell whether the computer has to be restarted
    /// before setup goes on.
    /// </summary>
    public class RestartHandling
    {
        private const string SessionManagerKeyName = @"SYSTEM\CurrentControlSet\Control\Session Manager";
        private const string PendingFileRenameOperationsValueName = "PendingFileRenameOperations";
        private const string PendingRebootValueName = "PendingReboot";

        /// <summary>
        /// Under the 32-bit view on 64-bit Windows, registry redirection places this key under
        /// WOW6432Node, which is why both views are read and written.
        /// </summary>
        private static readonly string PendingRebootKeyName = @"SOFTWARE\" + DsPreMsConstants.LogDsFolderName;

        /// <summary>
        /// The registry views in the order they are checked: 32 bit first, then 64 bit.
        /// </summary>
        private static readonly RegistryView[] Views = { RegistryView.Registry32, RegistryView.Registry64 };

        private readonly IPreMsLogger logger;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">The logger to use.</param>
        public RestartHandling(IPreMsLogger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Checks the flag PendingReboot that an earlier run of setup left in the registry.
        /// </summary>
        /// <returns>RestartRequired if the 32 or 64 bit registry holds "true", otherwise NotRequired.</returns>
        public RestartType CheckIsPreviousRebootRequiredEx()
        {
            // Returns at the first view that holds the flag, so when both do, only the 32-bit
            // message is logged.
            foreach (var view in Views)
            {
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (var key = baseKey.OpenSubKey(PendingRebootKeyName))
                {
                    // A missing value, or one stored as a non-string kind such as a DWORD, counts
                    // as not set; "True" or "TRUE" count as set.
                    var value = key?.GetValue(PendingRebootValueName) as string;
                    if (string.Equals(value, "true", StringComparison.OrdinalIgnoreCase))
                    {
                        logger.Info(view == RegistryView.Registry32
                            ? Resources.CheckIsPreviousRebootRequiredEx_torneTec_Setup_has_found_the_registry_key___PendingReboot_32_bit
                            : Resources.CheckIsPreviousRebootRequiredEx_torneTec_Setup_has_found___PendingReboot_64_bit);
                        return RestartType.RestartRequired;
                    }
                }
            }
            return RestartType.NotRequired;
        }

        /// <summary>
        /// Writes the flag PendingReboot to the 32 and 64 bit registry, creating the key if needed.
        /// </summary>
        /// <param name="isRebootRequired">The value of the flag.</param>
        public void SetIsPrevRebootRequired(bool isRebootRequired)
        {
            // The try encloses the whole loop, so an exception on the 32-bit view skips the 64-bit
            // write as well; the error is only logged, and the caller can't tell the write failed.
            try
            {
                foreach (var view in Views)
                {
                    using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (var key = baseKey.CreateSubKey(PendingRebootKeyName))
                    {
                        // Stored as a string so that the check above, which only accepts string
                        // values, can read it back.
                        key.SetValue(PendingRebootValueName, isRebootRequired ? "true" : "false", RegistryValueKind.String);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(Resources.SetIsPrevRebootRequired_torneTec_Setup_could_not_create_the_registry_key + " Reason: " + e.Message);
            }
        }

        /// <summary>
        /// Compares the registry values PendingFileRenameOperations and PendingFileRenameOperations.Backup.
        /// </summary>
        /// <returns>true if the 32 or 64 bit registry holds pending operations that differ from the backup, otherwise false.</returns>
        public bool CheckPendingFileRenameOperationsKeyValue()
        {
            // Collected across both views instead of returning early, so that every view's
            // findings are logged.
            bool restartRequired = false;
            foreach (var view in Views)
            {
                bool is32Bit = view == RegistryView.Registry32;
                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (var key = baseKey.OpenSubKey(SessionManagerKeyName))
                {
                    // Pending renames are a multi-string value, read as string[]; a value of any
                    // other kind gives null and is treated as nothing pending.
                    var operations = key?.GetValue(PendingFileRenameOperationsValueName) as string[];
                    // All is true on an empty array, so both an empty list and one like {"", ""}
                    // count as nothing pending for this view.
                    if (operations == null || operations.All(string.IsNullOrEmpty))
                    {
                        continue;
                    }
                    logger.Info(Resources.torneTec_Setup_has_found_PendingFileRenameOperations_in_the_registry);

                    var backup = key.GetValue(PendingFileRenameOperationsValueName + ".Backup") as string[];
                    // When renames are pending but there is no backup to compare against, a
                    // restart is assumed.
                    if (backup == null)
                    {
                        logger.Info(is32Bit
                            ? Resources.Could_not_read_the_PendingFileRenameOperations_backup_value
                            : Resources.Could_not_read_the_PendingFileRenameOperations_backup_value_from_the_64_bit_registry);
                        restartRequired = true;
                        continue;
                    }
                    logger.Info(is32Bit
                        ? Resources.found_the_PendingFileRenameOperations_backup_value_in_the_32_bit_registry
                        : Resources.found_the_PendingFileRenameOperations_backup_value_in_the_64_bit_registry);

                    // String sequences are compared ordinally, case-sensitively and in order:
                    // {"a","b"} against {"b","a"} has the same length but still differs, so it
                    // counts as a restart.
                    if (operations.Length != backup.Length)
                    {
                        logger.Info(is32Bit
                            ? Resources.registry_keys_have_different_number_of_sub_strings__32_bit
                            : Resources.The_registry_keys_have_different_number_of_sub_strings__64_bit);
                        restartRequired = true;
                    }
                    else if (!operations.SequenceEqual(backup))
                    {
                        logger.Info(is32Bit
                            ? Resources.CheckPendingFileRenameOperationsKeyValue_The_registry_keys_are_different__32_bit
                            : Resources.CheckPendingFileRenameOperationsKeyValue_The_registry_keys_are_different__64_bit);
                        restartRequired = true;
                    }
                    else
                    {
                        // When the lists are identical, the pending operations match the backup
                        // and no restart is flagged for this view.
                        logger.Info(is32Bit
                            ? Resources.CheckPendingFileRenameOperationsKeyValue_Comparing_registry_keys__32_bit____
                            : Resources.CheckPendingFileRenameOperationsKeyValue_Comparing_registry_keys__64_bit);
                    }
                }
            }
            return restartRequired;
        }
    }
}
