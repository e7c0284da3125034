/*
 * Rewrites DVDInfo.xml in the folder DvdInfo is loaded from, so that each test controls which
 * operating systems are listed and which elements the file holds. The shipped bytes are read in
 * the constructor and written back in Dispose, even when a test deleted the file. The collection
 * attribute keeps these tests from running in parallel with others in the same collection, which
 * would otherwise overwrite the same file. The cases cover OS matching with its messages, simple
 * element lookup, malformed and missing files, and the help text built from the file.
 */
using System;
using System.IO;
using torneTec.SetupGen.PreMastersetup.Core.Constants;
using torneTec.SetupGen.PreMastersetup.Core.Enums;
using torneTec.SetupGen.PreMastersetup.Core.Implementation;
using torneTec.SetupGen.PreMastersetup.Core.Properties;
using Xunit;

namespace torneTec.SetupGen.PreMastersetup.Core.Tests
{
    /// <summary>
    /// Writes DVDInfo.xml beside the library and puts the shipped file back afterwards.
    /// </summary>
    [Collection("DVDInfo.xml")]
    public class DvdInfoTests : IDisposable
    {
        /// <summary>
        /// Expected results by entry: Warn "false" gives Ok; Warn "true" gives Warn; "Windows Old
        /// SP" lists SP 1, so a machine on SP 2 gets Warn; "Windows New SP" lists SP 3, so SP 2 is
        /// blocked; "maybe" isn't a valid Warn value and gives Error.
        /// </summary>
        private const string OsList =
            "<Os><OSName>Windows Ok</OSName><SP>0</SP><Warn>false</Warn></Os>" +
            "<Os><OSName>Windows Warn</OSName><SP>0</SP><Warn>true</Warn></Os>" +
            "<Os><OSName>Windows Old SP</OSName><SP>1</SP><Warn>false</Warn></Os>" +
            "<Os><OSName>Windows New SP</OSName><SP>3</SP><Warn>false</Warn></Os>" +
            "<Os><OSName>Windows Bad</OSName><SP>0</SP><Warn>maybe</Warn></Os>";

        private readonly string path = Path.Combine(Path.GetDirectoryName(typeof(DvdInfo).Assembly.Location), DsPreMsConstants.DvdInfoXmlFileName);
        private readonly byte[] shipped;
        private readonly RecordingLogger log = new RecordingLogger();

        public DvdInfoTests()
        {
            // This runs before every test, so the shipped file must exist or the test fails before
            // it starts.
            shipped = File.ReadAllBytes(path);
        }

        public void Dispose()
        {
            File.WriteAllBytes(path, shipped);
        }

        private DvdInfo WithXml(string content)
        {
            // Each call wraps the content in a DvdInfo root element behind an XML declaration and
            // builds a fresh DvdInfo that reads the new file.
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><DvdInfo>" + content + "</DvdInfo>");
            return new DvdInfo(log.ToPreMsLogger());
        }

        [Fact]
        public void ShippedFileNamesTheRelease()
        {
            var dvdInfo = new DvdInfo(log.ToPreMsLogger());
            Assert.True(dvdInfo.FindDvdInfo());
            Assert.False(string.IsNullOrEmpty(dvdInfo.GetSimpleElementValueFromXml("DvdReleaseName")));
        }

        [Fact]
        public void SimpleElementValue()
        {
            // A missing element, an element that appears twice, and a blank name all give an empty
            // string.
            var dvdInfo = WithXml("<DvdId>42</DvdId><Os/><Os/>");
            Assert.Equal("42", dvdInfo.GetSimpleElementValueFromXml("DvdId"));
            Assert.Equal(string.Empty, dvdInfo.GetSimpleElementValueFromXml("DvdReleaseName"));
            Assert.Equal(string.Empty, dvdInfo.GetSimpleElementValueFromXml("Os"));
            Assert.Equal(string.Empty, dvdInfo.GetSimpleElementValueFromXml(" "));
        }

