/*
 * Collects stateless string helpers for Japanese text. They cover hex and number parsing that
 * tolerates full-width signs and commas, unit-symbol substitution, and Shift_JIS byte counting,
 * slicing and lead/trail classification. They also cover full- and half-width tests and
 * conversion, degree/minute/second formatting, and a heuristic detector of a byte array's text
 * encoding. The byte helpers re-encode the whole string with Shift_JIS on every call, so byte
 * positions always refer to that encoding. IsHankakuChar relies on Check文字化け, which round-trips
 * text through ConvertEncodingText.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

using Microsoft.VisualBasic;

namespace Valsano.Utils
{
    // 文字処理クラス

	public static class StringUtility {
		public static string	IntToHex(int number) {
			// Produces lower-case hex with no prefix. Negative values print as their 32-bit two's
			// complement, so -1 gives "ffffffff".
			return string.Format("{0:x}", number);
		}
		public static string	IntToHex(int number, int digits) {
			// PadLeft only widens: IntToHex(255, 4) gives "00ff", and a value wider than digits is
			// not cut.
			return string.Format("{0:x}",number).PadLeft( digits, '0');
		}
		public static int		HexToInt(string hexString) {
			// Accepts hex digits only, with no "0x" prefix. "ffffffff" parses to -1, and invalid
			// text throws instead of returning a flag.
			return int.Parse( hexString, NumberStyles.HexNumber, null);
		}

		// double値に変換可能な文字列判定
		public static bool StringToDouble( string value, out double result)
		{
			// Commas are dropped, full-width minus becomes "-", and full-width plus and ± are
			// removed. So " 1,234.5 " parses as 1234.5 under the current culture.
			value = value.Trim().Replace(",", "");
			value = value.Trim().Replace("－", "-");
			value = value.Trim().Replace("＋", "");
			value = value.Trim().Replace("±", "");
			double temp;
			bool errFlg = double.TryParse( value, out temp);
			result = temp;

			return errFlg;
		}
        // int値に変換可能な文字列判定
        public	static bool StringToInt( string value, out int result)
        {
			// Applies the same normalisation as StringToDouble so that the decimal-point check
			// below sees the cleaned text.
			value = value.Trim().Replace(",", "");
			value = value.Trim().Replace("－", "-");
			value = value.Trim().Replace("＋", "");
			value = value.Trim().Replace("±", "");
			
			double d;
			// Text with a decimal point is parsed as a double and rounded through MathEx.RoundOff.
			// If that parse fails, the part before the first dot is tried as an integer, so "12.x"
			// yields 12.
			if( value.IndexOf('.') >= 0)
			{
				if( StringToDouble( value, out d))
				{
					result = MathEx.RoundOff(d);
					return true;
				}

				// 異常値もあるため、強制出力
				value = value.Substring( 0, value.IndexOf('.'));
			}

            int temp;
            // Overflowing or non-numeric text returns false with result 0.
            bool errFlg = int.TryParse( value, out temp);
            result = temp;

            return errFlg;
        }

        //2014.05.15
		// SJIS化に伴うユニコード文字の変換
		public	static string	ConvertUnitUniCodeToShift_JIS( string value)
		{
			// Each unit symbol is replaced with plain ASCII, so "10㎥" becomes "10m3". The IndexOf
			// checks only skip work.
			if( value.IndexOf( "㎥") >= 0)  			        // ユニコード立方メートル
				value = value.Replace( "㎥", "m3");			
			
			if( value.IndexOf( "ℓ") >= 0)  			            // ユニコードリットル
				value = value.Replace( "ℓ", "l");			
			
			if( value.IndexOf( "㎟") >= 0)  			        // ユニコードミリ平方
				value = value.Replace( "㎟", "mm2");			
			
			if( value.IndexOf( "㎠") >= 0)  			        // ユニコードセンチ平方
				value = value.Replace( "㎠", "cm2");			
			
			if( value.IndexOf( "㎤") >= 0)  			        // ユニコードセンチ立法
				value = value.Replace( "㎤", "cm3");			
			
			return value;
		}
        //2014.05.15
		// SJIS化に伴うユニコード文字の変換
		public	static string	ConvertUnitShift_JISToUniCode( string value)
		{
			// m3は㎥に変換
			if( value.IndexOf( "m3") >= 0)  			    
				value = Regex.Replace( value, "(?<![cm])m3", "㎥");		

			// ℓ、mm2、cm2、cm3はそのままのため変換しない
			
			return value;
		}

		/// <summary>
		/// EMailアドレスが正しいかチェックします
        /// </summary>
		/// <param name="strIn">チェックする文字列</param>
		/// <returns>OKならTrue</returns>
		public static bool IsValidEmail(string strIn)
		{
			// Return true if strIn is in valid e-mail format.
			return Regex.IsMatch(strIn,
			   @"^(?(\"")(\"".+?\""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$"
			);
		}

        //----------------------------------
        // SJIS 1バイト文字

        public const int _MBC_SINGLE    = 0;           // Single byte
        /// <summary>
        /// GetByteType and GetNByteType return these codes. The single and lead codes are also the
        /// state that GetNByteType passes back into GetByteType.
        /// </summary>
        public const int _MBC_LEAD      = 1;             // Lead byte
        public const int _MBC_TRAIL     = 2;            // Trailing byte
        public const int _MBC_ILLEGAL   = -1;          // Illegal byte

        /// <summary>
        /// Printable ASCII and the half-width katakana block are single bytes. Control bytes below
        /// 0x20 are not, so they classify as illegal.
        /// </summary>
        public static bool IsSingleChar( byte Char)
        {
            if(	( Char >= 0x20 && Char <= 0x7E ) ||	// 半角英数
                ( Char >= 0xA1 && Char <= 0xDF ) )	// 半角カタカナ
                return true;

            return false;
        }

        public static bool IsLeadChar( byte Char)
        {
            if(	( Char >= 0x81 && Char <= 0x9F ) ||	// 全角文字上位
                ( Char >= 0xE0 && Char <= 0xFC ) )
                return true;

            return false;
        }

        public static bool IsTrailChar( byte Char)
        {
            // The trail range overlaps the single and lead ranges, so a byte's type depends on the
            // byte before it.
            if(	( Char >= 0x40 && Char <= 0xFC ) &&	// 全角文字下位
                ( Char != 0x7F ) )
                return true;

            return false;
        }

        // バイトのチェック関数
        public static int GetByteType( byte Char, int nType)
        {
            // nType is the state after the previous byte. After a lead byte only a trail is
            // accepted; otherwise the byte must be single or lead.
            if( nType == _MBC_LEAD)
            {
                // trail byte の条件をチェック
                if( IsTrailChar( Char))
                    return _MBC_TRAIL;
            }
            else
            {
                // single byte の条件をチェック
                if( IsSingleChar( Char))
                    return _MBC_SINGLE;

                // lead byte の条件をチェック
                if( IsLeadChar( Char))
                    return _MBC_LEAD;
            }

            return _MBC_ILLEGAL;                     // 不正
        }

        // バイト単位でのポジション指定による文字タイプの取得
        public static int GetNByteType( string Str, int nPos)
        {
            int nTmp;
            int nChType = _MBC_SINGLE;

            // Walks the bytes from the start so that each byte is read in context. For "aあ",
            // positions 0, 1 and 2 give single, lead and trail. A position past the end gives
            // _MBC_ILLEGAL.
            for( int i = 0; i < LenB( Str); ++i)
            {
                // LenB and CharB each re-encode the whole string on every pass, so the loop's cost
                // grows with the square of the byte length.
                nTmp = GetByteType( CharB( Str, i), nChType);
                if( i == nPos)
                    return nTmp;

                // XOR toggles between single (0) and lead (1). A lead byte switches to expecting a
                // trail, and a trail switches back; an illegal byte leaves the state as it was.
                if( nTmp == _MBC_LEAD || nTmp == _MBC_TRAIL)
                    nChType ^= 1;            // 交代
            }

            return _MBC_ILLEGAL;
        }

        public static byte[] GetBytes( string stTarget)
        {
            // A character with no Shift_JIS form is encoded as the encoder's replacement byte, so
            // counts and positions refer to that substituted text.
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
            return enc.GetBytes(stTarget);
        }

        /// <summary>
        /// 文字列のバイト数を取得する
        /// </summary>
        /// <param name="stTarget">文字列（対象）</param>
        /// <returns>文字数</returns>
        public static int LenB( string stTarget)
        {
            Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
            // Counts Shift_JIS bytes; for example, "aあ" is 3.
            return enc.GetByteCount(stTarget);
        }

        /// <summary>
        /// 指定したバイト位置の 1 バイト文字を返す
        /// </summary>
        /// <param name="stTarget">文字列（対象）</param>
        /// <param name="iByte">バイト位置</param>
        /// <returns>バイト値</returns>
        public static byte CharB( string stTarget, int iByte)
        {
            // Returns the raw Shift_JIS byte at the given position, including lead and trail bytes.
            return GetBytes( stTarget)[iByte];
        }

        /// <summary>
        /// 文字列の左端から指定バイト数の文字を返す
        /// </summary>
        /// <param name="stTarget">文字列（対象）</param>
        /// <param name="iByteSize">取得バイト数</param>
        /// <returns>文字列</returns>
        public static string LeftB( string stTarget, int iByteSize)
        {
		    // Bytes are cut without regard to character boundaries, so a count that ends on a lead
		    // byte splits a character.
		    return MidB( stTarget, 0, iByteSize );
        }

        
        /// <summary>
        /// 文字列の指定位置から指定バイト数の文字列を返す
        /// </summary>
        /// <param name="stTarget">文字列（対象）</param>
        /// <param name="iStart">取得開始位置</param>
        /// <returns>文字列</returns>
        public static string MidB( string stTarget, int iStart)
        {
            Encoding enc			= System.Text.Encoding.GetEncoding("Shift_JIS");
			byte[]		bData		 = enc.GetBytes( stTarget );
			// Takes every byte from iStart to the end. An iStart beyond the byte length throws.
			return enc.GetString( bData, iStart, bData.Length - iStart);
        }
        
        public static string MidB( string stTarget, int iStart, int iByteSize)
        {
            Encoding enc		 = System.Text.Encoding.GetEncoding("Shift_JIS");
            byte[] bData         = enc.GetBytes( stTarget );
            // iStart and iByteSize are byte offsets into the Shift_JIS form and must stay within
            // it.
            return enc.GetString( bData, iStart, iByteSize );
        }
       
        
        public static string RightB( string stTarget, int iByteSize)
        {
            Encoding enc			= System.Text.Encoding.GetEncoding("Shift_JIS");
            byte[] bData			= enc.GetBytes( stTarget );
            // Takes the last iByteSize bytes. A size larger than the byte length throws.
            return enc.GetString( bData, bData.Length - iByteSize, iByteSize);
        }

        // 大文字小文字を区別しないCompare
        public static int CompareNoCase(string a,string b) {
			// Upper-cases both strings and compares them culture-sensitively. PathString.IsSameExt
			// uses this to compare extensions.
			a = a.ToUpper();
			b = b.ToUpper();
            return a.CompareTo(b);
        }

		/// <summary>
		/// 大文字小文字を区別しない比較を行います
		/// </summary>
		public static int CompareNoCaseNoWidth(string a, string b)
		{
			// Uses Japanese collation that also ignores width, so "ＡＢＣ" and "abc" compare equal.
			return CompareInfo.GetCompareInfo("ja-JP").Compare(a, b, CompareOptions.IgnoreCase | CompareOptions.IgnoreWidth);
		}
        

        
        /// <summary>
        /// Splitメソッドが使えない対象版
        /// </summary>
        /// <param name="target"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public static string[] VBSplit(string target, string delimiter) {
			// Splits on the whole delimiter string with binary comparison, and -1 places no limit
			// on the number of parts.
			return Strings.Split(target, delimiter, -1, CompareMethod.Binary);
        }
		/// <summary>
		/// Null値だった場合、""を返す
		/// </summary>
		public static string GetNotNullString(string value) {
			if (value == null) {
				return "";
			}

			return value;
		}


		/// <summary>
		/// 半角化します
		/// </summary>
		public static string GetNarrowString(string value) {
			if (value == null) {
				return "";
			}
			// StrConv with VbStrConv.Narrow turns full-width characters into half-width ones. Null
			// gives an empty string.
			return Strings.StrConv(value, VbStrConv.Narrow, 0);
		}

		/// <summary>
		/// 数値文字列を全角化します
		/// </summary>
		public static string GetNumericWideString(string value) {
			if (string.IsNullOrEmpty(value)) {
				return "";
			}
			// Converts ASCII digits, plus, minus and dot to full-width, so "-1.5" becomes "－１．５".
			// Other characters pass through unchanged.
			value = value.Replace('1', '１');
			value = value.Replace('2', '２');
			value = value.Replace('3', '３');
			value = value.Replace('4', '４');
			value = value.Replace('5', '５');
			value = value.Replace('6', '６');
			value = value.Replace('7', '７');
			value = value.Replace('8', '８');
			value = value.Replace('9', '９');
			value = value.Replace('0', '０');
			value = value.Replace('+', '＋');
			value = value.Replace('-', '－');
			value = value.Replace('.', '．');
			return value;
		}

		/// <summary>
		/// 度分秒形式の文字列出力
		/// </summary>
		/// <param name="deg">°</param>
		/// <param name="min">′</param>
		/// <param name="sec">″</param>
		/// <param name="iKeta">秒値の小数点以下の桁数</param>
		/// <param name="space">度値と後の値の半角空白の数</param>
		/// <returns>整形された文字列</returns>
		/// <remarks></remarks>
		public static string FormatDMSString(int deg, int min, double sec, int iKeta, int space) {
			// The minus flag is read from the signed inputs before Math.Abs strips their signs
			// below. It is applied at the end as a '-' prefix on the finished string.
			bool zeroFlg = MathEx.IsZeroSM(deg) || MathEx.IsZeroSM(min) || MathEx.IsZeroSM(sec);
			
			//ｽﾍﾟｰｽ数を求める
			string strSpace = "";
			while (strSpace.Length < space) strSpace += " ";

			deg = Math.Abs(deg);
			min = Math.Abs(min);
			sec = Math.Abs(sec);

			//'度の出力
			string strDMS = MathEx.IsZero(deg) ? "" : deg.ToString() + 'ﾟ' + strSpace;

			//'分の出力
			if (strDMS != "") {
				// Once degrees are present, minutes are right-aligned to width 2. With no degree
				// part, minutes lead unpadded and are left out as well when MathEx.IsZero holds
				// for them.
				strDMS += string.Format("{0, 2}", min) + '\'' + strSpace;
			} else {
				strDMS = MathEx.IsZero(min) ? "" : min.ToString() + '\'' + strSpace;
			}

			//'秒の出力
			string temp;
			int ketawk;
			// After a leading part, seconds are rounded to width 2 when iKeta <= 0, or otherwise
			// given iKeta decimals and left-padded to 3 + iKeta characters, so 5.5 with iKeta 2
			// becomes " 5.50". So deg 35, min 4, sec 5.5, iKeta 2, space 0 yields 35ﾟ 4' 5.50"
			// before any sign prefix.
			if (strDMS != "") {
				if (iKeta <= 0) {
					temp = string.Format("{0, 2}", MathEx.RoundOff(sec));
				} else {
					ketawk = 3 + iKeta;
					temp = sec.ToString("F" + iKeta);		// 桁指定あり
				    while (temp.Length < ketawk)			// 左を空白で埋める
				        temp = ' ' + temp;
				}
			} else {
				temp = sec.ToString("F" + iKeta);			// 桁指定あり
			}
			temp += '"';
			strDMS += temp;

			//'0°00'00.00〃を考慮しマイナス記号を付ける
			if ( zeroFlg )
				strDMS = '-' + strDMS;

			return strDMS;
		}

		/// <summary>
		/// 度分形式の文字列出力
		/// </summary>
		/// <param name="deg">°</param>
		/// <param name="min">′</param>
		/// <param name="iKeta">分値の小数点以下の桁数</param>
		/// <param name="space">度値と後の値の半角空白の数</param>
		/// <returns>整形された文字列</returns>
		/// <remarks></remarks>
		public static string FormatDMString(int deg, double min, int iKeta, int space) {
			// As in FormatDMSString, the sign flag is read before Abs. Here minutes take the
			// padded or unpadded form that seconds take there.
			bool zeroFlg = MathEx.IsZeroSM(deg) || MathEx.IsZeroSM(min);
			
			//スペース数を求める
			string strSpace = "";
			while (strSpace.Length < space) strSpace += " ";

			deg = Math.Abs(deg);
			min = Math.Abs(min);

			//度の出力
			string strDMS = MathEx.IsZero(deg) ? "" : deg.ToString() + 'ﾟ' + strSpace;

			//分の出力
			string temp;
			if (strDMS != "") {
				if (iKeta <= 0) {
					temp = string.Format("{0, 2}", MathEx.RoundOff(min));
				} else {
					int ketawk = 3 + iKeta;
					temp = min.ToString("F" + iKeta);		// 桁指定あり
				    while( temp.Length < ketawk)			// 左を空白で埋める
                        temp = ' ' + temp;					// StrDupは使わない
				}
			} else {
				temp = min.ToString("F" + iKeta);			// 桁指定あり
			}
			temp += '\'';
			strDMS += temp;

			//'ゼロの場合はマイナス記号を付ける
			if (zeroFlg)
				strDMS = '-' + strDMS;

			return strDMS;
		}
		

		/// <summary>
		/// 度形式の文字列出力
		/// </summary>
		/// <param name="deg"> </param>
		/// <param name="iKeta">度値の小数点以下の桁数</param>
		/// <param name="space">度値と後の値の半角空白の数</param>
		/// <returns>整形された文字列</returns>
		/// <remarks></remarks>
		public static string FormatDMString( double deg, int iKeta, int space) {
			// Formats degrees only: rounded to width 2 when iKeta <= 0, otherwise given iKeta
			// decimals and left-padded to 3 + iKeta characters. The 'ﾟ' mark and any '-' prefix
			// from the sign flag follow.
			bool zeroFlg = MathEx.IsZeroSM( deg);

			//ｽﾍﾟｰｽ数を求める
			string strSpace = "";
			while (strSpace.Length < space) strSpace += " ";

			deg = Math.Abs(deg);

			//'度の出力
			string strDMS;

			if (iKeta <= 0) {
				strDMS = string.Format("{0, 2}", MathEx.RoundOff(deg));
			} else {
				int ketawk		= 3 + iKeta;
				strDMS			= deg.ToString("F" + iKeta);			// 桁指定あり
				while (strDMS.Length < ketawk)			// 左を空白で埋める
					strDMS = ' ' + strDMS;
			}
			strDMS += 'ﾟ';

			if (zeroFlg)
				strDMS = '-' + strDMS;

			return strDMS;
		}


		/// <summary>
		/// 全角ならTrue
		/// </summary>
		public static bool IsZenkaku(char c) {
			return (false == IsHankaku(c));
		}
		/// <summary>
		/// 半角ならTrue
		/// </summary>
		public static bool IsHankaku(char c) {
			System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
			// A character that Shift_JIS cannot represent is encoded as one replacement byte and
			// so counts as half-width here. IsHankakuChar handles that case differently.
			int bcnt = enc.GetByteCount(c.ToString());
			return (bcnt == 1);

		}
		public static bool IsDigit(char c) {
			if (IsZenkaku(c)) {
				return false;
			}
			// Full-width characters are rejected first, because char.IsDigit also accepts digits
			// such as '１'.
			return char.IsDigit(c);
		}
		public static bool IsLetter(char c) {
			if (IsZenkaku(c)) {
				return false;
			}
			return char.IsLetter(c);
		}
		/// <summary>
		/// 英数ならTrue
		/// </summary>
		public static bool IsAlNum(char c) {
			return IsDigit(c) || IsLetter(c);
		}
		/// <summary>
		/// 全角ならTrue
		/// </summary>
		public static bool IsZenkakuChar(char c) {
			return (false == IsHankakuChar(c));
		}
		/// <summary>
		/// 半角ならTrue
		/// </summary>
		public static bool IsHankakuChar(char c) {
			//半角(1バイト)文字か全角(マルチバイト)文字かを判定する

			//Encodingクラスを取得しておく
			System.Text.Encoding enc = System.Text.Encoding.GetEncoding("shift_jis");

			//文字化け
			if (Check文字化け(c.ToString(), enc)) {
				// A character that does not survive a Shift_JIS round trip is measured in UTF-8
				// instead. There any non-ASCII character takes two or more bytes, so it counts as
				// full-width.
				enc = System.Text.Encoding.UTF8;
			}
			//文字を変換した時のバイト数を取得
			int bytecheck = enc.GetByteCount(new char[] { c });
			return (bytecheck == 1);
		}
		/// <summary>
		/// 文字コードを取得する
		/// </summary>
        public static System.Text.Encoding GetEncode(byte[] bytes)
        {

            int length = bytes.Length;
            byte byte1;
            byte byte2;
            byte byte3;
            byte byte4;

            bool isBinary = false;

            int i;
            for(i=0; i<length; i++)
            {
                byte1 = bytes[i];
                // In the first pass, bytes 0x00–0x06, 0x7F and 0xFF mark the data as binary. A
                // 0x00 followed by a byte up to 0x7F returns UTF-16 little-endian at once, and
                // other binary data returns null.
                if( byte1 <= 0x06 || byte1 == 0x7F || byte1 == 0xFF)
                {
                    // binary
                    isBinary = true;
                    if ( byte1 == 0x00 && i < length - 1 && bytes[i + 1] <= 0x7F)
                    {
						return System.Text.Encoding.Unicode;
                    }
                }
            }
            if( isBinary)
                return null;
 
           // 0x1b or 0x80 <= bytes
            bool isAscii = true;
            for(i=0; i<length; i++)
            {
                byte1 = bytes[i];
                // Data with no ESC byte and no byte at or above 0x80 is treated as ASCII; an empty
                // array also ends here.
                if( byte1 == 0x1B || 0x80 <= byte1)
                {
                    isAscii = false;
                    break;
                }
            }
            if( isAscii)
				return System.Text.Encoding.ASCII;
 
            // 0x1b, 0x24, 0x40, continues
            for(i=0; i<length-2; i++)
            {
                byte1 = bytes[i];
                byte2 = bytes[i+1];
                byte3 = bytes[i+2];
                // Any of the listed escape sequences anywhere in the data selects ISO-2022-JP. The
                // bounds checks keep the four- and six-byte lookups inside the array.
                if( byte1 == 0x1B)
                {
                    if( byte2 == 0x24 && byte3 == 0x40)
                    {
						return System.Text.Encoding.GetEncoding("iso-2022-jp");
                    }
                    else if( byte2 == 0x24 && byte3 == 0x42)
                    {
						return System.Text.Encoding.GetEncoding("iso-2022-jp");
                    }
                    else if( byte2 == 0x28)
                    {
                        if( byte3 == 0x42 || byte3 == 0x4A)
                        {
							return System.Text.Encoding.GetEncoding("iso-2022-jp");
                        }
                    }
                    if( byte2 == 0x28 && byte3 == 0x49)
                    {
						return System.Text.Encoding.GetEncoding("iso-2022-jp");
                    }
                    if(i < length - 3)
                    {
                        byte4 = bytes[i + 3];
                        // 0x24,0x28,0x44
                        if( byte2 == 0x24 && byte3 == 0x28 && byte4 == 0x44)
                        {
							return System.Text.Encoding.GetEncoding("iso-2022-jp");
                        }
                        else if(i < length - 5 &&
                            byte2 == 0x26 && byte3 == 0x40 && byte4 == 0x1B &&
                            bytes[i + 4] == 0x24 && bytes[i + 5] == 0x42)
                        {
							return System.Text.Encoding.GetEncoding("iso-2022-jp");
                        } 
                    }
                }
            }
			int sjisCount = 0;
			int eucCount = 0;
			int utf8Count = 0;


            //Shift_JIS
            for(i=0; i<length-1; i++)
            {
                byte1 = bytes[i];
                byte2 = bytes[i+1];

				// Counts the bytes that form two-byte Shift_JIS pairs and skips each pair's second
				// byte. The EUC and UTF-8 scans below do the same for their own sequences, each
				// running independently over the whole array.
				if ((0x81 <= byte1 && byte1 <= 0x9f || 0xe0 <= byte1 && byte1 <= 0xfc) && (0x40 <= byte2 && byte2 <= 0x7E || 0x80 <= byte2 && byte2 <= 0xFC))
                {
					sjisCount += 2;
					i++;
				}
			}
			//EUC
			for( i=0; i<length-1; i++) {
				byte1 = bytes[i];
				byte2 = bytes[i+1];
				if (( 0xA1 <= byte1 && byte1 <= 0xFE && 0xA1 <= byte2 && byte2 <= 0xFE) || (byte1 == 0x8E && 0xA1 <= byte2 && byte2 <= 0xDF))
                {
					eucCount += 2;
					i++;
				} else if( i < length-2) {
					byte3 = bytes[i+2];
					if (byte1 == 0x8F && 0xA1 <= byte2 && byte2 <= 0xFE && 0xA1 <= byte3 && byte3 <= 0xFE) {
						eucCount += 3;
						i += 2;
					}
				}
			}
			for( i=0; i<length-1; i++) {
				byte1 = bytes[i];
				byte2 = bytes[i+1];
				if( ( 0xC0 <= byte1 && byte1 <= 0xDF && 0x80 <= byte2 && byte2 <= 0xBF))
                {
					utf8Count += 2;
					i++;
				} else if ( i < length-2) {
					byte3 = bytes[i+2];
					if ( (0xE0 <= byte1 && byte1 <= 0xEF && 0x80 <= byte2 && byte2 <= 0xBF ) && (0x80 <= byte3 && byte3 <= 0xBF)) {
						utf8Count+=3;
						i+=2;
					}
				}
			}

			// Only a strict winner is returned: code page 51932 for EUC-JP, 932 for Shift_JIS, or
			// UTF-8. Any tie for the top count, including all zero, returns null.
			if( eucCount > sjisCount && eucCount > utf8Count)
                return System.Text.Encoding.GetEncoding( 51932);
			else if ( sjisCount > eucCount && sjisCount > utf8Count)
                return System.Text.Encoding.GetEncoding( 932);
			else if ( utf8Count > eucCount && utf8Count > sjisCount)
			    return System.Text.Encoding.UTF8;

			return null;
		}
		/// <summary>
		/// 文字コードを変換した文字列を返す
		/// </summary>
		public static string ConvertEncodingText(string text,System.Text.Encoding textEncoding, System.Text.Encoding convertEncoding) {
			//そのバイト配列をconvertEncoding(エンコード)と解釈する
			
			//文字列textを初期のテキストとして、そのバイト列を取得
			byte[] bytes = textEncoding.GetBytes(text);
			//初期のテキストのエンコードから
			//convertEncodingに変換する
			byte[] convertBytes = System.Text.Encoding.Convert(textEncoding, convertEncoding, bytes);
			//byte配列をstringにして返す
			return convertEncoding.GetString(convertBytes);
		}
		/// <summary>
		/// Encoding text and decoding it again with the same encoding changes any character that
		/// encoding cannot hold. A mismatch therefore reports that the text does not fit.
		/// </summary>
		public static bool Check文字化け(string text, System.Text.Encoding encoding) {
			//文字列のエンコード変換後、textと一致しない場合、文字化けしている

			//文字列をencodingで変換
			string convText = ConvertEncodingText(text, encoding, encoding);
			//変換後の文字列と、text本来の値が異なっていたら、文字化けしている
			return convText != text;
		}

	}
}
