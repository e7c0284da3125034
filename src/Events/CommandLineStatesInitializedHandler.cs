/*
 * Declares a callback that is handed a PreBsCmdLineStates instance and returns nothing.
 */
using torneTec.SetupGen.PreMastersetup.Core.Implementation;

namespace torneTec.SetupGen.PreMastersetup.Core.Events
{
    public delegate void CommandLineStatesInitializedHandler(PreBsCmdLineStates preBsCmdLineStates);
}
