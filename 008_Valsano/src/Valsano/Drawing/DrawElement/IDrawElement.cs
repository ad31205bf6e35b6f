using System.Drawing;
using Valsano.Data;

namespace Valsano.Drawing.DrawElement
{
	/// <summary>
	/// 描画データ (DrawDatas) に書き込む図形要素。描画データの木の項目で、Next で次の兄弟へたどれます
	/// </summary>
	public interface IDrawElement : IDataItem
	{
		/// <summary>
		/// 利用者が自由に使うデータ
		/// </summary>
		object Tag { get; set; }

		/// <summary>
		/// 選択できるか
		/// </summary>
		bool CanSelect { get; set; }

		/// <summary>
		/// 移動できるか
		/// </summary>
		bool CanMove { get; set; }

		/// <summary>
		/// 大きさを変えられるか
		/// </summary>
		bool CanResize { get; set; }

		/// <summary>
		/// 要素を囲む矩形 (図面座標)
		/// </summary>
		RectangleD GetRectangle();

		/// <summary>
		/// 点が要素の内側にあるか (閉じた図形・文字列・画像のみ。線は false)
		/// </summary>
		bool Contains(PointD point);

		/// <summary>
		/// 要素の線上で点に最も近い点を返します。距離を測れない要素は null
		/// </summary>
		/// <param name="point">調べる点</param>
		/// <param name="distance">最も近い点までの距離</param>
		PointD? DistCheckPoint(PointD point, out double distance);

		/// <summary>
		/// 要素が矩形の内側に収まっているか (矩形選択)
		/// </summary>
		bool IsContainsRectangle(RectangleD rect);

		/// <summary>
		/// 吸着に使う端点・角の点を返します。無ければ false
		/// </summary>
		bool GetTipPoint(out PointD[] points);

		/// <summary>
		/// 要素を描画します
		/// </summary>
		/// <param name="g">描画先 (図面座標の変換は設定済み)</param>
		/// <param name="info">描き方</param>
		/// <param name="view">描画しているビュー (無いときは null)</param>
		void Draw(Graphics g, DrawInfo info, IDrawElementView view);
	}
}
