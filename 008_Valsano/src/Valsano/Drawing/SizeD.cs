using System;

namespace Valsano.Drawing
{
	/// <summary>
	/// 倍精度の大きさ
	/// </summary>
	[Serializable]
	public struct SizeD
	{
		private double width;
		private double height;

		/// <summary>
		/// 幅と高さを指定して作成します
		/// </summary>
		public SizeD(double width, double height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// 幅
		/// </summary>
		public double Width
		{
			get { return width; }
			set { width = value; }
		}

		/// <summary>
		/// 高さ
		/// </summary>
		public double Height
		{
			get { return height; }
			set { height = value; }
		}
	}
}
