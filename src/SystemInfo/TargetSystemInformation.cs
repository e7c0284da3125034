/*
 * Builds a snapshot of the target machine when constructed: operating system details, Program
 * Files and Common Program Files paths, and copies of the process and machine environment
 * variables. The constructor first copies OS fields from an OsInformation instance and takes the
 * name and bit size from OsInfo. The bit size then decides which folder paths are read. Each
 * required path that comes back null or empty is logged and then raises an exception, so
 * construction either completes fully or fails. Environment variables are copied last, only after
 * every path check has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;

namespace torneTec.SetupGen.PreMastersetup.Core.SystemInfo
{
    public class TargetSystemInformation
    {
        private readonly IPreMsLogger logger;

        public string OsName {get;set;}

        public string OsCaption { get; set; }

        public int OsBitSize { get; set; }

        public string OsBuildNumber { get; set; }

        public uint OsOperatingSystemSku { get; set; }

        public ushort OsServicePackMajor { get; set; }

        public ushort OsServicePackMinor { get; set; }

        /// <summary>
        /// Keys and values are typed object because Environment.GetEnvironmentVariables returns a
        /// non-generic IDictionary whose entries are copied in as they are.
        /// </summary>
        public Dictionary<object, object> ProcessEnvironmentVars { get; set; }

        public Dictionary<object, object> SystemEnvironmentVars { get; set; }

        public string OsVersion { get; set; }

        public string OsReleaseId { get; set; }

        public string OsBranchInfo { get; set; }

        public uint OsLanguageInfo { get; set; }

        public string OsPlatform { get; set; }

        /// <summary>
        /// Root of the system directory; for example, a system directory of C:\Windows\system32
        /// gives "C:\".
        /// </summary>
        public string DefaultTargetPartition { get; internal set; }

        public string CommonProgramFilesFolderPathX86 { get; internal set; }

        public string CommonProgramFilesFolderPathX64 { get; internal set; }
        
        public string ProgramFilesFolderPathX86 { get; internal set; }

        public string ProgramFilesFolderPath64 { get; internal set; }
        
        public TargetSystemInformation(IPreMsLogger logger)
        {
            this.logger = logger;
            var osInfo = new OsInformation();

            // Preset to empty because only the 64-bit branch assigns it; on a 32-bit system it
            // stays empty.
            this.ProgramFilesFolderPath64 = string.Empty;
            this.SystemEnvironmentVars = new Dictionary<object, object>();
            this.ProcessEnvironmentVars = new Dictionary<object, object>();

            this.OsPlatform = Environment.OSVersion.Platform.ToString();
            // Null OS values become the literal "unknown", so these string properties are never
            // null after construction.
            this.OsVersion = osInfo.Version ?? "unknown";
            this.OsBuildNumber = osInfo.BuildNumber ?? "unknown";
            this.OsReleaseId = osInfo.ReleaseId ?? "unknown";
            this.OsBranchInfo = osInfo.BranchInfo ?? "unknown";
            this.OsLanguageInfo = osInfo.OsLanguage;
            this.OsCaption = osInfo.Caption ?? "unknown";
            this.OsOperatingSystemSku = osInfo.OperatingSystemSku;
            this.OsServicePackMajor = osInfo.ServicePackMajorVersion;
            this.OsServicePackMinor = osInfo.ServicePackMinorVersion;

            var sysInfo = new OsInfo(logger);
            this.OsName = sysInfo.GetOSString();
            // The bit size has to be set here, before the branch below reads it to choose which
            // folders to resolve.
            this.OsBitSize = OsInfo.GetOsBitSize();

            this.DefaultTargetPartition = Path.GetPathRoot(Environment.SystemDirectory);
            // The x86 folder in a 32-bit and a 64-bit process alike; on 32-bit Windows it is the
            // only Program Files folder.
            this.ProgramFilesFolderPathX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            // Each failed lookup is logged before the exception is thrown, so the log records
            // which path was missing even though the constructor aborts.
            if (string.IsNullOrEmpty(this.ProgramFilesFolderPathX86))
            {
                this.logger.Info(string.Format("Could not get environment variable <{0}>", Environment.SpecialFolder.ProgramFilesX86));
                throw new Exception(string.Format("Could not get environment variable <{0}>", Environment.SpecialFolder.ProgramFilesX86));
            }

            // On a 64-bit OS, ProgramW6432 and CommonProgramW6432 point to the native 64-bit
            // folders whether the process runs as 32-bit or 64-bit. The x86 Common Program Files
            // folder is read separately.
            if (this.OsBitSize.Equals(64))
            {
                this.ProgramFilesFolderPath64 = Environment.GetEnvironmentVariable("ProgramW6432");
                if (string.IsNullOrEmpty(this.ProgramFilesFolderPath64))
                {
                    this.logger.Info("Could not get Environment Variable for : <ProgramW6432>!");
                    throw new Exception(string.Format("Could not get environment variable <{0}>", "ProgramW6432"));
                }

                this.CommonProgramFilesFolderPathX86 = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86);
                if (string.IsNullOrEmpty(this.CommonProgramFilesFolderPathX86))
                {
                    this.logger.Info("Could not get Environment Variable for : <CommonProgramFilesX86>!");
                    throw new Exception(string.Format("Could not get environment variable <{0}>", "CommonProgramFilesX86"));
                }

                this.CommonProgramFilesFolderPathX64 = Environment.GetEnvironmentVariable("CommonProgramW6432");
                if (string.IsNullOrEmpty(this.CommonProgramFilesFolderPathX64))
                {
                    this.logger.Info("Could not get Environment Variable for : <CommonProgramW6432>!");
                    throw new Exception(string.Format("Could not get environment variable <{0}>", "CommonProgramW6432"));
                }
            }
            else
            {
                // On a 32-bit OS, the single Common Program Files folder is stored in the X86
                // property, and the X64 property is set to empty.
                this.CommonProgramFilesFolderPathX86 = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                if (string.IsNullOrEmpty(this.CommonProgramFilesFolderPathX86))
                {
                    this.logger.Info("Could not get Environment Variable for : <CommonProgramFiles>!");
                    throw new Exception(string.Format("Could not get environment variable <{0}>", "CommonProgramFiles"));
                }

                this.CommonProgramFilesFolderPathX64 = string.Empty;
            }

            // CommonApplicationData is only checked for presence, not stored; an empty result
            // still stops construction.
            if (string.IsNullOrEmpty(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)))
            {
                this.logger.Info("Could not get Environment Variable for : <CommonApplicationData>!");
                throw new Exception(string.Format("Could not get environment variable <{0}>", "CommonApplicationData"));
            }
            this.InitEnVarsToDict();
        }

        /// <summary>
        /// Fills the two dictionaries that the constructor has just created empty. Keys within each
        /// source are already unique, so Add does not meet duplicates on this single call. Process
        /// variables include anything inherited or set at run time, while the Machine target reads
        /// only machine-wide variables.
        /// </summary>
        private void InitEnVarsToDict()
        {
            foreach (DictionaryEntry de in Environment.GetEnvironmentVariables())
            {
                this.ProcessEnvironmentVars.Add(de.Key, de.Value);
            }

            foreach (DictionaryEntry entry in Environment.GetEnvironmentVariables(EnvironmentVariableTarget.Machine))
            {
                this.SystemEnvironmentVars.Add(entry.Key, entry.Value);
            }
        }
    }
}
