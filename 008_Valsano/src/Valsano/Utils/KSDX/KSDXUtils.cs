/*
 * Models the task (工種) tree behind KSDX data and its XML form, and loads that tree from a file.
 * Each KSDXTaskItem holds a name, a type, a KSDXTaskAttribute of optional fields and a resource
 * list (歩掛り), and it links to its children through the KsNodeDataItem base. SerializeXML writes a
 * node's own data, then one 山積みデータ element per resource, then one 工種データ element per child,
 * recursing down the tree; DeserializeXML reads the same shape back. KSDXTaskItemUtils picks a
 * loader by file extension and returns the loaded root task, or null when loading fails.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Valsano.Data;

namespace Valsano.Utils.KSDX
{
	/// <summary>
	/// Holds a task's optional fields: strings start as "" and numbers as null, and each unset
	/// field is written as no element at all.
	/// </summary>
	public class KSDXTaskAttribute
	{
		/// <summary>
		/// XML要素名
		/// </summary>
		private const string EL_NAME_RULE = "規格";
		private const string EL_NAME_UNIT = "単位";
		private const string EL_NAME_VOLUME = "数量";
		private const string EL_NAME_PRICE = "単価";
		private const string EL_NAME_AMOUNT = "金額";
		private const string EL_NAME_SOAKING = "日進量";
		private const string EL_NAME_REMARKS = "摘要";

		private string fRule;
		private string fUnit;
		/// <summary>
		/// The numeric fields are nullable so that "not set" differs from zero: a value of 0 is
		/// written as an element, while null is left out.
		/// </summary>
		private double? fVolume;
		private double? fPrice;
		private double? fAmount;
		private double? fSoaking;
		private string fRemarks;

		public KSDXTaskAttribute()
		{
			// Strings start as "" rather than null, so reading a property before anything is
			// loaded returns "".
			this.Initialize();
		}

		#region Initialize
		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			this.fRule = "";
			this.fUnit = "";
			this.fVolume = null;
			this.fPrice = null;
			this.fAmount = null;
			this.fSoaking = null;
			this.fRemarks = "";
		} 
		#endregion

		#region Properties
		public string 規格
		{
			get { return fRule; }
			set { fRule = value; }
		}
		public string 単位
		{
			get { return fUnit; }
			set { fUnit = value; }
		}
		public double? 数量
		{
			get { return fVolume; }
			set { fVolume = value; }
		}
		public double? 単価
		{
			get { return fPrice; }
			set { fPrice = value; }
		}
		public double? 金額
		{
			get { return fAmount; }
			set { fAmount = value; }
		}
		public double? 日進量
		{
			get { return fSoaking; }
			set { fSoaking = value; }
		}
		public string 摘要
		{
			get { return fRemarks; }
			set { fRemarks = value; }
		} 
		#endregion

		#region XMLSerialize/XMLDeserialize
		/// <summary>
		/// 要素に属性情報をXML形式で書き込む
		/// </summary>
		/// <param name="element">書き込む要素</param>
		public void SerializeXML(XmlElement element)
		{
            // Elements are created from the target's own document because a node from another
            // document cannot be appended to it.
            XmlDocument doc = element.OwnerDocument;
			#region 規格
			// Both null and "" are skipped, so an empty field round-trips back to the "" set by
			// Initialize.
			if (!String.IsNullOrEmpty(this.fRule))
			{
				XmlElement e = doc.CreateElement(EL_NAME_RULE);
				e.InnerText = this.fRule;
				element.AppendChild(e);
			}
			#endregion

			#region 単位
			if (!String.IsNullOrEmpty(this.fUnit))
			{
				XmlElement e = doc.CreateElement(EL_NAME_UNIT);
				e.InnerText = this.fUnit;
				element.AppendChild(e);
			}
			#endregion

			#region 数量
			if (this.fVolume.HasValue)
			{
				XmlElement e = doc.CreateElement(EL_NAME_VOLUME);
                // XmlConvert formats the number without regard to the current culture, so 1.5 is
                // always written as "1.5" and never with a comma.
                e.InnerText = System.Xml.XmlConvert.ToString(this.fVolume.Value);
				element.AppendChild(e);
			}
			#endregion

			#region 単価
			if (this.fPrice.HasValue)
			{
                XmlElement e = doc.CreateElement(EL_NAME_PRICE);
                e.InnerText = System.Xml.XmlConvert.ToString(this.fPrice.Value);
                element.AppendChild(e);
			}
			#endregion

			#region 金額
			if (this.fAmount.HasValue)
			{
                XmlElement e = doc.CreateElement(EL_NAME_AMOUNT);
                e.InnerText = System.Xml.XmlConvert.ToString(this.fAmount.Value);
				element.AppendChild(e);
			}
			#endregion

			#region 日進量
			if (this.fSoaking.HasValue)
			{
				XmlElement e = doc.CreateElement(EL_NAME_SOAKING);
				e.InnerText = System.Xml.XmlConvert.ToString( this.fSoaking.Value );
				element.AppendChild(e);
			}
			#endregion

			#region 摘要
			if (!String.IsNullOrEmpty(this.fRemarks))
			{
				XmlElement e = doc.CreateElement(EL_NAME_REMARKS);
				e.InnerText = this.fRemarks;
				element.AppendChild(e);
			}
			#endregion
		}
		/// <summary>
		/// 属性情報をXML要素から読み込む
		/// </summary>
		/// <param name="element">読み込む要素</param>
		public void DeserializeXML(XmlElement element)
		{
			#region 規格
			// element[name] finds the first child element with that name; a missing element leaves
			// the current value untouched, so call Initialize first to read into a clean object.
			if (element[EL_NAME_RULE] != null)
			{
				this.fRule = element[EL_NAME_RULE].InnerText;
			}
			#endregion

			#region 単位
			if (element[EL_NAME_UNIT] != null)
			{
				this.fUnit = element[EL_NAME_UNIT].InnerText;
			}
			#endregion

			#region 数量
			if (element[EL_NAME_VOLUME] != null)
			{
				this.fVolume = KSDXFile.ParseNullableDouble(element[EL_NAME_VOLUME].InnerText);
			}
			#endregion

			#region 単価
            if (element[EL_NAME_PRICE] != null)
			{
                this.fPrice = KSDXFile.ParseNullableDouble(element[EL_NAME_PRICE].InnerText);
			}
			#endregion

			#region 金額
            if (element[EL_NAME_AMOUNT] != null)
			{
                this.fAmount = KSDXFile.ParseNullableDouble(element[EL_NAME_AMOUNT].InnerText);
			}
			#endregion

			#region 日進量
			if (element[EL_NAME_SOAKING] != null)
			{
				this.fSoaking = KSDXFile.ParseNullableDouble(element[EL_NAME_SOAKING].InnerText);
			}
			#endregion

			#region 摘要
			if (element[EL_NAME_REMARKS] != null)
			{
				this.fRemarks = element[EL_NAME_REMARKS].InnerText;
			}
			#endregion
		} 
		#endregion
	}

	public static class KSDXTaskItemUtils
	{
		/// <summary>
		/// .CKDファイルの拡張子
		/// </summary>
		private const string FILE_EXT_CKD = ".CKD";
		/// <summary>
		/// .KSDXファイルの拡張子
		/// </summary>
		private const string FILE_EXT_KSDX = ".KSDX";
        /// <summary>
        /// .CKD２ファイルの拡張子
        /// </summary>
        private const string FILE_EXT_CKD2 = ".CKD2";
		/// <summary>
		/// ファイルの拡張子のメッセージ
		/// </summary>
		public const string FILE_EXT_MESSAGE = "CKD・CKD2・KSDXファイル";
		public const string FILE_EXT_MESSAGE_PM = "KSDXファイルまたはCKD・CKD2ファイル";

		/// <summary>
		/// 非表示工種の数を求める
		/// </summary>
		/// <returns></returns>
		public static int 非表示工種数を取得( KSDXTaskItem task )
		{
			// Counts the task itself and every ancestor whose type is その他. For example, an その他
			// task under an その他 parent under a root of another type gives 2.
			int count = ( task.工種タイプ == KSDXTaskItemType.その他 ) ? 1 : 0;
			KSDXTaskItem parent = task.Parent as KSDXTaskItem;
			while ( parent != null )
			{
				if ( parent.工種タイプ == KSDXTaskItemType.その他 )
				{
					count++;
				}
				parent = parent.Parent as KSDXTaskItem;
			}
			return count;
		}

		/// <summary>
		/// 指定されたファイル名のファイルが変換可能かを返す
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static bool CanConvert( string filename )
		{
			// Upper-casing makes the match case-insensitive: "plan.ksdx" gives ".KSDX". A name
			// with no extension gives "", which matches no case.
			string extension = System.IO.Path.GetExtension( filename ).ToUpper();

			switch ( extension )
			{
			case FILE_EXT_KSDX:
			case FILE_EXT_CKD:
			case FILE_EXT_CKD2:
				return true;
			}

			return false;
		}

		/// <summary>
		/// 指定されたファイル名のファイルをKSDXTaskItemにして返す
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static KSDXTaskItem Convert( string filename )
		{
			string extension = System.IO.Path.GetExtension( filename ).ToUpper();

			switch ( extension )
			{
			case FILE_EXT_KSDX:
				return Convert_KSDX( filename );
			case FILE_EXT_CKD:
            case FILE_EXT_CKD2:
				return Convert_CKD( filename );
			}

			// An unsupported extension throws, so check with CanConvert first.
			throw new ArgumentException();
		}

		private static KSDXTaskItem Convert_KSDX( string filename )
		{
			KSDXFile ksdxc = new KSDXFile();
			// A failed load returns null instead of throwing, so callers must test for null.
			if ( ksdxc.LoadFromFile( filename ) )
			{
				return ksdxc.ルート工種;
			}

			return null;
		}

        private static KSDXTaskItem Convert_CKD(string filename)
        {
            Utils.CKD.CKDFile ckdc = new Utils.CKD.CKDFile();
            if (ckdc.LoadFromEncodeCKDFile(filename)) {
                return ckdc.ConvertToKSDXTask;
            }

            return null;
        }
	}

	public class KSDXTaskItem : KsNodeDataItem
	{
		/// <summary>
		/// XML要素名
		/// </summary>
		private const string EL_NAME_KOUSHU_DATA = "工種データ";
		private const string ATTR_NAME = "Name";
		private const string ATTR_TYPE = "Type";
		private const string EL_NAME_YAMATSUMI_DATA = "山積みデータ";

		private string fName = "";
		private KSDXTaskItemType fType;
		private KSDXTaskAttribute fAttr;
		/// <summary>
		/// The resource list is given this task as its owner.
		/// </summary>
		private KSDXResourceItems fResources;

		public KSDXTaskItem()
		{
			this.fAttr = new KSDXTaskAttribute();
			this.fResources = new KSDXResourceItems( this );
		}

		public KSDXTaskItem( string name )
			: this()
		{
			this.fName = name;
		}

		#region Initialize
		/// <summary>
		/// 初期化
		/// </summary>
		public virtual void Initialize()
		{
			this.fName = "";
			this.fAttr.Initialize();
			this.fResources.Clear();
			this.InitializeLink();
			this.RemoveAllChild();
		} 
		#endregion

		#region Properties
		/// <summary>
		/// 子の工種項目を取得する
		/// </summary>
		public new KSDXTaskItem Child
		{
			// The cast relies on every node in the tree being a KSDXTaskItem, which
			// CanChildItemType enforces for children.
			get { return (KSDXTaskItem)base.Child; }
		}
		/// <summary>
		/// 自分の次の工種項目を取得する
		/// </summary>
		public new KSDXTaskItem Next
		{
			get { return (KSDXTaskItem)base.Next; }
		}
		/// <summary>
		/// 自分の一つ前の工種項目を取得する
		/// </summary>
		public new KSDXTaskItem Last
		{
			get { return (KSDXTaskItem)base.Last; }
		}
		/// <summary>
		/// 自分の一つ先の工種項目を取得する
		/// </summary>
		public new KSDXTaskItem Prev
		{
			get { return (KSDXTaskItem)base.Prev; }
		}
		public new KSDXTaskItem FindItem( string name )
		{
			return (KSDXTaskItem)base.FindItem( name );
		}
		public new KSDXTaskItem FindItem( string name, IDataItem firstItem )
		{
			return (KSDXTaskItem)base.FindItem( name, firstItem );
		}
		#endregion

		public new IEnumerator<KSDXTaskItem> GetEnumerator()
		{
			// Yields only the direct children, walking the sibling chain from Child through Next.
			KSDXTaskItem item = this.Child;
			while ( item != null )
			{
				yield return item;
				item = item.Next;
			}
		}

		public override bool CanChildItemType( IDataItem item )
		{
			// Requires an exact type match, so subclasses of KSDXTaskItem are rejected as
			// children.
			return item.GetType().Equals( typeof( KSDXTaskItem ) );
		}

		#region Properties
		/// <summary>
		/// 工種名
		/// </summary>
		public string 工種名
		{
			get { return this.fName; }
			set { this.fName = value; }
		}
		/// <summary>
		/// 工種タイプ
		/// </summary>
		public KSDXTaskItemType 工種タイプ
		{
			get { return this.fType; }
			set { this.fType = value; }
		}
		/// <summary>
		/// 工種階層レベル
		/// </summary>
		public int 工種レベル
		{
			get
			{
				// Counts the steps up to the top: the root is level 0 and its children are level
				// 1.
				int level = 0;
				INodeDataItem parent = this.Parent;
				while ( parent != null )
				{
					level++;
					parent = parent.Parent;
				}
				return level;
			}
		}
		/// <summary>
		/// 属性情報
		/// </summary>
		public KSDXTaskAttribute 工種属性
		{
			get { return this.fAttr; }
			set { this.fAttr = value; }
		}
		/// <summary>
		/// リソース情報の一覧
		/// </summary>
		public KSDXResourceItems 歩掛り
		{
			get { return this.fResources; }
			set { this.fResources = value; }
		} 
		#endregion

		#region XMLSerialize/XMLDeserialize
		/// <summary>
		/// 要素に情報をXML形式で書き込む
		/// </summary>
		/// <param name="element">書き込む要素</param>
		public void SerializeXML(XmlElement element)
		{
			#region 属性名
			if ( !String.IsNullOrEmpty( this.fName ) )
			{
				element.SetAttribute( ATTR_NAME, this.fName );
			}
			#endregion

			#region 属性：工種タイプ
			// The type is always written, as its integer value, even when it was never set.
			element.SetAttribute( ATTR_TYPE, System.Xml.XmlConvert.ToString( (int)this.fType ) );
            #endregion

			#region 属性情報
			this.fAttr.SerializeXML( element );
			#endregion

			#region 山積みデータ
			// Output order inside the element is: attribute elements, then resources, then child
			// tasks.
			foreach (KSDXResourceItem resource in this.fResources )
			{
				XmlElement e = element.OwnerDocument.CreateElement(EL_NAME_YAMATSUMI_DATA);
				resource.SerializeXML(e);
				element.AppendChild(e);
			}
			#endregion

			for ( KSDXTaskItem child = this.Child ;
					child != null ;
					child = child.Next )
			{
				XmlElement koushuElement = element.OwnerDocument.CreateElement( EL_NAME_KOUSHU_DATA );

				child.SerializeXML( koushuElement );

				element.AppendChild( koushuElement );
			}
		}
		/// <summary>
		/// XML要素から情報を読み込む
		/// </summary>
		/// <param name="element">読み込む要素</param>
		public void DeserializeXML(XmlElement element)
		{
			#region 属性名
			if (element.HasAttribute(ATTR_NAME))
			{
				this.fName = element.GetAttribute(ATTR_NAME);
			}
			#endregion

			#region 属性：工種タイプ
			// バージョン情報の記載無しは「その他工種」で処理する
			if ( element.HasAttribute( ATTR_TYPE ) )
			{
                // Any non-zero value collapses to 1 (for example Type="3" becomes 1). Non-integer
                // text makes XmlConvert throw a FormatException.
                int type = System.Xml.XmlConvert.ToInt32(element.GetAttribute(ATTR_TYPE));
                if (type != 0)
                {
				    type = 1;
			    }
                this.fType = (KSDXTaskItemType)type;
			}
			#endregion

			#region 属性情報
			this.fAttr.DeserializeXML(element);
			#endregion

			// Resources and children are cleared first so that reading into an existing item
			// replaces its contents instead of adding to them.
			this.fResources.Clear();

			this.RemoveAllChild();
			// Elements named for attributes (規格, 単位 and so on) were already read by fAttr and fall
			// through both branches here.
			foreach (System.Xml.XmlElement childElem in element)
			{
				if (childElem.Name == EL_NAME_YAMATSUMI_DATA)
				{
					KSDXResourceItem resource = new KSDXResourceItem();

					resource.DeserializeXML(childElem);

					this.fResources.Add(resource);
				}
				else if (childElem.Name == EL_NAME_KOUSHU_DATA)
				{
					KSDXTaskItem koushu = new KSDXTaskItem();
					// The child's whole subtree is read before the parent decides whether to keep
					// it; a rejected child is dropped together with its descendants.
					koushu.DeserializeXML(childElem);
					// 「その他工種」以外の工種において「その他工種」の要素を読み込まないようにする
					if ( this.工種タイプ != KSDXTaskItemType.その他 || koushu.工種タイプ != KSDXTaskItemType.その他 )
					{
						this.AddLast( koushu );
					}
				}
			}
		} 
		#endregion

		public IEnumerable<KSDXTaskItem> GetAllProgeny()
		{
			// Pre-order walk: self first, then each child's whole subtree. A root with child A
			// (which has child A1) and child B yields root, A, A1, B.
			yield return this;
			foreach ( KSDXTaskItem child in this )
			{
				foreach ( KSDXTaskItem progeny in child.GetAllProgeny() )
				{
					yield return progeny;
				}
			}
		}

		public IEnumerable<KSDXTaskItem> Children
		{
			get
			{
				foreach ( KSDXTaskItem child in this )
				{
					yield return child;
				}
			}
			set
			{
				// The setter appends to the existing children and does not clear them first.
				foreach ( KSDXTaskItem child in value )
				{
					this.AddLast( child );
				}
			}
		}
	}
}
