using torneTec.SetupGen.PreMastersetup.Core.CmdLine;

namespace torneTec.SetupGen.PreMastersetup.Core.Interfaces
{
    /// <summary>
    /// Interface to evaluate all command line parameters and hold according states.<br/>
    /// <br/>
    /// Main purpose: Should not read always the command line parameters at runtime<br/>
    /// but only at startup and hold the state for later information during runtime. 
    /// </summary>
    public interface IPreBsCmdLineStates
    {
        /// <summary>
        /// torneTec setup was called with the parameters '--nogui'.
        /// </summary>
        /// <returns>true=calld with parameter "--nogui", otherwise false.</returns>
        bool UnattndedParam();

        /// <summary>
        /// torneTec setup was called with the parameters '--nogui' only.<br/>
        /// </summary>
        /// <returns>true=called with parameter "--nogui" only, otherwise false.</returns>
        bool NoGuiParam();
        
        /// <summary>
        /// torneTec setup was called with the parameters '--help'.
        /// </summary>
        /// <returns>true=called with parameter "--help", otherwise false.</returns>
        bool HelpParam();
        
        /// <summary>
        /// torneTec setup was called with the parameters '--ignorependingreboot'.<br />
        /// MSI will never be called.<br />
        /// Used for debugging purpose only!
        /// </summary>
        /// <returns>true=all checks will be ignored, otherwise false.</returns>
        bool IgnorePendingRebootParam();

        /// <summary>
        /// Evaluate and aggregate all command line parameters and sets the internal dictionary.
        /// </summary>
        /// <param name="message">Error message if return value is false.</param>
        /// <returns>true=success, otherwise false</returns>
        bool SetCommandLineStates(out string message);

        /// <summary>
        /// Generate from the internal dictionary the whole command line without executable name.
        /// </summary>
        /// <returns>List of commandline parameters</returns>
        string GenerateFullCommandLineString();

        /// <summary>
        /// Generate the RunOnce string to for the windows registry.<br/>
        /// See https://msdn.microsoft.com/en-us/library/aa376977(VS.85).aspx.
        /// 
        /// </summary>
        /// <returns>The value for the Windows registry value RunOnce.</returns>
        string GenerateRunOnceStringForRegistry();

        /// <summary>
        /// Generate a command line for the master setup.
        /// </summary>
        /// <returns></returns>
        string GenerateCommandLineArgsForMasterSetup(bool localInstalledMasterSetupFound = false);

    }
}
