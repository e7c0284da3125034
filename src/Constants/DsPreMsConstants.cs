/*
 * Central names shared by the pre-master setup: a mutex name, log file and log folder names, the
 * DVD info and install session XML file names, the master setup executable name, and the Common
 * and Products folder names. Each is a static readonly string, so it is set once at type
 * initialization and cannot be reassigned.
 */
namespace torneTec.SetupGen.PreMastersetup.Core.Constants
{
    public static class DsPreMsConstants
    {
        public static readonly string MutexNamePreMasterSetup = "torneTec_PreMasterSetup";

        public static readonly string PreMasterSetupLogName = "torneTec_PreMastersetup.log";

        public static readonly string LogDsFolderName = "torneTec";

        public static readonly string LogMsFolderName = "torneTecMasterSetup";

        public static readonly string PreMsLogfileName = "torneTec_PreMastersetup.log";

        public static readonly string DvdInfoXmlFileName = "DVDInfo.xml";

        public static readonly string MasterSetupExeName = "torneTec.MasterSetup.exe";

        public static readonly string InstallSessionDataFileName = "InstallSessionData.xml";

        public static readonly string CommonFolderName = "Common";

        public static readonly string ProductsFolderName = "Products";
    }
}
