/*
 * Reads one XML configuration string and exposes its AppAreaIns section as typed, read-only
 * settings. The constructor parses the document once and keeps two pieces of instance state: the
 * AppAreaIns element and an orderer lookup. It assigns every property during construction, most of
 * them through the private _GetValue overloads, so nothing changes after construction returns.
 * Slash-separated paths such as "AppListInfo/AppList" are passed to XElmUtils.ChildElement with
 * the AppAreaIns element as the starting point. A named attribute is read, or the element's text
 * when that attribute is absent. Several URL templates are completed by putting the hostname
 * argument into their {0} placeholder, and GetAreaSoftCodes and ToSoftCode answer from the orderer
 * map alone.
 */
namespace Valsano.Install.Model
{
    using LorbeTra;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    public class AppAreaInsConfigs
    {
        /// <summary>
        /// Maps each orderer's id attribute to its code attribute; the value is null for an orderer
        /// that has no code attribute.
        /// </summary>
        private Dictionary<string, string> _orderers;
        /// <summary>
        /// The AppAreaIns element of the parsed document; every path lookup starts here, so it must
        /// be assigned before any _GetValue call in the constructor.
        /// </summary>
        private XElement _xAppAreaIns;

        public AppAreaInsConfigs(string configData, string hostname)
        {
            AzureConfig config = new AzureConfig();
            // Throws if configData is not well-formed XML; if the root has no AppAreaIns child the
            // field becomes null and the following lines fail with NullReferenceException, so that
            // element is required.
            this._xAppAreaIns = XDocument.Parse(configData).Root.Element("AppAreaIns");
            // Descendants finds orderer elements at any depth. ToDictionary throws
            // ArgumentException on a repeated id, and a missing id attribute throws
            // NullReferenceException, while a missing code only yields a null value because of the
            // ?. operator.
            this._orderers = this._xAppAreaIns.Descendants("orderer").ToDictionary<XElement, string, string>(x => x.Attribute("id").Value, x => x.Attribute("code")?.Value);
            // Each pattern comes from the rgxcode attribute, or from the element text if the
            // attribute is absent; a missing element returns null and the Regex constructor then
            // throws, so all four AppListInfo entries are required.
            this.Regex_AppList = new Regex(this._GetValue("AppListInfo/AppList", "rgxcode"));
            this.Regex_ViewerList = new Regex(this._GetValue("AppListInfo/ViewerList", "rgxcode"));
            this.Regex_FreeInstallList = new Regex(this._GetValue("AppListInfo/FreeInstallList", "rgxcode"));
            this.Regex_NotDekispart = new Regex(this._GetValue("AppListInfo/NotDekispart", "rgxcode"));
            // Collects every ChangeOrder child of AppListInfo as a from→to pair, e.g. <ChangeOrder
            // from="A" to="B"/> gives {"A": "B"}; no ChangeOrder children give an empty
            // dictionary.
            this.AppList_ChangeOrder = this._GetValue(this._xAppAreaIns.Element("AppListInfo"), "ChangeOrder", "from", "to");
            this.AddDownloads = this._GetValue("AppListInfo/AddDownloads", "value");
            this.SoftCode_EnvInstall = this._GetValue("InstallerInfo/EnvInstall", "code");
            this.SoftCode_EnvDekispart = this._GetValue("InstallerInfo/EnvDekispart", "code");
            this.SoftCode_ProtectorTool = this._GetValue("InstallerInfo/ProtectorTool", "code");
            this.SoftCode_ProtectServer = this._GetValue("InstallerInfo/ProtectServer", "code");
            this.SoftCode_3DIllustData = this._GetValue("InstallerInfo/IllustData3D", "code");
            this.SoftCode_KsDataBank = this._GetValue("InstallerInfo/KsDataBank", "code");
            this.PreconditionID_KsDataBank = this._GetValue("InstallerInfo/KsDataBank", "pid");
            this.SoftCode_ProtectDriver = this._GetValue("InstallerInfo/ProtectDriver", "code");
            this.SoftCode_ConstPlan = this._GetValue("InstallerInfo/ConstPlan", "code");
            this.SoftCode_ConstPlanW = this._GetValue("InstallerInfo/ConstPlanW", "code");
            this.SoftCode_TeamViewer = this._GetValue("InstallerInfo/TeamViewer", "code");
            this.SoftCode_Dsswin = this._GetValue("InstallerInfo/Dsswin", "code");
            this.SoftCode_Bbeditor = this._GetValue("InstallerInfo/Bbeditor", "code");
            this.ExeFile_ConstPlan = this._GetValue("InstallerInfo/ConstPlan", "exefile");
            this.ExeFile_ConstPlanW = this._GetValue("InstallerInfo/ConstPlanW", "exefile");
            this.Guid_3DIllustData = this._GetValue("InstallerInfo/IllustData3D", "guid");
            this.Guid_KsDataBank = this._GetValue("InstallerInfo/KsDataBank", "guid");
            // Urls and its DssWebIns child are read with Element, so both must exist; hostname is
            // passed down to fill the {0} in each value attribute.
            this.DssWebIns_Info = this._GetValue(this._xAppAreaIns.Element("Urls").Element("DssWebIns"), hostname);
            // string.Format puts hostname into {0}: a template "{0}/terms" with hostname "h1"
            // becomes "h1/terms". A missing element gives a null format, and string.Format then
            // throws.
            this.InstallTerms_Uri = string.Format(this._GetValue("Urls/InstallTerms", "value"), hostname);
            this.InstallTermsSettings_Uri = string.Format(this._GetValue("Urls/InstallTermsSettings", "value"), hostname);
            this.DssLicense_Uri = this._GetValue("Urls/DssLicense", "value");
            this.KsDataBank_Terms_Uri = this._GetValue("Urls/KsDataBankTerms", "value");
            this.NetLicense_License_Uri = this._GetValue("Urls/NetLicenseLicense", "value");
            this.AuthAndGetBuyApps_Uri = string.Format(this._GetValue("Urls/AuthAndGetBuyApps", "value"), hostname);
            // Not read from the XML: built from Domain_Maintenance of the AzureConfig created at
            // the top of the constructor plus a fixed path.
            this.KsDataBankDownload_Uri = $"{config.Domain_Maintenance}/ksdatabank/html/ins/ksdatabank_get_dlurl.php";
            this.PdfManualParent_Url = this._GetValue("Urls/ManualParent", "value");
            XElement element = this._xAppAreaIns.Element("PdfManualInfo");
            // Null, not an empty list, when PdfManualInfo is absent; otherwise its direct child
            // elements in document order.
            this.PdfManualInfoList = (element != null) ? element.Elements().ToList<XElement>() : null;
            this.InsFailedAttention_Html = this._GetValue("InsFailedAttention/htmlStr", "value");
            // bool.Parse accepts only "true" or "false" (any case, surrounding whitespace allowed)
            // and throws otherwise, including on null when the element is absent.
            this.InsFailedAttention_ScrollBar = bool.Parse(this._GetValue("InsFailedAttention", "scrollbar"));
            this.UsingPage_URL = this._GetValue("Urls/Usingpage", "value");
        }

        /// <summary>
        /// Returns the code of every orderer in the dictionary's enumeration order; orderers
        /// without a code attribute contribute null entries.
        /// </summary>
        public string[] GetAreaSoftCodes()
        {
            return this._orderers.Values.ToArray<string>();
        }

        /// <summary>
        /// Returns null both for an unknown ID and for an orderer whose code attribute was missing,
        /// so callers cannot tell those apart; a null ordererID makes ContainsKey throw.
        /// </summary>
        public string ToSoftCode(string ordererID)
        {
            if (!this._orderers.ContainsKey(ordererID))
            {
                return null;
            }
            return this._orderers[ordererID];
        }

        /// <summary>
        /// The attribute wins over the text: for &lt;X value="a"&gt;b&lt;/X&gt; it returns "a", for
        /// &lt;X&gt;b&lt;/X&gt; it returns "b", and Value joins all descendant text. Returns null
        /// only when the path resolves to no element.
        /// </summary>
        private string _GetValue(string path, string attributeName = "value")
        {
            XElement element = XElmUtils.ChildElement(this._xAppAreaIns, path);
            if (element == null)
            {
                return null;
            }
            XAttribute attribute = element.Attribute(attributeName);
            if (attribute == null)
            {
                return element.Value;
            }
            return attribute.Value;
        }

        /// <summary>
        /// Builds a dictionary from the tagName children of xElm only; both attributes must be
        /// present on each child, and a repeated key throws ArgumentException.
        /// </summary>
        private Dictionary<string, string> _GetValue(XElement xElm, string tagName, string keyName, string valueName)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            IEnumerable<XElement> enumerable = xElm.Elements(tagName);
            if (enumerable != null)
            {
                enumerable.ToList<XElement>().ForEach(x => dic.Add(x.Attribute(keyName).Value, x.Attribute(valueName).Value));
            }
            return dic;
        }

