/*
 * Running Main with only --nogui returns the ERROR_PREMASTERSETUP_ERROR code instead of
 * proceeding.
 */
using torneTec.SetupGen.PreMastersetup.Core.Enums;
using Xunit;

namespace torneTec.SetupGen.PreMastersetup.Core.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void NoGuiAloneStopsWithAnError()
        {
            Assert.Equal((int)PreMsInstallerResult.ERROR_PREMASTERSETUP_ERROR, Program.Main(new[] { "--nogui" }));
        }
    }
}
