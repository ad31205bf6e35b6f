using System;
using System.Collections.Generic;
using Valsano.Controls.PropertyGrid.Interface;
using System.Collections;

namespace Valsano.Controls.PropertyGrid
{
	/// <summary>
	/// プロパティ項目コレクション
	/// </summary>
	public class PropertyItemCollection : IEnumerable
	{
		/// <summary>
		/// The category that becomes Parent of every item added or inserted here.
		/// </summary>
		IPropertyCategoryItem ownerItem;
		List<IPropertyItem> itemList = new List<IPropertyItem>();

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="owner">親</param>
		public PropertyItemCollection( IPropertyCategoryItem owner )
		{
			ownerItem = owner;
		}

		/// <summary>
		/// プロパティ項目への分限演算子
		/// <para>この添字スタイルでアクセスするとコレクションが持つ順序でプロパティ項目を取得できる</para>
		/// </summary>
		public IPropertyItem this[int index]
		{
			get { return itemList[index]; }
		}

		/// <summary>
		/// プロパティ項目の総数
		/// </summary>
		public int Count
		{
			get{return itemList.Count;}
		}

		/// <summary>
		/// 項目を追加します
		/// </summary>
		/// <param name="item">追加項目</param>
		public void Add( IPropertyItem item )
		{
			// Duplicates are not rejected; adding the same item twice lists it twice.
			itemList.Add( item );
			item.Parent = ownerItem;
		}

		/// <summary>
		/// 項目を削除します
		/// </summary>
		/// <param name="item">削除項目</param>
		public void Remove( IPropertyItem item )
		{
			itemList.Remove( item );
			// Parent is cleared even when the item was not in the list.
			item.Parent = null;
		}

		/// <summary>
		/// 項目を指定位置に挿入します
		/// </summary>
		/// <param name="index">挿入位置</param>
		/// <param name="item">挿入項目</param>
		public void Insert( int index , IPropertyItem item )
		{
			// index must be between 0 and Count, or List.Insert throws
			// ArgumentOutOfRangeException.
			itemList.Insert( index , item );
			item.Parent = ownerItem;
		}

		/// <summary>
		/// 項目のインデックスを取得します
		/// </summary>
		/// <param name="item">インデックスを知りたい項目</param>
		/// <returns>項目のインデックス</returns>
		public int IndexOf( IPropertyItem item )
		{
			return itemList.IndexOf( item );
		}

		#region IEnumerable 実装箇所
		/// <summary>
		/// 列挙子を取得します
		/// </summary>
		/// <returns>列挙子</returns>
		public IEnumerator GetEnumerator()
		{
			return itemList.GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Returns the live list without a copy, so callers inside the assembly see later changes.
		/// </summary>
		internal IEnumerable<IPropertyItem> AsEnumerable()
		{
			return itemList;
		}
	}
}
