/*
 * Splits a command-line token array into bare words, flags without a value, and option/value
 * pairs, which the downloader classes then query through HasArgs, HasSwitch and GetOption. A token
 * starting with '-' or '/' is an option. It takes the next token as its value unless that token is
 * itself an option or there is none, in which case it is a flag. Every '-' in an option name
 * becomes '/', so '-uid' and '/uid' are one key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeTraLinker
{
    /// <summary>
    /// コマンドライン引数を管理するクラス
    /// </summary>
    public class CommandLineArgsManager
    {
        /// <summary>マージン付き引数登録リスト</summary>
        private List<string> _normalarglist = new List<string>();
        /// <summary>マージンなし引数登録リスト</summary>
        private List<string> _switchlist = new List<string>();
        /// <summary>マージン付き引数辞書データ</summary>
        private Dictionary<string, string> _setmap = new Dictionary<string, string>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="args">
        /// -+/param1-(value1) param-2 param3 value2 value3...
        /// </param>
        public CommandLineArgsManager( string[] args )
        {
            _normalarglist.Clear();
            _switchlist.Clear();
            _setmap.Clear();

            int i = 0;
            while( i < args.Length )
            {
                string param = args[i];
                // スラッシュから始まるものがオプション
                if( param.StartsWith("-") == false && param.StartsWith("/") == false )
                {
                    // Bare words are lowercased so that HasArgs matches them in any case. An empty
                    // token also lands here.
                    _normalarglist.Add( param.ToLower() );
                    i++;
                }
                // パラメータのみ
                else if( i + 1 >= args.Length )
                {
                    // The last token is an option, so it can only be a flag. Replace changes every
                    // '-', so '-user-id' becomes '/user/id'.
                    _switchlist.Add( args[i].ToLower().Replace( "-", "/" ) );
                    i++;
                }
                else
                {
                    // パラメータのみ
                    if( args[i + 1].StartsWith("-") == true || args[i + 1].StartsWith("/") == true )
                    {
                        _switchlist.Add( args[i].ToLower().Replace( "-", "/" ) );
                    }
                    else
                    {
                        // Trace: '/uid abc -s' stores key '/uid' = 'abc', and then '-s', as the
                        // last token, becomes flag '/s'. Keys keep their case, and a repeated key
                        // keeps the last value. A value that itself begins with '-' or '/' can't
                        // be given this way.
                        _setmap[param.Replace( "-", "/" )] = args[i + 1];
                        i += 1;
                    }
                    i++;
                }
            }
        }


        /// <summary>
        /// （スラッシュを除いた）コマンドライン引数の一行目に指定された文字列数を返します。
        /// </summary>
        public int GetMainArgsCount()
        {
            return _normalarglist.Count();
        }

        /// <summary>
        /// （スラッシュを除いた）コマンドライン引数の一行目に指定された引数を取得する。
        /// </summary>
        /// <param name="Index">取得したい引数のインデックス</param>
        public string GetMainArg( int Index )
        {
            if( (0 <= Index) && (Index < _normalarglist.Count()) )
            {
                return _normalarglist[Index];
            }
            return string.Empty;
        }

        /// <summary>
        /// 指定された引数があるか
        /// </summary>
        /// <param name="key">引数</param>
        public bool HasArgs( string key )
        {
            return _normalarglist.Contains( key.ToLower() );
        }

        /// <summary>
        /// 指定されたスイッチがあるか
        /// </summary>
        /// <param name="key">キー</param>
        public bool HasSwitch( string key )
        {
            // The key is normalised the same way as stored flags (lowercased, '-' to '/'), so '-S'
            // matches a stored '/s'.
            return _switchlist.Contains( key.ToLower().Replace( "-", "/" ) );
        }

        /// <summary>
        /// 指定されたオプション値を受け取る
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="value">デフォルト値</param>
        public string GetOption( string key, string value = null )
        {
            // Only '-' is mapped, not case, so '/BranchId' won't find a key stored as '/branchId'.
            // An absent key yields the caller's default, which is null if none is given.
            string k = key.Replace( "-", "/" );
            if( _setmap.ContainsKey( k ) == true )
            {
                return _setmap[k];
            }
            return value;
        }
    }
}
