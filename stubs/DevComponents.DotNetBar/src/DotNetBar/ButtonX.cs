// Stand-in for the commercial DotNetBar control library (DevComponents): a Button with DotNetBar's colour-table setting.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// 配色の設定を持つボタン。振る舞いは Button のまま
    /// </summary>
    public class ButtonX : Button
    {
        /// <summary>ボタンの配色（保持するだけ）</summary>
        [DefaultValue(eButtonColor.BlueWithBackground)]
        public eButtonColor ColorTable { get; set; }
    }
}
