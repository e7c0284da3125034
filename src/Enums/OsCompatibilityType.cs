namespace torneTec.SetupGen.PreMastersetup.Core.Enums
{
    /// <summary>
    /// Return types of method IsOsSupported
    /// </summary>
    public enum OsCompatibilityType
    {
        /// <summary>
        /// Unknown Or a not specific Error. 
        /// </summary>
        Error,
        /// <summary>
        /// Os is ok
        /// </summary>
        Ok,
        /// <summary>
        /// Os with service pack not compatible but Os compatibel
        /// </summary>
        Warn,
        /// <summary>
        /// Service pack is not allowed to setup
        /// </summary>
        BlockServicePack,
        /// <summary>
        /// Os not compatibel and torneTec not installable
        /// </summary>
        BlockOperatingSystem
    }
}
