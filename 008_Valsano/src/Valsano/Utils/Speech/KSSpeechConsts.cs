namespace Valsano.Utils.Speech
{
    #region 定数宣言
    /// <summary>
    /// 定数宣言
    /// </summary>
    public static class KSSpeechConsts
    {
        // 音声合成定義ディレクトリ
        public static readonly string DIRECTORY_NAME_SPEECH = "Speech";
        // システム辞書のディレクトリ
        public static readonly string DIRECTORY_NAME_SYS = "Sys";

        // パス\\Speech\\Sys\\    音声合成とシステム辞書が配置されるパス
        public static readonly string DIRECTORY_NAME_SPEECH_SYS = DIRECTORY_NAME_SPEECH + @"\" + DIRECTORY_NAME_SYS + @"\";

        // システムとユーザーの辞書
        public static readonly string FILE_NAME_SYS_DIC = @"SpeechSysDIC.xml";
    }
    #endregion
}