        /// <summary>
        /// Flattens a tree into one dictionary per attributed element. An element without
        /// attributes acts only as a container: the method recurses into it and appends the results
        /// in place, keeping document order. The children of an attributed element are not visited,
        /// apart from Options.
        /// </summary>
        private List<Dictionary<string, string>> _GetValue(XElement xElm, string hostname)
        {
            IEnumerable<XElement> enumerable = xElm.Elements();
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            foreach (XElement element in enumerable)
            {
                if (!element.HasAttributes)
                {
                    list.AddRange(this._GetValue(element, hostname));
                    continue;
                }
                Dictionary<string, string> attrDic = new Dictionary<string, string>();
                // Every attribute is copied under its own name; only the one named value is passed
                // through string.Format with hostname.
                element.Attributes().ToList<XAttribute>().ForEach(x => attrDic.Add(x.Name.ToString(), (x.Name.ToString() == "value") ? string.Format(x.Value, hostname) : x.Value));
                if (element.Element("Options") != null)
                {
                    string options = "";
                    // Options children are packed into one string of name|value| pairs, e.g. <a
                    // value="1"/><b value="2"/> gives "a|1|b|2|" with a trailing separator; each
                    // child must carry a value attribute.
                    element.Element("Options").Elements().ToList<XElement>().ForEach(x => options = options + x.Name.ToString() + "|" + x.Attribute("value").Value + "|");
                    // Add throws if the element also has its own attribute named options.
                    attrDic.Add("options", options);
                }
                list.Add(attrDic);
            }
            return list;
        }

