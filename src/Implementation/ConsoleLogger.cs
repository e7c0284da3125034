/*
 * Writes each log level straight to the console, turning a null message into an empty line. Info,
 * Trace and Debug go to standard output, and Warn and Error go to standard error, with no prefix
 * added.
 */
using System;

using torneTec.SetupGen.PreMastersetup.Core.Interfaces;

namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{
    public class ConsoleLogger : ILogger
    {
        public void Info(string message)
        {
            if (message == null)
            {
                message = string.Empty;
            }

            // Encoding and colour are set on every call, so each line goes out as UTF-8 in white
            // even if other console output changed them in between.
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine(message);
        }

        public void Warn(string message)
        {
            if (message == null)
            {
                message = string.Empty;
            }

            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Console.ForegroundColor = ConsoleColor.White;
            // Writing to standard error lets warnings and errors be redirected apart from ordinary
            // output.
            Console.Error.WriteLine(message);
        }

        public void Error(string message)
        {
            if (message == null)
            {
                message = string.Empty;
            }

            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Console.ForegroundColor = ConsoleColor.White;
            Console.Error.WriteLine(message);
        }

        public void Trace(string message)
        {
            if (message == null)
            {
                message = string.Empty;
            }

            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine(message);
        }

        public void Debug(string message)
        {
            if (message == null)
            {
                message = string.Empty;
            }

            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine(message);
        }
    }
}
