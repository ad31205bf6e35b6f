/*
 * Parses the InstallUtils section of an XML configuration string into typed settings. The
 * constructor reads everything at once and hands each group of Item elements to its own class.
 */
namespace Valsano.Install.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public class InstallUtilsConfigs
    {
        public InstallUtilsConfigs(string configData)
        {
            // The InstallUtils, CustomInstallInfo, SubInstallerCheckInfo and EnvDesignatedInfo
            // elements and the params attribute of EnvInstallOrder are all required; a missing one
            // throws NullReferenceException.
            XElement element = XDocument.Parse(configData).Root.Element("InstallUtils");
            this.CustomInstallInfo = new CustomInstallInfo(element.Element("CustomInstallInfo").Elements("Item"));
            this._GetValue(element, "CheckGroup", "from", "to");
            this.SubInstallerCheckInfo = new SubInstallerCheckInfo(element.Element("SubInstallerCheckInfo").Elements("Item"));
            this.EnvInstallOrder = element.Element("EnvDesignatedInfo").Element("EnvInstallOrder").Attribute("params").Value;
            this.EnvDesignatedInfo = new EnvDesignatedInfo(element.Element("EnvDesignatedInfo").Elements("Item"));
        }

        /// <summary>
        /// Fills CheckGroup instead of returning a value: each child of tagName maps its from
        /// attribute to the to attribute split on '|', e.g. to="A|B" gives ["A", "B"]. A missing
        /// tagName element leaves CheckGroup empty, and a repeated from throws.
        /// </summary>
        private void _GetValue(XElement xElm, string tagName, string fromAttr, string toAttr)
        {
            this.CheckGroup = new Dictionary<string, string[]>();
            XElement element = XElmUtils.ChildElement(xElm, tagName);
            if (element != null)
            {
                element.Elements().ToList<XElement>().ForEach(x => this.CheckGroup.Add(x.Attribute(fromAttr).Value, x.Attribute(toAttr).Value.Split(new char[] { '|' })));
            }
        }

        public CustomInstallInfo CustomInstallInfo { get; private set; }

        public Dictionary<string, string[]> CheckGroup { get; private set; }

        public EnvDesignatedInfo EnvDesignatedInfo { get; private set; }

        public string EnvInstallOrder { get; private set; }

        public SubInstallerCheckInfo SubInstallerCheckInfo { get; private set; }
    }
}
