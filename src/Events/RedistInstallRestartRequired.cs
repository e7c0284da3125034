namespace torneTec.SetupGen.PreMastersetup.Core.Events {
    /// <summary>
    /// Handler for checking first call of AskRestartRedist and restart Redist install
    /// </summary>
    /// <param name="retry">Flag: </param>
    /// <returns>Return code</returns>
    public delegate bool RedistInstallRestartRequired(out bool retry);

}
