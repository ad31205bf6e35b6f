namespace Valsano.Drawing.Style
{
	/// <summary>
	/// 塗りつぶしの種類
	/// </summary>
	public enum KsBrushStyle
	{
		/// <summary>
		/// 単色
		/// </summary>
		Solid = 0,
		Horizontal,
		Vertical,
		ForwardDiagonal,
		BackwardDiagonal,
		Cross,
		DiagonalCross,
		/// <summary>
		/// Cross と同じ
		/// </summary>
		LargeGrid = Cross,
	}
}
