/*
 * Wraps the DotNetBar color picker so that any mouse release on the button opens its drop-down,
 * and exposes the no-color option of the custom drop-down item it creates. DisplayNoColor reads
 * and writes that item through a cast, which holds because CreateButtonItem supplies a
 * ColorPickerDropDownEx.
 */
using DevComponents.DotNetBar;
using System.Windows.Forms;
using System.ComponentModel;

namespace Valsano.Controls
{
  /// <summary>
  /// 色選択を出来る様にしたDotNetBarのボタンです
  /// </summary>
  public class ColorPickerButtonEx : ColorPickerButton
  {
    /// <summary>
    /// 色なし表示の初期値をDefaultValueに合わせます
    /// </summary>
    public ColorPickerButtonEx()
    {
      // Runs after the base constructor, so the drop-down item must already exist by then. Setting
      // it here makes the runtime default match DefaultValue(true).
      DisplayNoColor = true;
    }

    /// <summary>
    /// マウスがちょっとでも動いてしまうとボタンが押したことにならないので
    /// ボタンが押せるようにマウス左ボタンのタイミングでボタンが押したことにする
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if (!Expanded)
      {
        Expanded = true;
      }
    }

    /// <summary>
    /// 色なし表示を使うかどうかの設定処理
    /// </summary>
    [DefaultValue(true)]
    [Description("色なし表示を使用する")]
    [Browsable(true)]
    [Category("Appearance")]
    public bool DisplayNoColor
    {
      get
      {
        return GetColorPickerDropDownEx().DisplayNoColor;
      }
      set
      {
        GetColorPickerDropDownEx().DisplayNoColor = value;
      }
    }

    /// <summary>
    /// DotNetBarBitmapPanel上でボタンを生成します
    /// </summary>
    protected override ButtonItem CreateButtonItem()
    {
      // ColorPickerDropDown用のボタンだった場合は
      // ColorPickerDropDownEx用のボタンを作る
      return new ColorPickerDropDownEx();
    }

    /// <summary>
    /// ColorPicerDropDownをColorPickerDropDownExにキャストして返してくれる
    /// </summary>
    private ColorPickerDropDownEx GetColorPickerDropDownEx()
    {
      return (ColorPickerDropDownEx)this.GetColorPickerDropDown();
    }
  }
}
