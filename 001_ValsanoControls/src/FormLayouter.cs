/*
 * Sets the tab order of every control in a form to follow its layout, reading top to bottom and
 * then left to right. The recursive SortChildrensTabIndex visits each container, sorts its direct
 * children by Comparison and numbers them from 0. Each nesting level therefore gets its own
 * sequence.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

namespace Valsano.Controls
{
  /// <summary>
  /// Tabstopがラジオボタンによって正しく移動しない不具合対処用のクラス
  /// </summary>
  /// <remarks>
  /// 対処方法は単にIndexをプロパティ>レイアウトから
  /// 左上から順番を見直すだけなのでとても面倒くさい
  /// それで、左上からの順番をIndexに自動設定する機能を追加した
  /// </remarks>
  public static class FormLayouter
  {
    /// <summary>
    /// 2つのコントロールの中心座標を、上から順、同じ高さなら左から順で比較する。
    /// </summary>
    /// <param name="c1">比較するコントロール</param>
    /// <param name="c2">比較するコントロール</param>
    static int Comparison(Control c1, Control c2)
    {
      // Rows match only on exactly equal center Y. If two centers differ by one pixel, Y alone
      // decides the order, even when the lower control sits further left.
      Point p1 = CenterPoint(c1);
      Point p2 = CenterPoint(c2);
      // まず最初に垂直方向の配置の大小結果を算出する
      if (p1.Y > p2.Y)
      {
        return 1;
      }
      else if (p1.Y < p2.Y)
      {
        return -1;
      }

      // 垂直方向の配置の大小結果が同一の場合は水平方向の配置の大小結果を算出する
      if (p1.X > p2.X)
      {
        return 1;
      }
      else if (p1.X < p2.X)
      {
        return -1;
      }
      return 0;
    }


    /// <summary>
    /// 指定したコントロールの中心座標を返します。
    /// </summary>
    static Point CenterPoint(Control control)
    {
      // For Left 10, Width 21, Top 5, Height 10, integer division gives the center (20, 10).
      Point point = new Point(control.Left + control.Width / 2, control.Top + control.Height / 2);
      return point;
    }


    /// <summary>
    /// コントロールの子ウィンドウのタブ移動の順序を、左上から配置された順序にします。
    /// </summary>
    static void SortChildrensTabIndex(Control control)
    {
      List<Control> ctrls = new List<Control>();

      foreach (Control ctrl in control.Controls)
      {
        ctrls.Add(ctrl);
        SortChildrensTabIndex(ctrl);
      }

      ctrls.Sort(Comparison);

      // TabIndexをtopLeftからレイアウトした順序に
      for (int i = 0; i < ctrls.Count; i++)
      {
        ctrls[i].TabIndex = i;
      }
    }

    /// <summary>
    /// 子供コントロールのTabIndexをレイアウトの左上から順番に設定します
    /// </summary>
    public static void SortChildrensTabIndex(Form form)
    {
      SortChildrensTabIndex((Control)form);
    }
  }
}
