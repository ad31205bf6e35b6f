/*
 * Walks down an XElement tree along a slash-separated path of child names and returns null as soon
 * as a step is missing.
 */
using System.Xml.Linq;

namespace Valsano.Install.Model
{
    /// <summary>
    /// XElement の補助
    /// </summary>
    public static class XElmUtils
    {
        /// <summary>
        /// 「A/B」形式のパスで子孫要素を取得する
        /// </summary>
        /// <returns>途中の要素が無い場合は null</returns>
        public static XElement ChildElement(XElement xElm, string path)
        {
            foreach (var name in path.Split('/'))
            {
                // Checked before each step: for "A/B" on an element with no A, the B step sees
                // null and returns it.
                if (xElm == null) return null;
                xElm = xElm.Element(name);
            }
            return xElm;
        }
    }
}
