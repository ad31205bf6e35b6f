using System.Windows.Forms;

using DevComponents.DotNetBar.Controls;

namespace Valsano.Controls
{
    /// <summary>
    /// 図面構成要素をグループ化するための詳細情報
    /// </summary>
    public class DrawEntitiesGroupingInfo
    {
        /// <summary>
        /// タグ
        /// </summary>
        public object Tag { get; set; }
    }
}
