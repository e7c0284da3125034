/*
 * Starts an external setup executable as a child process, waits for it to finish and returns its
 * exit code. Bad input and start failures are reported through the MasterSetupErrorCallBack
 * delegate, if one is assigned, and map to ERROR_PREMASTERSETUP_ERROR.
 */
using System;
using System.Diagnostics;
using System.IO;
using torneTec.SetupGen.PreMastersetup.Core.Enums;
using torneTec.SetupGen.PreMastersetup.Core.Events;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using torneTec.SetupGen.PreMastersetup.Core.Properties;

namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{
    public class PreMasterSetup
    {
        /// <summary>
        /// Each failure path passes this delegate a message meant for the user; when the delegate
        /// is null, that message is dropped.
        /// </summary>
        public InitializationErrorHandler MasterSetupErrorCallBack;
        private readonly IPreMsLogger logger;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">The logger to use.</param>
        public PreMasterSetup(IPreMsLogger logger)
        {
            this.logger = logger;
        }


        /// <summary>
        /// Starts the installation of torneTec Master Setup.
        /// </summary>
        /// <returns>The exit code from the Master Setup</returns>
        public int PerformMasterSetup(string executableFullPathFileName, string argumentString)
        {
            // ERROR_PREMASTERSETUP_ERROR means a start failure; it is also returned if Process.Start
            // gives null.
            int result = (int)PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
            // Checked before File.Exists, so a blank path gets its own message instead of the
            // not-found one.
            if (string.IsNullOrWhiteSpace(executableFullPathFileName))
            {
                MasterSetupErrorCallBack?.Invoke(Resources.Could_not_start_torneTec_Master_Setup__The_variable__executableFullPathFileName__must_not_be_null_or_empty);
                logger.Info(Resources.torneTec_Setup_aborts);
                return (int)PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
            }

            if (!File.Exists(executableFullPathFileName))
            {
                MasterSetupErrorCallBack?.Invoke(string.Format(Resources.MasterSetup_PerformMasterSetup_CouldNotFind_ExecutablePath,executableFullPathFileName));
                logger.Info(Resources.torneTec_Setup_aborts);
                return (int)PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
            }

            ProcessStartInfo procMasterSetupInfo = new ProcessStartInfo();

            // Shell execute must be off for the EnvironmentVariables collection to take effect.
            // The variable below is set only in the child's environment, not in this process.
            procMasterSetupInfo.UseShellExecute = false;
            procMasterSetupInfo.EnvironmentVariables["SEE_MASK_NOZONECHECKS"] = "1";
            procMasterSetupInfo.FileName = executableFullPathFileName;
            // Blank arguments leave Arguments unset, so the executable starts with no arguments.
            if (!string.IsNullOrWhiteSpace(argumentString))
            {
                procMasterSetupInfo.Arguments = argumentString;
            }

            logger.Info(Resources.Install_DoInstall_Starting_torneTec_Setup);
            logger.Info(executableFullPathFileName+" "+argumentString);

            try
            {
                // WaitForExit blocks this thread until the setup ends, so the call lasts as long
                // as the whole setup run; the exit code is passed back unchanged.
                using (Process procMasterSetup = Process.Start(procMasterSetupInfo))
                {
                    if (procMasterSetup != null)
                    {
                        procMasterSetup.WaitForExit();
                        result = procMasterSetup.ExitCode;
                    }
                }
            }
            catch (Exception e)
            {
                // The stack trace goes to the trace log, while the exception message goes only to
                // the callback.
                logger.Trace(e.StackTrace);
                MasterSetupErrorCallBack?.Invoke(string.Format(Resources.PerformMasterSetup_Could_not_start_torneTec_Master_Setup__Reason,e.Message));
                result = (int)PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR;
            }
            return result;
        }

    }
}
