/*
 * Exercises PreMasterSetup.PerformMasterSetup against real shell scripts and plain files, checking
 * the returned exit code, the arguments the program receives, and the message sent to
 * MasterSetupErrorCallBack. Failures return -1 and report through that callback rather than
 * throwing.
 */
using System.IO;
using torneTec.SetupGen.PreMastersetup.Core.Implementation;
using torneTec.SetupGen.PreMastersetup.Core.Properties;
using Xunit;

namespace torneTec.SetupGen.PreMastersetup.Core.Tests
{
    public class PreMasterSetupTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own temporary folder,
        /// whose name contains a space.
        /// </summary>
        private readonly string folder = TestFiles.NewFolder();
        private readonly RecordingLogger log = new RecordingLogger();
        private string error;

        /// <summary>
        /// Runs one master setup with a fresh PreMasterSetup and stores any error message in the
        /// error field, which stays null when no error is reported.
        /// </summary>
        private int Perform(string executable, string arguments)
        {
            var preMasterSetup = new PreMasterSetup(log.ToPreMsLogger());
            preMasterSetup.MasterSetupErrorCallBack = message => error = message;
            return preMasterSetup.PerformMasterSetup(executable, arguments);
        }

        [Fact]
        public void HandsBackTheExitCodeAndPassesTheArguments()
        {
            var script = Path.Combine(folder, "master setup");
            // The script writes each received argument on its own line into a file named after
            // itself and then exits with 7, so the test can check both the exit code and the exact
            // argument split.
            TestFiles.WriteScript(script, "printf '%s\\n' \"$@\" > \"$0.args\"\nexit 7");
            Assert.Equal(7, Perform(script, "--install --dvdroot \"/tmp/my dvd\""));
            // The quoted "/tmp/my dvd" must arrive as a single argument, with its space kept.
            Assert.Equal(new[] { "--install", "--dvdroot", "/tmp/my dvd" }, File.ReadAllLines(script + ".args"));
            Assert.Null(error);
        }

        [Fact]
        public void EmptyOrMissingPathGivesMinusOne()
        {
            // A path of only whitespace is treated like an empty one.
            Assert.Equal(-1, Perform(" ", null));
            Assert.Equal(Resources.Could_not_start_torneTec_Master_Setup__The_variable__executableFullPathFileName__must_not_be_null_or_empty, error);
            // The error is reset so the next assertion checks only the missing-file message.
            error = null;
            var missing = Path.Combine(folder, "missing.exe");
            Assert.Equal(-1, Perform(missing, null));
            Assert.Equal(string.Format(Resources.MasterSetup_PerformMasterSetup_CouldNotFind_ExecutablePath, missing), error);
        }

        [Fact]
        public void ProgramThatCannotStartGivesMinusOne()
        {
            var notExecutable = Path.Combine(folder, "setup.txt");
            File.WriteAllText(notExecutable, "text");
            Assert.Equal(-1, Perform(notExecutable, null));
            // Only the message prefix is compared, because the reason text after it comes from the
            // failed process start.
            Assert.StartsWith(string.Format(Resources.PerformMasterSetup_Could_not_start_torneTec_Master_Setup__Reason, string.Empty), error);
        }
    }
}
