/*
 * Copies a KSD file's task tree into a KSDXFile's root task. Load reads the file with KSDFile,
 * then ConvertMount_KSD walks the tree: non-Mount tasks become child KSDXTaskItems, and Mount
 * tasks become resource entries (歩掛り) on their parent instead of nodes.
 */
using System;
using System.IO;
using Valsano.Utils.KSD;

namespace Valsano.Utils.KSDX
{
	/// <summary>
	/// 工種ＤＸシステムのKSDファイルを読み込む
	/// </summary>
	public class KSDX_KSDReader
	{
		private KSDXFile fKsdx;

		public KSDX_KSDReader( KSDXFile kSDXFile )
		{
			this.fKsdx = kSDXFile;
		}

		/// <summary>
		/// ＫＳＤファイルを読み込む
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public bool Load( string filename )
		{
			// A missing or unreadable file returns false and leaves the KSDX tree untouched.
			if ( !File.Exists( filename ) )
			{
				return false;
			}

			Valsano.Utils.KSD.KSDFile kSDFile = new Valsano.Utils.KSD.KSDFile();
			if ( !kSDFile.LoadFromFile( filename ) )
			{
				return false;
			}

			CopyTask( kSDFile.Root, fKsdx.ルート工種 );

			ConvertMount_KSD( kSDFile.Root, null );

			return true;
		}

		private void ConvertMount_KSD( Task kousyuOya, KSDXTaskItem ksdxTaskParent )
		{
			// A null parent takes the else branch, which copies kousyuOya onto the KSDX root and
			// uses the root as the parent for the next level; Load starts the walk this way.
			KSDXTaskItem ksdxTaskItem = null;
			if ( ksdxTaskParent != null )
			{
				if ( kousyuOya.Type != TaskTypes.Mount )
				{
					ksdxTaskItem = new KSDXTaskItem();
					CopyTask( kousyuOya, ksdxTaskItem );

					ksdxTaskParent.AddLast( ksdxTaskItem );
				}
				else
				{
					CreateYamatsumi( kousyuOya, ksdxTaskParent );
				}
			}
			else
			{
				CopyTask( kousyuOya, fKsdx.ルート工種 );
				ksdxTaskItem = fKsdx.ルート工種;
			}

			foreach ( Task kousyuKo in kousyuOya )
			{
				ConvertMount_KSD( kousyuKo, ksdxTaskItem );
			}
		}

		/// <summary>
		/// src の情報を desc にコピーする
		/// </summary>
		/// <param name="src"></param>
		/// <param name="desc"></param>
		private void CopyTask( Task src, KSDXTaskItem desc )
		{
			// An empty source task leaves the destination's fields unchanged.
			if ( !src.IsEmpty )
			{
				// Trimmed Name and Name2 are joined with one space: "Road  " and "Work " give
				// "Road Work". A blank Name2 gives just the trimmed Name.
				desc.工種名 = src.Name.TrimEnd() + ( src.Name2.TrimEnd() != "" ? " " + src.Name2.TrimEnd() : "" );
				desc.工種属性.単位 = src.Unit;
                if (src.Quantity != null) desc.工種属性.数量 = src.Quantity.Value;
                // The int casts truncate toward zero before storing, so a unit price of 1234.9
                // becomes 1234.
                if (src.UnitPrice != null) desc.工種属性.単価 = (int)src.UnitPrice.Value;
                if (src.AnAmount != null) desc.工種属性.金額 = (int)src.AnAmount.Value;
                if (src.QuantityOfDay != null) desc.工種属性.日進量 = src.QuantityOfDay.Value;
                desc.工種属性.摘要 = src.Note_1 + ( src.Note_2 != "" ? " " + src.Note_2 : "" );
			}
		}

		/// <summary>
		/// src の情報を descParent の山積みデータに追加する
		/// </summary>
		/// <param name="src"></param>
		/// <param name="descParent"></param>
		private void CreateYamatsumi( Task src, KSDXTaskItem descParent )
		{
			if ( !src.IsEmpty )
			{
				KSDXResourceType kousyuKubun;

				if ( src.Element != null )
				{
					// Element 0 maps to 労務 and 1 to 機械; any other value maps to 資材. A null Element
					// adds no resource.
					switch ( (int)src.Element )
					{
					case 0:
						kousyuKubun = KSDXResourceType.労務;
						break;
					case 1:
						kousyuKubun = KSDXResourceType.機械;
						break;
					default:
						kousyuKubun = KSDXResourceType.資材;
						break;
					}

					KSDXResourceItem ksdxRsItem = new KSDXResourceItem( src.Name, kousyuKubun );
                    if (src.Quantity != null) ksdxRsItem.数量 = src.Quantity.Value;
					ksdxRsItem.単位 = src.Unit;

					descParent.歩掛り.Add( ksdxRsItem );
				}
			}
		}
	}
}
