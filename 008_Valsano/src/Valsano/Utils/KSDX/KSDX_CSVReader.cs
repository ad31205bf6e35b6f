/*
 * Builds a KSDXFile's task tree from CSV rows, where each non-empty row becomes one task. The
 * row's 階層N columns name its ancestors and itself, and its other columns fill its attributes. Load
 * fixes the column-to-field mapping and the skipped rows, ReadLineFromCSVFileEx places each row in
 * the tree, and GetParentNode descends through the last child at each level, creating unnamed
 * nodes where a level is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Valsano.Utils.CSV;

namespace Valsano.Utils.KSDX
{
	/// <summary>
	/// 工種ＤＸシステム専用拡張CSVファイルの中身（すべて文字列）を読み取る
	/// </summary>
	public class KSDX_CSVReader
	{
		private KSDXFile fKsdx;

		public KSDX_CSVReader( KSDXFile kSDXFile )
		{
			this.fKsdx = kSDXFile;
		}

		/// <summary>
		/// 指定されたフィールド名のリストと表示を除外するフィールドの配列から、
		/// ファイルを読み込む。
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="csvFieldItems"></param>
		/// <param name="csvExceptList"></param>
		/// <returns></returns>
		public bool Load( string filename, string[] csvFieldItems, int[] csvExceptList )
		{
			if ( !File.Exists( filename ) )
			{
				return false;
			}

			// The lists are rebuilt on each Load, so no mapping carries over from an earlier call.
			fFieldItems = new List<string>();
			fExceptArray = new List<int>();

			fFieldItems.AddRange( csvFieldItems );
			fExceptArray.AddRange( csvExceptList );

			CSVReader reader = new CSVReader( filename );

			try
			{
				List<string> line;
				int lineIndex = 0;
				while ( !reader.EndOfData )
				{
					line = reader.ReadFields();

					// 空行チェック
					bool isNotEmptyString = false;
					foreach ( string column in line )
					{
						if ( column != "" )
						{
							isNotEmptyString = true;
						}
					}
					// Rows whose columns are all "" are skipped and are not counted, so
					// csvExceptList indexes count non-empty rows only; for example, {0} skips the
					// first non-empty row, such as a header.
					if ( isNotEmptyString )
					{
						if ( !fExceptArray.Contains( lineIndex ) )
						{
							ReadLineFromCSVFileEx( line );
						}

						lineIndex++;
					}

				}
			}
			finally
			{
				// The reader is closed even if handling a row throws.
				reader.Close();
			}

			return true;
		}

		private void ReadLineFromCSVFileEx( List<string> line )
		{
			KSDXTaskItem koushuChild = new KSDXTaskItem();
			List<string> hierarchiedKouname = new List<string>();
			int targetHierarchy = 0;
			for ( int i = 0 ; i < line.Count ; i++ )
			{
				if ( !String.IsNullOrEmpty( line[i] ) )
				{
					// Each non-empty column needs a field name at the same index in csvFieldItems.
					// Attribute fields return -1, so targetHierarchy ends as the highest 階層 index,
					// or 0 if the row has none.
					targetHierarchy = Math.Max( targetHierarchy, ReadAttrFieldFromCSV( koushuChild, fFieldItems[i], line[i], hierarchiedKouname ) );
				}
			}

			// Worked example: 階層1="A", 階層2="B", 数量="3" gives targetHierarchy 1. A is appended
			// under the root, and the row's task, named B with 数量 3, is appended under the root's
			// last child, which is now A.
			for ( int i = 0 ; i < targetHierarchy ; i++ )
			{
				if ( hierarchiedKouname[i] != "" )
				{
					KSDXTaskItem koushu = new KSDXTaskItem() { 工種名 = hierarchiedKouname[i] };
					GetParentNode( i ).AddLast( koushu );
				}
			}

			// 工種の下になにか工種があったら
			if ( hierarchiedKouname.Count > targetHierarchy )
			{
				// A row with no 階層 columns leaves the list empty, so its task gets the name "" and
				// is placed directly under the root.
				koushuChild.工種名 = hierarchiedKouname[targetHierarchy];
			}
			else
			{
				koushuChild.工種名 = "";
			}

			GetParentNode( targetHierarchy ).AddLast( koushuChild );
		}

		private KSDXTaskItem GetParentNode( int parentIndex )
		{
			KSDXTaskItem parentItem = fKsdx.ルート工種;

			// Descends parentIndex levels through each node's last child. Where a level has no
			// child, an unnamed node is created; for example, index 2 on an empty root creates two
			// empty nodes.
			for ( int i = 0 ; i < parentIndex ; i++ )
			{
				if ( parentItem.Last != null )
				{
					parentItem = parentItem.Last;
				}
				else
				{
					KSDXTaskItem kouNode = new KSDXTaskItem();
					parentItem.AddLast( kouNode );
					parentItem = kouNode;
				}
			}

			return parentItem;
		}

		/// <summary>
		/// フィールドを対応する属性の値に変換する 数量・単価・金額・日進量は、"," 付きの文字列も受付ける
		/// </summary>
		/// <param name="attribute"></param>
		/// <param name="field"></param>
		/// <param name="value"></param>
		private int ReadAttrFieldFromCSV( KSDXTaskItem koushu, string field, string value, List<string> kouname )
		{
			if ( field == "規格" )
			{
				koushu.工種属性.規格 = value;
			}
			else if ( field == "単位" )
			{
				koushu.工種属性.単位 = value;
			}
			else if ( field == "数量" )
			{
				double double1;
				if ( StringUtility.StringToDouble( value, out double1 ) )
				{
					koushu.工種属性.数量 = double1;
				}
			}
			else if ( field == "単価" )
			{
				// 単価 and 金額 are parsed as integers and then stored as doubles; text that
				// StringToInt rejects leaves the field null.
				int integer;
				if ( StringUtility.StringToInt( value, out integer ) )
				{
					koushu.工種属性.単価 = (double)integer;
				}
			}
			else if ( field == "金額" )
			{
				int integer;
				if ( StringUtility.StringToInt( value, out integer ) )
				{
					koushu.工種属性.金額 = integer;
				}
			}
			else if ( field == "日進量" )
			{
				double double1;
				if ( StringUtility.StringToDouble( value, out double1 ) )
				{
					koushu.工種属性.日進量 = double1;
				}
			}
			else if ( field == "摘要" )
			{
				koushu.工種属性.摘要 = value;
			}
			else if ( !string.IsNullOrEmpty( field ) && field.Substring( 0, 2 ) == "階層" )
			{
				//関数の最初から比較して一番高い値を取得できれば良いので、
				//最初に代入しても関数処理中は代入されない適当な-1を使う
				int retValue = -1;
				// "階層3" maps to index 2, and the name list is padded with "" up to that index. A
				// suffix that is not a number makes Convert.ToInt32 throw.
				int tmpval = ( Convert.ToInt32( field.Substring( 2 ) ) - 1 );
				if ( kouname.Count <= tmpval )
				{
					for ( int i = kouname.Count ; i <= tmpval ; i++ )
					{
						kouname.Add( "" );
					}
				}
				kouname[tmpval] = value;
				retValue = tmpval;
				return retValue;
			}

			return -1;
		}

		private List<string> fFieldItems = new List<string>();
		private List<int> fExceptArray = new List<int>();
	}
}
