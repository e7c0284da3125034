using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using torneTec.SetupGen.PreMastersetup.Core.Enums;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using torneTec.SetupGen.PreMastersetup.Core.Properties;

namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{
    /// <summary>
    /// Checks for and installs the Microsoft .NET Framework 4.8 from its offline installer in the
    /// redistributable folder.
    /// </summary>
    public class RedistSetupNet48 : IRedistSetup
    {
        private const string InstallerFileName = "ndp48-x86-x64-allos-enu.exe";
        private const string NdpKeyName = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

        /// <summary>
        /// The lowest value of Release that Microsoft documents for the .NET Framework 4.8.
        /// </summary>
        private const int MinimumRelease = 528040;

        private readonly IPreMsLogger logger;
        private readonly string redistPath;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">The logger to use.</param>
        /// <param name="redistPath">The folder that holds the offline installer.</param>
        public RedistSetupNet48(IPreMsLogger logger, string redistPath)
        {
            this.logger = logger;
            this.redistPath = redistPath;
        }

        public string GetUiName()
        {
            return "Microsoft .NET Framework 4.8";
        }

        /// <summary>
        /// Reads the release number of the installed .NET Framework 4.x.
        /// </summary>
        /// <returns>true if the .NET Framework 4.8 or later is installed, otherwise false.</returns>
        public bool CheckSingleRedistributableInstalled()
        {
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = baseKey.OpenSubKey(NdpKeyName))
            {
                return key?.GetValue("Release") is int release && release >= MinimumRelease;
            }
        }

        /// <summary>
        /// Runs the offline installer quietly and waits for it.
        /// </summary>
        /// <param name="errorMessage">The reason if the installation failed or needs a restart.</param>
        /// <returns>The result of the installation.</returns>
        public PreMsInstallerResult Install(out string errorMessage)
        {
            errorMessage = string.Empty;
            if (string.IsNullOrWhiteSpace(redistPath))
            {
                errorMessage = Resources.RedistSetupNet48_Install_Could_not_install_Microsoft__NET_4_8_Framework__The_path_to_the_redistributable_must_not_be_null_or_whitespace_;
                logger.Error(errorMessage);
                return PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
            }

            string installer = Path.Combine(redistPath, InstallerFileName);
            if (!File.Exists(installer))
            {
                errorMessage = Resources.RedistSetupNet48_Install_Could_Not_Find_The_Path + " " + installer;
                logger.Error(errorMessage);
                return PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
            }

            try
            {
                var startInfo = new ProcessStartInfo(installer, "/q /norestart") { UseShellExecute = false };
                int exitCode;
                using (var process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                }
                logger.Info(string.Format(Resources.RedistSetupNet48_Install_The_installation_of__0__returned, GetUiName(), exitCode));

                switch (exitCode)
                {
                    case (int)PreMsInstallerResult.ERROR_SUCCESS:
                        return PreMsInstallerResult.ERROR_SUCCESS;
                    case (int)PreMsInstallerResult.ERROR_SUCCESS_REBOOT_REQUIRED:
                        errorMessage = string.Format(Resources.RedistSetupNet48_Install_A_computer_restart_is_required_after_installing__0__, installer, GetUiName());
                        logger.Warn(errorMessage);
                        return PreMsInstallerResult.ERROR_SUCCESS_REBOOT_REQUIRED;
                    default:
                        errorMessage = string.Format(Resources.RedistSetupNet48_Install_Could_not_install__0___Reason, GetUiName()) + " " + exitCode;
                        logger.Error(errorMessage);
                        return PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
                }
            }
            catch (Exception e)
            {
                errorMessage = string.Format(Resources.RedistSetupNet48_Install_Could_not_install__0___Reason, GetUiName()) + " " + e.Message;
                logger.Error(errorMessage);
                logger.Trace(e.StackTrace);
                return PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
            }
        }
    }
}
