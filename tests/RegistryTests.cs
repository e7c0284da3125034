/*
 * Tests the pending-restart checks, .NET 4.8 detection and installation, and operating-system
 * lookups by writing values under HKEY_LOCAL_MACHINE. The checks run against those values, and
 * each test asserts the result together with the logged messages. The Registry collection keeps
 * these classes from running in parallel. Each written value is recorded so Dispose can delete it
 * after the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using torneTec.SetupGen.PreMastersetup.Core.Enums;
using torneTec.SetupGen.PreMastersetup.Core.Implementation;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using torneTec.SetupGen.PreMastersetup.Core.Properties;
using torneTec.SetupGen.PreMastersetup.Core.SystemInfo;
using torneTec.SetupGen.PreMastersetup.Core.SystemRestart;
using Xunit;

namespace torneTec.SetupGen.PreMastersetup.Core.Tests
{
    /// <summary>
    /// Tests that write the registry (MONO_REGISTRY_PATH, set by .ci/run); each removes what it wrote.
    /// </summary>
    [Collection("Registry")]
    public class RegistryTests : IDisposable
    {
        private const string PendingRebootKey = @"SOFTWARE\torneTec";
        private const string SessionManagerKey = @"SYSTEM\CurrentControlSet\Control\Session Manager";
        private const string NdpKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
        private const string CurrentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        private const string Net48 = "Microsoft .NET Framework 4.8";

        private readonly RecordingLogger log = new RecordingLogger();
        /// <summary>
        /// Each pair is added before its value is written, so Dispose also covers a write that
        /// fails partway.
        /// </summary>
        private readonly List<(string key, string name)> written = new List<(string key, string name)>();

        /// <summary>
        /// Removes only the values, leaving any created keys in place; DeleteValue with false does
        /// not throw when a value is already gone.
        /// </summary>
        public void Dispose()
        {
            foreach (var (key, name) in written)
            {
                using (var registryKey = Registry.LocalMachine.OpenSubKey(key, true))
                {
                    registryKey?.DeleteValue(name, false);
                }
            }
        }

        private void SetValue(string key, string name, object value)
        {
            written.Add((key, name));
            using (var registryKey = Registry.LocalMachine.CreateSubKey(key))
            {
                registryKey.SetValue(name, value);
            }
        }

        /// <summary>
        /// Parses the given command-line arguments into states, discarding the out value, and then
        /// asks PreConditions whether a restart is needed under those states.
        /// </summary>
        private RestartType CheckRestart(params string[] args)
        {
            var states = new PreBsCmdLineStates(log.ToPreMsLogger(), args);
            states.SetCommandLineStates(out _);
            return new PreConditions(log.ToPreMsLogger(), states).CheckRestart();
        }

        [Fact]
        public void PendingRebootFlagAndItsClearing()
        {
            // With no PendingReboot value, no restart is required.
            Assert.Equal(RestartType.NotRequired, CheckRestart());
            SetValue(PendingRebootKey, "PendingReboot", "True");
            Assert.Equal(RestartType.RestartRequired, CheckRestart());
            // The --ignorependingreboot option overrides a set flag and logs that the restart is
            // being ignored.
            Assert.Equal(RestartType.NotRequired, CheckRestart("--ignorependingreboot"));
            Assert.Contains(Resources.CheckRestart_torneTec_Setup_will_ignore_required_restart_, log.All);

            // Clearing the flag through RestartHandling makes the plain check pass again without
            // the option.
            new RestartHandling(log.ToPreMsLogger()).SetIsPrevRebootRequired(false);
            Assert.Equal(RestartType.NotRequired, CheckRestart());
        }

        [Theory]
        [InlineData(new[] { "a", "b" }, new[] { "a", "c" }, RestartType.RestartRequired, nameof(Resources.CheckPendingFileRenameOperationsKeyValue_The_registry_keys_are_different__32_bit))]
        [InlineData(new[] { "a", "b" }, new[] { "a" }, RestartType.RestartRequired, nameof(Resources.registry_keys_have_different_number_of_sub_strings__32_bit))]
        [InlineData(new[] { "a", "b" }, null, RestartType.RestartRequired, nameof(Resources.Could_not_read_the_PendingFileRenameOperations_backup_value))]
        [InlineData(new[] { "a", "b" }, new[] { "a", "b" }, RestartType.NotRequired, nameof(Resources.CheckPendingFileRenameOperationsKeyValue_Comparing_registry_keys__32_bit____))]
        [InlineData(new[] { "" }, null, RestartType.NotRequired, nameof(Resources.PreConditions_CheckRestart_Checking_pending_system_restart))]
        public void PendingFileRenameOperations(string[] operations, string[] backup, RestartType expected, string messageName)
        {
            // The cases cover a differing entry, a differing entry count, a missing backup value,
            // identical values, and a single empty entry; that last case needs no restart even
            // though it has no backup.
            SetValue(SessionManagerKey, "PendingFileRenameOperations", operations);
            if (backup != null)
            {
                SetValue(SessionManagerKey, "PendingFileRenameOperations.Backup", backup);
            }
            Assert.Equal(expected, CheckRestart());
            Assert.Contains(Resources.ResourceManager.GetString(messageName), log.All);
        }

        [Fact]
        public void MissingNet48IsListed()
        {
            // Each assertion builds a new RedistributableManagement, so the Release value is read
            // again. Release 528039 still lists .NET 4.8 as missing, while 528040 does not.
            Assert.Equal(new[] { Net48 }, new RedistributableManagement(log.ToPreMsLogger(), "Redist").MissingRedistInstallationNames);
            SetValue(NdpKey, "Release", 528039);
            Assert.Equal(new[] { Net48 }, new RedistributableManagement(log.ToPreMsLogger(), "Redist").MissingRedistInstallationNames);
            SetValue(NdpKey, "Release", 528040);
            Assert.Empty(new RedistributableManagement(log.ToPreMsLogger(), "Redist").MissingRedistInstallationNames);
        }

        /// <summary>
        /// Installs the missing redistributables from a folder with the given installer script.
        /// </summary>
        private (bool finished, string error) Install(string redistPath, string installerScript = null)
        {
            // Without a script, the folder holds no installer, so the missing-file path is tested.
            if (installerScript != null)
            {
                TestFiles.WriteScript(Path.Combine(redistPath, "ndp48-x86-x64-allos-enu.exe"), installerScript);
            }
            var management = new RedistributableManagement(log.ToPreMsLogger(), redistPath);
            bool finished = false;
            string error = null;
            // Completion and errors come back only through these callbacks, which the method turns
            // into its returned pair.
            management.RedistInstallationFinished = () => finished = true;
            management.RedistInstallError = message => error = message;
            management.InstallMissingRedistributable();
            return (finished, error);
        }

        [Fact]
        public void InstallerThatSucceeds()
        {
            var folder = TestFiles.NewFolder();
            var (finished, error) = Install(folder, "echo \"$@\" > \"$0.args\"\nexit 0");
            Assert.True(finished);
            Assert.Null(error);
            // echo joins the installer's arguments with spaces, so the file shows that it was
            // started quietly and without a restart.
            Assert.Equal("/q /norestart", File.ReadAllText(Path.Combine(folder, "ndp48-x86-x64-allos-enu.exe.args")).Trim());
        }

        [Fact]
        public void InstallerThatFailsOrIsMissing()
        {
            var failing = Install(TestFiles.NewFolder(), "exit 1").error;
            // An installer exiting with 1 yields the formatted message followed by the exit code;
            // Trim drops trailing whitespace.
            Assert.Equal(string.Format(Resources.RedistSetupNet48_Install_Could_not_install__0___Reason, Net48) + " 1", failing.Trim());

            var folder = TestFiles.NewFolder();
            var missing = Install(folder).error;
            Assert.Contains(Resources.RedistSetupNet48_Install_Could_Not_Find_The_Path, missing);
            // The error message includes the folder that was searched.
            Assert.Contains(folder, missing);

            // A whitespace-only path is rejected before any file is looked up.
            var noPath = Install(" ").error;
            Assert.Contains(Resources.RedistSetupNet48_Install_Could_not_install_Microsoft__NET_4_8_Framework__The_path_to_the_redistributable_must_not_be_null_or_whitespace_, noPath);
        }

        private class RebootSetup : IRedistSetup
        {
            public bool CheckSingleRedistributableInstalled() => false;

            public PreMsInstallerResult Install(out string errorMessage)
            {
                errorMessage = string.Empty;
                return PreMsInstallerResult.ERROR_SUCCESS_REBOOT_REQUIRED;
            }

            public string GetUiName() => "Reboot";
        }

        [Fact]
        public void InstallerThatNeedsARestartClearsTheFlag()
        {
            SetValue(PendingRebootKey, "PendingReboot", "true");
            var management = new RedistributableManagement(log.ToPreMsLogger(), "Redist");
            // The default setups are replaced so that only the reboot-requesting one runs.
            management.RedistSetups.Clear();
            management.RedistSetups.Add(new RebootSetup());
            bool restartRequired = false;
            // Any error report throws, which fails the test.
            management.RedistInstallError = message => throw new Exception(message);
            // The callback sets its retry out value and records that a restart was requested.
            management.RedistInstallRestartRequired = (out bool retry) => retry = restartRequired = true;
            management.InstallMissingRedistributable();
            Assert.True(restartRequired);
            // A flag written as "true" before the install is cleared by the reboot-required
            // result.
            Assert.Equal(RestartType.NotRequired, new RestartHandling(log.ToPreMsLogger()).CheckIsPreviousRebootRequiredEx());
        }

        [Fact]
        public void OperatingSystemFacts()
        {
            // GetOSString returns "unknown" until ProductName exists.
            Assert.Equal("unknown", new OsInfo(log.ToPreMsLogger()).GetOSString());
            SetValue(CurrentVersionKey, "ProductName", "Windows 10 Pro");
            SetValue(CurrentVersionKey, "ReleaseId", "2009");
            SetValue(CurrentVersionKey, "BuildBranch", "vb_release");
            Assert.Equal("Windows 10 Pro", new OsInfo(log.ToPreMsLogger()).GetOSString());
            // OsInformation reads ReleaseId and BuildBranch from the same CurrentVersion key.
            var osInformation = new OsInformation();
            Assert.Equal("2009", osInformation.ReleaseId);
            Assert.Equal("vb_release", osInformation.BranchInfo);
        }
    }
}
