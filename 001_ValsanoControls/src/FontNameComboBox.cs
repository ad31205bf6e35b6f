/*
 * Fills a read-only drop-down list with installed font family names and draws each entry in its
 * own typeface. The family list is fetched once into a static array shared by every instance, and
 * each constructor copies the names into Items. Selection changes only through SetFontName,
 * because SelectedIndex is exposed read-only.
 */
using System;
using DevComponents.DotNetBar.Controls;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Valsano.Utils.Drawing;

namespace Valsano.Controls
{
  /// <summary>
  /// フォント名を選択入力できるようにする拡張コンボボックス
  /// </summary>
  public class FontNameComboBox : ComboBoxEx
  {
    /// <summary>
    /// フォント名の候補
    /// </summary>
    static FontFamily[] _sFonts;

    /// <summary>
    /// FontNameComboBoxクラスの新しいインスタンスを初期化する
    /// </summary>
    public FontNameComboBox()
      : this(null)
    {
    }

    /// <summary>
    /// FontNameComboBoxクラスの新しいインスタンスを初期化する
    /// </summary>
    public FontNameComboBox(IContainer container)
    {
      if (container != null)
      {
        container.Add(this);
      }

      DropDownStyle = ComboBoxStyle.DropDownList;
      DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      IsDrawString = false;

      AddItems();
    }

    protected override void OnCreateControl()
    {
      base.OnCreateControl();

      // In design mode, the names the constructor added are removed again once the control is
      // created, leaving the designer with an empty list.
      if (this.DesignMode)
      {
        // デザインモードのときは一度クリアしておく
        // クラスを呼んだ時点で初期化される様だ
        // 重くなるのでクリアしておく
        Items.Clear();
      }
    }

    protected void AddItems()
    {
      Items.Clear();
      // Loaded only while the static array is still null. Later instances reuse it and never pick
      // up fonts installed afterwards.
      _sFonts = (_sFonts == null) ? FontUtility.GetFontFamilys(true, true) : _sFonts;

      foreach (FontFamily family in _sFonts)
      {
        Items.Add(family.Name);
      }
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
      base.OnDrawItem(e);

      if (e.Index >= 0)
      {
        string fontname = (string)Items[e.Index];
        
        Color color = Enabled ? this.ForeColor : SystemColors.GrayText;
        Brush fontColor = new SolidBrush(color);
        // Each item is drawn in its own family at 9 points. The font, brush and format are
        // disposed after every item.
        Font itemFont = new Font(fontname, 9.0f);

        // Displayするエリアの計算
        Rectangle drawArea = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 3, e.Bounds.Height - 1);
        // 改行の場合は意味がない
        StringFormat sf = new StringFormat();
        sf.LineAlignment = StringAlignment.Center;
        sf.FormatFlags |= StringFormatFlags.NoWrap;
        e.Graphics.DrawString(fontname, itemFont, fontColor, drawArea, sf);

        sf.Dispose();
        fontColor.Dispose();
        itemFont.Dispose();
      }
    }

    /// <summary>
    /// 内部情報の隠蔽
    /// </summary>
    [Browsable(false)]
    public new System.Windows.Forms.ComboBox.ObjectCollection Items
    {
      get { return base.Items; }
    }

    /// <summary>
    /// 選択中のフォント名を設定します
    /// </summary>
    public void SetFontName(string fontName)
    {
      int index = Items.IndexOf(fontName);
      // A name not in the list selects index 0, the first family.
      if (index > -1)
      {
        base.SelectedIndex = index;
      }
      else
      {
        base.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// 選択中のフォントインデックスを返します
    /// </summary>
    public new int SelectedIndex
    {
      get { return base.SelectedIndex; }
    }
  }
}
