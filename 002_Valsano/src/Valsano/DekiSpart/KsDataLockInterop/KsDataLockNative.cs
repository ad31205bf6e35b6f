using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Valsano.Utils;
using Microsoft.Win32;
using Valsano.Data;
using Valsano.Win32;

namespace Valsano.DekiSpart.KsDataLockInterop
{
    /// <summary>
    /// 外部DLL参照関連は全てKsDataLock.Dllを経由
    /// </summary>
    class KsDataLockNative
    {
        /// <summary>
        /// Module handle for KsDataLock.dll. It is set in the static constructor so the DllImport
        /// calls below bind to the loaded module.
        /// </summary>
        static IntPtr __IntPtr = IntPtr.Zero;

        static KsDataLockNative()
        {
            string commonpath = "";

            // An already loaded module is reused; otherwise the DLL is loaded from the common
            // files bin folder.
            __IntPtr = Kernel32DLL.GetModuleHandle("KsDataLock.dll");
            if (__IntPtr == IntPtr.Zero)
            {
                commonpath = Valsano.DekiSpart.KsEnvironment.GetCommonFilesBinPath();
                __IntPtr = Kernel32DLL.LoadLibrary(commonpath + "KsDataLock.dll");
            }

            // A failed load makes the type initializer throw, so every later use of this class
            // fails too.
            if (__IntPtr == IntPtr.Zero)
            {
                MessageBoxEx.Show(commonpath + "KsDataLock.dllのロードに失敗しました", MessageBoxButtons.OK, MessageBoxIcon.Error);
                //ロード失敗
                throw new Exception(commonpath + "KsDataLock.dllのロードに失敗しました");
            }
        }

        /// <summary>
        /// 現在のデータがロックされているか
        /// </summary>
        ///<param name="kojiFile">
        ///工事ファイル[入力]
        ///Nullの場合は工事に依存しないロック定義で確認
        ///</param>
        ///
        ///<param name="exeName">
        ///ロックする実行ファイル[入力]
        ///Null("")は不可
        ///</param>
        ///
        /// <returns>
        ///  true:ロック済み flase:ロックされていない
        /// </returns>
        [DllImport("KsDataLock.dll", EntryPoint = "IsLocked", CharSet = CharSet.Ansi)]
        public static extern byte IsLocked(StringBuilder kojiFile, StringBuilder exeName);


        /// <summary>
        /// 指定した工事にロックできる機能を列挙
        /// </summary>
        /// <param name="kojiFile">
        ///  工事ファイル[入力]
        ///  NULL（空文字列含む）の場合は、どの工事でも使用できる(工事データなし）オプションのみ列挙
        /// </param>
        /// <param name="exeName">
        ///  ロックする実行ファイル[入力]
        ///  Null("")は不可
        /// </param>
        /// <param name="options">
        ///  NULLならオプションリストを出力しない[入出力]
        ///  オプションは全角半角空白区切り　形式　【機能名0】 【機能名1】　【機能名2】
        /// </param>
        /// <param name="text">
        ///  NULLなら説明リストを出力しない[入出力]
        ///  機能の説明は開業LFで区切られるので、機能数分だけ改行コードを含む。　形式　【Text】(改行コード)　【Text1】(改行コード)
        /// </param>
        /// <returns>
        ///  オプションの数　0の場合はオプションリストにはNULL（空文字列）が出力される　失敗した場合は-1
        /// </returns>
        public static int ListUpNowLockOptions(StringBuilder kojiFile, StringBuilder exeName, ref StringBuilder options, StringBuilder text)
        {
            return ListUpNowLockOptionsNative(kojiFile, exeName, options, text);
        }

        [DllImport("KsDataLock.dll", EntryPoint = "ListUpNowLockOptions", CharSet = CharSet.Ansi)]
        private static extern int ListUpNowLockOptionsNative(StringBuilder kojiFile, StringBuilder exeName, StringBuilder options, StringBuilder text);


        /// <summary>
        /// 現在選択されている小口図郭・工事ファイルを出力
        /// </summary>
        public static int NowSelectKojiFile(ref StringBuilder kojiFile)
        {
            return NowSelectKojiFileNative(kojiFile);
        }

