namespace torneTec.SetupGen.PreMastersetup.Core.Interfaces
{
    /// <summary>
    /// Interface for logging
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Logs a message with INFO level.
        /// </summary>
        /// <param name="message"></param>
        void Info(string message);

        /// <summary>
        /// Logs a message with WARNING level.
        /// </summary>
        /// <param name="message"></param>
        void Warn(string message);

        /// <summary>
        /// Logs a message with ERROR level.
        /// </summary>
        /// <param name="message"></param>
        void Error(string message);

        /// <summary>
        /// Logs a message with TRACE level.
        /// </summary>
        /// <param name="message"></param>
        void Trace(string message);

        /// <summary>
        /// Logs a message with DEBUG level.
        /// </summary>
        /// <param name="message"></param>
        void Debug(string message);
    }
}
