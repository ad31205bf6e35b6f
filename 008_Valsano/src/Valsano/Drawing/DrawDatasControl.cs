using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Valsano.Drawing.DrawElement;

namespace Valsano.Drawing
{
	/// <summary>
	/// 複数の描画データ (層) を重ねた順に描画します
	/// </summary>
	public class DrawDatasControl : IEnumerable
	{
		private readonly List<DrawDatas> layers = new List<DrawDatas>();

		/// <summary>
		/// 描画データを一番上に追加します
		/// </summary>
		public void Add(DrawDatas datas)
		{
			layers.Add(datas);
		}

		/// <summary>
		/// 描画データを取り除きます
		/// </summary>
		public void Remove(DrawDatas datas)
		{
			layers.Remove(datas);
		}

		/// <summary>
		/// 追加した順 (下から) に描画します
		/// </summary>
		public void Draw(Graphics g, IDrawElementView view)
		{
			foreach (DrawDatas d in layers)
			{
				d.Draw(g, view);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return layers.GetEnumerator();
		}
	}
}
