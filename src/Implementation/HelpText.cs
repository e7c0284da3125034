/*
 * Builds the text for a help dialog: the release name, the program version, two paragraphs from
 * the resources and the log folder path. The product identifier and release name come from the
 * DvdInfo XML file when it is present. A new DvdInfo is created on each call, so the file is read
 * at the time of the request.
 */
using System;
using System.IO;
using System.Text;
using torneTec.SetupGen.PreMastersetup.Core.Constants;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;
using torneTec.SetupGen.PreMastersetup.Core.Properties;

namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{
    public class HelpText : IHelpText
    {
        private readonly IPreMsLogger logger;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">The logger</param>
        public HelpText(IPreMsLogger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Gets the help heada text.
        /// </summary>
        public string GetHelpHeaderText()
        {
            StringBuilder result = new StringBuilder();
            GeneralLogInfos logInfos = new GeneralLogInfos();
            string version = Resources.Tornetec + " " + Resources.Name_PreMastersetup +" version "+ logInfos.ProgramFileVersion();

            // first check whether there is a DvdInfo.xml.
            string productId = "DvdId";
            string releaseName = "DvdReleaseName";

            IDvdInfo dvdInfo;
            // If the DvdInfo constructor throws, its exception message is returned in place of the
            // whole header.
            try
            {
                dvdInfo = new DvdInfo(logger);
            }
            catch (Exception e)
            {
                return e.Message; // the DvdInfo object couldn't be created because the path of the running appliaction couldn't be determined.
            }

            // The literal placeholders stay in use when the file is missing. They are also
            // restored when an element is absent, repeated or unreadable, because all of those
            // cases yield an empty string. For example, with no DvdId element the log path
            // contains a DvdId folder.
            if (dvdInfo.FindDvdInfo())
            {
                productId = dvdInfo.GetSimpleElementValueFromXml("DvdId");
                if (string.IsNullOrEmpty(productId))
                {
                    productId = "DvdId";
                }

                releaseName = dvdInfo.GetSimpleElementValueFromXml("DvdReleaseName");
                if (string.IsNullOrEmpty(releaseName))
                {
                    releaseName = "DvdReleaseName";
                }
            }

            // The path is CommonApplicationData, then the first log folder constant, then the
            // product identifier, then the second log folder constant.
            string logFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                DsPreMsConstants.LogDsFolderName,productId, DsPreMsConstants.LogMsFolderName);

            result.AppendLine(releaseName);
            result.AppendLine(version);
            result.AppendLine();
            result.AppendLine(Resources.HelpInfo1);
            result.AppendLine();
            result.AppendLine(logFilePath);
            result.AppendLine(Resources.Helpinfo2);

            return result.ToString();
        }

        /// <summary>
        /// Gets the help title.
        /// </summary>
        public string GetHelpTitle()
        {
            return Resources.Title_Help_Dialog;
        }
    }
}
