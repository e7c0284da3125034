/*
 * Declares a callback that receives any object and answers with a bool.
 */
namespace torneTec.SetupGen.PreMastersetup.Core.Events {
    public delegate bool AskInstallRedistMessageHandler(object obj);
}
