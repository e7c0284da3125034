/*
 * Locates an XML file named by DsPreMsConstants.DvdInfoXmlFileName beside the executing assembly
 * and answers queries from it. The constructor fixes the full file path once. Every query method
 * then checks that the file exists and re-reads and re-parses it, so no parsed state is kept
 * between calls. GetSimpleElementValueFromXml returns the text of a single element found by tag
 * name. FindSupportedOs scans the Os entries to rank how well an operating system and service pack
 * are supported, and returns that rank with a message for the user. Read failures are logged and
 * become empty strings or the Error rank; only the constructor rethrows.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using torneTec.SetupGen.PreMastersetup.Core.Constants;
using torneTec.SetupGen.PreMastersetup.Core.Enums;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using torneTec.SetupGen.PreMastersetup.Core.Properties;

namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{
    public class DvdInfo : IDvdInfo
    {
        /// <summary>
        /// Receives every warning, error and trace line. Query failures are reported through it
        /// rather than thrown; only the constructor rethrows.
        /// </summary>
        private readonly IPreMsLogger logger;

        public string DvdId { get; }

        /// <summary>
        /// Gets or sets the path to the dvdInfo.xml-File
        /// Should be the path, where the PreMasterSetup.exe is located.
        /// </summary>
        private string DvdInfoPath { get; set; }

        /// <summary>
        /// Gets or sets the full path to the dvdInfo.xml-File
        /// </summary>
        private string DvdInfoFullPathFileName { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public DvdInfo(IPreMsLogger logger)
        {
            this.logger = logger;

            try
            {
                // Uses the folder of the assembly that holds this code, not the current working
                // directory, so the XML file is expected next to that assembly's file.
                DvdInfoPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            catch (PathTooLongException e)
            {
                // PathTooLongException has its own handler only to add the hint about running from
                // another location, and it must come before the general catch. Both handlers log
                // and then rethrow with throw;, so the caller gets the original exception and
                // stack trace, and no instance is created.
                this.logger.Error("Could not get the path of the running application. Reason: " + e.Message);
                this.logger.Trace(e.StackTrace ?? "");
                this.logger.Error("Please run torneTec Setup from another location.");
                this.logger.Error(Resources.torneTec_Setup_aborts);
                throw;
            }
            catch (Exception e)
            {
                this.logger.Error("Could not get the path of the running application. Reason: " + e.Message);
                this.logger.Trace(e.StackTrace ?? "");
                this.logger.Error(Resources.torneTec_Setup_aborts);
                throw;
            }
            // Path.GetDirectoryName returns null for a root path. The fallback then makes
            // Path.Combine yield only the bare file name, which is resolved against the current
            // directory when the file is later opened.
            DvdInfoFullPathFileName = Path.Combine(DvdInfoPath ?? string.Empty, DsPreMsConstants.DvdInfoXmlFileName);
        }

        /// <summary>
        /// Gets the value of a specific element
        /// </summary>
        /// <returns>the value of the element as string</returns>
        public string GetSimpleElementValueFromXml(string elementName)
        {
            // The file is checked on each call rather than once, so it may appear or vanish
            // between calls. A missing file gives an empty string, the same result as a missing
            // element.
            if (!File.Exists(DvdInfoFullPathFileName))
            {
                logger.Warn(string.Format(Resources.Could_not_find_the_file,DvdInfoFullPathFileName));
                return string.Empty;
            }
            if (string.IsNullOrWhiteSpace(elementName))
            {
                logger.Warn(string.Format(Resources.DvdInfo_GetSimpleElementValueFromXml_The_xml_element__name__must_not_be_null_or_empty,DsPreMsConstants.DvdInfoXmlFileName));
                return string.Empty;
            }
            // Returned empty if the element occurs more than once, as if it were missing.
            string result = string.Empty;
            // UTF-8 is the decoding used for the reader, and StreamReader still honours a byte
            // order mark if it finds one.
            Encoding encoding = Encoding.GetEncoding("UTF-8");
            try
            {
                using (StreamReader sreader = new StreamReader(DvdInfoFullPathFileName, encoding))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    // With no resolver set, loading does not fetch any external DTDs or entities
                    // that the file references.
                    xmldoc.XmlResolver = null;
                    // LoadXml parses the decoded text, so a malformed file throws here and ends in
                    // the catch below with an empty result.
                    xmldoc.LoadXml(sreader.ReadToEnd());
                    // Matches the name at any depth in the document, and the match is
                    // case-sensitive.
                    XmlNodeList list = xmldoc.GetElementsByTagName(elementName);//name of the xml element
                    if (list.Count > 1)
                    {
                        return result;
                    }
                    if (list.Count < 1)
                    {
                        return string.Empty;
                    }
                    // InnerText joins the text of all descendants. For example,
                    // <A><B>1</B><C>2</C></A> gives "12" for A.
                    result = list[0].InnerText;
                }
            }
            catch (Exception e)
            {
                logger.Warn(string.Format(Resources.GetSimpleElementValueFromXml_Could_not_read_xml_the_element_value,elementName, DsPreMsConstants.DvdInfoXmlFileName));
                logger.Warn("Reason: "+ e.Message+ ".");
                return string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Looks for the DvdInfo.xml file
        /// </summary>
        /// <returns>True if file found, else false</returns>
        public bool FindDvdInfo()
        {
            // Reports only whether the file exists at the moment of the call; the query methods
            // repeat the check themselves.
            if (!File.Exists(DvdInfoFullPathFileName))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Finds the supported operating systems by reading the DvdInfo.xml file
        /// </summary>
        /// <param name="osName">The operating system name to look for.</param>
        /// <param name="servicePack">The service pack to look for.</param>
        /// <param name="message">Output message out.</param>
        /// <returns>An OsCompatibilityType object.</returns>
        public OsCompatibilityType FindSupportedOs(string osName, string servicePack, out string message)
        {
            // Starts at BlockOperatingSystem, so a file with no matching Os entry blocks. The rank
            // changes by comparing the enum's underlying values: each downgrade below is guarded
            // by result > target and so can only lower the value. An exact match with Warn set to
            // false assigns Ok unconditionally.
            OsCompatibilityType result = OsCompatibilityType.BlockOperatingSystem;
            message = string.Format(Resources.torneTec_Setup_has_not_been_qualified_for_this_operating_system___0___torneTec_Setup_will_be_closed_, osName);
            
            try
            {
                // This check sits inside the try so that file and parse errors become the Error
                // rank. A missing file returns early with its own message and skips the final
                // switch.
                if (!File.Exists(DvdInfoFullPathFileName))
                {
                    message = string.Format(Resources.Could_not_find_the_file, DvdInfoFullPathFileName);
                    return OsCompatibilityType.BlockOperatingSystem;
                }
                Encoding encoding = Encoding.GetEncoding("UTF-8");
                using (StreamReader sreader = new StreamReader(DvdInfoFullPathFileName, encoding))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.XmlResolver = null;
                    xmldoc.LoadXml(sreader.ReadToEnd());

                    // Each Os element is one candidate entry, whose children OSName, SP and Warn
                    // are read below.
                    XmlNodeList list = xmldoc.GetElementsByTagName("Os");

                    foreach (XmlNode node in list)
                    {
                        // Before each further Os entry, the scan stops once the rank's underlying
                        // value is below Warn. Otherwise later entries can still lower the rank.
                        if (result < OsCompatibilityType.Warn)
                        {
                            break;
                        }
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            // Visits each child of the entry. Only a child named OSName whose
                            // inner XML equals osName exactly starts the service pack checks,
                            // which read the sibling SP and Warn elements from the parent entry.
                            if (childNode?.Name == "OSName" && childNode.InnerXml == osName)
                            {
                                XmlNode nodeWarn = node["Warn"];
                                // An exact text match on the service pack decides the result
                                // through Warn. "false" gives Ok and "true" gives Warn unless the
                                // rank is already lower. Any other value, or no Warn element,
                                // returns Error at once with its own message.
                                if (node["SP"]?.InnerText == servicePack)
                                {
                                    if (nodeWarn?.InnerText == "false")
                                    {
                                        result = OsCompatibilityType.Ok;
                                        // continue only moves on to the next child of the same
                                        // entry. The remaining children go to the else branch at
                                        // the end, which cannot raise the rank.
                                        continue;
                                    }
                                    if (nodeWarn?.InnerText == "true")
                                    {
                                        if (result > OsCompatibilityType.Warn)
                                        {
                                            result = OsCompatibilityType.Warn;
                                        }
                                        continue;
                                    }
                                    message = string.Format(Resources.DvdInfo_FindSupportedOs_Could_not_read_th_file___0___The_xml_element__Warn__is_missing_or_value_invalid_,DsPreMsConstants.DvdInfoXmlFileName);
                                    return OsCompatibilityType.Error;
                                }
                                // Otherwise the service packs are compared as integers.
                                // Convert.ToInt32 turns a missing SP (null) into 0, and
                                // non-numeric text throws into the catch, giving Error. For
                                // example, an entry with SP 1 and servicePack 2 gives Warn, while
                                // SP 3 with servicePack 2 gives BlockServicePack.
                                if (Convert.ToInt32(node["SP"]?.InnerText) < Convert.ToInt32(servicePack))//warn message
                                {
                                    if (result > OsCompatibilityType.Warn)
                                    {
                                        result = OsCompatibilityType.Warn;
                                    }
                                }
                                else if (result > OsCompatibilityType.BlockServicePack)
                                {
                                    result = OsCompatibilityType.BlockServicePack;
                                }
                            }
                            else if (result > OsCompatibilityType.BlockOperatingSystem)
                            {
                                // Every child that is not a matching OSName reaches this branch,
                                // including the SP and Warn children. It lowers the rank to
                                // BlockOperatingSystem only when the rank is currently higher, so
                                // it never undoes a better rank.
                                result = OsCompatibilityType.BlockOperatingSystem;
                            }
                        }
                    }
                }

                // Replaces the starting message with one that matches the final rank; osName and
                // servicePack fill the placeholders where the resource uses them.
                switch (result)
                {
                    case OsCompatibilityType.Error:
                    {
                        message = string.Format(Resources.FindSupportedOs_Could_not_read_the_supported_operating_system_data_from_the_file, DvdInfoFullPathFileName);
                        break;
                    }
                    case OsCompatibilityType.Ok:
                    {
                        message = string.Format(Resources.DvdInfo_FindSupportedOs_Operating_system_accepted___0__SP__1__,osName, servicePack);
                        break;
                    }
                    case OsCompatibilityType.Warn:
                    {
                        message = string.Format(Resources.FindSupportedOs_torneTec_Setup_has_not_been_qualified_for_this_operating_system_or_service_pack,osName, servicePack);
                        break;
                    }
                    case OsCompatibilityType.BlockServicePack:
                    {
                        message = string.Format(Resources.torneTec_Setup_has_not_been_qualified_for_this_service_pack___0__SP__1___torneTec_Setup_will_be_closed_,osName, servicePack);
                        break;
                    }
                    case OsCompatibilityType.BlockOperatingSystem:
                    {
                        message = string.Format(Resources.torneTec_Setup_has_not_been_qualified_for_this_operating_system___0___torneTec_Setup_will_be_closed_,osName);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including an invalid SP number or malformed XML, ends as Error
                // with the generic read message; the details go only to the log.
                message = string.Format(Resources.DvdInfo_FindSupportedOs_Could_not_read_the_file, DsPreMsConstants.DvdInfoXmlFileName);
                logger.Error(message);
                logger.Error("Reason: " + e.Message + ".");
                logger.Trace("Reason: " + e.StackTrace + ".");
                result = OsCompatibilityType.Error;
            }

            return result;
        }
    }
}
