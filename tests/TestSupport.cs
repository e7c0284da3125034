/*
 * Helpers shared by the tests. RecordingLogger keeps every message from all levels in one list. It
 * can also be wrapped in a PreMsLogger, which is what the classes under test take. TestFiles
 * creates temporary folders and executable shell scripts.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using torneTec.SetupGen.PreMastersetup.Core.Implementation;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;

namespace torneTec.SetupGen.PreMastersetup.Core.Tests
{
    /// <summary>
    /// An ILogger that keeps every message it is given.
    /// </summary>
    public class RecordingLogger : ILogger
    {
        public List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// Messages are joined with newlines, so Assert.Contains can look for one message as a
        /// substring of the whole log.
        /// </summary>
        public string All => string.Join("\n", Messages);

        public void Info(string message) => Messages.Add(message);
        public void Warn(string message) => Messages.Add(message);
        public void Error(string message) => Messages.Add(message);
        public void Trace(string message) => Messages.Add(message);
        public void Debug(string message) => Messages.Add(message);

        /// <summary>
        /// A PreMsLogger that passes its messages to this logger.
        /// </summary>
        public IPreMsLogger ToPreMsLogger() => new PreMsLogger(new List<ILogger> { this });
    }

    public static class TestFiles
    {
        /// <summary>
        /// Writes an executable shell script.
        /// </summary>
        public static void WriteScript(string path, string body)
        {
            // The /bin/sh line lets the file be run directly as a program.
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            // Waiting for chmod ensures the script is executable before the caller starts it.
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }

        public static string NewFolder()
        {
            // The random name keeps tests from sharing a folder, and the " dir" suffix puts a
            // space in every path so quoting is tested.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + " dir");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
