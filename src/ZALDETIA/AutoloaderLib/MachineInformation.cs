/*
 * Takes the machine name, user, OS version and 64-bit flag from Environment when an instance is
 * created, and writes them out as one line of XML.
 */
using System;
using System.Xml.Linq;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>Facts about this computer that the autoloader sends to the update service after a login.</summary>
    public class MachineInformation
    {
        public string MachineName { get; set; } = Environment.MachineName;

        public string UserName { get; set; } = Environment.UserName;

        public string OperatingSystem { get; set; } = Environment.OSVersion.ToString();

        public bool Is64Bit { get; set; } = Environment.Is64BitOperatingSystem;

        public string GetSerialization()
        {
            // For example,
            // <MachineInformation><MachineName>PC1</MachineName>…<Is64Bit>true</Is64Bit></MachineInformation>;
            // XElement writes the bool in lowercase and escapes markup characters.
            return new XElement("MachineInformation",
                new XElement("MachineName", this.MachineName),
                new XElement("UserName", this.UserName),
                new XElement("OperatingSystem", this.OperatingSystem),
                new XElement("Is64Bit", this.Is64Bit)).ToString(SaveOptions.DisableFormatting);
        }
    }
}
