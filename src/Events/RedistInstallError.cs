/*
 * Declares a callback that takes one message string and returns nothing.
 */
namespace torneTec.SetupGen.PreMastersetup.Core.Events {
    public delegate void RedistInstallError(string message);
}
