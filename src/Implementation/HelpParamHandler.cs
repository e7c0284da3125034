/*
 * Declares a parameterless callback type with no return value.
 */
namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{

    public delegate void HelpParamHandler();
}
