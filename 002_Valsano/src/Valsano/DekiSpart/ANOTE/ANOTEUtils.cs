/*
 * Starts an external editor executable that lives in the tool folder from
 * KsEnvironment.GetLormedorPath and reports launch failures in a message box. IsInstalled and
 * CanEditFile are the checks available before ExecuteWait, and MessageBoxNoInstall gives the
 * matching message when the executable is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Valsano.Utils;

namespace Valsano.DekiSpart.ANOTE
{
    /// <summary>
    /// A納図（ANOTE）を起動するユーティリティ（KsRzCadUtils と同じ形）
    /// </summary>
    public static class ANOTEUtils
    {
        public const string ANOTE_APP_NAME = "A納図";
        /// <summary>
        /// Built once, when the class is first used. The tool folder is joined directly to the file
        /// name, so it must already end with a separator.
        /// </summary>
        private static String m_ExeName = KsEnvironment.GetLormedorPath() + "ANOTE.exe";

        /// <summary>
        /// インストールされているか（exe がツールパスにあるか）
        /// </summary>
        public static bool IsInstalled()
        {
            return File.Exists(m_ExeName);
        }

        /// <summary>
        /// インストールされていないため、この機能は使用できません。 のメッセージボックス
        /// </summary>
        public static void MessageBoxNoInstall()
        {
            MessageBoxEx.Show(ANOTE_APP_NAME + " がインストールされていないため、この機能は使用できません。");
        }

        /// <summary>
        /// ファイルを指定して A納図 を実行し、終了を待つ
        /// </summary>
        public static bool ExecuteWait(string FileName)
        {
            try
            {
                // The file name is wrapped in double quotes so that a path containing spaces
                // reaches the editor as one argument.
                SystemEnvironmentUtility.ExecuteApplication(m_ExeName, "\"" + FileName + "\"", true);
            }
            catch (Exception ex)
            {
                // Any launch failure is shown in an error box and turned into false instead of
                // being rethrown.
                MessageBoxEx.Show(ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// ファイル名が適正かどうかを判定（KsExplorer の ANOTE 表示モードと同じ *.ant）
        /// </summary>
        public static bool CanEditFile(string FileName)
        {
            // Upper-casing makes the comparison case-insensitive, so "x.ant" passes; a name with
            // no extension gives an empty string and returns false.
            return Path.GetExtension(FileName).ToUpper() == ".ANT";
        }
    }
}
