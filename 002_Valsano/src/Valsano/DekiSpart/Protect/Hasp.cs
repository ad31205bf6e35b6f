/*
 * Forwards key-protection calls to KsCvUtils, brought in by a static import of x86Wrapper.
 * CheckProtect maps the check type to 1 or 2 and turns a nonzero result into true. HASPUseAppName
 * and RestoreHASPUseAppName switch and restore the app name used for checks, and
 * ZALSALIOUtils.KeycodeCheck wraps a CheckProtect call between them. CheckSelfProtect reads this
 * exe's application resource and, when that resource names a section, pushes that setting before
 * checking.
 */
using System.IO;
using static Valsano.DekiSpart.x86.x86Wrapper;
using Valsano.Utils;

namespace Valsano.DekiSpart.Protect
{
    /// <summary>
    /// KsCvService.exe 関連のユーティリティークラス(全メソッド static)
    /// </summary>
    public class Hasp
    {
        public static void Load()
        {
            KsCvUtils.Load();
        }

        /// <summary>
        /// キーのチェック処理を実行し、キー情報を取得する。
        /// </summary>
        /// <returns></returns>
        public static int KeyCheck()
        {
            return KsCvUtils.KeyCheck();
        }

        /// <summary>
        /// キーのチェック処理（製品名・キーコード or アクセス許可）
        /// </summary>
        /// <param name="prgID"></param>
        /// <param name="caption1"></param>
        /// <param name="caption2"></param>
        /// <param name="checkType"></param>
        /// <returns></returns>
        public static bool CheckProtect(string prgID, string caption1, string caption2, HASPCHECK_TYPE checkType)
        {
            // KEYCODE maps to 1, and every other HASPCHECK_TYPE value maps to 2.
            int type = checkType == HASPCHECK_TYPE.KEYCODE ? 1 : 2;

            // Any nonzero result means the check passed.
            if (KsCvUtils.CheckProtect(prgID, caption1, caption2, type) != 0)
            {
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// キーコードの入力処理
        /// </summary>
        /// <param name="section"></param>
        /// <param name="seed"></param>
        /// <returns></returns>
        public static bool InputtedKeycode(string section, string seed)
        {
            // Forwards section and seed unchanged; the bool comes straight from KsCvUtils.
            return KsCvUtils.InputtedKeycode(section, seed);
        }


        /// <summary>
        /// KsCvService.exe側でProperties.Settings.Defaultの値を元に戻す
        /// </summary>
        public static void RestoreHASPUseAppName()
        {
            KsCvUtils.RestoreHASPUseAppName();
        }


        /// <summary>
        /// サーバー管理のキーコードのチェック（非自分プロテクト用のメソッド）
        /// </summary>
        /// <param name="useFlg"></param>
        /// <param name="appNeme"></param>
        /// <returns></returns>
        public static int HASPUseAppName(bool useFlg, string appNeme)
        {
            // Both branches first call KsCvUtils.HASPUseAppName with 1 and appNeme, then return
            // the result of a second call with 0. In this branch useFlg ? 1 : 0 is always 0, so
            // the second call sends 0 with appNeme again.
            if (useFlg == false)
            {
                //キーコードセット（元に戻すにするする前にはわからないので必ずセットする）
                KsCvUtils.HASPUseAppName(1, appNeme);
                //リモートプロセスへフラグ値をセット
                return KsCvUtils.HASPUseAppName(useFlg ? 1 : 0, appNeme);//フラグをfalseで書き込む
            }

            //本来のオプション名を取得
            string AppPath = System.Windows.Forms.Application.ExecutablePath;
            // The second call in this branch sends 0 with the running exe's name instead of
            // appNeme; a path ending in "Foo.exe" gives "Foo".
            AppPath = Path.GetFileNameWithoutExtension(AppPath);

            //キーコードセット（元に戻すにするする前にはわからないので必ずセットする）
            KsCvUtils.HASPUseAppName(1, appNeme);
            //リモートプロセスへフラグ値をセット
            return KsCvUtils.HASPUseAppName(0, AppPath);

        }


        /// <summary>
        /// 本体起動時にサーバー管理か自分でプロテクトかの判定と
        /// プロテクトメソッドCheckEnvironmentに引数を渡す
        /// exe側から渡された自分のプロを優先
        /// </summary>
        /// <param name="prgID">ICカード名称</param>
        /// <param name="caption1">ダイアログのタイトル名</param>
        /// <param name="caption2">ダイアログの部分名称</param>
        /// <param name="checkType">使用状態の設定（ドルトレイ有無）</param>
        /// <returns></returns>
        public static bool CheckSelfProtect(string prgID, string caption1, string caption2, HASPCHECK_TYPE checkType)
        {
            PathString sPath = new PathString(System.Windows.Forms.Application.ExecutablePath);
            var exeName = sPath.GetFileName(false);
            var appResource = new ApplicationResourceManager();
            appResource.Load(exeName);
            // Only exes whose resource names a section push their own flag and section before the
            // check, but the check itself runs in every case.
            if (appResource.HaspSection != "")
            {
                //対象exeの自分プロパラメーター取得

                //リモートプロセスへフラグ値をセット
                HASPUseAppName(appResource.HaspUseAppName, appResource.HaspSection);

            }
            return CheckProtect(prgID, caption1, caption2, checkType);

        }


    }
}
