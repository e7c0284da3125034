/*
 * Works out the restart state that setup should act on. CheckRestart takes the reboot state from
 * RestartHandling and warns when an administrator restart is needed. Only when nothing was
 * reported does it also check the PendingFileRenameOperations value, raising the state to
 * RestartRequired if that check returns true. If the command-line state says pending reboots are
 * ignored, any required restart is logged and reset to NotRequired before returning.
 */
using System;
using torneTec.SetupGen.PreMastersetup.Core.Enums;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using torneTec.SetupGen.PreMastersetup.Core.Properties;
using torneTec.SetupGen.PreMastersetup.Core.SystemRestart;

namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{
    public class PreConditions
    {

        private readonly IPreMsLogger logger;
        private PreBsCmdLineStates preBsCmdLineStates;


        public PreConditions(IPreMsLogger logger, PreBsCmdLineStates preBsCmdLineStates)
        {
            this.logger = logger;
            this.preBsCmdLineStates = preBsCmdLineStates;
        }

        internal RestartType CheckRestart()
        {

            logger.Info(Resources.PreConditions_CheckRestart_Checking_pending_system_restart);

            var restart = new RestartHandling(logger);
            var restartMode = restart.CheckIsPreviousRebootRequiredEx();


            switch (restartMode)
            {
                case RestartType.NotRequired:
                case RestartType.RestartRequired:
                    break;
                case RestartType.AdminRestartRequired:
                    logger.Warn(Resources.Before_installing_torneTec_software__a_restart_with_administrator_rights_is_required_);
                    break;
                default:
                    // Only a value outside the three defined members reaches this branch.
                    throw new ArgumentOutOfRangeException(@"The variable ""RestartType"" is unknown in the method CheckRestart)");
            }

            // Check pending operation registry key "PendingFileRenameOperations".
            // The key can exist but has no content, that would cause no restart.
            // In this case, the key is ignored.
            if (restartMode == RestartType.NotRequired)
            {
                // Running this only for NotRequired means an administrator restart is never
                // lowered to a plain one.
                if (restart.CheckPendingFileRenameOperationsKeyValue())
                {
                    restartMode = RestartType.RestartRequired;
                }
            }

            // Only ignore hte restart if really required.
            if (restartMode > RestartType.NotRequired)
            {
                // Both required states pass the greater-than test through the enum order; each
                // gets its own warning before being reset.
                if (preBsCmdLineStates.IgnorePendingRebootParam())
                {
                    if (restartMode == RestartType.AdminRestartRequired)
                    {
                        logger.Warn(Resources.CheckRestart_torneTec_Setup_will_ignore_required_restart_as_administrator);
                    }
                    else if (restartMode == RestartType.RestartRequired)
                    {
                        logger.Warn(Resources.CheckRestart_torneTec_Setup_will_ignore_required_restart_);
                    }

                    restartMode = RestartType.NotRequired;
                }
            }
            // Example: the first check gives NotRequired and the rename check returns true, giving
            // RestartRequired; with the ignore flag set, that is logged and NotRequired is
            // returned.
            return restartMode;
        }

    }

}
