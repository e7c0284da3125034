namespace torneTec.SetupGen.PreMastersetup.Core.Events
{
    /// <summary>
    /// Delegate for the result of system restart.
    /// </summary>
    /// <param name="answerRestart">Status of closing the program</param>
    /// <param name="retryAfterRestart">Status of message box</param>
    public delegate void RestartMessageHandlerCloseHandler(bool answerRestart, bool retryAfterRestart);
}
