/*
 * Static helpers for the KSSafetyReport executable under the Lormedor path: checking that it is
 * installed or running, starting it directly, and starting it in its SelectKSSR option mode.
 * SelectKSSRFile is the guarded path. It checks the option version through KsOptionLaunchTools,
 * locks the current koji file through OptionLock, runs the exe while the parent form is disabled,
 * and unlocks afterwards.
 */
using System.IO;
using System.Windows.Forms;
using Valsano.DekiSpart.Protect;
using Valsano.Utils;
using Valsano.Win32;

namespace Valsano.DekiSpart.KSSafetyReport
{
    /// <summary>
    /// 安全険さシステム関連のユーティリティークラス(全メソッド static)
    /// </summary>
    public static class KSSRUtils
    {
        public const string KSSR_APP_NAME = "安全管理システム";
        /// <summary>
        /// KSSRシステムの exe ファイル名
        /// </summary>
        public static string KSSRExeName = KsEnvironment.GetLormedorPath() + KSSR_EXE_NAME;
        /// <summary>
        /// KSSR_EXE_NAME の basename 文字列
        /// </summary>
        private const string CoKSSRBaseName = "KSSafetyReport";
        /// <summary>
        /// KSSafetyReport の exe ファイル名
        /// </summary>
        public const string KSSR_EXE_NAME = "KSSafetyReport.exe";
        /// <summary>
        /// KSSafetyReport の オプション名
        /// </summary>
        public const string SelectKSSR_Key = "SelectKSSR";

        #region 公開メソッド

        /// <summary>
        /// 安全管理システムがインストールされているかどうか
        /// </summary>
        /// <returns></returns>
        public static bool IsInstalled()
        {
            return File.Exists(KSSRExeName);
        }

        /// <summary>
        /// 安全管理システム がインストールされていないため、この機能は使用できません。  のメッセージボックス
        /// </summary>
        public static void MessageBoxNoInstall()
        {
            MessageBoxEx.Show(KSSR_APP_NAME + " がインストールされていないため、この機能は使用できません。");
        }

        /// <summary>
        /// 安全険さシステムがアクティブかどうかの調査
        /// </summary>
        /// <returns></returns>
        public static bool IsRunningKSSR()
        {
            // Process names carry no ".exe", so the base name "KSSafetyReport" is matched, and any
            // running instance counts.
            return (KsOptionLaunchTools.GetRunningProcess(CoKSSRBaseName) != null);
        }


        /// <summary>
        /// 安全険さシステムを直接実行する
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public static bool Execute(string arguments)
        {
            // Returns true when ExecuteApplication hands back a non-null result; the arguments
            // pass through unchanged.
            return (SystemEnvironmentUtility.ExecuteApplication(KSSRExeName, arguments, false) != null);
        }

        /// <summary>
        /// 安全管理システムのExeをオプションモードで起動し、KSSRオブジェクトの選択される。
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="form">親フォーム</param>
        /// <param name="lockTitle">システムのアクセス管理</param>
        /// <returns></returns>
        public static bool SelectKSSRFile(string FileName, Form form,string lockTitle)
        {
            // An outdated option exe has already been reported by a message box inside
            // IsOptionExecutable, so only false is returned here.
            if (!KsOptionLaunchTools.IsOptionExecutable(KSSR_EXE_NAME))
                return false;
               
            string kojiFile = KojiData.GetKojiData().GetKojiFile();
            // When the lock fails, LockOptionKojiData has already shown the reason (held
            // elsewhere, timeout or version mismatch), so this method just returns false.
            if (OptionLock.LockOptionKojiData(kojiFile, KSSR_EXE_NAME,lockTitle))
            {
                string args;
                // For FileName "a.kss" the arguments become "SelectKSSR" "a.kss" with each part
                // quoted, so paths containing spaces stay single arguments.
                args = "\"" + SelectKSSR_Key + "\" \"" + FileName + "\" ";
                var result = KsOptionLaunchTools.RunWithWindowDisabled(form, args, KSSRExeName);
                // RunWithWindowDisabled returns only after the option process exits, so the lock
                // covers the whole run.
                OptionLock.UnLockOptionKojiData(kojiFile, KSSR_EXE_NAME);
                return result;
            }
            return false;
        }
        #endregion

    }
}
