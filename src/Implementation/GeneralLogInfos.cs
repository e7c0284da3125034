using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using System.Diagnostics;
using System.Reflection;


namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{

    public class GeneralLogInfos : IGeneralLogInfos
    {

        public string ProgramFileVersion()
        {
            // Stays "unknown" only when a step throws; a file without a version resource yields a
            // null FileVersion instead.
            var version = "unknown";
            try
            {
                // The entry assembly, so the version is the program's even when the library asks.
                var assembly = Assembly.GetEntryAssembly();
                var fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
                version = fileVersionInfo.FileVersion;
            }
            catch (System.Exception) { }
            return version;
        }


        public string ProgramCopyright()
        {
            var copyright = "© 2021 torneTec GmbH. All rights reserved .";
            try
            {
                var assembly = Assembly.GetEntryAssembly();
                var fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
                // A null LegalCopyright makes ToString throw, so the fixed text is returned in
                // that case.
                copyright = fileVersionInfo.LegalCopyright.ToString();
            }
            catch (System.Exception) { }
            return copyright;
        }
    }
}
