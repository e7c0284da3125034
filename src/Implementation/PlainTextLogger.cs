/*
 * Appends every message, whatever its level, as one UTF-8 line to a log file in a subfolder of the
 * temp directory. The constructor builds the path and creates the subfolder when missing. Each
 * call then opens, appends and closes the file, so no handle stays open between messages and lines
 * from earlier runs are kept. Null messages become empty lines.
 */
using torneTec.SetupGen.PreMastersetup.Core.Constants;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;

using System;
using System.IO;


namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{
    public class PlainTextLogger : ILogger
    {

        string logFileName;
        public PlainTextLogger()
        {
            var tempDir = Path.GetTempPath();
            var subDir = Path.Combine(tempDir, DsPreMsConstants.LogMsFolderName);
            // CreateDirectory throws if the folder cannot be made, which makes construction fail
            // rather than a later write.
            if (!Directory.Exists(subDir))
            {
                Directory.CreateDirectory(subDir);
            }

            logFileName = Path.Combine(subDir, DsPreMsConstants.PreMsLogfileName);
        }


        public void Info(string message)
        {
            if (message == null) { message = String.Empty; }
            // Append mode keeps earlier content and creates the file when it does not exist yet.
            using (TextWriter tw = new StreamWriter(logFileName, true, System.Text.Encoding.UTF8))
            {
                tw.WriteLine(message);
                tw.Close();
            }
        }

        public void Warn(string message)
        {
            if (message == null) { message = String.Empty; }
            using (TextWriter tw = new StreamWriter(logFileName, true, System.Text.Encoding.UTF8))
            {
                tw.WriteLine(message);
                tw.Close();
            }
        }

        public void Error(string message)
        {
            if (message == null) { message = String.Empty; }
            using (TextWriter tw = new StreamWriter(logFileName, true, System.Text.Encoding.UTF8))
            {
                tw.WriteLine(message);
                tw.Close();
            }
        }

        public void Trace(string message)
        {
            if (message == null) { message = String.Empty; }
            using (TextWriter tw = new StreamWriter(logFileName, true, System.Text.Encoding.UTF8))
            {
                tw.WriteLine(message);
                tw.Close();
            }
        }

        public void Debug(string message)
        {
            if (message == null) { message = String.Empty; }
            using (TextWriter tw = new StreamWriter(logFileName, true, System.Text.Encoding.UTF8))
            {
                tw.WriteLine(message);
                tw.Close();
            }
        }
    }

}
