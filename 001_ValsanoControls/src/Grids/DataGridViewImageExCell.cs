using System.Windows.Forms;

namespace Valsano.Controls.Grids
{
    /// <summary>
    /// デフォルトの新規行の値を NULL にできるように改良したイメージセル
    /// </summary>
    public class DataGridViewImageExCell : DataGridViewImageCell
    {
        /// <summary>
        /// 新規行のデフォルトの値を取得。
        /// </summary>
        public override object DefaultNewRowValue
        {
            get
            {
                // New rows start with no image, rather than the default placeholder image.
                return null;
            }
        }
    }
}
