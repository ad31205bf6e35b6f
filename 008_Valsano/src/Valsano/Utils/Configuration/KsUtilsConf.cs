using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Valsano.Utils.Configuration
{
	/// <summary>
	/// configuration tree path navigator
	/// </summary>
	public class ConfigurationPathNavigator
	{
		// path elements
		private string [] path;
		// current element number is path array
		private int curIndex = -1;

		private char [] separators = new char [] {'/', '.', '\\'};

#region 初期化処理
		/// <summary>
		/// default constructor
		/// </summary>
		internal ConfigurationPathNavigator( string p)
		{
			SetPath(p);
		}
#endregion

#region プロパティ
		public char [] Separators
		{
			get { return separators; }
			set { separators = value; }
		}
		/// <summary>
		/// first element
		/// </summary>
		public string First
		{
			get
			{
				if (path.Length > 0)
					return path[0];
				else
					throw new System.InvalidOperationException("パスが指定されていません。");
			}
		}
		public string Current
		{
			get
			{
				if(curIndex != -1 && curIndex < path.Length)
					return path[curIndex];
				else
					throw new System.InvalidOperationException("No path set");
			}
		}
		/// <summary>
		/// last element
		/// </summary>
		public string Last
		{
			get
			{
				if (path.Length > 0)
					return path[path.Length-1];
				else
					throw new System.InvalidOperationException("No path set");
			}
		}
		public uint Length
		{
			get { return path == null ? 0 : (uint)path.Length; }
		}
		public bool EndOfPath
		{
			get { return curIndex == -1 || path == null || curIndex >= path.Length; }
		}

#endregion

		/// <summary>
		/// set new path and move current location to the first element
		/// </summary>
		/// <param name="path"></param>
		public void SetPath(string path)
		{
			string newPath = path.TrimStart(separators);

			// remove leading / for absolute path
			string[] paths = newPath.Split(separators);

			if (paths.Length > 0)
			{
				this.path = paths;
				curIndex = this.path.Length > 0 ? 0 : -1;
			}
			else
				curIndex = -1;

		}
		/// <summary>
		/// move to first element of the path
		/// </summary>
		public void MoveToFirst()
		{
			if (path.Length > 0)
				curIndex = 0;
			else
				throw new System.InvalidOperationException("No path set");
		}
		public void MoveToPrev()
		{
			if (curIndex > 0)
				curIndex--;
			else
				throw new System.InvalidOperationException("No path set");
		}
		public void MoveToNext()
		{
			if (curIndex < path.Length)
				curIndex++;
			else
				throw new System.InvalidOperationException("No path set");
		}
		/// <summary>
		/// move to last element of the path
		/// </summary>
		public void MoveToLast()
		{
			if (path != null && path.Length > 0)
				curIndex = path.Length - 1;
			else
				throw new System.InvalidOperationException("No path set");
		}

		/// <summary>
		/// returns the path of the current parent
		/// </summary>
		/// <returns></returns>
		public string GetCurrentParentPath()
		{
			if (path == null || path.Length == 0 || curIndex == -1)
				return string.Empty;

			// build the path back to the current element
			string psep = separators.Length > 0 ? separators[0].ToString() : "/";
			System.Text.StringBuilder currentPath = new System.Text.StringBuilder(psep);

			for (int i = 0; i < curIndex; i++)
			{
				currentPath.Append(path[i]);
				
				// append trailing slash unless we're at the end
				if (curIndex > (i+1)) currentPath.Append(psep);
			}

			return currentPath.ToString();
		}
	}
#region コンバータ
	/// <summary>
	/// テスト用の型コンバータ
	/// </summary>
	public class MyClassConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if(sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context,sourceType);
		}

		public override object ConvertFrom(
			ITypeDescriptorContext context,
			CultureInfo culture,
			object value)
		{
			if(value is string)
			{
				string[] v = ((string)value).Split(',');
				return new MyClass( v[0], int.Parse(v[1]), DateTime.Parse(v[2]));
			}

			return base.ConvertFrom (context, culture, value);
		}

		public override object ConvertTo(
			ITypeDescriptorContext context,
			CultureInfo culture,
			object value,
			System.Type destinationType)
		{
			if(destinationType == typeof(string))
			{
				MyClass mc1 = value as MyClass;
				return mc1.Text + "," + mc1.Number + "," + mc1.Date.ToString();
			}
			return base.ConvertTo (context, culture, value, destinationType);
		}


	}
