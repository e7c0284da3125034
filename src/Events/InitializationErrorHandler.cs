/*
 * Declares a callback that takes a single message string and returns nothing.
 */
namespace torneTec.SetupGen.PreMastersetup.Core.Events
{
    public delegate void InitializationErrorHandler(string message);

}
