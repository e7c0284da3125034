namespace torneTec.SetupGen.PreMastersetup.Core.Interfaces
{
    /// <summary>
    /// Do not use name IWindowsInformation , because there are a class with same name and interfaces are useless 
    /// without a compling class.
    /// </summary>
    public interface IOperatingSystemCommands
    {
        /// <summary>
        /// Restarts the Windows machine this setup is running on.
        /// </summary>
        void RestartWindowsComputer();
    }
}
