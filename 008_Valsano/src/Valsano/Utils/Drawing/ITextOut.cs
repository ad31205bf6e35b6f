using static Valsano.Win32.GDI32DLL;

namespace Valsano.Utils.Drawing
{
    /// <summary>
    /// メタファイル編集中にファイルから情報を抜き出す用の簡易テキスト出力クラス(未処理を含む)
    /// </summary>
    public interface ITextOut
    {
        /// <summary>
        /// 文字列の抽出
        /// </summary>
        string GetString(byte[] othresBytes);

        /// <summary>
        /// TTFのフォント候補判定を行う
        /// </summary>
        /// <param name="logfont">contains形式でFacenameを含む内容</param>
        /// <remarks>
        /// ExtTextOut に元は渡ってきた DeviceContext から抽出した情報を元に logfont を生成。
        /// 該当するファイルから、その文字が含まれているかを判定した結果を返す。
        /// 
        /// 判定の機能の詳細
        /// 
        /// (1) ファイル名の推測
        /// logfont のフォント名(facename)を拡張子付のファイル名に置き換える
        /// フォルダは2つ
        ///    「(フォントフォルダ)\全てのユーザー」  共通フォルダ
        ///    「(フォントフォルダ)\(USERNAME)\Fonts」  各ユーザーのフォルダ
        /// 
        /// (2) ファイル名から FontData を作成
        /// 
        /// (3) fontdata と 文字列　を比較
        /// </remarks>
        bool Contains(byte[] othresBytes, char[] chrs, Valsano.Win32.GDI32DLL.LOGFONT logfont);
    }
}
