using System.Windows.Forms;

namespace Valsano.Controls.Grids
{
	/// <summary>
	/// DataGridViewの文字入力の数値を制限するコントロール (マイナス数値対応)
	/// </summary>
	public class DataGridViewDoubleCharsEditingControl : DataGridViewTextBoxEditingControl
	{
		/// <summary>
		/// KeyPressイベントのオーバーライド
		/// </summary>
		/// <param name="e">KeyPressEventArgsクラスのインスタンス</param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			//数字入力の場合は、基底クラスの処理を行う
			if ((e.KeyChar >= '0' && e.KeyChar <= '9') ||
				(e.KeyChar == '-' || e.KeyChar == '.') ||
				//バックスペースの場合は、基底クラスの処理を行う
				(e.KeyChar >= 0 && e.KeyChar <= 31 || e.KeyChar == 127))
			{
				//数字入力
				base.OnKeyPress(e);
			}
			else
			{
				//処理済とする
				e.Handled = true;
			}
		}

	}
}