        /// <summary>
        /// int.Parse throws when the resolved text is null or not an integer.
        /// </summary>
        private int _GetIntValue(string path, string attributeName = null)
        {
            return int.Parse(this._GetValue(path, attributeName));
        }

        /// <summary>
        /// Reads two integer attributes as a Size. A non-numeric value counts as 0, and any side
        /// that is not positive yields null, e.g. width="640" height="0" gives null. Both
        /// attributes must exist, because .Value is read on them directly.
        /// </summary>
        private Size? _GetValue(string path, string nameWidth, string nameHeight)
        {
            XElement element = XElmUtils.ChildElement(this._xAppAreaIns, path);
            if (element == null)
            {
                return null;
            }
            int num = int.TryParse(element.Attribute(nameWidth).Value, out int num2) ? num2 : 0;
            int num3 = int.TryParse(element.Attribute(nameHeight).Value, out num2) ? num2 : 0;
            if ((num <= 0) || (num3 <= 0))
            {
                return null;
            }
            return new Size(num, num3);
        }

        public string AddDownloads { get; private set; }

        public Dictionary<string, string> AppList_ChangeOrder { get; private set; }

        public string AuthAndGetBuyApps_Uri { get; private set; }

        /// <summary>
        /// One dictionary per attributed element under Urls/DssWebIns, holding its attributes plus
        /// an optional options key.
        /// </summary>
        public List<Dictionary<string, string>> DssWebIns_Info { get; private set; }

        public string DssLicense_Uri { get; private set; }

        public string ExeFile_ConstPlan { get; private set; }

        public string ExeFile_ConstPlanW { get; private set; }

        public string Guid_3DIllustData { get; private set; }

        public string Guid_KsDataBank { get; private set; }

        public string InsFailedAttention_Html { get; private set; }

        public bool InsFailedAttention_ScrollBar { get; private set; }

        public string InstallTerms_Uri { get; private set; }

        public string InstallTermsSettings_Uri { get; private set; }

        public string KsDataBank_Terms_Uri { get; private set; }

        public string KsDataBankDownload_Uri { get; private set; }

        public string NetLicense_License_Uri { get; private set; }

        public string PdfManualParent_Url { get; private set; }

        public List<XElement> PdfManualInfoList { get; private set; }

        public string PreconditionID_KsDataBank { get; private set; }

        public Regex Regex_AppList { get; private set; }

        public Regex Regex_FreeInstallList { get; private set; }

        public Regex Regex_NotDekispart { get; private set; }

        public Regex Regex_ViewerList { get; private set; }

        public string SoftCode_3DIllustData { get; private set; }

        public string SoftCode_Bbeditor { get; private set; }

        public string SoftCode_ConstPlan { get; private set; }

        public string SoftCode_ConstPlanW { get; private set; }

        public string SoftCode_Dsswin { get; private set; }

        public string SoftCode_EnvDekispart { get; private set; }

        public string SoftCode_EnvInstall { get; private set; }

        public string SoftCode_KsDataBank { get; private set; }

        public string SoftCode_ProtectDriver { get; private set; }

        public string SoftCode_ProtectorTool { get; private set; }

        public string SoftCode_ProtectServer { get; private set; }

        public string SoftCode_TeamViewer { get; private set; }

        public string UsingPage_URL { get; private set; }
    }
}
