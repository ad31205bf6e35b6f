/*
 * Makes a thumbnail bitmap of a file by embedding it as an OLE object and asking that object to
 * draw itself. A temporary compound storage is created first because OleCreateFromFile needs one
 * to hold the object. The object's content extent, reported in HIMETRIC, is converted to a pixel
 * rectangle by CalcObjectRect. A bitmap of that size is filled white, and OleDraw renders the
 * object into the bitmap's device context. The object is closed on both the empty-extent path and
 * the success path; null is returned when the object can't be created or its extent is empty.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Drawing;
using System.Windows.Forms;
using Valsano.Win32;

namespace Valsano.Utils.Drawing
{
	public class ThumbNailCreator
	{
		/// <summary>
		/// ファイルパスからサムネイルイメージを作成する
		/// </summary>
		/// <param name="fileName">サムネイルを作成したいファイルのパス</param>
		/// <returns>作成されたサムネイル画像</returns>
		public static Bitmap GetThumbNailFromFile(
			string fileName)
		{

			IStorage pStg;
			// A null name asks for a temporary compound file with a generated name; its result
			// code is not checked, so pStg is used as returned.
			OLE32DLL.StgCreateDocfile( 
				null, 
				STGM.DIRECT|STGM.CREATE|STGM.READWRITE|STGM.SHARE_EXCLUSIVE, 
				0, out pStg);
			Guid clsid = new Guid("{00000000-0000-0000-0000-000000000000}");
			object oleObj = null;
			Guid refid = new Guid("{00000000-0000-0000-C000-000000000046}");
			if(OLE32DLL.OleCreateFromFile(ref clsid, 
				fileName, ref refid, 
				OLERENDER.OLERENDER_DRAW, null, 
				null, pStg, ref oleObj) == ComHelper.HRESULT.S_OK)
			{
				IOleObject ioleObj = (IOleObject)oleObj;
				IViewObject2 iviewObj = (IViewObject2)ioleObj;

				// 描画メタファイルサイズ取得
				ComHelper.SIZE size = new ComHelper.SIZE();
				int zahyo = (int)DVASPECT.DVASPECT_CONTENT;
				// lindex -1 asks for the extent of the whole content; the size comes back in
				// HIMETRIC units.
				iviewObj.GetExtent(
					(DVASPECT)zahyo, -1, System.IntPtr.Zero, size);
				//HIMETRIC単位からPIXEL単位にデータ変換
				System.Drawing.Size metaSize =
					new System.Drawing.Size(size.cx, size.cy);
				// Turns the HIMETRIC extent into a pixel rectangle at the origin, using the screen
				// DPI.
				Rectangle r = CalcObjectRect(metaSize);
				// An object that reports no visible extent yields no thumbnail; it is closed
				// before null is returned.
				if(r.Width <= 0 || r.Height <= 0)
				{
					ioleObj.Close(OLECLOSE.OLECLOSE_SAVEIFDIRTY);
					return null;
				}
				else
				{
					// このビットマップに描画する
					Bitmap bit = new Bitmap(r.Width, r.Height);

					// ビットマップのハンドル
					IntPtr hBitmap = bit.GetHbitmap();
				
					// ビットマップImageからGraphics作成
					Graphics bitG = Graphics.FromImage(bit);

					// bitGをr(=bitの領域)で塗りつぶし
					SolidBrush b = 
						new System.Drawing.SolidBrush(Color.White);

					//白く塗りつぶす
					bitG.FillRectangle(b, r);

					// bitGのデバイスコンテキストハンドル
					IntPtr hGraphics = bitG.GetHdc();

					// The bitmap's device context receives the drawing. The white fill done before
					// GetHdc is already in the bitmap, so the object is drawn over a white
					// background.
					OLE32DLL.OleDraw(oleObj,
						DVASPECT.DVASPECT_CONTENT, 
						hGraphics, ref r);	
					
					// ReleaseHdc
					bitG.ReleaseHdc();
					
					//	ported delete bitmap handle
					GDI32DLL.DeleteObject(hBitmap);

					//OLEオブジェクトの終了
					ioleObj.Close(OLECLOSE.OLECLOSE_SAVEIFDIRTY);

					// The caller owns the returned bitmap and must dispose it.
					return bit;
				}  
			}
			return null;
		}	

		/// <summary>
		/// Copies the HIMETRIC size into a ComHelper.SIZE, converts it to pixels through
		/// HIMETRICConverter, and builds the rectangle at (x, y).
		/// </summary>
		protected static Rectangle CalcObjectRect(
			int x, int y,	Size size)
		{
			ComHelper.SIZE rect = new ComHelper.SIZE();
			
			rect.cx = ((int)size.Width);
			rect.cy = ((int)size.Height);

			//HIMETRIC単位をPIXEL単位に変換
			Valsano.Utils.Drawing.HIMETRICConverter.HIMETRICtoPIXEL(rect);
			return new Rectangle(x, y, rect.cx, rect.cy);
		}

		protected static Rectangle CalcObjectRect(Size size)
		{
			return CalcObjectRect(0, 0, size);
		}
	}
}
