/*
 * Saves a set of install settings to a small XML file and restores them, so a later run can reuse
 * the same paths, software codes and options. Write and Read use the same element names, including
 * the ReboootCommand spelling, and must stay in step.
 */
namespace Valsano.Install.Model
{
    using System.IO;
    using System.Xml.Linq;

    public class AutoInstallConfigs
    {
        public string EnvSoftCodes { get; set; }

        public string InstallerPath { get; set; }

        public string InstallPath { get; set; }

        public string MenuApplication { get; set; }

        public string PackagePath { get; set; }

        public string ReboootCommand { get; set; }

        public bool SharedDekispartFolder { get; set; }

        public string SoftCodes { get; set; }

        /// <summary>
        /// Returns null when the file does not exist. It also returns null when loading fails, when
        /// any of the eight elements is missing, or when SharedDekispartFolder is not a valid bool,
        /// because the catch swallows every exception. The name of the root element is not checked.
        /// </summary>
        public static AutoInstallConfigs Read(string xmlFilePath)
        {
            if (!File.Exists(xmlFilePath))
            {
                return null;
            }
            try
            {
                XElement root = XDocument.Load(xmlFilePath).Root;
                return new AutoInstallConfigs { 
                    InstallPath = root.Element("InstallPath").Value, SoftCodes = root.Element("SoftCodes").Value, EnvSoftCodes = root.Element("EnvSoftCodes").Value, ReboootCommand = root.Element("ReboootCommand").Value, InstallerPath = root.Element("InstallerPath").Value, PackagePath = root.Element("PackagePath").Value, MenuApplication = root.Element("MenuApplication").Value, SharedDekispartFolder = bool.Parse(root.Element("SharedDekispartFolder").Value)
                 };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes all eight values as child elements of an InstallInfo root, creating or
        /// overwriting the file. The bool is stored as "True" or "False", which bool.Parse in Read
        /// accepts. Returns false instead of throwing on any error.
        /// </summary>
        public static bool Write(string xmlFilePath, string installPath, string softCode, string envSoftCode, string reboootCommand, string installerPath, string packagePath, string menuApplication, bool sharedDekispartFolder)
        {
            try
            {
                new XDocument(new object[] { new XElement(
                    "InstallInfo", new object[] { new XElement("InstallPath", installPath), new XElement("SoftCodes", softCode), new XElement("EnvSoftCodes", envSoftCode), new XElement("ReboootCommand", reboootCommand), new XElement("InstallerPath", installerPath), new XElement("PackagePath", packagePath), new XElement("MenuApplication", menuApplication), new XElement("SharedDekispartFolder", sharedDekispartFolder.ToString()) }) }).Save(xmlFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
