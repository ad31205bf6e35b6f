/*
 * Extends the DotNetBar splitter by turning off its built-in click and double-click expansion and
 * replacing it with a click band centred on the splitter. A directional cursor shows while the
 * pointer is inside that band. OnMouseMove decides whether the pointer is in the band and stores
 * the answer in _IsForceClickArea; OnMouseClick and the Cursor getter both read that flag.
 * DrawReverseDockArrow flips the dock side used for both the painted arrow and the chosen cursor.
 */
using System;
using DevComponents.DotNetBar;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Valsano.Controls
{
  /// <summary>
  /// DotNetBarのExpandableSplitterを拡張したのスプリッターです。
  /// </summary>
  public class ExpandableSplitterEx : ExpandableSplitter
  {
    // クリック範囲の長さ
    private const int CLCK_AREA_WIHDTH = 80; // 矢印マークは16だが、触っていて出来るだけ簡単に触れるからスプリッタの全長の三分の一ほどの80にした

    /// <summary>
    /// 矢印の向きをDockと逆にするか
    /// </summary>
    private bool _isReverse = false;
    /// <summary>
    /// 強制クリック画像表示か
    /// </summary>
    private bool _IsForceClickArea = false;

    /// <summary>
    /// ExpandableSplitterExクラスの新しいインスタンスを初期化します
    /// </summary>
    public ExpandableSplitterEx()
      : this(null)
    {
    }

    /// <summary>
    /// ExpandableSplitterExクラスの新しいインスタンスを初期化します
    /// </summary>
    public ExpandableSplitterEx(System.ComponentModel.IContainer container)
    {
      if (container != null)
      {
        container.Add(this);
      }
      // Expansion stays enabled but the base click actions are off, so the only click that toggles
      // is the one in OnMouseClick.
      this.Expandable = true;
      this.ExpandActionClick = false;
      this.ExpandActionDoubleClick = false;
    }

    /// <summary>
    /// 矢印の方向とスプリッタの方向を逆にするかを取得または設定する
    /// </summary>
    [Category("表示")]
    [Browsable(true)]
    [Description("矢印描画をDockと逆にするかどうかを設定します。")]
    [DefaultValue(false)]
    public bool DrawReverseDockArrow
    {
      get { return _isReverse; }
      set { _isReverse = value; }
    }

    /// <summary>
    /// Dock情報を返す
    /// </summary>
    private DockStyle GetDockStyle()
    {
      // グリフの向きがスプリッタの向きと逆(Bottom←Top)ならTopをBottomに返して矢印の向きを反転させる
      if (_isReverse)
      {
        // With reversal on, each of the four sides maps to its opposite; Fill or None has no
        // opposite and throws.
        switch (this.Dock)
        {
          case DockStyle.Top:
            return DockStyle.Bottom;
          case DockStyle.Bottom:
            return DockStyle.Top;
          case DockStyle.Left:
            return DockStyle.Right;
          case DockStyle.Right:
            return DockStyle.Left;
          default:
            throw new Exception("無効なDockStyleです");
        }
      }
      else
      {
        // 矢印が向き通り(Bottom→Bottom)
        return this.Dock;
      }
    }

    /// <summary>
    /// 描画情報の矢印の向きを設定して返す
    /// </summary>
    protected override SplitterPaintInfo GetSplitterPaintInfo(Graphics g)
    {
      // Only Dock in the paint info is replaced, so the base draws its arrow as if docked on the
      // reported side.
      SplitterPaintInfo info = base.GetSplitterPaintInfo(g);
      info.Dock = GetDockStyle();
      return info;
    }

    /// <summary>
    /// Expandが可能かどうかを取得または設定する
    /// </summary>
    [Browsable(false)]
    public new bool Expandable
    {
      // This and the next two properties are hidden from the property grid, so it does not offer
      // the values the constructor fixes.
      get { return base.Expandable; }
      set { base.Expandable = value; }
    }

    /// <summary>
    /// 矢印をクリックした時の動作
    /// </summary>
    [Browsable(false)]
    public new bool ExpandActionClick
    {
      get { return base.ExpandActionClick; }
      set { base.ExpandActionClick = value; }
    }

    /// <summary>
    /// 矢印をダブルクリックした時の動作
    /// </summary>
    [Browsable(false)]
    public new bool ExpandActionDoubleClick
    {
      get { return base.ExpandActionDoubleClick; }
      set { base.ExpandActionDoubleClick = value; }
    }

    /// <summary>
    /// 分割済領域の長さをピクセル単位で取得または設定する
    /// </summary>
    public new int SplitPosition
    {
      get
      {
        // The cast reaches the Splitter implementation of SplitPosition, which this class hides
        // with new.
        return ((Splitter)this).SplitPosition;
      }
      set
      {
        // Assigns only when the value differs, so setting the current position leaves the splitter
        // untouched.
        if (((Splitter)this).SplitPosition != value)
        {
          ((Splitter)this).SplitPosition = value;
        }
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      // 【ここクリック範囲指定コード】

      // 上下の場合
      if (this.Dock == DockStyle.Top || this.Dock == DockStyle.Bottom)
      {
        // マウスの座標がスプリッタの中央から左右にクリック範囲の半分ずつの範囲かどうか
        if ((this.Width / 2 - CLCK_AREA_WIHDTH / 2 < e.X) && (this.Width / 2 + CLCK_AREA_WIHDTH / 2 > e.X))
        {
          // The band lies strictly between Width/2 - 40 and Width/2 + 40, using integer division.
          // For Width 400 that is X from 161 to 239. For a width under 80, e.g. 60, the bounds -10
          // and 70 cover the whole splitter.
          _IsForceClickArea = true;
        }
        else
        {
          _IsForceClickArea = false;
        }
      }
      // 左右の場合
      else if (this.Dock == DockStyle.Left || this.Dock == DockStyle.Right)
      {
        if (((this.Height / 2 - CLCK_AREA_WIHDTH / 2) < e.Y) && ((this.Height / 2 + CLCK_AREA_WIHDTH / 2) > e.Y))
        {
          _IsForceClickArea = true;
        }
        else
        {
          _IsForceClickArea = false;
        }
      }
      else // いやだが、そんな状態が通常有り得ない。
      {
        // Fill or None docking never turns the band on, so the Cursor getter then returns the
        // stored cursor.
        _IsForceClickArea = false;
      }
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
      // Toggling before base.OnMouseClick lets MouseClick subscribers see the new Expanded state.
      if(_IsForceClickArea)
      {
        // クリック範囲内はスプリッタ開閉
        this.Expanded = !this.Expanded;
      }

      base.OnMouseClick(e);
    }

    /// <summary>
    /// 強制的にマウスポインターを指定します。
    /// </summary>
    private Cursor ForceCursor()
    {
      if (!_IsForceClickArea)
      {
        return base.Cursor;
      }
      else
      {
        // When expanded, the cursor points toward the effective dock side; when collapsed, toward
        // the opposite side. For example, Dock Top without reversal shows Expand_Top when open and
        // Expand_Bottom when closed.
        if (this.Expanded)
        {
          DockStyle style = this.GetDockStyle();
          switch (style)
          {
            case DockStyle.Top:
              return CursorsEx.Expand_Top;
            case DockStyle.Left:
              return CursorsEx.Expand_Left;
            case DockStyle.Right:
              return CursorsEx.Expand_Right;
            case DockStyle.Bottom:
              return CursorsEx.Expand_Bottom;
            default:
              throw new Exception("Cursorを選択できません");
          }
        }
        else
        {
          switch (this.GetDockStyle())
          {
            case DockStyle.Top:
              return CursorsEx.Expand_Bottom;
            case DockStyle.Left:
              return CursorsEx.Expand_Right;
            case DockStyle.Right:
              return CursorsEx.Expand_Left;
            case DockStyle.Bottom:
              return CursorsEx.Expand_Top;
            default:
              throw new Exception("Cursorを選択できません");
          }
        }
      }
    }


    /// <summary>
    /// マウスポインタを取得または設定する
    /// </summary>
    public override Cursor Cursor
    {
      get
      {
        // Every read goes through ForceCursor, so a value set here is returned only while the
        // pointer is outside the click band.
        return ForceCursor();
      }
      set
      {
        base.Cursor = value;
      }
    }
  }
}
