/*
 * Turns a raw argument array into a dictionary keyed by known option strings. The constructor
 * seeds it with "false" for each flag and an empty value for the DVD root. ParseCommandLine runs
 * the parse at most once per instance and reports failure by logging and returning false.
 * ParseArguments walks the tokens, skips unknown ones, and stores "true" or the following token as
 * the option's value. Until ParseCommandLine runs, CmdParams holds only the seeded defaults.
 */
using System.Collections.Generic;
using System;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using torneTec.SetupGen.PreMastersetup.Core.Properties;

namespace torneTec.SetupGen.PreMastersetup.Core.CmdLine
{
    /// <summary>
    /// This class parses the command line arguments.
    /// If a command line argument is not known, the PreMasterSetup ignore that.<br/>
    /// </summary>
    public class CmdLineArgs
    {
        #region Static Members

        /// <summary>
        /// Only keys seeded in the constructor are recognised while parsing; VersionParam,
        /// InstallRedist and AcceptOs are not seeded, so ParseArguments passes over them like
        /// unknown tokens.
        /// </summary>
        public static readonly string VersionParam = "--version";
        public static readonly string NoGuiParam = "--nogui";
        public static readonly string InstallParam = "--install";
        public static readonly string ModifyParam = "--modify";
        public static readonly string RepairParam = "--repair";
        public static readonly string UnInstallParam = "--uninstall";
        public static readonly string DvdRootParamName = "--dvdroot";
        public static readonly string InstallRedist = "--installredist";
        public static readonly string AcceptOs = "--acceptos";

        public static readonly string CmdHelp1 = "--help";
        public static readonly string CmdHelpShort1 = "-h";
        public static readonly string CmdHelpShort2 = "-?";
        public static readonly string CmdHelpShort3 = "/h";
        public static readonly string CmdHelpShort4 = "/?";
        public static readonly string CmdIgnorePendingReboot = "--ignorependingreboot";
        /// <summary>
        /// These aliases reference the same strings as the Param fields, so both names index the
        /// same dictionary entry.
        /// </summary>
        public static readonly string CmdNoGui = NoGuiParam;
        public static readonly string CmdDvdRoot = DvdRootParamName;
        public static readonly string Install = InstallParam;
        public static readonly string Modify = ModifyParam;
        public static readonly string Repair = RepairParam;
        public static readonly string Uninstall = UnInstallParam;

        public static readonly string DefaultFalseString = "false";

        #endregion

        #region Constructor

        public CmdLineArgs(IPreMsLogger logger)
        {
            this.logger = logger;
            this.IsInitialized = false;

            //Default-Values
            CmdParams = new Dictionary<string, string>();
            //Help Parameters
            CmdParams[CmdHelp1] = DefaultFalseString;
            CmdParams[CmdHelpShort1] = DefaultFalseString;
            CmdParams[CmdHelpShort2] = DefaultFalseString;
            CmdParams[CmdHelpShort3] = DefaultFalseString;
            CmdParams[CmdHelpShort4] = DefaultFalseString;

            CmdParams[CmdNoGui] = DefaultFalseString;
            CmdParams[CmdIgnorePendingReboot] = DefaultFalseString;
            CmdParams[CmdDvdRoot] = string.Empty;
            CmdParams[Install] = DefaultFalseString;
            CmdParams[Modify] = DefaultFalseString;
            CmdParams[Repair] = DefaultFalseString;
            CmdParams[Uninstall] = DefaultFalseString;
        }

        #endregion

        #region Private Variables

        private readonly IPreMsLogger logger;

        #endregion

        #region Properties

        private bool IsInitialized { get; set; }
        internal Dictionary<string, string> CmdParams { get; set; }

        #endregion

        #region Methods

        internal bool ParseCommandLine(string[] args)
        {
            // IsInitialized is set before parsing, so any later call returns true at once and the
            // dictionary keeps the first call's values.
            if (IsInitialized)
            {
                return true;
            }
            IsInitialized = true;

            try
            {
                if (!this.ParseArguments(args))
                {
                    logger.Error(Resources.CmdLineArgs_ParseCommandLine_Could_not_parse_commandline_arguments_);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The stack trace and inner message are logged only when an inner exception
                // exists; otherwise just the outer message is reported.
                logger.Error(string.Format(Resources.CmdLineArgs_ParseCommandLine_Could_not_parse_the_commandline_parameters___0_, ex.Message));
                if (ex.InnerException != null)
                {
                    logger.Trace(ex.StackTrace);
                    logger.Error(ex.InnerException.Message);
                }
                return false;
            }
            return true;
        }

        private bool ParseArguments(string[] args)
        {
            // Any token containing this name is skipped, so an executable name passed among the
            // arguments is not treated as an option or a value.
            var appName = AppDomain.CurrentDomain.FriendlyName;
            // A null array leaves every default in place and counts as success.
            if (args == null)
            {
                return true;
            }
            for (int argIndex = 0; argIndex < args.Length; argIndex++)
            {
                if (args[argIndex].Contains(appName))
                {
                    continue;
                }
                var token = args[argIndex];
                // Lookup uses the dictionary's default ordinal comparer, so matching is
                // case-sensitive and "--NoGui" is ignored. A null element throws in Contains
                // above, which ParseCommandLine catches and reports as false.
                if (!string.IsNullOrWhiteSpace(args[argIndex]) && CmdParams.ContainsKey(args[argIndex]))
                {
                    string paramValue = null;
                    // The next token is taken as the value unless it starts with "--" or is a known
                    // option, so "--nogui -h" sets both.
                    if (((argIndex < (args.Length - 1)) && !(args[argIndex + 1].StartsWith("--")) && !CmdParams.ContainsKey(args[argIndex + 1])))
                    {
                        // Advancing the index consumes the value so it is not examined again as an
                        // option; "--dvdroot D:\Setup" stores "D:\Setup", and "--nogui yes" stores
                        // "yes" rather than "true".
                        argIndex++;
                        paramValue = args[argIndex];
                    }

                    // No following value, or an empty one such as "--nogui" followed by "", stores
                    // "true".
                    if (string.IsNullOrEmpty(paramValue))
                    {
                        CmdParams[token] = "true";
                    }
                    else
                    {
                        CmdParams[token] = paramValue;
                    }
                }
            }

            return true;
        }

        
        #endregion
    }
}
