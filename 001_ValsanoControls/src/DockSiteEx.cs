/*
 * Raises UserSplitterMoved when a key or mouse release handled by the DotNetBar dock site changes
 * its docked length. That length is Width for left or right docking and Height for top or bottom.
 * Each override samples the length, lets the base handle the event, then compares.
 */
using System;
using DevComponents.DotNetBar;
using System.Windows.Forms;

namespace Valsano.Controls
{
  /// <summary>
  /// ExpandableSpliterの幅を取得するために拡張したクラス
  /// </summary>
  public class DockSiteEx : DockSite
  {
  /// <summary>
  /// ExpandableSplitterを実行中にWidth又はHeightが変更された場合に発生します
  /// </summary>
    public event EventHandler UserSplitterMoved;

    protected override void OnKeyUp(KeyEventArgs e)
    {
      int beforeLength = GetLength();
      base.OnKeyUp(e);

      // 何かキーの操作が行われた場合
      if (beforeLength != GetLength() && UserSplitterMoved != null)
      {
        // 操作後Lengthが違っていたら
        UserSplitterMoved(this, new EventArgs());
      }
    }

    /// <summary>
    /// 現在の長さを取得する
    /// </summary>
    int GetLength()
    {
      // Fill and None give -1 both before and after, so those docks never raise the event.
      switch(this.Dock)
      {
        case DockStyle.Left:
        case DockStyle.Right:
          return this.Width;
        case DockStyle.Top:
        case DockStyle.Bottom:
          return this.Height;
      }
      // 判定できない場合
      return -1;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      int beforeLength = GetLength();
      base.OnMouseUp(e);

      // マウスのボタンが離された時の場合
      if (beforeLength != GetLength() && UserSplitterMoved != null)
      {
        // 操作後Lengthが違っていたら
        UserSplitterMoved(this, new EventArgs());
      }
    }
  }
}
