using System.Drawing;

namespace Valsano.Drawing.DrawElement
{
	/// <summary>
	/// 描画データ (DrawDatas) に書き込む図形要素
	/// </summary>
	public interface IDrawElement
	{
		/// <summary>
		/// 利用者が自由に使うデータ
		/// </summary>
		object Tag { get; set; }

		/// <summary>
		/// 要素を囲む矩形 (図面座標)
		/// </summary>
		RectangleD GetRectangle();

		/// <summary>
		/// 要素を描画します
		/// </summary>
		/// <param name="g">描画先 (図面座標の変換は設定済み)</param>
		/// <param name="info">描き方</param>
		/// <param name="view">描画しているビュー (無いときは null)</param>
		void Draw(Graphics g, DrawInfo info, IDrawElementView view);
	}
}
