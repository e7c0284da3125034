namespace torneTec.SetupGen.PreMastersetup.Core.Events {
    /// <summary>
    /// Event handler for the <c>RedistInstallationFinished</c> method. This method is called after the installation finished and shows a completion message.
    /// </summary>
    
    public delegate void RedistInstallationFinished();
}
