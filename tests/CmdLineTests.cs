/*
 * Checks how PreBsCmdLineStates accepts or rejects switch combinations and which flags it sets,
 * then checks the two strings it builds from them: the arguments for the master setup and the
 * RunOnce command. Parse asserts whether SetCommandLineStates succeeds and hands back the parsed
 * states for further checks.
 */
using torneTec.SetupGen.PreMastersetup.Core.Implementation;
using torneTec.SetupGen.PreMastersetup.Core.Properties;
using Xunit;

namespace torneTec.SetupGen.PreMastersetup.Core.Tests
{
    public class CmdLineTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this log holds only that test's messages.
        /// </summary>
        private readonly RecordingLogger log = new RecordingLogger();

        private PreBsCmdLineStates Parse(bool expected, params string[] args)
        {
            var states = new PreBsCmdLineStates(log.ToPreMsLogger(), args);
            Assert.Equal(expected, states.SetCommandLineStates(out _));
            return states;
        }

        [Fact]
        public void HelpAliasTurnsHelpOn()
        {
            Assert.True(Parse(true, "/?").HelpParam());
        }

        [Fact]
        public void UnattendedActionWithNoGui()
        {
            var states = Parse(true, "--nogui", "--repair");
            Assert.True(states.NoGuiParam());
            Assert.True(states.UnattndedParam());
            Assert.False(states.HelpParam());
        }

        [Fact]
        public void NoGuiAloneIsRejectedWithItsMessage()
        {
            // Parse isn't used here because the test needs the rejection message the parser
            // returns.
            var states = new PreBsCmdLineStates(log.ToPreMsLogger(), new[] { "--nogui" });
            Assert.False(states.SetCommandLineStates(out var message));
            Assert.Equal(Resources.PreBsCmdLineStates_SetCommandLineStates_WrongCombinaton_NoGui_Error, message);
            Assert.Contains(message, log.All);
        }

        [Fact]
        public void IgnorePendingReboot()
        {
            Assert.True(Parse(true, "--ignorependingreboot").IgnorePendingRebootParam());
        }

        [Fact]
        public void ActionWithAValueIsNotUnattended()
        {
            Assert.False(Parse(true, "--install", "later").UnattndedParam());
        }

        [Fact]
        public void MasterSetupArgumentsDropPreparationSwitchesAndQuotePaths()
        {
            // Expected: --nogui, --installredist and --acceptos are dropped, --install and
            // --dvdroot are kept in order, and the path with a blank is wrapped in quotes.
            var states = Parse(true, "--nogui", "--install", "--installredist", "--dvdroot", "/tmp/my dvd", "--acceptos");
            Assert.Equal("--install --dvdroot \"/tmp/my dvd\"", states.GenerateCommandLineArgsForMasterSetup());
        }

        [Fact]
        public void RunOnceStringStartsTheProgramThroughCmd()
        {
            var states = Parse(true, "--install", "--dvdroot", "/tmp/my dvd");
            var runOnce = states.GenerateRunOnceStringForRegistry();
            Assert.StartsWith("cmd /c \"start \"", runOnce);
            // The final quote closes the one opened after "cmd /c", so the whole start command
            // reaches cmd as a single argument.
            Assert.EndsWith(".dll --install --dvdroot \"/tmp/my dvd\"\"", runOnce);
        }
    }
}
