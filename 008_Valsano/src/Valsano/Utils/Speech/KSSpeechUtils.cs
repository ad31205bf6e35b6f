/*
 * Gives access to one shared KSSpeech instance and reports whether the speech runtime it relies on
 * is present. Speech creates the instance on its first call and returns that same instance
 * afterwards; InstalledMicrosoftSpeechRuntime and LoadSystemDictionary both go through it.
 */
using System;
using System.IO;

namespace Valsano.Utils.Speech
{
    #region 音声合成ライブラリのエントリポイント
    public class KSSpeechUtils
    {
        private static KSSpeech speech;

        /// <summary>
        /// 音声合成クラスのインスタンス作成
        /// </summary>
        /// <returns>音声合成クラスのインスタンス</returns>
        public static KSSpeech Speech()
        {
            if (speech == null)
            {
                speech = new KSSpeech();
            }
            return speech;
        }

        /// <summary>
        /// Microsoftスピーチプラットフォームの状況
        /// </summary>
        public static MSSpeechInstalledState InstalledMicrosoftSpeechRuntime()
        {
            // Checks run in order: no platform folder gives isNotInstalled, a folder without a
            // v11.0 subfolder gives isInstalled_Another, a false voice check gives
            // isNotValidVoice, any exception while creating or querying the instance gives
            // isAnotherError, and otherwise isInstalled_v11.
            var path = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86) + @"\microsoft shared\Speech\Platform\";
            if (!Directory.Exists(path))
            {
                return MSSpeechInstalledState.isNotInstalled;
            }
            path += "v11.0";
            if (!Directory.Exists(path))
            {
                return MSSpeechInstalledState.isInstalled_Another;
            }

            try
            {
                if (Speech().ValidVoice() == false)
                {
                    return MSSpeechInstalledState.isNotValidVoice;
                }
            }
            catch
            {
                return MSSpeechInstalledState.isAnotherError;
            }

            return MSSpeechInstalledState.isInstalled_v11;
        }

        /// <summary>
        /// システム辞書をロードする
        /// </summary>
        /// <param name="filename">辞書ファイル名</param>
        public static void LoadSystemDictionary(string filename)
        {
            // Creates the shared instance first if no earlier call has done so.
            Speech().LoadDictionary(filename, false);
        }
    }
    #endregion
}
