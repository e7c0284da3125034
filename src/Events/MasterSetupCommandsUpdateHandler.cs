/*
 * Declares a callback carrying an executable path, an argument string and a RunOnce value.
 */
namespace torneTec.SetupGen.PreMastersetup.Core.Events
{
    public delegate void MasterSetupCommandsUpdateHandler(string executableFullPathFileName, string argumentString, string runOnceValue);
}
