/*
 * Fans each message out to a list of ILogger targets after prefixing a local timestamp and level
 * label and turning line breaks into spaces. Trace skips null entries and any logger whose type
 * name is ConsoleLogger, so trace lines reach only the other targets, and Debug writes nothing.
 * The caller's list is kept by reference, so later changes to it change where messages go.
 */
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using System.Collections.Generic;
using System;

namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{
    public class PreMsLogger : IPreMsLogger
    {

        List<ILogger> LoggerCollection { get; set; }

        public PreMsLogger(List<ILogger> loggers)
        {
            this.LoggerCollection = loggers;
        }

        public void Info(string message)
        {
            if (message == null) { message = String.Empty; }

            // Append date time
            var tmpMessage = string.Format("{0:dd.MM.yyyy HH:mm:ss}: Info : {1}", DateTime.Now, message);
            foreach (var logger in LoggerCollection)
            {
                logger.Info(ReplaceNewLineByWhiteSpace(tmpMessage));
            }
        }

        public void Warn(string message)
        {
            if (message == null) { message = String.Empty; }

            // Append date time
            var tmpMessage = string.Format("{0:dd.MM.yyyy HH:mm:ss}: Warn : {1}", DateTime.Now, message);
            foreach (var logger in LoggerCollection)
            {
                logger.Warn(ReplaceNewLineByWhiteSpace(tmpMessage));
            }
        }

        public void Error(string message)
        {
            if (message == null) { message = String.Empty; }

            //Append date time
            var tmpMessage = string.Format("{0:dd.MM.yyyy HH:mm:ss}: Error: {1}", DateTime.Now, message);
            foreach (var logger in LoggerCollection)
            {
                logger.Error(ReplaceNewLineByWhiteSpace(tmpMessage));
            }

        }

        public void Trace(string message)
        {
            if (message == null) { message = String.Empty; }

            // Append date time
            var tmpMessage = string.Format("{0:dd.MM.yyyy HH:mm:ss}: Trace: {1}", DateTime.Now, message);
            foreach (var logger in LoggerCollection)
            {
                // The check compares the type name as text, so a class derived from ConsoleLogger
                // under another name still receives trace lines.
                if (logger != null && logger.GetType().Name != "ConsoleLogger")
                    logger.Trace(ReplaceNewLineByWhiteSpace(tmpMessage));
            }

        }

        /// <summary>
        /// Empty body: debug messages reach no logger.
        /// </summary>
        public void Debug(string message)
        {
        }

        /// <summary>
        /// It is very important to "remove" newline above all under windows because that would corrupt the registry entry for the RunOnce argument.<br/>
        /// The Windows Installer removes by itself some incorrect characters.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private string ReplaceNewLineByWhiteSpace(string message)
        {
            // Longer runs are replaced before single breaks so a blank line collapses to one
            // space: "a\r\n\r\nb" becomes "a b". Four "\n" in a row still leave two spaces.
            return message.Replace("\n\n\n", " ")
                          .Replace("\n\n", " ")
                          .Replace("\r\n\r\n\r\n", " ")
                          .Replace("\r\n\r\n", " ")
                          .Replace("\r\n", " ")
                          .Replace("\n", " ")
                          .Replace("\r", " ")
                          .Replace(Environment.NewLine, " ");
        }
    }

}
