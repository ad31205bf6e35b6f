namespace Valsano.DekiSpart.BDE
{
    /// <summary>
    /// PctView.dll / PctLoad.dll / KshMaster.dll が使う BDE のネットワークファイル設定
    /// </summary>
    public static class NetFileDirManager
    {
        /// <summary>
        /// BDE のネットワークファイルディレクトリを設定する。
        /// <para>設定の中身（BDE の構成）はこのツリーに無く、呼び出し元からも分からないため、何もしない。</para>
        /// </summary>
        public static void SetNetFileDirMgr()
        {
        }
    }
}
