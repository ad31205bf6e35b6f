using System.Collections.Generic;
using System.Linq;
using Valsano.Data;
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
		/// <summary>
		/// 他の描画データの要素への参照 (リンク)。この描画データの描き方で描きます
		/// </summary>
		protected List<IDrawElement> m_LinkData = new List<IDrawElement>();

		private readonly GroupElement mainRoot = new GroupElement();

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
		/// 書き込んだ要素の木の根。書き込んだ要素は根の子 (Child から Next の順) です
		/// </summary>
		public GroupElement MainRoot
		{
			get { return mainRoot; }
		}

		/// <summary>
		/// 書き込まれた要素 (根の子、書き込んだ順)
		/// </summary>
		public IEnumerable<IDrawElement> Elements
		{
			get
			{
				for (IDataItem item = mainRoot.Child; item != null; item = item.Next)
				{
					if (item is IDrawElement) yield return (IDrawElement)item;
				}
			}
		}

		/// <summary>
		/// リンクした要素 (リンクした順)
		/// </summary>
		public IEnumerable<IDrawElement> LinkData
		{
			get { return m_LinkData; }
		}

		/// <summary>
		/// 表示しないか (true なら Draw で何も描きません)
		/// </summary>
		public bool IsNoDisp { get; set; }

		/// <summary>
		/// 要素かリンクが書き込まれているか
		/// </summary>
		public bool IsWriteDatas
		{
			get { return mainRoot.Child != null || m_LinkData.Count > 0; }
		}

		/// <summary>
		/// 要素とリンクをすべて消します
		/// </summary>
		public void Clear()
		{
			mainRoot.RemoveAllChild();
			m_LinkData.Clear();
		}

		/// <summary>
		/// 要素を根の子の末尾に書き込みます (他の木にあった要素はそこから外れます)
		/// </summary>
		public IDrawElement Write(IDrawElement element)
		{
			mainRoot.AddLast((KsNodeDataItem)element);
			return element;
		}

		/// <summary>
		/// 他の描画データの要素を、木に入れずにリンクとして書き込みます
		/// </summary>
		public IDrawElement WriteLink(IDrawElement element)
		{
			m_LinkData.Add(element);
			return element;
		}

		/// <summary>
		/// 折れ線を書き込みます
		/// </summary>
		public IDrawElement Write(Pen pen, PolyLineD polyLine)
		{
			return Write(new PolyLineElement(polyLine) { Pen = pen });
		}

		/// <summary>
		/// 矩形の枠を書き込みます
		/// </summary>
		public IDrawElement Write(Pen pen, RectangleD rect)
		{
			return Write(new RectangleElement(rect) { Pen = pen });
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
		/// すべての要素とリンクを囲む矩形 (何も無ければ Empty)
		/// </summary>
		public RectangleD GetMaxRectangle()
		{
			RectangleD r = RectangleD.Empty;
			bool first = true;
			foreach (IDrawElement e in Elements.Concat(m_LinkData))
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
			if (IsNoDisp) return;
			DrawInfo info = new DrawInfo(m_Conditon, m_TempColor, (RectangleD)g.VisibleClipBounds);
			foreach (IDrawElement e in Elements.Concat(m_LinkData))
			{
				e.Draw(g, info, view);
			}
		}

		/// <summary>
		/// 点に最も近い要素 (根の子とリンク) を探します。内側にある要素の距離は 0 です
		/// </summary>
		/// <param name="point">調べる点</param>
		/// <param name="distance">見つかった要素までの距離 (無ければ double.MaxValue)</param>
		/// <returns>最も近い要素 (距離を測れる要素が無ければ null)</returns>
		public IDrawElement FindNearestElement(PointD point, out double distance)
		{
			IDrawElement nearest = null;
			distance = double.MaxValue;
			foreach (IDrawElement e in Elements.Concat(m_LinkData))
			{
				double d;
				if (e.Contains(point)) d = 0;
				else if (e.DistCheckPoint(point, out d) == null) continue;
				if (d < distance)
				{
					distance = d;
					nearest = e;
				}
			}
			return nearest;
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
