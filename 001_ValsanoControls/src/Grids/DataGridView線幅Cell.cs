using Valsano.Drawing;

namespace Valsano.Controls.Grids
{
	/// <summary>
	/// ComboBoxEx を使用した LineWidth クラスの編集を行うカラム
	/// </summary>
	public class DataGridView線幅Cell : DataGridView列挙型選択Cell
	{
        /// <summary>
		/// 列挙型を返します
		/// </summary>
		/// <returns></returns>
		protected override System.Type Get列挙型タイプ()
		{
			// Edits offer exactly the members of LineWidth, in Enum.GetValues order.
			return typeof(LineWidth);
		}
	}
}
