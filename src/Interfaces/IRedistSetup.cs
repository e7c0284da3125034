/*
 * Contract for a redistributable: installed check, install with an error message out, and a UI
 * name.
 */
using torneTec.SetupGen.PreMastersetup.Core.Enums;


namespace torneTec.SetupGen.PreMastersetup.Core.Interfaces
{
    public interface IRedistSetup
    {

        bool CheckSingleRedistributableInstalled();

        PreMsInstallerResult Install(out string errorMessage);

        string GetUiName();
    }
}
