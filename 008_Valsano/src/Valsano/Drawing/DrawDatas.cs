using System.Collections.Generic;
using System.Drawing;
using Valsano.Drawing.DrawElement;

namespace Valsano.Drawing
{
	/// <summary>
	/// 図形要素を書き込み、まとめて描画する描画データ
	/// </summary>
	public class DrawDatas
	{
		/// <summary>
		/// 描き方
		/// </summary>
		protected DrawCondition m_Conditon;
		/// <summary>
		/// 描き方が「依存」のときの色
		/// </summary>
		protected Color m_TempColor = Color.Black;

		private readonly List<IDrawElement> elements = new List<IDrawElement>();

		/// <summary>
		/// 描き方を指定して作成します
		/// </summary>
		public DrawDatas(DrawCondition condition)
		{
			m_Conditon = condition;
		}

		/// <summary>
		/// 描き方が「依存」のときの色
		/// </summary>
		public Color TempColor
		{
			get { return m_TempColor; }
			set { m_TempColor = value; }
		}

		/// <summary>
		/// 書き込まれた要素 (書き込んだ順)
		/// </summary>
		public IEnumerable<IDrawElement> Elements
		{
			get { return elements; }
		}

		/// <summary>
		/// 要素をすべて消します
		/// </summary>
		public void Clear()
		{
			elements.Clear();
		}

		/// <summary>
		/// 要素を書き込みます
		/// </summary>
		public IDrawElement Write(IDrawElement element)
		{
			elements.Add(element);
			return element;
		}

		/// <summary>
		/// 線分を書き込みます
		/// </summary>
		public IDrawElement Write(Pen pen, LineD line)
		{
			return Write(new LineElement(line) { Pen = pen });
		}

		/// <summary>
		/// 文字列を書き込みます
		/// </summary>
		public IDrawElement Write(string text, Font font, Color color, PointD location, StringFormat format)
		{
			return Write(new StringElement(text, font, color, location, format));
		}

		/// <summary>
		/// すべての要素を囲む矩形 (要素が無ければ Empty)
		/// </summary>
		public RectangleD GetMaxRectangle()
		{
			RectangleD r = RectangleD.Empty;
			bool first = true;
			foreach (IDrawElement e in elements)
			{
				RectangleD b = e.GetRectangle();
				r = first ? b : RectangleD.Union(r, b);
				first = false;
			}
			return r;
		}

		/// <summary>
		/// 要素を書き込んだ順に描画します
		/// </summary>
		/// <param name="g">描画先</param>
		/// <param name="view">描画しているビュー</param>
		public virtual void Draw(Graphics g, IDrawElementView view)
		{
			DrawInfo info = new DrawInfo(m_Conditon, m_TempColor, (RectangleD)g.VisibleClipBounds);
			foreach (IDrawElement e in elements)
			{
				e.Draw(g, info, view);
			}
		}

		/// <summary>
		/// ビュー無しで描画します
		/// </summary>
		public void Draw(Graphics g)
		{
			Draw(g, null);
		}
	}
}
