/*
 * Contract for DVD information: finding it, reading simple XML element values, and rating an OS
 * and service pack as an OsCompatibilityType with a message.
 */
using System;
using torneTec.SetupGen.PreMastersetup.Core.Enums;

namespace torneTec.SetupGen.PreMastersetup.Core.Interfaces
{
    public interface IDvdInfo
    {
        OsCompatibilityType FindSupportedOs(string osName, string servicePack, out string message);
        Boolean FindDvdInfo();
        string GetSimpleElementValueFromXml(string elementName);
    }
}
