/*
 * Declares a callback taking a message, a ResultType and string arguments, and returning an int.
 */
using torneTec.SetupGen.PreMastersetup.Core.Enums;

namespace torneTec.SetupGen.PreMastersetup.Core.Events
{
    public delegate int NotificationUserFeedbackOsSupportHandler(string message, ResultType type, string[] args);

}
