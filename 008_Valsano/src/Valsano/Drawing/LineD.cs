using System;

namespace Valsano.Drawing
{
	/// <summary>
	/// 2 点を結ぶ線分
	/// </summary>
	[Serializable]
	public class LineD
	{
		/// <summary>
		/// 始点と終点を指定して作成します
		/// </summary>
		public LineD(PointD start, PointD end)
		{
			Start = start;
			End = end;
		}

		/// <summary>
		/// 始点
		/// </summary>
		public PointD Start { get; set; }

		/// <summary>
		/// 終点
		/// </summary>
		public PointD End { get; set; }
	}
}
