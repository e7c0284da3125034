// Stand-in for the master setup (torneTec.MasterSetup.exe), the outside program that the
// preparation step starts last: it writes the arguments it was given, one a line, and exits 0.
using System;

namespace torneTec.SetupGen.MasterSetupStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            foreach (var arg in args)
            {
                Console.WriteLine(arg);
            }
            return 0;
        }
    }
}
