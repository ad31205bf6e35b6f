/*
 * Turns the softcode and index attributes of an XML element into regular expressions and tests a
 * soft code and download index against them.
 */
using System;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace Valsano.Install.Model {
    public abstract class BaseInstallInfoItem {
        protected Regex _rgxSoftCode;
        protected Regex _rgxDLIndex;

        public BaseInstallInfoItem(XElement xelem) {
            _rgxSoftCode = GetRegex(xelem, "softcode");
            _rgxDLIndex = GetRegex(xelem, "index");
        }

        /// <summary>
        /// Regex.IsMatch is not anchored, so the pattern "1" matches indexes 1, 10 and 21. A
        /// missing index attribute matches every index. The softcode attribute must be present,
        /// because its regex is used without a null check.
        /// </summary>
        public bool IsMatch(string softCode, int dlIndex) {
            return (_rgxSoftCode.IsMatch(softCode) &&
                (_rgxDLIndex == null || _rgxDLIndex.IsMatch(dlIndex.ToString())));
        }

        private Regex GetRegex(XElement xelem, string attr) {
            var value = xelem.Attribute(attr)?.Value;
            return string.IsNullOrEmpty(value) ? null : new Regex(value);
        }
    }
}
