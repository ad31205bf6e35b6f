/*
 * Reads and writes typed values under one per-user registry path, and can copy that whole subtree
 * to and from an XmlElement. Every public operation calls OpenRegistryKey to resolve the path into
 * the shared pCurrentKey field, uses the key, then closes it, so no key stays open between calls.
 * GetRootSection builds the path from the root section, then the executable name when UseAppName
 * is set, then the section unless it holds the placeholder value. Booleans are stored as DWORDs
 * and doubles as 8-byte binary values, and the XML form nests value and subkey elements to mirror
 * the key tree.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Xml;

namespace Valsano.Utils
{
	/// <summary>
	/// レジストリ操作に関する機能を実現しています
	/// </summary>
	public class ExtRegistry
	{
		/// <summary>
		/// ルート セクション
		/// </summary>
		public const string KS_REGISTRY_KEY_ROOTSECTION = @"SoftWare\Lormedor";

		#region XML保存に使用する固定文字列

		/// <summary>
		/// These are the names used in the XML form: each registry value becomes a "value" element
		/// with name, type and data attributes, and each subkey becomes a nested "subkey" element
		/// with a name attribute, so SerializeKey and DeserializeKey must agree on them.
		/// </summary>
		private const string Attr_Name = "name";
		private const string Attr_Value = "value";
		private const string Attr_Type = "type";
		private const string Attr_DataType_DWord = "DWord";
		private const string Attr_DataType_String = "string";
		private const string Attr_DataType_Binary = "binary";
		private const string Attr_Data = "data";
		private const string Element_SubKey = "subkey";

		#endregion

		/// <summary>
		/// The hive under which the path from GetRootSection is opened; pCurrentKey is reassigned
		/// by every OpenRegistryKey call and closed by the method that opened it.
		/// </summary>
		private RegistryKey pRootKey;		// ルートキー
		private RegistryKey pCurrentKey;	// ルートキー + セクション
		private string rootSection;
		private string strSection;
		private string appSection;
		private bool useAppName;

		/// <summary>
		/// 指定したルートセクションとアプリケーション名で初期化
		/// </summary>
		public ExtRegistry()
			: this("")
		{
		}

		/// <summary>
		/// 指定したルートセクションとアプリケーション名で初期化
		/// </summary>
		/// <param name="strSection">セクション名</param>
		public ExtRegistry(string strSection)
			: this(Registry.CurrentUser, KS_REGISTRY_KEY_ROOTSECTION, strSection, true)
		{
		}

		/// <summary>
		/// 指定したルートセクションとアプリケーション名で初期化
		/// </summary>
		/// <param name="rootKey">ルートキー</param>
		/// <param name="rootSection">ルートセクション名</param>
		/// <param name="strSection">セクション名</param>
		/// <param name="useAppName">アプリケーション名を使用するか</param>
		public ExtRegistry(RegistryKey rootKey, string rootSection, string strSection, bool useAppName)
		{
			// The one- and zero-argument constructors arrive here with the current user hive, the
			// fixed root section and useAppName set to true.
			this.pRootKey = rootKey;
			this.rootSection = rootSection;

			// アプリケーション名を取得する
			PathString ps = new PathString(Application.ExecutablePath);
			// The executable's name is taken once here; GetRootSection inserts it as a path level
			// whenever useAppName is true.
			this.appSection = ps.GetFileName(false);

			if (!string.IsNullOrEmpty(strSection))
			{
				this.strSection = strSection;
			}
			else
			{
				// A null or empty section becomes this placeholder, and GetRootSection checks for
				// it to leave the section level out of the path.
				this.strSection = "（なし）";	// 既定値の設定
			}

			this.useAppName = useAppName;	// アプリケーション名使用の有無を設定
		}

		/// <summary>
		/// 現在のレジストリよりセクション別のキー情報を取得します。
		/// </summary>
		/// <param name="read">読み取り専用指定（読み取り時 true）</param>
		/// <returns>正常終了 : true</returns>
		private bool OpenRegistryKey(bool read)
		{
			// Read mode opens the key read-only and gets null when the key does not exist, so
			// readers fall back to their default; write mode creates any missing levels of the
			// path.
			if (read)
			{
				// レジストリよりセクション別のキー情報を取得します（読み取り専用）
				this.pCurrentKey = pRootKey.OpenSubKey(GetRootSection(), false);
			}
			else
			{
				// レジストリよりセクション別のキー情報を取得します（読み込み・書き込み可能）
				this.pCurrentKey = pRootKey.CreateSubKey(GetRootSection());
			}

			if (this.pCurrentKey == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 現在のセクション情報を取得します。
		/// </summary>
		/// <returns>ルートセクションが返ります</returns>
		private string GetRootSection()
		{
			string rootSection = this.rootSection;
			if (this.useAppName)
			{
				// Example: with the defaults and app "Foo", section "X" gives
				// SoftWare\Lormedor\Foo\X.
				rootSection += "\\" + this.appSection;
			}
			if (this.strSection != "（なし）")
			{
				rootSection += "\\" + this.strSection;
			}
			return rootSection;
		}

		/// <summary>
		/// アプリケーション名を使用するかを取得・設定します。(取得：指定されている場合 true を返す)
		/// </summary>
		public bool UseAppName
		{
			get
			{
				return this.useAppName;
			}
			set
			{
				this.useAppName = value;
			}
		}

		/// <summary>
		/// セクション名を取得・設定します。
		/// </summary>
		public string Section
		{
			get
			{
				return this.strSection;
			}
			set
			{
				// The value is stored as given, because the mapping of an empty string to the
				// placeholder happens only in the constructor; only the exact placeholder string
				// is left out of the path.
				this.strSection = value;
			}
		}

		/// <summary>
		/// レジストリより文字列を取得
		/// </summary>
		/// <param name="strValueName">キー名称</param>
		/// <param name="Def">初期値</param>
		/// <returns>指定したキーの文字列</returns>
		public string ReadString(string strValueName, string Def)
		{
			if (OpenRegistryKey(true))
			{
				// GetValue returns Def when the value name is absent, so Def comes back both for a
				// missing key and for a missing value.
				string buf = pCurrentKey.GetValue(strValueName, Def).ToString();
				pCurrentKey.Close();

				return buf;
			}
			return Def;
		}

		/// <summary>
		/// レジストリより整数値を取得
		/// </summary>
		/// <param name="strValueName">キー名称</param>
		/// <param name="Def">初期値</param>
		/// <returns>指定したキーの整数値</returns>
		public int ReadInteger(string strValueName, int Def)
		{
			if (OpenRegistryKey(true))
			{
				// The value is read as a DWORD, which is the form WriteInteger and WriteBoolean
				// store.
				int buf = (int)pCurrentKey.GetValue(strValueName, Def);
				pCurrentKey.Close();

				return buf;
			}
			return Def;
		}

		/// <summary>
		/// レジストリより論理値を取得
		/// </summary>
		/// <param name="strValueName">キー名称</param>
		/// <param name="Def">初期値</param>
		/// <returns>指定したキーの論理</returns>
		public bool ReadBoolean(string strValueName, bool Def)
		{
			// Booleans round-trip through ReadInteger as 0 or 1, and any non-zero stored value
			// reads as true; for example, a stored 5 gives true.
			return Convert.ToBoolean(this.ReadInteger(strValueName, Convert.ToInt32(Def)));
		}

		/// <summary>
		/// レジストリより実数値を取得
		/// </summary>
		/// <param name="strValueName">キー名称</param>
		/// <param name="Def">初期値</param>
		/// <returns>指定したキーの実数値</returns>
		public double ReadDouble(string strValueName, double Def)
		{
			// Doubles are kept as the 8 bytes from BitConverter.GetBytes, so the default is
			// encoded the same way and a missing value decodes back to Def; for example, storing
			// 1.5 and reading it back gives 1.5.
			byte[] DefBuff = System.BitConverter.GetBytes(Def);
			byte[] buff = ReadBinary(strValueName, DefBuff);
			return System.BitConverter.ToDouble(buff, 0);
		}

		/// <summary>
		/// レジストリよりバイナリ値を取得
		/// </summary>
		/// <param name="strValueName">キー名称</param>
		/// <param name="Def">初期値</param>
		/// <returns>バイナリ値</returns>
		public byte[] ReadBinary(string strValueName, byte[] Def)
		{
			if (OpenRegistryKey(true))
			{
				byte[] buff = (byte[])pCurrentKey.GetValue(strValueName, Def);
				pCurrentKey.Close();

				return buff;
			}
			return Def;
		}

		/// <summary>
		/// レジストリに文字列を書き込み
		/// </summary>
		/// <param name="strValueName">キー名称</param>
		/// <param name="Str">キーに設定する文字列</param>
		/// <returns>正常終了：true</returns>
		public bool WriteString(string strValueName, string Str)
		{
			if (OpenRegistryKey(false))
			{
				// A string argument lets SetValue infer the string kind from the .NET type.
				pCurrentKey.SetValue(strValueName, Str);
				pCurrentKey.Close();
				return true;
			}
			return false;
		}

		/// <summary>
		/// レジストリに整数値を書き込み
		/// </summary>
		/// <param name="strValueName">キー名称</param>
		/// <param name="nValue">キーに設定する整数値</param>
		/// <returns>正常終了：true</returns>
		public bool WriteInteger(string strValueName, int nValue)
		{
			if (OpenRegistryKey(false))
			{
				// An int argument is stored as a DWORD, the kind that ReadInteger and SerializeKey
				// expect.
				pCurrentKey.SetValue(strValueName, nValue);
				pCurrentKey.Close();
				return true;
			}
			return false;
		}

		/// <summary>
		/// レジストリに論理値を書き込み
		/// </summary>
		/// <param name="strValueName">キー名称</param>
		/// <param name="bValue">キーに設定する論理値</param>
		/// <returns>正常終了：true</returns>
		public bool WriteBoolean(string strValueName, bool bValue)
		{
			return this.WriteInteger(strValueName, Convert.ToInt32(bValue));
		}

		/// <summary>
		/// レジストリに実数値を書き込み
		/// </summary>
		/// <param name="strValueName">キー名称</param>
		/// <param name="dValue">キーに設定する実数値</param>
		/// <returns>正常終了：true</returns>
		public bool WriteDouble(string strValueName, double dValue)
		{
			byte[] buff = System.BitConverter.GetBytes(dValue);
			return WriteBinary(strValueName, buff);
		}

		/// <summary>
		/// レジストリにバイナリ値を書き込み
		/// </summary>
		/// <param name="strValueName">キー名称</param>
		/// <param name="bValue">バイナリデータ</param>
		/// <returns>正常終了：true</returns>
		public bool WriteBinary(string strValueName, byte[] bValue)
		{
			if (OpenRegistryKey(false))
			{
				// The kind is given explicitly so the bytes are stored as a binary value.
				pCurrentKey.SetValue(strValueName, bValue, RegistryValueKind.Binary);
				pCurrentKey.Close();
				return true;
			}
			return false;
		}

		/// <summary>
		/// このキーの直下にあるサブキーを配列で取得します。
		/// </summary>
		/// <returns>サブキーの配列</returns>
		public string[] GetSubKeyNames()
		{
			// This opens the key in write mode, so calling it creates the section key if it is
			// missing; an empty array is returned when the key cannot be opened.
			if (OpenRegistryKey(false))
			{
				string[] keyNames = pCurrentKey.GetSubKeyNames();
				pCurrentKey.Close();
				return keyNames;
			}

			return new string[] { };
		}

		/// <summary>
		/// 現在の設定をXML化して出力します。
		/// </summary>
		/// <param name="element">XMLドキュメント</param>
		public void SerializeXML(XmlElement element)
		{
			if (OpenRegistryKey(true))
			{
				try
				{
					// The root element records the key's full name, hive included, as
					// RegistryKey.Name reports it; DeserializeXML does not read this attribute
					// back.
					element.SetAttribute(Attr_Name, pCurrentKey.Name);
					SerializeKey(pCurrentKey, element);
				}
				finally
				{
					pCurrentKey.Close();
				}
			}
		}

		private void SerializeKey(RegistryKey rKey, XmlElement element)
		{
			// 値の吐き出し
			string[] vals = rKey.GetValueNames();
			// Values come first as "value" elements and subkeys follow as nested "subkey"
			// elements, so one call writes the whole subtree below rKey.
			foreach (string val in vals)
			{
				XmlElement e1 = element.OwnerDocument.CreateElement(Attr_Value);
				e1.SetAttribute(Attr_Name, val);
				RegistryValueKind rvk = rKey.GetValueKind(val);
				switch (rvk)
				{
					case RegistryValueKind.DWord:
						e1.SetAttribute(Attr_Type, Attr_DataType_DWord);
						// XmlConvert writes the integer culture-invariantly so that DeserializeKey
						// can parse it with XmlConvert.ToInt32; for example, -1 becomes "-1".
						e1.SetAttribute(Attr_Data, XmlConvert.ToString((int)rKey.GetValue(val)));
						break;
					case RegistryValueKind.String:
						e1.SetAttribute(Attr_Type, Attr_DataType_String);
						e1.SetAttribute(Attr_Data, rKey.GetValue(val).ToString());
						break;
					case RegistryValueKind.Binary:
						e1.SetAttribute(Attr_Type, Attr_DataType_Binary);
						byte[] binary = (byte[])rKey.GetValue(val);
						// Binary data is stored as Base64 text in the data attribute; for example,
						// the bytes 1, 2, 3 become "AQID".
						string bString = System.Convert.ToBase64String(binary);
						e1.SetAttribute(Attr_Data, bString);
						break;
				}
				element.AppendChild(e1);
			}

			// 再帰
			string[] subs = rKey.GetSubKeyNames();
			foreach (string sub in subs)
			{
				XmlElement e2 = element.OwnerDocument.CreateElement(Element_SubKey);
				e2.SetAttribute(Attr_Name, sub);

				// Each child is opened read-only and is closed in the finally block even when the
				// recursion throws.
				RegistryKey child = rKey.OpenSubKey(sub, false);
				try
				{
					SerializeKey(child, e2);
				}
				finally
				{
					child.Close();
				}

				element.AppendChild(e2);
			}
		}

		/// <summary>
		/// XML形式の設定をレジストリに反映します。
		/// </summary>
		/// <param name="element">XMLドキュメント</param>
		public void DeserializeXML(XmlElement element)
		{
			// Clearing first means the section afterwards holds only what the XML describes,
			// rather than a merge with the existing values and subkeys.
			DeleteChildAll();

			// The root element's name attribute is not consulted; everything is written under this
			// instance's own path.
			if (OpenRegistryKey(false))
			{
				try
				{
					DeserializeKey(pCurrentKey, element);
				}
				finally
				{
					pCurrentKey.Close();
				}
			}
		}

		private void DeserializeKey(RegistryKey rKey, XmlElement element)
		{
			// Child elements other than "value" and "subkey" are skipped, and a value element
			// whose type is not one of the three known names writes nothing.
			foreach (XmlElement eMember in element)
			{
				// 値
				if (eMember.Name == Attr_Value)
				{
					string type = eMember.GetAttribute(Attr_Type);
					string name = eMember.GetAttribute(Attr_Name);
					string data = eMember.GetAttribute(Attr_Data);
					switch (type)
					{
						case Attr_DataType_DWord:
							rKey.SetValue(name, XmlConvert.ToInt32(data));
							break;
						case Attr_DataType_String:
							rKey.SetValue(name, data);
							break;
						case Attr_DataType_Binary:
							byte[] bin = System.Convert.FromBase64String(data);
							rKey.SetValue(name, bin, RegistryValueKind.Binary);
							break;
					}
				}
				// サブキー
				else if (eMember.Name == Element_SubKey)
				{
					string keyName = eMember.GetAttribute(Attr_Name);

					// CreateSubKey opens the subkey or creates it, and the recursion then fills it
					// from the nested element.
					RegistryKey sKey = rKey.CreateSubKey(keyName);
					try
					{
						DeserializeKey(sKey, eMember);
					}
					finally
					{
						sKey.Close();
					}
				}
			}
		}

		/// <summary>
		/// 全てのキー（値・サブキー）を削除する。
		/// </summary>
		public void DeleteChildAll()
		{
			if (OpenRegistryKey(false))
			{
				try
				{
					// Every value is deleted, then every subkey together with its whole tree,
					// leaving the section key itself in place.
					string[] vals = pCurrentKey.GetValueNames();
					foreach (string val in vals)
					{
						pCurrentKey.DeleteValue(val);
					}
					string[] subs = pCurrentKey.GetSubKeyNames();
					foreach (string sub in subs)
					{
						pCurrentKey.DeleteSubKeyTree(sub);
					}
				}
				finally
				{
					pCurrentKey.Close();
				}
			}
		}
	}
}
