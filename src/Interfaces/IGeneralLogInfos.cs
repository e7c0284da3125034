namespace torneTec.SetupGen.PreMastersetup.Core.Interfaces
{

    /// <summary>
    /// Implementations return a fallback text instead of throwing when the file information cannot
    /// be read.
    /// </summary>
    public interface IGeneralLogInfos
    {

        /// <summary>
        /// Takes the file version infomation from the file.<br/>
        /// It is used for debug purpose only.
        /// </summary>
        /// <returns></returns>
        string ProgramFileVersion();
        /// <summary>
        /// Takes the copyright infomation from the file.<br/>
        /// It is used for debug purpose only.
        /// </summary>
        /// <returns></returns>
        string ProgramCopyright();
    }
}
