/*
 * Three restart states, ordered so that a comparison against NotRequired tests whether any restart
 * is needed.
 */
namespace torneTec.SetupGen.PreMastersetup.Core.Enums
{
    public enum RestartType
    {
        NotRequired,
        RestartRequired,
        AdminRestartRequired
    }
}
