namespace Valsano.Drawing
{
	/// <summary>
	/// 線幅 (JIS の線の太さ、mm)
	/// </summary>
	public enum LineWidth
	{
		W0_13,
		W0_18,
		W0_25,
		W0_35,
		W0_5,
		W0_7,
		W1_0,
	}

	/// <summary>
	/// 矢印の大きさ
	/// </summary>
	public enum ArrowSize
	{
		極小,
		小,
		中,
		大,
		極大,
	}

	/// <summary>
	/// 選択の大きさ
	/// </summary>
	public enum SelectSize
	{
		小,
		中,
		大,
	}

	/// <summary>
	/// 選択の大きさ (拡張)
	/// </summary>
	public enum SelectSizeEx
	{
		極小,
		小,
		中,
		大,
		極大,
	}
}
