using System.Diagnostics;
using System.IO;

namespace Valsano.DekiSpart
{
    /// <summary>
    /// 企異人フォルダにあるアプリケーション（exe）のリソース情報（バージョンリソース）
    /// <para>呼び出し元の Ks3DViewer / KsPhotoManager は using Valsano.Utils を持たないため、Valsano.DekiSpart に置く。</para>
    /// </summary>
    public class ApplicationResourceManager
    {
        /// <summary>
        /// アプリケーションのタイトル（バージョンリソースの説明。無ければ exe 名）
        /// </summary>
        public string Title { get; private set; } = "";

        /// <summary>
        /// ファイルバージョン文字列（無ければ空）
        /// </summary>
        public string Version { get; private set; } = "";

        /// <summary>
        /// HASP で使うアプリ名のセクション（空なら自分のセクションを持たない）
        /// </summary>
        public string HaspSection { get; private set; } = "";

        /// <summary>
        /// HASP にアプリ名を使うか
        /// </summary>
        public bool HaspUseAppName { get; private set; }

        /// <summary>
        /// 拡張子なしの exe 名を指定して、企異人フォルダの exe からリソース情報を読む
        /// </summary>
        /// <param name="exeName">拡張子なしの exe 名</param>
        public void Load(string exeName)
        {
            Title = exeName;
            string fileName = KsEnvironment.GetLormedorPath() + exeName + ".exe";
            if (!File.Exists(fileName))
            {
                return;
            }
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(fileName);
            if (!string.IsNullOrEmpty(info.FileDescription))
            {
                Title = info.FileDescription;
            }
            Version = info.FileVersion ?? "";
        }
    }
}