        [DllImport("KsDataLock.dll", EntryPoint = "NowSelectKojiFile", CharSet = CharSet.Ansi)]
        private static extern int NowSelectKojiFileNative(StringBuilder kojiFile);
        


        /// <summary>
        ///指定したEXEファイルのバージョンを返します。
        ///</summary>
        ///<param name="exeName">
        ///  Executeファイル名 [入力]
        ///  Null("")は不可
        ///</param>
        ///<returns>
        ///  バージョン　0の場合は、バージョンが取得できなかった　-1は取得に失敗
        ///</returns>
        [DllImport("KsDataLock.dll", EntryPoint = "GetExecuteVersion", CharSet = CharSet.Ansi)]
        public static extern int GetExecuteVersion(StringBuilder exeName);


        
        /// <summary>
        /// ロック対象となるオプションリストを出力
        /// </summary>
        /// <param name="kojiFile">
        ///  工事ファイル[入力]
        ///  NULL（空文字列含む）の場合は、どの工事でも使用できる(工事データなし）オプションのみ列挙
        /// </param>
        /// <param name="exeName">
        ///  Executeファイル名 [入力]
        ///  Null("")は不可
        ///</param>
        /// <param name="mode">
        ///  0:起動チェック一覧
        ///  1:指定Exe起動
        ///  2:より上のバージョンのexeでロックされた機能を切るときに使用
        /// </param>
        /// <param name="buffer">
        ///  ロック対象となるオプションリスト（普通はBuffer[1024] & Buffer1[1024] を渡してください)
        /// </param>
        /// <returns>
        ///  0:機能なし　それ以外:機能数　失敗:-1
        /// </returns>
        [DllImport("KsDataLock.dll", EntryPoint = "GetLockOptionList", CharSet = CharSet.Ansi)]
        public static extern int GetLockOptionList(StringBuilder kojiFile, StringBuilder exeName, Valsano.DekiSpart.OptionLock.LOCKOPTIONLISTMODE mode, StringBuilder buffer);



        /// <summary>
        ///指定した工事ファイルで、EXEファイルの機能をロックします。
        ///</summary>
        ///<param name="kojiFile">
        ///工事ファイル[入力]
        ///Nullの場合はLock不可
        ///</param>
        ///
        ///<param name="exeName">
        ///ロックする実行ファイル[入力]
        ///Null("")は不可
        ///</param>
        ///
        ///<param name="title">
        ///ロックされた時、ロックを切り替えようとした時に表示される題名
        ///Null("")や、タイトルが定義されていない機能が含まれると、
        ///ロックされた時に、ロックを切り替えようとした時に表示される題名が.EXEだけになってしまうので、注意
        ///</param>
        ///<returns>
        ///返却値：ロック解除の情報
        ///</returns>
        [DllImport("KsDataLock.dll", EntryPoint = "LockKojiData", CharSet = CharSet.Ansi)]
        public static extern Valsano.DekiSpart.OptionLock.LOCKKOJIINFORMATION LockKojiData(StringBuilder kojiFile, StringBuilder exeName, StringBuilder title, StringBuilder specialIgnore);

        /// <summary>
        ///ロックしている機能を、ロックを解除し、元に戻す
        ///</summary>
        ///<param name="kojiFile">
        ///工事ファイル　Null（空文字列含む）の場合は、どの工事でも使用できる(工事データなし）オプションのみ列挙（指定できない）
        ///</param>
        ///
        ///<param name="exeName">
        ///Executeファイル名
        ///</param>
        ///
        [DllImport("KsDataLock.dll", EntryPoint = "UnLockKojiData", CharSet = CharSet.Ansi)]
        public static extern Valsano.DekiSpart.OptionLock.UN_LOCKKOJIINFORMATION UnLockKojiData(StringBuilder kojiFile, StringBuilder exeName);

        /// <summary>
        ///指定した実行ファイルがオプションロックの対象ファイルかチェック
        ///</summary>
        ///<param name="exeFileName">
        ///Executeファイル名
        ///</param>
        ///<returns>
        ///チェック結果
        ///</returns>
        [DllImport("KsDataLock.dll", EntryPoint = "KsOptionExecutable", CharSet = CharSet.Ansi)]
        public static extern bool KsOptionExecutable(StringBuilder exeFileName);

        
    }
}