#endregion
#region MyClass
	/// <summary>
	/// テストクラス
	/// </summary>
	[TypeConverter(typeof(MyClassConverter))]
	public class MyClass
	{
		public MyClass(string s, int i , DateTime dt)
		{
			text = s;
			number = i;
			date = dt;
		}

		public string Text { get { return text; } }
		public int Number { get { return number; } }
		public DateTime Date { get { return date; } }


		private string text;
		private int number;
		private DateTime date;
	}
#endregion

#region TreeConfigration
	/// <summary>
	/// nested TreeConfiguration
	/// </summary>
	public abstract class TreeConfiguration
	{
		/// <summary>
		/// The name of the configuration
		/// </summary>
		private string configurationName;

		/// <summary>
		/// root node
		/// </summary>
		protected ConfigurationNode rootNode;
		
		public readonly NodeCollection Nodes;
		public readonly KeyCollection Keys;
		public readonly ValueCollection Values;

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public TreeConfiguration() : this(string.Empty) {}
		
		/// <summary>
		/// 構成名を取る コンストラクタ
		/// </summary>
		/// <param name="configurationName"></param>
		public TreeConfiguration(string configurationName)
		{
			Nodes	= new NodeCollection(this);
			Keys	= new KeyCollection(this);
			Values= new ValueCollection(this);

			this.configurationName = configurationName;

			rootNode = new ConfigurationNode(configurationName);
		}

		public string Name
		{
			get { return configurationName; }
			set { configurationName = value; }
		}
		
		public string Culture
		{
			get { return rootNode.Culture; }
			set { rootNode.Culture = value; }
		}

		/// <summary>
		/// path-based indexer to the configuration.  allows easy access to any level in the tree.  Will return null if
		/// the path does not exist.  Setting will create the needed nodes if they don't exist and then assign the passed
		/// in value to the leaf node (the last node in the path).
		/// </summary>
		public object this[string path]
		{
			get 
			{
				ConfigurationPathNavigator nav = new ConfigurationPathNavigator(path);

				// if the path is empty, return null
				if (nav.Length == 0) 
					return null;

				string key = nav.Last;	// get the leaf node name
				nav.MoveToLast();		// move to the leaf node
					
				ConfigurationPathNavigator parentPath = new ConfigurationPathNavigator(nav.GetCurrentParentPath());

				ConfigurationNode target;
				if( parentPath.Length == 0)
				{
					target = rootNode;
				}
				else
				{
					target = rootNode.FindChildNode( parentPath );
				}

				if (target == ConfigurationNode.NullNode)
					return null;

				return target[key];
			}
			set
			{
				ConfigurationPathNavigator nav = new ConfigurationPathNavigator(path);

				if (nav.Length == 0)
				{
					throw new ArgumentException("No configuration path specified");
				}

				string key = nav.Last;	// get the leaf node name

				// デフォルトを設定しておく
				ConfigurationNode target=null;	//	でふぉ
				if (nav.Length == 1)
				{
					target = rootNode;
				}
				else
				{
					nav.MoveToLast();	// move to the leaf node
					// 親のパスをとる
					ConfigurationPathNavigator parentPath = new ConfigurationPathNavigator(nav.GetCurrentParentPath());

					// 親のノードを取る
					ConfigurationNode parentNode = rootNode.FindChildNode( parentPath );
				
					if (parentNode == ConfigurationNode.NullNode)
					{
						parentPath.MoveToFirst();
						parentNode = rootNode.CreateChildNode(parentPath);
					}

					target= parentNode;
				}

				if( target != null)
				{
					// if value isn't null, insert or update
					if (value != null)
						target[key] = value;
					else
						// our value is null so remove the node
						target.RemoveKey(key);
				}
				else
					throw new InvalidOperationException("Unable to create or find target node");
			}
		}

		public string ReadString(string path, string def)
		{
			object ret = this[path];
			return ret == null ? def : (string)ret;
		}

		public int ReadInteger(string path, int def)
		{
			object ret = this[path];
			return ret == null ? def : (int)ret;
		}

		public bool ReadBoolean(string path, bool def)
		{
			object ret = this[path];
			return ret == null ? def : (bool)ret;
		}

		public double ReadDouble(string path, double def)
		{
			object ret = this[path];
			return ret == null ? def : (double)ret;
		}

		public void WriteString(string path, string str)
		{
			this[path] = (object)str;
		}

		public void WriteInteger(string path, int nValue)
		{
			this[path] = (object)nValue;
		}

		public void WriteBoolean(string path, bool bValue)
		{
			this[path] = (object)bValue;
		}

		public void WriteDouble(string path, double dValue)
		{
			this[path] = (object)dValue;
		}


		/// <summary>
		/// load configuration tree
		/// </summary>
		public virtual bool Load()
		{
			return false;
		}

		/// <summary>
		/// save configuration
		/// </summary>
		/// <returns></returns>
		public virtual bool Save()
		{
			return false;
		}

		/// <summary>
		/// find/get a node by locating its path
		/// </summary>
		/// <param name="nodePath"></param>
		/// <returns></returns>
		public ConfigurationNode FindNode(string nodePath)
		{
			ConfigurationNode node = rootNode.FindChildNode( new ConfigurationPathNavigator(nodePath) );

			return node == ConfigurationNode.NullNode ? null : node;
		}
		/// <summary>
		/// remove a node specified by its path
		/// </summary>
		/// <param name="nodePath"></param>
		/// <returns></returns>
		public bool RemoveNode(string nodePath)
		{
			ConfigurationPathNavigator nav = new ConfigurationPathNavigator(nodePath);
			// path is empty!
			if (nav.Length == 0)
				return false;

			nav.MoveToLast();	// get to the last element
			string nodeToRemove = nav.Current;		// node name

			nodePath = nav.GetCurrentParentPath();	// go one level up

			if (nodePath.Length > 0)
			{
				ConfigurationPathNavigator parentNodePath = new ConfigurationPathNavigator(nodePath);

				ConfigurationNode parent = rootNode.FindChildNode( parentNodePath );

				if (parent != ConfigurationNode.NullNode)
				{
					parent.RemoveChildNode(nodeToRemove);
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// clears the configuration
		/// </summary>
		public void Clear()
		{
			// destroys every child in the tree
			rootNode.Clear();

			
		}

		public class NodeCollection
		{
			private TreeConfiguration config;

			public NodeCollection(TreeConfiguration config)
			{
				this.config = config;
			}

			public ICollection this[string path]
			{
				get 
				{
					ConfigurationNode node = config.rootNode.FindChildNode( new ConfigurationPathNavigator(path) );
					return node.Nodes;
				}
			}
		}
		public class KeyCollection
		{
			private TreeConfiguration config;

			public KeyCollection(TreeConfiguration config)
			{
				this.config = config;
			}

			public ICollection this[string path]
			{
				get 
				{
					ConfigurationNode node = config.rootNode.FindChildNode( new ConfigurationPathNavigator(path) );
					return node.Keys;
				}
			}
		}
		public class ValueCollection
		{
			private TreeConfiguration config;

			public ValueCollection(TreeConfiguration config)
			{
				this.config = config;
			}

			public ICollection this[string path]
			{
				get 
				{
					ConfigurationNode node = config.rootNode.FindChildNode( new ConfigurationPathNavigator(path) );
					return node.Values;
				}
			}
		}



	}

	// TreeConfrguration
#endregion

#region XmlConfiguration
	/// <summary>
	/// xmlベースのconfiguration
	/// </summary>
	public class XmlConfiguration : TreeConfiguration
	{
		// configurationfile
		private const string XMLTAG_CONFIGURATION = "configuration";
		// nodeタグ
		private const string XMLTAG_NODE = "node";
		// keyタグ
		private const string XMLTAG_KEY = "key";

		// key type attr
		private const string	XMLKEY_TYPE_ATTR		= "type";

		// name attr
		private const string	XMLKEY_NAME_ATTR		= "name";

		// culture attr
		private const string	XMLKEY_CULTURE_ATTR	= "culture";
		
		// value attr
		private const string	XMLKEY_VALUE_ATTR		= "value";

		/// filename of the configuration xml file
		private string filename;

		public XmlConfiguration(string filename, string configurationName)
			:	base(configurationName)
		{
			this.filename = filename;
			Culture = CultureInfo.CurrentCulture.Name;

		}

		public string Filename
		{
			get { return filename; }
			set { filename = value; }
		}

		/// <summary>
		/// load the configuration file
		/// </summary>
		/// <returns></returns>
		public override bool Load()
		{
			XmlTextReader reader = null;
			try
			{
				if(File.Exists(filename) == false)
					return false;

				bool retval = false;

				reader = new XmlTextReader(filename);
				reader.XmlResolver = null;

				// create a navigator for moving and querying 
				XPathDocument doc = new XPathDocument(reader);
				XPathNavigator nav = doc.CreateNavigator();

				// iterate through the configuration file
				nav.MoveToRoot();
				
				if (nav.MoveToFirstChild())
				{
					// skip to <configuration>
					while (nav.NodeType != XPathNodeType.Element || nav.Name != XMLTAG_CONFIGURATION)
					{
						if (nav.MoveToNext() == false)
							return false;
					}					

					if (nav.MoveToFirstChild())
					{
						// skip forward to <node> (since we're on whitespace)
						while (nav.NodeType != XPathNodeType.Element || nav.Name != XMLTAG_NODE)
						{
							if (nav.MoveToNext() == false)
								return false;
						}

						// setup a callback for when an external assembly needs to be loaded
						// otherwise version conflicts occur
						AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);

						string culture = nav.GetAttribute(XMLKEY_CULTURE_ATTR, string.Empty);
						if (culture.Length > 0)
							rootNode.Culture = culture;

						// set loading culture info to nodes culture if set or assume culture by default
						CultureInfo loadCulture = rootNode.Culture.Length > 0 ? new CultureInfo(rootNode.Culture) : CultureInfo.CurrentCulture;

						// iterate through each node and load its contents
						retval = LoadNode(rootNode, nav, loadCulture);

						// remove the callback
						AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(OnAssemblyResolve);
					}
				}

				return retval;
			}
			catch (XmlException)
			{
				return false;
			}
			catch (XPathException)
			{
				return false;
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}

		/// <summary>
		/// Because asmbbly resolution in config data goes off on a diffrent AppDomain
		/// we need give AssemblyResolve callback in order to load assemblies in correct AppDomain
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns></returns>
		private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			AppDomain currentDomain = (AppDomain)sender;

			foreach (Assembly assembly in currentDomain.GetAssemblies())
			{
				if (assembly.GetName().Name == args.Name)
					return assembly;
			}

			return null;
		}

		/// <summary>
		/// save configuration file
		/// </summary>
		/// <returns></returns>
		public override bool Save()
		{
			FileStream stream = null;
			StreamWriter writer = null;
			XmlTextWriter wr = null;
			try
			{
				FileInfo fi = new FileInfo(filename);

				FileMode filemode = FileMode.CreateNew;

				// setup filemode depending on if file exists or not
				if (fi.Exists)
					filemode |= FileMode.Truncate;
				else
				{
					string directory = Path.GetDirectoryName(fi.ToString());
					if (!string.IsNullOrEmpty(directory))
						Directory.CreateDirectory( directory );
				}

				stream = fi.Open(filemode, FileAccess.ReadWrite, FileShare.Read);
				writer = new StreamWriter(stream, Encoding.UTF8);

				wr = new XmlTextWriter(writer);
				wr.Formatting = Formatting.Indented;
				wr.Namespaces = true;

				wr.WriteStartDocument();
				wr.WriteStartElement(XMLTAG_CONFIGURATION);
				wr.WriteAttributeString(XMLKEY_NAME_ATTR, base.Name);
				wr.WriteAttributeString("version", "1.0.0.0");

				CultureInfo saveCulture = rootNode.Culture.Length > 0 ? new CultureInfo(rootNode.Culture) : CultureInfo.CurrentCulture;

				// iterate through each node and write it and its child nodes to the file
				SaveNode(rootNode, wr, saveCulture);

				wr.WriteEndElement();
				wr.WriteEndDocument();
			}
			catch (XmlException)
			{
				return false;
			}
			catch (XPathException)
			{
				return false;
			}
			finally
			{
				if (writer != null)
					writer.Close();

				if (wr != null)
					wr.Close();

				if (stream != null)
					stream.Close();
			}

			return true;
		}

		/// <summary>
		/// load configuration file
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public bool Load(string filename)
		{
			this.filename = filename;
			return Load();
		}

		/// <summary>
		/// load a node contents
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nav"></param>
		protected bool LoadNode(ConfigurationNode node, XPathNavigator nav, CultureInfo cultureInfo)
		{
			// load children (nodes and keys) recursively
			bool nextNode = nav.MoveToFirstChild();
			while (nextNode)
			{
				if (nav.NodeType == XPathNodeType.Element)
				{
					// load a node
					if (nav.Name == XMLTAG_NODE)
					{
						// get node name
						string key = nav.GetAttribute(XMLKEY_NAME_ATTR, string.Empty);


						// create node and setup its culture info
						ConfigurationPathNavigator pathNav = new ConfigurationPathNavigator(key);
						ConfigurationNode child = node.CreateChildNode(pathNav);

						string cultureName = nav.GetAttribute(XMLKEY_CULTURE_ATTR, string.Empty);
						child.Culture = cultureName;

						// switch to sub-node culture for sub-node loading if speicifed
						if (child.Culture.Length > 0 && string.Compare(child.Culture, cultureInfo.Name, true) != 0)
							LoadNode(child, nav, new CultureInfo(child.Culture));		// load child node using non-default culture
						else
							LoadNode(child, nav, cultureInfo);	// load node with existing culture info

						nav.MoveToParent();
					}
					// load a key
					else if (nav.Name == XMLTAG_KEY)
					{
						// get value name and value
						string key = nav.GetAttribute(XMLKEY_NAME_ATTR, string.Empty);
						string type= nav.GetAttribute(XMLKEY_TYPE_ATTR, string.Empty);
						string val = nav.GetAttribute(XMLKEY_VALUE_ATTR, string.Empty);

						object value = null;

						// get converter to convert type from string
						Type t = Type.GetType(type, false);

						if (t != null)
						{
							TypeConverter tc = TypeDescriptor.GetConverter(t);
							try
							{
								value = tc.ConvertFromString(null, cultureInfo, val);
							}
							catch (Exception)	{}
						}
						
						if (value != null)
							// set the node key, converting the input into its final type using convert
							node[key] = value;
					}
				}

				nextNode = nav.MoveToNext();
			}

			return true;
		}

		/// <summary>
		/// save configuration file
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public bool Save(string filename)
		{
			this.filename = filename;
			return Save();
		}

		/// <summary>
		/// save a node and its child nodes/keys
		/// </summary>
		/// <param name="node"></param>
		/// <param name="wr"></param>
		protected bool SaveNode(ConfigurationNode node, XmlTextWriter wr, CultureInfo cultureInfo)
		{
			if (node.Empty)
				return true;	// empty node, return

			// write the node tag and its attributes
			wr.WriteStartElement(XMLTAG_NODE);
			wr.WriteAttributeString(XMLKEY_NAME_ATTR, node.Name);

			if (node.Culture.Length > 0)
				wr.WriteAttributeString(XMLKEY_CULTURE_ATTR, node.Culture);


			// switch the culture for child node and key node if necessary
			CultureInfo childCultureInfo = node.Culture.Length > 0 && string.Compare(node.Culture, cultureInfo.Name, true) != 0 ? new CultureInfo(node.Culture) : cultureInfo;

			// save all the children (recursively)
			foreach (ConfigurationNode child in node.Nodes)
				SaveNode(child, wr, childCultureInfo);

			// save all the keys
			foreach (string key in node.Keys)
			{
				object value = node[key];

				// find converter
				TypeConverter tc = TypeDescriptor.GetConverter(value.GetType());

				if (tc != null && tc.CanConvertTo(typeof(string)))
				{

					string valueValue = tc.ConvertToString(null, childCultureInfo, value);

					// write key
					wr.WriteStartElement(XMLTAG_KEY);
					wr.WriteAttributeString(XMLKEY_NAME_ATTR, key);
					wr.WriteAttributeString(XMLKEY_TYPE_ATTR, value.GetType().FullName + ", " + value.GetType().Assembly.GetName().Name);
					wr.WriteAttributeString(XMLKEY_VALUE_ATTR, valueValue != null ? valueValue : string.Empty);
					wr.WriteEndElement();
				}
			}

			wr.WriteEndElement();
			return true;
		}

		protected void ValidationCallback(object sender, System.Xml.Schema.ValidationEventArgs args)
		{
			// skip handling of warnings 
			if (args.Severity == System.Xml.Schema.XmlSeverityType.Warning)
				return;
		}
	}
#endregion


}
