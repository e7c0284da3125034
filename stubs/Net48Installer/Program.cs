// Stand-in for the .NET Framework 4.8 offline installer (ndp48-x86-x64-allos-enu.exe): it does
// the installer's visible work here, the registry value that tells the framework is installed,
// and exits 0.
using Microsoft.Win32;

namespace torneTec.SetupGen.Net48InstallerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                key.SetValue("Release", 528040, RegistryValueKind.DWord);
            }
            return 0;
        }
    }
}
