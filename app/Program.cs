/*
 * Runs the preparation checks in a fixed order and stops at the first one that fails, returning a
 * PreMsInstallerResult code without running the later steps. The command line is parsed first, and
 * help or version requests end the run before any system is probed. The operating system is then
 * matched against the supported list, a pending restart is looked for, and missing
 * redistributables are reported or installed. Only when all of these pass is the master setup
 * started, and its exit code becomes this process's exit code. One logger instance is shared by
 * every component created here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.SetupGen.PreMastersetup.Core.CmdLine;
using torneTec.SetupGen.PreMastersetup.Core.Constants;
using torneTec.SetupGen.PreMastersetup.Core.Enums;
using torneTec.SetupGen.PreMastersetup.Core.Implementation;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using torneTec.SetupGen.PreMastersetup.Core.Properties;
using torneTec.SetupGen.PreMastersetup.Core.SystemInfo;

namespace torneTec.SetupGen.PreMastersetup
{
    /// <summary>
    /// The start of the preparation step: reads the command line, checks the operating system, a
    /// pending restart and the redistributables, then starts the master setup.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the preparation step.
        /// </summary>
        /// <param name="args">The setup's command line.</param>
        /// <returns>A PreMsInstallerResult code, or the exit code of the master setup.</returns>
        public static int Main(string[] args)
        {
            // Each message goes to both the console and the plain-text file logger; this same
            // instance is passed to every component constructed below.
            IPreMsLogger logger = new PreMsLogger(new List<ILogger> { new ConsoleLogger(), new PlainTextLogger() });

            logger.Info(Resources.PreMsCore_StartupCheck_Collecting_the_command_line_parameters);
            var cmdLineStates = new PreBsCmdLineStates(logger, args);
            // A parse failure ends the run with an error code; the reason is dropped here because
            // the parser logs it itself.
            if (!cmdLineStates.SetCommandLineStates(out _))
            {
                return (int)PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
            }

            if (cmdLineStates.HelpParam())
            {
                logger.Info(Resources.PreMsCore_StartupCheck_User_called_the_help_);
                var helpText = new HelpText(logger);
                Console.WriteLine(helpText.GetHelpTitle());
                Console.WriteLine(helpText.GetHelpHeaderText());
                return (int)PreMsInstallerResult.ERROR_SUCCESS;
            }

            // The version switch is looked for in the raw arguments, and only after a successful
            // parse, so a command line that fails to parse never prints the version.
            if (args.Contains(CmdLineArgs.VersionParam))
            {
                var logInfos = new GeneralLogInfos();
                Console.WriteLine(logInfos.ProgramFileVersion());
                Console.WriteLine(logInfos.ProgramCopyright());
                return (int)PreMsInstallerResult.ERROR_SUCCESS;
            }

            logger.Info(Resources.PreMsCore_StartupCheck_Checking_operating_system_support);
            string osName = new OsInfo(logger).GetOSString();
            // OsInformation leaves this at 0 when WMI can't be read, so a failed query is matched
            // as service pack "0".
            string servicePack = new OsInformation().ServicePackMajorVersion.ToString();
            logger.Info(string.Format(Resources.PreMsCore_StartupCheck_Detected_operating_system, osName));
            logger.Info(string.Format(Resources.PreMsCore_StartupCheck_Detected_service_pack, servicePack));
            // Ok is logged as info and Warn as a warning, and both go on; any other result is
            // logged as an error and stops the run unless the accept switch was given.
            var osCompatibility = new DvdInfo(logger).FindSupportedOs(osName, servicePack, out string osMessage);
            if (osCompatibility == OsCompatibilityType.Ok)
            {
                logger.Info(osMessage);
            }
            else if (osCompatibility == OsCompatibilityType.Warn)
            {
                logger.Warn(osMessage);
            }
            else
            {
                logger.Error(osMessage);
                if (!args.Contains(CmdLineArgs.AcceptOs))
                {
                    return (int)PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
                }
                logger.Warn(string.Format(Resources.PreMsCore_StartupCheck_The_user_wants_to_install_on_an_operating_system_that_is_officially_not_supported_by_using_the__0__parameter_, CmdLineArgs.AcceptOs));
            }

            logger.Info(Resources.PreMsCore_StartupCheck_Checking_preconditions);
            // Any result other than NotRequired stops the run with the reboot-required code.
            if (new PreConditions(logger, cmdLineStates).CheckRestart() != RestartType.NotRequired)
            {
                logger.Error(Resources.RestartRequiredMessage_Found_a_pending_restart);
                return (int)PreMsInstallerResult.ERROR_SUCCESS_REBOOT_REQUIRED;
            }

            // The application's base folder is expected to hold both the Redist folder and the
            // master setup executable.
            string programFolder = AppDomain.CurrentDomain.BaseDirectory;
            var redistManagement = new RedistributableManagement(logger, Path.Combine(programFolder, "Redist"));
            if (redistManagement.MissingRedistInstallationNames.Count > 0)
            {
                // Without the install switch, each missing name is logged and nothing is
                // installed.
                if (!args.Contains(CmdLineArgs.InstallRedist))
                {
                    foreach (var name in redistManagement.MissingRedistInstallationNames)
                    {
                        logger.Error(string.Format(Resources.PreMsCore_StartupCheck__0__is_not_installed, name));
                    }
                    return (int)PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
                }

                // The callbacks below write into this local; whichever fires last decides the
                // result.
                var redistResult = PreMsInstallerResult.ERROR_SUCCESS;
                redistManagement.RedistInstallError = message => redistResult = PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
                redistManagement.RedistInstallRestartRequired = (out bool retry) =>
                {
                    retry = false;
                    redistResult = PreMsInstallerResult.ERROR_SUCCESS_REBOOT_REQUIRED;
                    return false;
                };
                redistManagement.InstallMissingRedistributable();
                // Any callback that fired ends the run before the master setup is started.
                if (redistResult != PreMsInstallerResult.ERROR_SUCCESS)
                {
                    return (int)redistResult;
                }
            }
            logger.Info(Resources.PreMsCore_CheckRedistributable_);

            var preMasterSetup = new PreMasterSetup(logger);
            preMasterSetup.MasterSetupErrorCallBack = logger.Error;
            // The arguments are rebuilt from the parsed states, which drops the preparation-only
            // switches and quotes paths containing blanks, as CmdLineTests checks.
            return preMasterSetup.PerformMasterSetup(Path.Combine(programFolder, DsPreMsConstants.MasterSetupExeName),
                cmdLineStates.GenerateCommandLineArgsForMasterSetup());
        }
    }
}