        [Theory]
        [InlineData("Windows Ok", "0", OsCompatibilityType.Ok, nameof(Resources.DvdInfo_FindSupportedOs_Operating_system_accepted___0__SP__1__))]
        [InlineData("Windows Warn", "0", OsCompatibilityType.Warn, nameof(Resources.FindSupportedOs_torneTec_Setup_has_not_been_qualified_for_this_operating_system_or_service_pack))]
        [InlineData("Windows Old SP", "2", OsCompatibilityType.Warn, nameof(Resources.FindSupportedOs_torneTec_Setup_has_not_been_qualified_for_this_operating_system_or_service_pack))]
        [InlineData("Windows New SP", "2", OsCompatibilityType.BlockServicePack, nameof(Resources.torneTec_Setup_has_not_been_qualified_for_this_service_pack___0__SP__1___torneTec_Setup_will_be_closed_))]
        [InlineData("Linux", "0", OsCompatibilityType.BlockOperatingSystem, nameof(Resources.torneTec_Setup_has_not_been_qualified_for_this_operating_system___0___torneTec_Setup_will_be_closed_))]
        public void FindSupportedOs(string osName, string servicePack, OsCompatibilityType expected, string messageName)
        {
            var result = WithXml(OsList).FindSupportedOs(osName, servicePack, out var message);
            Assert.Equal(expected, result);
            // The expected message is the named resource with the OS name as {0} and the service
            // pack as {1}, e.g. "Windows Old SP" and "2".
            Assert.Equal(string.Format(Resources.ResourceManager.GetString(messageName), osName, servicePack), message);
        }

        [Fact]
        public void InvalidWarnValueGivesError()
        {
            var result = WithXml(OsList).FindSupportedOs("Windows Bad", "0", out var message);
            Assert.Equal(OsCompatibilityType.Error, result);
            Assert.Equal(string.Format(Resources.DvdInfo_FindSupportedOs_Could_not_read_th_file___0___The_xml_element__Warn__is_missing_or_value_invalid_, DsPreMsConstants.DvdInfoXmlFileName), message);
        }

        [Fact]
        public void UnreadableOrMissingFile()
        {
            // An unclosed element makes the file malformed: the OS check returns Error and element
            // lookups return empty.
            var dvdInfo = WithXml("<Os>");
            Assert.Equal(OsCompatibilityType.Error, dvdInfo.FindSupportedOs("Windows Ok", "0", out var message));
            Assert.Equal(string.Format(Resources.DvdInfo_FindSupportedOs_Could_not_read_the_file, DsPreMsConstants.DvdInfoXmlFileName), message);
            Assert.Equal(string.Empty, dvdInfo.GetSimpleElementValueFromXml("DvdId"));

            // After deleting the file, the same instance reports it missing, so the file's
            // presence is checked at call time; the missing file blocks the OS, and the message
            // names its full path.
            File.Delete(path);
            Assert.False(dvdInfo.FindDvdInfo());
            Assert.Equal(OsCompatibilityType.BlockOperatingSystem, dvdInfo.FindSupportedOs("Windows Ok", "0", out message));
            Assert.Equal(string.Format(Resources.Could_not_find_the_file, path), message);
        }

        [Fact]
        public void HelpTextHasTitleReleaseNameAndHelpTexts()
        {
            WithXml("<DvdId>Product 7</DvdId><DvdReleaseName>Release 2026</DvdReleaseName>");
            var helpText = new HelpText(log.ToPreMsLogger());
            Assert.Equal(Resources.Title_Help_Dialog, helpText.GetHelpTitle());
            var header = helpText.GetHelpHeaderText();
            // The header begins with the release name followed by a line break, and contains the
            // log path built from the DvdId between the two log folder names.
            Assert.StartsWith("Release 2026" + Environment.NewLine, header);
            Assert.Contains(Path.Combine(DsPreMsConstants.LogDsFolderName, "Product 7", DsPreMsConstants.LogMsFolderName), header);
            Assert.Contains(Resources.HelpInfo1, header);
            Assert.Contains(Resources.Helpinfo2, header);
        }
    }
}
