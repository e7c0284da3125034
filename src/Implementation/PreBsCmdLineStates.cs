using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using torneTec.SetupGen.PreMastersetup.Core.CmdLine;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using torneTec.SetupGen.PreMastersetup.Core.Properties;

namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{
    /// <summary>
    /// Holds the parsed command-line flags and builds the argument strings for the RunOnce entry
    /// and the master setup.
    /// </summary>
    public class PreBsCmdLineStates : IPreBsCmdLineStates
    {
        public string[] Args { get; private set; }

        private bool NoGui { get; set; }
        private bool Help { get; set; }
        private bool IgnorePendingReboot { get; set; }
        private string DvdRoot { get; set; }
        private bool UnAttended { get; set; }

        private CmdLineArgs cmdLineArgs;
        private readonly IPreMsLogger logger;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">The logger, to use for the logging</param>
        /// <param name="args">The command lline args</param>
        public PreBsCmdLineStates(IPreMsLogger logger, string[] args)
        {
            Args = args;
            this.logger = logger;
            Help = false;
            IgnorePendingReboot = false;
            NoGui = false;
            DvdRoot = string.Empty;
            UnAttended = false;
        }

        /// <summary>
        /// Gets if the master setup should be started in un attended mode
        /// </summary>
        public bool UnattndedParam()
        {
            return UnAttended;
        }

        /// <summary>
        /// Gets the NoGui state
        /// </summary>
        public bool NoGuiParam()
        {
            return NoGui;
        }

        /// <summary>
        /// Gets the Help state
        /// </summary>
        public bool HelpParam()
        {
            return Help;
        }

        /// <summary>
        /// Gets the IgnorePendingReboot state
        /// </summary>
        public bool IgnorePendingRebootParam()
        {
            return IgnorePendingReboot;
        }

        /// <summary>
        /// Sets the command line states by parsing the command line arguments
        /// </summary>
        /// <returns>True if all OK, else false.</returns>
        /// <param name="message">Details for successful or failed parsing.</param>
        public bool SetCommandLineStates(out string message)
        {
            bool success = true;
            message = string.Empty;
            try
            {
                // A new parser is created on every call, so repeated calls re-parse Args from
                // scratch.
                cmdLineArgs = new CmdLineArgs(logger);
                success = cmdLineArgs.ParseCommandLine(Args);
            }
            catch (Exception exc)
            {
                message = exc.Message;
                logger.Error(message);
                logger.Trace(exc.StackTrace);
                return false;
            }
            if (!success)
            {
                message = Resources.SetCommandLineStates_Commandline_error__torneTec_Setup_will_be_closed_;
                logger.Error(message);
                return false;
            }

            // Any help alias whose value differs from the default false string turns help on.
            Help = cmdLineArgs.CmdParams[CmdLineArgs.CmdHelp1] != CmdLineArgs.DefaultFalseString ||
                   cmdLineArgs.CmdParams[CmdLineArgs.CmdHelpShort1] != CmdLineArgs.DefaultFalseString ||
                   cmdLineArgs.CmdParams[CmdLineArgs.CmdHelpShort2] != CmdLineArgs.DefaultFalseString ||
                   cmdLineArgs.CmdParams[CmdLineArgs.CmdHelpShort3] != CmdLineArgs.DefaultFalseString ||
                   cmdLineArgs.CmdParams[CmdLineArgs.CmdHelpShort4] != CmdLineArgs.DefaultFalseString;


            NoGui = cmdLineArgs.CmdParams[CmdLineArgs.CmdNoGui] != CmdLineArgs.DefaultFalseString;
            IgnorePendingReboot = cmdLineArgs.CmdParams[CmdLineArgs.CmdIgnorePendingReboot] != CmdLineArgs.DefaultFalseString;

            DvdRoot = cmdLineArgs.CmdParams[CmdLineArgs.CmdDvdRoot];
            // Unattended is on only when one of the four action flags is literally "true"; other
            // values leave it off.
            UnAttended = cmdLineArgs.CmdParams[CmdLineArgs.Install] == "true" || cmdLineArgs.CmdParams[CmdLineArgs.Modify] == "true" ||
                         cmdLineArgs.CmdParams[CmdLineArgs.Repair] == "true" || cmdLineArgs.CmdParams[CmdLineArgs.Uninstall] == "true";

            if (UnAttended)
            {
                logger.Info(Resources.PreBsCmdLineStates_SetCommandLineStates_torneTec_Setup_is_running_in_unattended_mode_);
            }

            // NoGui without an install, modify, repair or uninstall action is rejected, since
            // there would be no dialog to choose an action.
            if (NoGui && !UnAttended)
            {
                message = string.Format(Resources.PreBsCmdLineStates_SetCommandLineStates_WrongCombinaton_NoGui_Error,CmdLineArgs.CmdNoGui, CmdLineArgs.Install, CmdLineArgs.Modify, CmdLineArgs.Repair, CmdLineArgs.Uninstall);
                logger.Error(message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets all command line args as string
        /// </summary>
        /// <returns>all command line args as concatenated string</returns>
        public string GenerateFullCommandLineString()
        {
            if (Args == null)
            {
                return string.Empty;
            }
            // Only the file name of the entry assembly is used, not its full path; if there is no
            // entry assembly this becomes an empty string.
            string msPath = Path.GetFileName(Assembly.GetEntryAssembly()?.Location);
            string cmdLine = string.Join(" ", Args);
            string fullCmdLine = msPath + " " + cmdLine;//the command to start the MS with. This string is used to start the MS with as RunOnce entry in registration
            logger.Info("Command: " + fullCmdLine);
            return fullCmdLine;
        }

        /// <summary>
        /// Generates the string with the flags from the PreMs for the RunOnce entry (if a restart is required)
        /// </summary>
        /// <returns>The string for the Registry with all flags from the PreMs</returns>
        public string GenerateRunOnceStringForRegistry()
        {
            FileVersionInfo myFileInfo = FileVersionInfo.GetVersionInfo(Assembly.GetCallingAssembly().Location);

            string executablePath = myFileInfo.FileName;
            // Quotes the executable path if it contains spaces, so cmd does not split it at the
            // first blank.
            if (executablePath.Contains(" "))
            {
                executablePath = "\"" + executablePath + "\"";
            }

            string argsWithQuotes = string.Join(" ", ArgsToQuotes(Args));

            // Example: "cmd /c "start "Name" "C:\A B\x.exe" -a"". The first quoted token after
            // start is the window title, so the path is never taken for the title.
            string runOnceString = "cmd /c \"start \""+ myFileInfo.InternalName +"\" "+ executablePath + " " + argsWithQuotes +"\"";
            logger.Debug("RunOnce command would be <"+runOnceString+">");

            return runOnceString;
        }

        /// <summary>
        /// Generate the command line args string to start the MS. The special PreMs flags are removed and the DvdRoot path is added
        /// </summary>
        /// <param name="localInstalledMasterSetupFound">Argument is true if a torneTec setup.exe could be found and relevant registry keys for torneTec software exists.</param>
        /// <returns>All arguments as string or empty string if ther are no args</returns>
        public string GenerateCommandLineArgsForMasterSetup(bool localInstalledMasterSetupFound = false)
        {
            if (Args == null)
            {
                return string.Empty;
            }

            //remove some special args which shouldn't be passed to the MS
            var argsSpecialForPreMs = new List<string>();
            argsSpecialForPreMs.Add(CmdLineArgs.NoGuiParam);
            argsSpecialForPreMs.Add(CmdLineArgs.InstallRedist);
            argsSpecialForPreMs.Add(CmdLineArgs.AcceptOs);

            StringBuilder newMsArgs = new StringBuilder();
            foreach (var arg in Args)
            {
                if (!argsSpecialForPreMs.Contains(arg))
                {
                    newMsArgs.Append(PathWithWhiteSpaceToQuote(arg) + " ");
                }
            }

            //if there is no set "DvdRoot" arg in the command line and there is an torneTec intstalltion on the machine, then the "DvdRoot" should point to the actual 
            //path because the setup will be started again. Otherwise the DvdRoot should be the default value
            if (!Args.Contains(CmdLineArgs.DvdRootParamName) & localInstalledMasterSetupFound & !Args.Contains("--install"))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                string dvdRootPath = dirInfo.Parent?.FullName;
                dvdRootPath = dvdRootPath?.TrimEnd('\\');
                dvdRootPath = PathWithWhiteSpaceToQuote(dvdRootPath);
                newMsArgs.Append(CmdLineArgs.DvdRootParamName + " " + dvdRootPath + " ");
            }
            // Trim removes the trailing blank added after every argument.
            return newMsArgs.ToString().Trim();
        }

        /// <summary>
        /// A filepath, that is not quoted and contains blanks, and there are no double-quotes in the file path already, will be returned with double-qoutes. Otherwise the original path will be returned
        /// </summary>
        /// <param name="path">the path</param>
        /// <returns>the path quoted or original</returns>
        public string PathWithWhiteSpaceToQuote(string path)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                return result;
            }
            if (path.Contains(" ") && path.Contains(Path.DirectorySeparatorChar.ToString()))
            {
                // Strips any existing outer quotes first so an already quoted path is not quoted
                // twice.
                string pathWithoutAllQuotes = path.Trim('\"');
                result = "\"" + pathWithoutAllQuotes + "\"";
            }
            else
            {
                result = path;
            }

            return result;
        }

        /// <summary>
        /// Converts command line args to strings with quotes if they are a path
        /// </summary>
        /// <param name="args">command line arg array</param>
        /// <returns>array with strings with quotes</returns>
        private string[] ArgsToQuotes(string[] args)
        {
            string[] returnValues = new string[0];
            var returnValuesWithQuotes = new List<string>();
            if (args == null || args.Length < 1)
            {
                return returnValues;
            }
            try
            {
                foreach (var arg in args)
                {
                    returnValuesWithQuotes.Add(PathWithWhiteSpaceToQuote(arg));
                }
                returnValues = returnValuesWithQuotes.ToArray();
            }
            catch (Exception exc)
            {
                logger.Warn(exc.Message);
                logger.Trace(exc.StackTrace);
                returnValues = new string[0];
            }
            return returnValues;
        }
    }
}
