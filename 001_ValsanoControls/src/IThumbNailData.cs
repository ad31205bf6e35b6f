using System.IO;
using System.Windows.Forms;
namespace Valsano.Controls {
    /// <summary>
    /// サムネイル表示用のデータのインタフェース
    /// </summary>
    public interface IThumbNailData {
        /// <summary>
        /// イメージリソースを取得します。
        /// </summary>
        /// <returns>イメージリソース</returns>
        Stream GetImageStream();
        /// <summary>
        /// 表示するファイル名を取得します。
        /// </summary>
        string FileName { get; }
        string Hint { get; } 
    }
}
