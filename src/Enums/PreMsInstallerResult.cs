namespace torneTec.SetupGen.PreMastersetup.Core.Enums
{


    /// <summary>
    /// Resultcodes from PreMasterSetup function to handle progress bar and communication with outside programms as parents.
    /// </summary>
    public enum PreMsInstallerResult
    {
        /// <summary>
        /// The operation completed successfully.
        /// </summary>
        ERROR_SUCCESS = 0,

        /// <summary>
        /// A restart is required to complete the install.
        /// This message is indicated if the operation completed successfully but a reboot is required.
        /// </summary>
        ERROR_SUCCESS_REBOOT_REQUIRED = 3010,

        /// <summary>
        /// Setup aborted with errors.
        /// This message is indicated if an error-exit is thrown by application.
        /// </summary>
        ERROR_PREMASTERSETUP_ERROR = -1,

    }
}
