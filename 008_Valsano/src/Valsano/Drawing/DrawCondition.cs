namespace Valsano.Drawing
{
	/// <summary>
	/// 描画データの描き方
	/// </summary>
	public enum DrawCondition
	{
		/// <summary>
		/// 要素自身のペン・ブラシで描く (アプリケーションが描く図)
		/// </summary>
		アプリケーション = 0,
		/// <summary>
		/// 要素の形だけを使い、描画データの一時色 (TempColor) で描く (選択表示など)
		/// </summary>
		依存 = 1,
		/// <summary>
		/// 操作中だけ表示する一時的な図。要素自身のペン・ブラシで描く
		/// </summary>
		Temporary = 2,
	}
}
