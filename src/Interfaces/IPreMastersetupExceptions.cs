namespace torneTec.SetupGen.PreMastersetup.Core.Interfaces
{
    /// <summary>
    /// Marker interface of PreMastersetupExceptions; it has no members.
    /// </summary>
    public interface IPreMastersetupExceptions
    {
    }
}
