/*
 * Bridges update information between LorbeTra download and status commands and the native
 * UpdateServerInfo.dll and UpdateServerInfoS.dll in the shared Common Files\Bin\ folder. DownLoad
 * fetches an update XML through DownloadCommand, rewrites it through XElement into a temporary
 * file, and hands that file to the native DownLoad_XMLFile. The getters that follow take only
 * indices or soft codes and no handle, so they read whatever the native library currently holds.
 * Full-module downloads go through DownloadCommand, using the file name the native side reports,
 * and DownloadedFull checks a saved file against the native MD5 hash. Server and user status come
 * from LorbeTra commands, not from the native library.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Valsano.Install.Dss.DLLImport {
    /// <summary>
    /// UpdateServerInfo.dll操作クラス
    /// </summary>
    public class UpdateServerInfo {
        /// <summary>
        /// Returns true only when the XML was fetched, parsed, re-saved and accepted by the native
        /// DownLoad_XMLFile. Any exception on that path turns into false. systemVer, userId and
        /// supportId are forwarded unchanged to the native loader.
        /// </summary>
        public static bool DownLoad(string host, string userId, string supportId, string systemVer, string xmlFile) {
            // tempFileName starts out equal to xmlFile, so if anything fails before the temporary
            // copy exists, the finally block deletes the downloaded file itself. Once
            // CreateTempFile replaces the value, only the temporary copy is deleted and xmlFile
            // stays on disk.
            string tempFileName = xmlFile;
            try {
                // 内部サーバー（Azure) から取得
                var command = new LorbeTra.Command.DownloadCommand();
                var dir = System.IO.Path.GetDirectoryName(xmlFile);
                var name = System.IO.Path.GetFileName(xmlFile);
                // The null first argument sits where DownloadInstallerFull_S passes its callback,
                // and the false flag differs from the true used there. The last argument picks dev
                // mode from ModeUtils.
                command.DownloadFile(null, userId, supportId, name, dir, false,
                      LorbeTra.Utils.ModeUtils.IsDevMode());
                // Whether the fetch worked is judged only by whether a file now exists at xmlFile.
                if (!System.IO.File.Exists(xmlFile)) {
                    // There is nothing to clean up on this path: tempFileName still equals
                    // xmlFile, and the finally block finds no file there.
                    return false;
                }

                string xml;
                // The downloaded file is decoded as Shift_JIS. The native loader never receives
                // this file directly; it only ever gets the copy that is re-saved further down.
                using (StreamReader sr = new StreamReader(xmlFile, Encoding.GetEncoding("Shift_JIS"))) {
                    xml = sr.ReadToEnd();
                    sr.Close();
                }
                xml = Valsano.Install.Common.Utils.TextUtility.ToStr(xml);
                // XElement.Parse throws XmlException on malformed text, and the catch turns that
                // into false. tempFileName has not been replaced yet at that point, so the finally
                // block deletes xmlFile.
                var document = System.Xml.Linq.XElement.Parse(xml);
                // From here tempFileName holds the path returned by TempFileUtil.CreateTempFile,
                // so cleanup moves from the downloaded file to this copy.
                tempFileName = TempFileUtil.CreateTempFile(null, "xml", false);
                // XElement.Save with default settings writes an XML declaration and UTF-8 text.
                // The native loader therefore reads this re-encoded copy, not the Shift_JIS
                // original.
                document.Save(tempFileName);

                // The native loader gets the temporary path together with the user ID, support ID
                // and systemVer. Its bool result becomes the method's result, and the finally
                // block deletes the temporary file after it returns.
                return DownLoad_XMLFile(tempFileName, userId, supportId, systemVer);

            } catch (Exception) {
                // A failure in the download, read, parse, save or native call is reported only as
                // false, and the exception itself is discarded.
                return false;
            } finally {
                // Deletes whichever path tempFileName holds on exit, and the Exists check covers
                // the case where no file was created. An exception thrown by Delete would leave
                // the method from inside the finally block.
                if (tempFileName != null && System.IO.File.Exists(tempFileName)) {
                    System.IO.File.Delete(tempFileName);
                }
            }
        }

        #region 定数宣言領域

        /// <summary>
        ///  UpdateServerInfo.dllパス
        /// </summary>
        private const string DLL_PATH_S = DllStatic.DLL_PATH + "UpdateServerInfo.dll";
        /// <summary>
        ///  UpdateServerInfoS.dllパス
        /// </summary>
        private const string DLL_PATH_S_S = DllStatic.DLL_PATH + "UpdateServerInfoS.dll";

        #endregion

        #region 列挙定義領域
        /// <summary>
        /// サーバーステータス
        /// </summary>
        public enum ServerState : int {
            /// <summary>
            /// 取得失敗
            /// </summary>
            NONE,
            /// <summary>
            /// 全サーバー正常
            /// </summary>
            NORMAL,
            /// <summary>
            /// メンテ中
            /// </summary>
            OVER,
            /// <summary>
            /// サーバーダウン中
            /// </summary>
            SLEEP
        }

        /// <summary>
        /// ユーザーステータス
        /// </summary>
        public enum UserState : int {
            /// <summary>
            /// 有効なサポートされたユーザー
            /// </summary>
            MEMBER,
            /// <summary>
            /// 24時間以内にパッチでアクセスと判定
            /// </summary>
            LIMITERROR,
            /// <summary>
            /// サポートされていないユーザー
            /// </summary>
            NOTMEMBER,
            /// <summary>
            /// DBサーバー接続失敗
            /// </summary>
            DB_CONNECT_FAILED,
            /// <summary>
            /// 取得失敗
            /// </summary>
            NONE
        }
        #endregion

        #region DLL関数

        /// <summary>
        /// アップデート情報を、自動アップデー設置パスにあるXMLファイルを使用して更新する。
        /// </summary>
        /// <param name="xmlPath">自動アップデートXMLファイル置き場</param>
        /// <returns>TRUE : OK FALSE : NG</returns>
        /// <remarks>自動アップデートXML取得のためのパスコード入力ウィンドウを出る</remarks>
        public static bool DownLoad_XMLFile(string xmlFile, string userId, string supportId, string systemVer) {
            // Maps a nonzero native result to true. DownLoad calls this with its temporary copy,
            // but it can also be called directly with an XML file already on disk.
            return NativeMethods.DownLoad_XMLFile(xmlFile, userId, supportId, systemVer) != 0;
        }

        /// <summary>
        /// 最新のサーバー状態を取得し、返す。
        /// </summary>
        /// <returns></returns>
        /// <remarks>ワーキングディレクトリに関連した相対パスを指定する。</remarks>
        public static UpdateServerInfo.ServerState GetServerState(string userId, string supportId) {
            // Server state comes from MaintenanceCommand, not from the native GetServerState. Both
            // out values are discarded and only the bool is used. With no try block here, an
            // exception from the check reaches the caller.
            bool isMaintenance = new LorbeTra.Command.MaintenanceCommand().IsMaintenance(userId, supportId,
                  LorbeTra.Utils.ModeUtils.IsDevMode(), out _, out _, true);
            if (isMaintenance) {
                // Maintenance is reported as SLEEP. This method returns only SLEEP or NORMAL,
                // never NONE or OVER.
                return ServerState.SLEEP;
            }
            return ServerState.NORMAL;
        }

        /// <summary>
        /// 最新のユーザー状態を取得し、返す。
        /// </summary>
        /// <returns></returns>
        public static UpdateServerInfo.UserState GetUserState(string userId, string supportId) {
            try {
                // Validity comes from UserSupportInfoCommand.IsValid, called with true as the
                // third argument and the dev-mode flag from ModeUtils as the last.
                bool isValid = new LorbeTra.Command.UserSupportInfoCommand().IsValid(userId, supportId, true,
                      LorbeTra.Utils.ModeUtils.IsDevMode());
                if (isValid) {
                    // A completed check yields only MEMBER or NOTMEMBER; LIMITERROR and
                    // DB_CONNECT_FAILED are never produced by this method.
                    return UserState.MEMBER;
                }
                return UserState.NOTMEMBER;
            } catch (Exception) {
                // Any exception thrown by the command is reported as NONE instead of propagating.
                return UserState.NONE;
            }
        }


        /// <summary>
        /// ユーザーのインストール確認フラグがオンかどうかを取得する。
        /// </summary>
        /// <returns>0 : OK 0以外 : NG</returns>
        public static bool GetIsInstallCheck() {
            // A nonzero native value becomes true, and 0 becomes false.
            return NativeMethods.GetIsInstallCheck() != 0;
        }

        /// <summary>
        /// 格納されているアップデートファイルの数を取得する。
        /// </summary>
        /// <returns>アップデートファイル数</returns>
        public static int GetUpdateItemCount() {
            // Passed through unchanged. No range check is made on this side, either here or on any
            // udIndex given to the getters below.
            return NativeMethods.GetUpdateItemCount();
        }

        /// <summary>
        /// 指定インデックスが格納しているソフトコードを取得する。
        /// </summary>
        /// <param name="udIndex">ソフトコード</param>
        /// <returns>ソフトコード</returns>
        public static string GetSoftCode(int udIndex) {
            // Uses the same two-call pattern as the other string getters: a null-buffer call whose
            // int result sets the capacity, then a call that fills the builder. The native entry
            // point behind this is GetUpdateSoftCode.
            var builder = new StringBuilder(NativeMethods.GetSoftCode(udIndex, null));
            // The fill call's return value is discarded, so the result is whatever text the native
            // side wrote.
            NativeMethods.GetSoftCode(udIndex, builder);
            return builder.ToString();
        }

        /// <summary>
        /// 指定インデックスのファイル名を取得する。
        /// </summary>
        /// <param name="udIndex">アップデートファイルインデックス</param>
        /// <returns>製品名</returns>
        public static string GetName(int udIndex) {
            // Uses the two-call pattern against the native GetUpdateName entry point, with the
            // same udIndex on both calls.
            var builder = new StringBuilder(NativeMethods.GetName(udIndex, null));
            NativeMethods.GetName(udIndex, builder);
            return builder.ToString();
        }

        /// <summary>
        /// 指定インデックスのバージョンを取得する。
        /// </summary>
        /// <param name="udIndex">アップデートファイルインデックス</param>
        /// <returns>製品バージョン</returns>
        public static string GetVersion(int udIndex) {
            // Uses the two-call pattern against the native GetUpdateVersion entry point, with the
            // same udIndex on both calls.
            var builder = new StringBuilder(NativeMethods.GetVersion(udIndex, null));
            NativeMethods.GetVersion(udIndex, builder);
            return builder.ToString();
        }

        /// <summary>
        /// 指定インデックスのPreconditionIDを取得する。
        /// </summary>
        /// <param name="udIndex">アップデートファイルインデックス</param>
        /// <returns>PreconditionID</returns>
        public static string GetPreconditionID(int udIndex) {
            // Uses the two-call pattern against the native GetUpdateInfoEnvPreconditionID entry
            // point, with the same udIndex on both calls.
            var builder = new StringBuilder(NativeMethods.GetPreconditionID(udIndex, null));
            NativeMethods.GetPreconditionID(udIndex, builder);
            return builder.ToString();
        }

        /// <summary>
        /// 指定インデックスのInstallIDを取得する。
        /// </summary>
        /// <param name="udIndex">アップデートファイルインデックス</param>
        /// <returns>InstallID</returns>
        public static string GetInstallID(int udIndex) {
            // Uses the two-call pattern against the native GetUpdateInfoEnvInstallID entry point,
            // with the same udIndex on both calls.
            var builder = new StringBuilder(NativeMethods.GetInstallID(udIndex, null));
            NativeMethods.GetInstallID(udIndex, builder);
            return builder.ToString();
        }

        /// <summary>
        /// 指定インデックスが持つダウンロード項目の件数を得る。
        /// </summary>
        /// <param name="udIndex">アップデートファイルインデックス</param>
        /// <returns>ダウンロード項目数</returns>
        public static int GetDownloadItemCount(int udIndex) {
            // Passed through unchanged for the given udIndex; the managed side does no bounds
            // check.
            return NativeMethods.GetDownloadItemCount(udIndex);
        }

        /// <summary>
        /// 指定インデックスが持つダウンロード項目の名称を得る。
        /// </summary>
        /// <param name="udIndex">アップデートファイルインデックス</param>
        /// <param name="dlIndex">ダウンロード項目インデックス</param>
        /// <returns>ダウンロード項目名</returns>
        public static string GetDownloadName(int udIndex, int dlIndex) {
            // Uses the two-call pattern with both indices passed identically to the size probe and
            // to the fill, so both calls address the same item.
            var builder = new StringBuilder(NativeMethods.GetDownloadName(udIndex, dlIndex, null));
            NativeMethods.GetDownloadName(udIndex, dlIndex, builder);
            return builder.ToString();
        }

        /// <summary>
        /// 指定インデックスが持つダウンロード項目のファイル名（フルダウンロード用）を取得する。
        /// </summary>
        /// <param name="udIndex">アップデートファイルインデックス</param>
        /// <param name="dlIndex">ダウンロード項目インデックス</param>
        /// <returns>ダウンロード項目ファイル名（フルファイル名）</returns>
        public static string GetDownloadFileNameFull(int udIndex, int dlIndex) {
            // This is the file name that DownloadInstallerFull_S downloads and that DownloadedFull
            // looks for under savepath. It is read with the same two-call pattern.
            var builder = new StringBuilder(NativeMethods.GetDownloadFileNameFull(udIndex, dlIndex, null));
            NativeMethods.GetDownloadFileNameFull(udIndex, dlIndex, builder);
            return builder.ToString();
        }

        /// <summary>
        /// 指定インデックスが持つダウンロード項目のファイルサイズ（フルダウンロード用）を取得する。
        /// </summary>
        /// <param name="udIndex">アップデートファイルインデックス</param>
        /// <param name="dlIndex">ダウンロード項目インデックス</param>
        /// <returns>ダウンロード項目サイズ（フルファイル名）</returns>
        public static int GetDownloadFileSizeFull(int udIndex, int dlIndex) {
            // The size comes back as a 32-bit int, so the values this signature can carry top out
            // at int.MaxValue, 2,147,483,647.
            return NativeMethods.GetDownloadFileSizeFull(udIndex, dlIndex);
        }

        /// <summary>
        /// 指定インデックスが持つダウンロード項目のファイルハッシュ（フルダウンロード用）値を取得する。
        /// </summary>
        /// <param name="udIndex">アップデートファイルインデックス</param>
        /// <param name="dlIndex">ダウンロード項目インデックス</param>
        /// <returns>ダウンロード項目アドレス（フルファイル名）</returns>
        public static string GetDownloadFileHashFull(int udIndex, int dlIndex) {
            // DownloadedFull compares against this string, which comes from the native
            // GetDownloadHashFull entry point. That comparison is exact and case-sensitive, so a
            // match needs 32 lowercase hex digits with no separators.
            var builder = new StringBuilder(NativeMethods.GetDownloadFileHashFull(udIndex, dlIndex, null));
            NativeMethods.GetDownloadFileHashFull(udIndex, dlIndex, builder);
            return builder.ToString();
        }

        /// <summary>
        /// 指定アップデートファイルのフルモジュールダウンロード
        /// </summary>
        /// <param name="udIndex">アップデートファイルインデックス</param>
        /// <param name="dlIndex">ダウンロード項目インデックス</param>
        /// <param name="callback">コールバック関数</param>
        /// <param name="lParam">コールバック関数に渡す引数値</param>
        /// <param name="userId">ユーザーID</param>
        /// <param name="supportId">サポートID</param>
        /// <param name="savepath">保存先フォルダ</param>
        /// <returns>TRUE : OK FALSE : NG</returns>
        public static bool DownloadInstallerFull_S(int udIndex, int dlIndex, LorbeTra.Common.Utils.DownloadCallbackDelegate callback, int lParam, string userId, string supportId, string savepath) {
            // This goes through DownloadCommand rather than the native DownloadInstallerFull_S
            // declared below: the file name is resolved from native data, then fetched into
            // savepath.
            var command = new LorbeTra.Command.DownloadCommand();
            // The name is read from the native side for this index pair before anything is
            // downloaded.
            string filename = GetDownloadFileNameFull(udIndex, dlIndex);
            // The callback is passed through to DownloadFile, whose result is returned as is. The
            // true flag differs from the false used when DownLoad fetches the XML, and the last
            // argument again selects dev mode.
            return command.DownloadFile(callback, userId, supportId, filename, savepath, true,
                  LorbeTra.Utils.ModeUtils.IsDevMode());
        }

        /// <summary>
        /// 指定アップデートファイルのフルモジュールがダウンロード済かどうかを確認する
        /// </summary>
        /// <param name="udIndex">アップデートファイルインデックス</param>
        /// <param name="dlIndex">ダウンロード項目インデックス</param>
        /// <returns>TRUE : OK FALSE : NG</returns>
        public static bool DownloadedFull(int udIndex, int dlIndex, string savepath) {
            // Uses the same native file name as DownloadInstallerFull_S, so both agree on the path
            // inside savepath.
            string filename = GetDownloadFileNameFull(udIndex, dlIndex);
            string path = System.IO.Path.Combine(savepath, filename);
            // A missing file returns false before any hash is requested or computed.
            if (!System.IO.File.Exists(path)) {
                return false;
            }
            // This is the expected hash, taken from the native side for the same item.
            var hash = GetDownloadFileHashFull(udIndex, dlIndex);
            byte[] computedHash;
            // FileShare.Read lets other readers keep the file open while it is hashed. Opening
            // fails with an IOException if another handle already has it open for writing, and
            // that exception is not caught here.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                // The whole file goes into one array sized from fs.Length, so memory use matches
                // the file size.
                byte[] buf = new byte[fs.Length];
                fs.Read(buf, 0, buf.Length);
                // MD5 produces a 16-byte digest, and the using block disposes the hasher right
                // after.
                using (var md5 = MD5.Create()) { //MD5オブジェクトの作成
                    computedHash = md5.ComputeHash(buf);
                }
            }
            // BitConverter gives uppercase byte pairs joined by dashes, which are then lowercased
            // and stripped: bytes 0xAB and 0x01 become AB-01, then ab-01, then ab01. A full
            // 16-byte digest gives 32 characters, which must equal the native hash exactly.
            return BitConverter.ToString(computedHash).ToLower().Replace("-", "") == hash;

        }

        /// <summary>
        /// ダウンロードしたファイルの格納パスを変更できるようにする。
        /// </summary>
        /// <param name="directory">変更するパス</param>
        public static void SetWorkDirectory(string directory) {
            // Passes the folder to the native side. With BestFitMapping off and
            // ThrowOnUnmappableChar on, a path containing characters outside the ANSI code page
            // throws instead of being silently altered.
            NativeMethods.SetWorkDirectory(directory);
        }

        /// <summary>
        /// 指定インデックスの製品名を取得する。
        /// </summary>
        /// <param name="softCode">アップデートファイルインデックス</param>
        /// <returns>製品名</returns>
        public static string GetEIItemInfoName(string softCode) {
            // Keyed by a soft code string rather than an index, and read with the same two-call
            // capacity pattern.
            var builder = new StringBuilder(NativeMethods.GetEIItemInfoName(softCode, null));
            NativeMethods.GetEIItemInfoName(softCode, builder);
            return builder.ToString();
        }

        /// <summary>
        /// 指定インデックスの格納しているアップデートファイルの数を取得する。
        /// </summary>
        /// <param name="softCode">ソフトコード</param>
        /// <returns>アップデートファイル数</returns>
        public static int GetEIDownloadItemCount(string softCode) {
            // Passed through unchanged for the given soft code.
            return NativeMethods.GetEIDownloadItemCount(softCode);
        }


        /// <summary>
        /// 指定インデックスが格納しているファイル名（フルダウンロード用）を取得する。
        /// </summary>
        /// <param name="softCode">ソフトコード</param>
        /// <param name="index">アップデートファイルインデックス</param>
        /// <returns>アップデートファイル名（フルファイル名）</returns>
        public static string GetEIDownloadName(string softCode, int index) {
            // Uses the two-call pattern with the soft code and index passed identically to the
            // size probe and to the fill.
            var builder = new StringBuilder(NativeMethods.GetEIDownloadName(softCode, index, null));
            NativeMethods.GetEIDownloadName(softCode, index, builder);
            return builder.ToString();
        }

        /// <summary>
        /// 指定インデックスのファイルサイズ（フルダウンロード用）を取得する。
        /// </summary>
        /// <param name="softCode">ソフトコード</param>
        /// <param name="index">アップデートファイルインデックス</param>
        /// <returns>アップデートファイルサイズ（フルファイル名）</returns>
        public static int GetEIDownloadFileSize(string softCode, int index) {
            // Returned as an int, with the same 32-bit range as GetDownloadFileSizeFull.
            return NativeMethods.GetEIDownloadFileSize(softCode, index);
        }

        /// <summary>
        /// 指定アップデートファイルのフルモジュールダウンロード
        /// </summary>
        /// <param name="softCode">ソフトコード</param>
        /// <param name="index">アップデートファイルインデックス</param>
        /// <param name="callback">コールバック関数</param>
        /// <param name="lParam">コールバック関数に渡す引数値</param>
        /// <returns>TRUE : OK FALSE : NG</returns>
        public static bool EIDownloadInstaller(string softCode, int index, LorbeTra.Common.Utils.DownloadCallbackDelegate callback, int lParam) {
            // Unlike DownloadInstallerFull_S, this calls the native EIDownloadInstaller_S in
            // UpdateServerInfoS.dll directly, passing the callback and lParam through. The result
            // is marshalled as a Win32 BOOL, so any nonzero value is true.
            return NativeMethods.EIDownloadInstaller(softCode, index, callback, lParam);
        }

        /// <summary>
        /// 指定アップデートファイルのダウンロード確認
        /// </summary>
        /// <param name="softCode">ソフトコード</param>
        /// <param name="index">アップデートファイルインデックス</param>
        /// <returns>TRUE : OK FALSE : NG</returns>
        public static bool EIDownloaded(string softCode, int index) {
            // The native EIDownloaded result is marshalled as a Win32 BOOL, and no file or hash
            // check happens on the managed side, unlike DownloadedFull.
            return NativeMethods.EIDownloaded(softCode, index);
        }

        /// <summary>
        /// ネイティブメソッド
        /// </summary>
        private static class NativeMethods {
            /// <summary>
            /// アップデート情報を、自動アップデー設置パスにあるXMLファイルを使用して更新する。
            /// </summary>
            /// <param name="userId">ユーザー</param>
            /// <param name="supportId">サポートID</param>
            /// <returns>TRUE : OK FALSE : NG</returns>
            /// <remarks>自動アップデートXML取得のためのパスコード入力ウィンドウを出す</remarks>
            [DllImport(DLL_PATH_S, EntryPoint = "DownLoad",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int DownLoad(
                [MarshalAs(UnmanagedType.LPStr)] string host,
                [MarshalAs(UnmanagedType.LPStr)] string userId,
                [MarshalAs(UnmanagedType.LPStr)] string supportId,
                [MarshalAs(UnmanagedType.LPStr)] string systemVer);

            /// <summary>
            /// アップデート情報を、自動アップデー設置パスにあるXMLファイルを使用して更新する。
            /// </summary>
            /// <param name="xmlPath">自動アップデートXMLファイル置き場</param>
            /// <returns>TRUE : OK FALSE : NG</returns>
            /// <remarks>自動アップデートXML取得のためのパスコード入力ウィンドウを出る</remarks>
            [DllImport(DLL_PATH_S, EntryPoint = "DownLoad_XMLFile",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int DownLoad_XMLFile(
                [MarshalAs(UnmanagedType.LPStr)] string xmlFile,
                [MarshalAs(UnmanagedType.LPStr)] string userId,
                [MarshalAs(UnmanagedType.LPStr)] string supportId,
                [MarshalAs(UnmanagedType.LPStr)] string systemVer);

            /// <summary>
            /// 最新のサーバー状態を取得し、返す。
            /// </summary>
            /// <returns>サーバー状態</returns>
            /// <remarks>ワーキングディレクトリに関連した相対パスを指定する。</remarks>
            [DllImport(DLL_PATH_S, EntryPoint = "GetServerState",
                 CharSet = CharSet.Ansi)]
            internal static extern byte GetServerState();

            /// <summary>
            /// 最新のユーザー状態を取得し、返す。
            /// </summary>
            /// <returns>ユーザー状態</returns>
            /// <remarks>ワーキングディレクトリに関連した相対パスを指定する。</remarks>
            [DllImport(DLL_PATH_S, EntryPoint = "GetUserState",
                 CharSet = CharSet.Ansi)]
            internal static extern byte GetUserState();


            /// <summary>
            /// ユーザーのインストール確認フラグがオンかどうかを取得する。
            /// </summary>
            /// <returns>0 : OK 0以外 : NG</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetIsInstallCheck",
                 CharSet = CharSet.Ansi)]
            internal static extern int GetIsInstallCheck();

            /// <summary>
            /// 格納されているアップデートファイルの数を取得する。
            /// </summary>
            /// <returns>アップデートファイル数</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetUpdateItemCount",
                 CharSet = CharSet.Ansi)]
            internal static extern int GetUpdateItemCount();

            /// <summary>
            /// 指定インデックスの格納しているソフトコードを取得する。
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <param name="softCodeValue">ソフトコード</param>
            /// <returns>ソフトコード</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetUpdateSoftCode",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetSoftCode(
                int udIndex,
                StringBuilder softCodeValue);

            /// <summary>
            /// 指定インデックスの格納しているファイル名を取得する。
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <param name="nameValue">ファイル名</param>
            /// <returns>アップデートファイル名</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetUpdateName",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetName(
                int udIndex,
                StringBuilder nameValue);
            /// <summary>
            /// 指定インデックスの格納しているバージョンを取得する。
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <param name="versionValue">バージョン</param>
            /// <returns>アップデートファイルバージョン</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetUpdateVersion",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetVersion(
                int udIndex,
                StringBuilder versionValue);

            /// <summary>
            /// 指定インデックスが格納しているPrecondition IDを取得する。
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <param name="prcdIDValue">支給ID</param>
            /// <returns>アップデートファイルのプリコンディションＩＤ</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetUpdateInfoEnvPreconditionID",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetPreconditionID(
                int udIndex,
                StringBuilder prcdIDValue);

            /// <summary>
            /// 指定インデックスが格納しているInstallIDを取得する。
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <param name="insIDValue">支給ID</param>
            /// <returns>アップデート対象File名</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetUpdateInfoEnvInstallID",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetInstallID(
                int udIndex,
                StringBuilder insIDValue);

            /// <summary>
            /// 指定インデックスが持つダウンロード項目の件数を得る。
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <returns>ダウンロード項目数</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetDownloadItemCount",
                 CharSet = CharSet.Ansi)]
            internal static extern int GetDownloadItemCount(int udIndex);

            /// <summary>
            /// 指定インデックスが持つダウンロード項目の名称を得る。
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <param name="dlIndex">ダウンロード項目インデックス</param>
            /// <param name="nameValue">ダウンロード項目名</param>
            /// <returns>ダウンロード項目名</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetDownloadName",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetDownloadName(
                int udIndex,
                int dlIndex,
                System.Text.StringBuilder nameValue);

            /// <summary>
            /// 指定インデックスが持つダウンロード項目のファイル名（フルダウンロード用）を取得する。
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <param name="dlIndex">ダウンロード項目インデックス</param>
            /// <param name="filenameValue">ダウンロード項目ファイル名（フルファイル名）</param>
            /// <returns>ダウンロード項目ファイル名（フルファイル名）</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetDownloadFileNameFull",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetDownloadFileNameFull(
                int udIndex,
                int dlIndex,
                System.Text.StringBuilder filenameValue);

            /// <summary>
            /// 指定インデックスが持つダウンロード項目のファイルサイズ（フルダウンロード用）を取得する。
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <param name="dlIndex">ダウンロード項目インデックス</param>
            /// <returns>ダウンロード項目サイズ（フルファイル名）</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetDownloadFileSizeFull",
                 CharSet = CharSet.Ansi)]
            internal static extern int GetDownloadFileSizeFull(int udIndex, int dlIndex);

            /// <summary>
            /// 指定インデックスが持つダウンロード項目のファイルハッシュ（フルダウンロード用）値を取得する。
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <param name="dlIndex">ダウンロード項目インデックス</param>
            /// <param name="hashValue">ダウンロード項目ハッシュ（フルファイル名）</param>
            /// <returns>ダウンロード項目アドレス（フルファイル名）</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetDownloadHashFull",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetDownloadFileHashFull(
                int udIndex,
                int dlIndex,
                System.Text.StringBuilder hashValue);

            /// <summary>
            /// 指定アップデートファイルのフルモジュールダウンロード
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <param name="dlIndex">ダウンロード項目インデックス</param>
            /// <param name="callback">コールバック関数</param>
            /// <param name="lParam">コールバック関数に渡す引数値</param>
            /// <returns>TRUE : OK FALSE : NG</returns>
            [DllImport(DLL_PATH_S_S, EntryPoint = "DownloadInstallerFull_S",
                 CharSet = CharSet.Ansi)]
            internal static extern int DownloadInstallerFull_S(int udIndex, int dlIndex,
                                                                     LorbeTra.Common.Utils.DownloadCallbackDelegate callback, int lParam);

            /// <summary>
            /// 指定アップデートファイルのフルモジュールがダウンロード済かどうかを確認する
            /// </summary>
            /// <param name="udIndex">アップデートファイルインデックス</param>
            /// <param name="dlIndex">ダウンロード項目インデックス</param>
            /// <returns>TRUE : OK FALSE : NG</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "DownloadedFull",
                 CharSet = CharSet.Ansi)]
            internal static extern int DownloadedFull(int udIndex, int dlIndex);

            /// <summary>
            /// ダウンロードしたファイルの格納パスを変更できるようにする。
            /// </summary>
            /// <param name="directory">変更するパス</param>
            [DllImport(DLL_PATH_S, EntryPoint = "SetWorkDirectory",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern void SetWorkDirectory(
                [MarshalAs(UnmanagedType.LPStr)] string directory);

            /// <summary>
            /// 指定インデックスが持つ製品名を得る。
            /// </summary>
            /// <param name="softCode">ソフトコード</param>
            /// <param name="nameValue">センター提供選択メニュー情報項目名</param>
            /// <returns>センター提供選択メニュー情報項目名</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetEIItemInfoName",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetEIItemInfoName(
                [MarshalAs(UnmanagedType.LPStr)] string softCode,
                StringBuilder nameValue);

            /// <summary>
            /// 指定インデックスが持つダウンロード項目の件数を得る。
            /// </summary>
            /// <param name="softCode">ソフトコード</param>
            /// <returns>ダウンロード項目数</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetEIDownloadItemCount",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetEIDownloadItemCount(
                [MarshalAs(UnmanagedType.LPStr)] string softCode);

            /// <summary>
            /// 指定インデックスが持つダウンロード項目のファイル名（フルダウンロード用）を取得する。
            /// </summary>
            /// <param name="softCode">ソフトコード</param>
            /// <param name="index">ダウンロード項目インデックス</param>
            /// <param name="filenameValue">ダウンロードファイル名（フルファイル名）</param>
            /// <returns>ダウンロード項目ファイル名（フルファイル名）</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetEIDownloadName",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetEIDownloadName(
                [MarshalAs(UnmanagedType.LPStr)] string softCode,
                int index,
                System.Text.StringBuilder filenameValue);

            /// <summary>
            /// 指定インデックスが持つダウンロード項目のファイルサイズ（フルダウンロード用）を取得する。
            /// </summary>
            /// <param name="softCode">ソフトコード</param>
            /// <param name="index">ダウンロード項目インデックス</param>
            /// <returns>ダウンロード項目サイズ（フルファイル名）</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "GetEIDownloadFileSize",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            internal static extern int GetEIDownloadFileSize(
                [MarshalAs(UnmanagedType.LPStr)] string softCode,
                int index);
            /// <summary>
            /// 指定アップデートファイルのフルモジュールダウンロード
            /// </summary>
            /// <param name="softCode">ソフトコード</param>
            /// <param name="index">ダウンロード項目インデックス</param>
            /// <param name="callback">コールバック関数</param>
            /// <param name="lParam">コールバック関数に渡す引数値</param>
            /// <returns>TRUE : OK FALSE : NG</returns>
            [DllImport(DLL_PATH_S_S, EntryPoint = "EIDownloadInstaller_S",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool EIDownloadInstaller(
               [MarshalAs(UnmanagedType.LPStr)] string softCode,
               int index,
               LorbeTra.Common.Utils.DownloadCallbackDelegate callback,
               int lParam);

            /// <summary>
            /// 指定アップデートファイルのダウンロード確認
            /// </summary>
            /// <param name="softCode">ソフトコード</param>
            /// <param name="index">ダウンロード項目インデックス</param>
            /// <returns>TRUE : OK FALSE : NG</returns>
            [DllImport(DLL_PATH_S, EntryPoint = "EIDownloaded",
                 BestFitMapping = false, CharSet = CharSet.Ansi,
                ThrowOnUnmappableChar = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool EIDownloaded(
                [MarshalAs(UnmanagedType.LPStr)] string softCode,
                int index);
        }
        #endregion
    }
}
