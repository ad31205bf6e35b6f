/*
 * Holds one resource with a type, name, spec, unit and optional quantity, plus a back-reference to
 * its task and a note, and converts it to and from an XML element. Type and Name go into
 * attributes, while spec, unit and quantity become child elements that are written only when they
 * have a value. 摘要 and 親工種 are not part of the XML. DeserializeXML overwrites only the fields
 * present in the element, so missing parts keep their earlier values.
 */
using System;
using System.Xml;

namespace Valsano.Utils.KSDX
{
    /// <summary>
    /// KSDX工種に属する資材（労務・材料・機械）
    /// 資材データに関する情報を記憶するクラスです
    /// </summary>
    public class KSDXResourceItem
    {
        /// <summary>
        /// The attribute and child element names shared by SerializeXML and DeserializeXML; both
        /// sides must use the same names for a round trip.
        /// </summary>
        private const string ElementName_Type = "Type";
        private const string ElementName_Name = "Name";
        private const string ElementName_Spec = "規格";
        private const string ElementName_Unit = "単位";
        private const string ElementName_Quant = "数量";


        /// <summary>
        /// With the parameterless constructor this holds the enum's zero value until it is set.
        /// </summary>
        private KSDXResourceType _Type;
        private string _Name = "";
        private string _Spec = "";
        private string _Unit = "";
        /// <summary>
        /// Null means no quantity; it is then left out of the XML.
        /// </summary>
        private double? _Quant = null;
        /// <summary>
        /// KSDXResourceItems.Add and Insert set this to the owning task.
        /// </summary>
        private KSDXTaskItem _ParentTaskItem;
        private string _note = "";

        /// <summary>
        /// リソースデータを初期化します
        /// </summary>
        public KSDXResourceItem() { }
        /// <summary>
        /// 資材種別と名前を指定して、新しいKSDXResourceItemオブジェクトを初期化します
        /// </summary>
        public KSDXResourceItem(string name, KSDXResourceType type)
        {
            _Name = name;
            _Type = type;
        }
        #region プロパティ
        /// <summary>
        /// 資材の種別を返します
        /// </summary>
        public KSDXResourceType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        /// <summary>
        /// 資材の名称を返します
        /// </summary>
        public string 名称
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// 資材の規格を返します
        /// </summary>
        public string 規格
        {
            get { return _Spec; }
            set { _Spec = value; }
        }
        /// <summary>
        /// 資材の単位を返します
        /// </summary>
        public string 単位
        {
            get { return _Unit; }
            set { _Unit = value; }
        }
        /// <summary>
        /// 資材の数量を返します
        /// </summary>
        public double? 数量
        {
            get { return _Quant; }
            set { _Quant = value; }
        }

        /// <summary>
        /// KSDXResourceItemが属している工種（KSDXTaskItem）を指定します
        /// </summary>
        public KSDXTaskItem 親工種
        {
            get { return _ParentTaskItem; }
            set { _ParentTaskItem = value; }
        }
        /// <summary>
        /// 摘要を取得または設定します
        /// </summary>
        public string 摘要 { get { return _note; } set { _note = value; } }
        #endregion
        /// <summary>
        /// 資材情報をXML要素に出力します
        /// </summary>
        /// <param name="element">情報を出力するXML要素</param>
        public void SerializeXML(XmlElement element)
        {
            XmlDocument doc = element.OwnerDocument;
            // The type is stored as its integer value, written with XmlConvert so the text does
            // not depend on culture.
            element.SetAttribute(ElementName_Type, XmlConvert.ToString((int)_Type));
            element.SetAttribute(ElementName_Name, _Name);
            // An empty spec writes no element, and on reading a missing element leaves the field
            // unchanged, so an empty spec and a missing one load the same for a new object.
            if (!string.IsNullOrEmpty(_Spec))
            {
                XmlElement spec = doc.CreateElement(ElementName_Spec);
                spec.InnerText = _Spec;
                element.AppendChild(spec);
            }
            if (!string.IsNullOrEmpty(_Unit))
            {
                XmlElement unit = doc.CreateElement(ElementName_Unit);
                unit.InnerText = _Unit;
                element.AppendChild(unit);
            }
            if (_Quant != null)
            {
                XmlElement quant = doc.CreateElement(ElementName_Quant);
                // XmlConvert writes the double independent of the current culture.
                quant.InnerText = XmlConvert.ToString((double)_Quant);
                element.AppendChild(quant);
            }
        }

        /// <summary>
        /// XML要素から資材情報（種別/名称/規格/単位/数量）を復元します
        /// </summary>
        /// <param name="element"></param>
        public void DeserializeXML(XmlElement element)
        {
            if (element.HasAttribute(ElementName_Type))
            {
                // XmlConvert.ToInt32 throws FormatException for text that is not an integer.
                int typeValue = XmlConvert.ToInt32(element.GetAttribute(ElementName_Type));
                // Only 0, 1 and 2 are kept; any other number becomes 9. Example: a Type attribute
                // of 5 loads as 9.
                if (typeValue < 0 || typeValue > 2) typeValue = 9;//不明
                _Type = (KSDXResourceType)typeValue;
            }
            if (element.HasAttribute(ElementName_Name))
                _Name = element.GetAttribute(ElementName_Name);

            // The indexer returns the first child element with that name, or null when there is
            // none.
            if (element[ElementName_Spec] != null)	// 規格
                _Spec = element[ElementName_Spec].InnerText;

            if (element[ElementName_Unit] != null)	// 単位
                _Unit = element[ElementName_Unit].InnerText;

            if (element[ElementName_Quant] != null)// 数量
                _Quant = KSDXFile.ParseNullableDouble(element[ElementName_Quant].InnerText);

        }
    }
}
