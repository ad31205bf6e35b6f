using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace Valsano.Utils.XMLDic {
	/// <summary>
	/// Dictionary型をXMLでシリアライズ/デシリアライズします
	/// </summary>
	/// <example>
	/// Dictionary<string, string> dict = new Dictionary<string, string>();
	/// dict.Add("キー1", "値1");
	/// dict.Add("キー2", "値2");
	/// List<XMLDictionary.KeyAndValue<string, string>> list
	///		= XMLDictionary.ConvertDictionaryToList<string, string>(dict);
	/// Dictionary<string, string> div
	///		= XMLDictionary.ConvertListToDictionary<string, string>(list);
	/// XMLDictionary.XmlSerialize("C:\\dict.xml", dict);
	/// Dictionary<string, string> dict2 = XMLDictionary.XmlDeserialize<string, string>("C:\\dict.xml");
	/// </example>
	public class XMLDictionary {
		/// <summary>
		/// XmlSerializer cannot handle a Dictionary, so pairs are stored as a list of this struct.
		/// Key and Value are public fields because the serializer writes only public members.
		/// </summary>
		[Serializable]  // シリアライズ可能な型にしないとエラー
		public struct KeyAndValue<TKey, TValue> {
			public TKey Key;
			public TValue Value;
			public KeyAndValue(KeyValuePair<TKey, TValue> pair) {
				Key = pair.Key;
				Value = pair.Value;
			}
		}

		/// <summary>
		/// Dictionary<TKey, TValue> を List<KeyAndValue<TKey, TValue>> に変換する
		/// <overloader>List<KeyAndValue<TKey, TValue>></overloader>
		/// </summary>
		/// <param name="dic">Dictionary</param>
		/// <typeparam name="TKey">Keyの型</typeparam>
		/// <typeparam name="TValue">Valueの型</typeparam>
		/// <returns>List<KeyAndValue<TKey, TValue>></returns>
		public static List<KeyAndValue<TKey, TValue>> ConvertDictionaryToList<TKey, TValue>(Dictionary<TKey, TValue> dic) {
			// List order follows the dictionary's enumeration order, and so does the XML element
			// order.
			List<KeyAndValue<TKey, TValue>> rList = new List<KeyAndValue<TKey, TValue>>();
			foreach (KeyValuePair<TKey, TValue> pair in dic) {
				rList.Add(new KeyAndValue<TKey, TValue>(pair));
			}
			return rList;
		}

		/// <summary>
		/// List<KeyAndValue<TKey, TValue>> を Dictionary<TKey, TValue> に変換する
		/// <overloade>Dictionary<TKey, TValue></overloade>
		/// </summary>
		/// <param name="lst">List<KeyAndValue<TKey, TValue>></param>
		/// <typeparam name="TKey">Keyの型</typeparam>
		/// <typeparam name="TValue">Valueの型</typeparam>
		/// <returns>Dictionary<TKey, TValue></returns>
		public static Dictionary<TKey, TValue> ConvertListToDictionary<TKey, TValue>(List<KeyAndValue<TKey, TValue>> lst) {
			// Add throws ArgumentException on a repeated key, so a list or file holding duplicate
			// keys fails to convert. A null key throws ArgumentNullException.
			Dictionary<TKey, TValue> rDic = new Dictionary<TKey, TValue>();
			foreach (KeyAndValue<TKey, TValue> pair in lst) {
				rDic.Add(pair.Key, pair.Value);
			}
			return rDic;
		}

		/// <summary>
		/// Dictionary<TKey, TValue> をXMLでシリアライズします
		/// </summary>
		/// <param name="fileName">出力先</param>
		/// <param name="dic">Dictionary</param>
		/// <typeparam name="TKey">Keyの型</typeparam>
		/// <typeparam name="TValue">Valueの型</typeparam>
		public static void XmlSerialize<TKey, TValue>(string fileName, Dictionary<TKey, TValue> dic) {
			List<KeyAndValue<TKey, TValue>> dicList 
				= ConvertDictionaryToList<TKey, TValue>(dic);
			XmlSerializer serializer = new XmlSerializer(typeof(List<KeyAndValue<TKey, TValue>>));
			// Overwrites any existing file. UTF-8 without BOM, the same encoding XmlDeserialize
			// reads with.
			StreamWriter sw = new StreamWriter(fileName, false, new UTF8Encoding(false));
			serializer.Serialize(sw, dicList);
			sw.Close();
		}

		/// <summary>
		/// XMLファイルをデシリアライズしてDictionary<TKey, TValue> を返します
		/// </summary>
		/// <param name="fileName">XMLファイル名</param>
		/// <typeparam name="TKey">Keyの型</typeparam>
		/// <typeparam name="TValue">Valueの型</typeparam>
		/// <returns>Dictionary<TKey, TValue></returns>
		public static Dictionary<TKey, TValue> XmlDeserialize<TKey, TValue>(string fileName) {
			// TKey and TValue must match those used when writing. Otherwise Deserialize throws
			// InvalidOperationException.
			XmlSerializer serializer = new XmlSerializer(typeof(List<KeyAndValue<TKey, TValue>>));
			StreamReader sr = new StreamReader(fileName, new UTF8Encoding(false));
			List<KeyAndValue<TKey, TValue>> dicList
				= (List<KeyAndValue<TKey, TValue>>)serializer.Deserialize(sr);
			sr.Close();
			Dictionary<TKey, TValue> rDic
				= ConvertListToDictionary<TKey, TValue>(dicList);
			return rDic;
		}
	}
} // namespace Valsano.Utils.XMLDic
