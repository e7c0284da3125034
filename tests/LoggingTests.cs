/*
 * Checks PreMsLogger's line format, its level filtering, and PlainTextLogger's file output. Each
 * line is stamped with date, time and a level padded to five characters, and line breaks become
 * blanks. Trace skips loggers whose type is named ConsoleLogger, and Debug reaches no logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using torneTec.SetupGen.PreMastersetup.Core.Constants;
using torneTec.SetupGen.PreMastersetup.Core.Implementation;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using Xunit;

namespace torneTec.SetupGen.PreMastersetup.Core.Tests
{
    public class LoggingTests
    {
        /// <summary>
        /// PreMsLogger keeps Trace from loggers by this type name.
        /// </summary>
        private class ConsoleLogger : RecordingLogger
        {
        }

        [Fact]
        public void StampsTimeAndLevelAndTurnsLineBreaksIntoBlanks()
        {
            var log = new RecordingLogger();
            var logger = log.ToPreMsLogger();
            logger.Info("first\r\nsecond\nthird");
            logger.Warn("w");
            logger.Error("e");
            // "\r\n" and "\n" each become one blank, giving "first second third"; the padded level
            // "Info " lines up with "Error".
            Assert.Matches(@"^\d\d\.\d\d\.\d{4} \d\d:\d\d:\d\d: Info : first second third$", log.Messages[0]);
            Assert.EndsWith(": Warn : w", log.Messages[1]);
            Assert.EndsWith(": Error: e", log.Messages[2]);
        }

        [Fact]
        public void TraceSkipsTheConsoleLoggerAndDebugIsDropped()
        {
            var file = new RecordingLogger();
            var console = new ConsoleLogger();
            IPreMsLogger logger = new PreMsLogger(new List<ILogger> { console, file });
            logger.Trace("trace");
            logger.Debug("debug");
            Assert.Empty(console.Messages);
            // Single also proves that the Debug message reached neither logger.
            Assert.EndsWith(": Trace: trace", Assert.Single(file.Messages));
        }

        [Fact]
        public void PlainTextLoggerAppendsToItsFileInTheTempFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), DsPreMsConstants.LogMsFolderName, DsPreMsConstants.PreMsLogfileName);
            // The log file is appended to across runs, so fresh GUIDs keep these entries apart
            // from older ones.
            var first = Guid.NewGuid().ToString();
            var second = Guid.NewGuid().ToString();
            new PlainTextLogger().Error(first);
            new PlainTextLogger().Info(second);
            var text = File.ReadAllText(path);
            // Two separate instances write in turn, so the first entry must still be there and
            // come before the second; IndexOf gives -1 for a missing entry, which the next line
            // rules out for the first.
            Assert.True(text.IndexOf(first, StringComparison.Ordinal) < text.IndexOf(second, StringComparison.Ordinal));
            Assert.Contains(first, text);
        }
    }
}
