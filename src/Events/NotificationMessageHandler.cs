/*
 * Declares a callback carrying a message, its ResultType level and extra string arguments.
 */
using torneTec.SetupGen.PreMastersetup.Core.Enums;

namespace torneTec.SetupGen.PreMastersetup.Core.Events
{
    public delegate void NotificationMessageHandler(string message, ResultType type, string[] args);
}
