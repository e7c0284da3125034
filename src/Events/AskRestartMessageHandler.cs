using torneTec.SetupGen.PreMastersetup.Core.Enums;

namespace torneTec.SetupGen.PreMastersetup.Core.Events
{
    /// <summary>
    /// Handler for checking first call of AskRestart and restart the system
    /// </summary>
    /// <param name="restartType">Restart type</param>
    /// <param name="retry">Flag: </param>
    /// <returns>Return code</returns>
    public delegate bool AskRestartMessageHandler(RestartType restartType, out bool retry);
}
