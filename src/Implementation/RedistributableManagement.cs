/*
 * Detects and installs the redistributable packages a product needs before its setup can run. The
 * constructor builds the list of package setups from the given path and at once records the
 * display names of those not installed; that list is a snapshot and is not refreshed after
 * installing. InstallMissingRedistributable runs every setup in turn and folds their results into
 * one outcome. It reports that outcome through three optional delegates: one when all installs
 * have run, then either one for an error or one for a required restart.
 */
using System.Collections.Generic;
using System.Text;
using torneTec.SetupGen.PreMastersetup.Core.Enums;
using torneTec.SetupGen.PreMastersetup.Core.Events;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using torneTec.SetupGen.PreMastersetup.Core.Properties;
using torneTec.SetupGen.PreMastersetup.Core.SystemRestart;

namespace torneTec.SetupGen.PreMastersetup.Core.Implementation 
{
    public class RedistributableManagement
    {
        /// <summary>
        /// Optional callbacks; each is checked for null before it is invoked, so any that are
        /// unassigned are skipped.
        /// </summary>
        public RedistInstallationFinished RedistInstallationFinished { get; set; }
        public RedistInstallError RedistInstallError { get; set; }
        public RedistInstallRestartRequired RedistInstallRestartRequired { get; set; }

        /// <summary>
        /// List with all objects which represent ... (contains all available redistributables for the actual torneTec product)
        /// </summary>
        public List<IRedistSetup> RedistSetups { get; private set; }

        /// <summary>
        ///  Path to the min. required redistributable packages for the actual torneTec product
        /// </summary>
        public string RedistPath { get; private set; }

        /// <summary>
        /// List with names of redistributable, which are needed but not installd
        /// </summary>
        public List<string> MissingRedistInstallationNames { get; private set; }

        private readonly IPreMsLogger logger;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">The initialized logger</param>
        /// <param name="redistPath">Path to the redistributables for this torneTec installation</param>
        public RedistributableManagement(IPreMsLogger logger, string redistPath)
        {
            this.logger = logger;
            RedistPath = redistPath;
            // The order matters: the missing-name check walks RedistSetups, so the list must exist
            // first.
            RedistSetups = CollectRedistSetups();
            MissingRedistInstallationNames = CheckAllRequiredRedistributableInstalled();
        }

        /// <summary>
        /// Checks if all needed redistributables are installed
        /// </summary>
        /// <returns>List with names of not installed redistributables</returns>
        private List<string> CheckAllRequiredRedistributableInstalled()
        {
            List<string> result = new List<string>();
            foreach (IRedistSetup setup in RedistSetups)
            {
                if (!setup.CheckSingleRedistributableInstalled())
                {
                    result.Add(setup.GetUiName());
                }
            }

            return result;
        }

        /// <summary>
        ///  creates the list (currently with 1 setupp: .net4.8)
        /// </summary>
        private List<IRedistSetup> CollectRedistSetups()
        {
            List<IRedistSetup> result = new List<IRedistSetup>();
            // The single entry gets the same logger and package path as this object.
            IRedistSetup netSetup = new RedistSetupNet48(logger, RedistPath);
            result.Add(netSetup);

            return result;
        }

        /// <summary>
        /// Install all missing redistributables
        /// </summary>
        public void InstallMissingRedistributable()
        {
            logger.Info(Resources.InstallMissingRedistributable_User_confirmed_installing_the_redistributable);

            bool restartrequired = false;
            StringBuilder outputMessage = new StringBuilder();
            PreMsInstallerResult success = PreMsInstallerResult.ERROR_SUCCESS;
            // Every listed setup is installed, not only the ones recorded as missing.
            foreach (IRedistSetup setup in RedistSetups)//install all missing redistributables in list
            {
                logger.Info(string.Format(Resources.RedistributableManagement_InstallMissingRedistributable_Installing, setup.GetUiName()));
                PreMsInstallerResult result = setup.Install(out var output);
                // Folding rule: an error result sticks and adds that setup's output. A reboot
                // result sets the restart flag and raises the outcome to reboot only if no error
                // has been seen. Any other result changes nothing. For example, reboot followed by
                // error gives error, and only the error output reaches RedistInstallError.
                switch (result)
                {
                    case PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR:
                        success = result;
                        outputMessage.AppendLine(output);
                        break;
                    case PreMsInstallerResult.ERROR_SUCCESS_REBOOT_REQUIRED:
                        restartrequired = true;
                        if (success != PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR)
                        {
                            success = PreMsInstallerResult.ERROR_SUCCESS_REBOOT_REQUIRED;
                        }
                        break;
                }
            }

            logger.Debug("invoking RedistInstallationFinished");
            // Raised once after all installs, whatever the outcome, and before the error or
            // restart callback.
            RedistInstallationFinished?.Invoke();

            string outputMsg = outputMessage.ToString();

            if (success == PreMsInstallerResult.ERROR_SUCCESS)
            {
                // The names come from the snapshot taken in the constructor, not from what was
                // installed in this call.
                logger.Info(string.Format(Resources.InstallMissingRedistributable_Successfully_installed, string.Join(" ", MissingRedistInstallationNames)));
            }
            else if (success == PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR)
            {
                logger.Error(string.Format(Resources.InstallMissingRedistributable_Could_not_install, string.Join(" ", MissingRedistInstallationNames)));
                RedistInstallError?.Invoke(outputMsg);
            }
            else if (restartrequired)
            {
                // Reached only when the outcome is the reboot result, because an error takes the
                // branch above.
                logger.Warn(string.Format(Resources.InstallMissingRedistributable_Successfully_installed_A_computer_restart_is_required_before_installing_torneTec_Software, string.Join(" ", MissingRedistInstallationNames)));

                RestartHandling rh = new RestartHandling(logger);
                rh.SetIsPrevRebootRequired(false);//ini.file will be deleted later

                logger.Debug("invoking RedistInstallRestartRequired");
                bool restartNow = false;
                // The handler receives an out flag for its restart decision; the call is skipped
                // when no handler is assigned.
                RedistInstallRestartRequired?.Invoke(out restartNow);
            }
        }
    }
}
