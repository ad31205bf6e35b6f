/*
 * Low-level helpers for reading numbers and splitting expression text. StrToD and StrHexToL read
 * the longest prefix that still parses, advancing a ref position by one for each accepted
 * character, while StepSpace and IsPosOver guard indexing. NextFactor finds each run of characters
 * outside m_cFactorSeparaters; SplitFactor collects these runs and ReplaceFactor uses them to swap
 * whole tokens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Valsano.Utils
{
	public class NumStringTools
	{
		/// <summary>
		/// Grows the substring from rPos one character at a time while it parses as hex, e.g. "1FZ"
		/// yields 31 with rPos moved by 2. A non-hex character or overflow ends the loop, leaving
		/// the last good value (0 if none).
		/// </summary>
		public static long StrHexToL(string sSrc, ref int rPos)
		{
			long num = 0L;
			long num2;
			for (int start = rPos, i = 0; i < sSrc.Length - start; i++)
			{
				string value = sSrc.Substring(start, i + 1);
				if (!long.TryParse(value, NumberStyles.AllowHexSpecifier, null, out num2))
				{
					break;
				}
				num = num2;
				rPos++;
			}
			return num;
		}

		/// <summary>
		/// Uses the same longest-prefix approach for decimals in the invariant culture, stopping
		/// early at a comma or space, so "12.5'" gives 12.5. An 'e' ends the read because "1e"
		/// alone does not parse.
		/// </summary>
		public static double StrToD(string sSrc, ref int rPos)
		{
			double num = 0.0;
			double num2;
			for (int start = rPos, i = 0; i < sSrc.Length - start; i++)
			{
				if (',' == sSrc[start + i] || ' ' == sSrc[start + i])
				{
					return num;
				}
				string value = sSrc.Substring(start, i + 1);
				if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num2))
				{
					break;
				}
				num = num2;
				rPos++;
			}
			return num;
		}

		/// <summary>
		/// Returns 10 raised to a signed exponent written as e or E, a sign and digits, and moves
		/// rPos past it, so "e-3" gives 0.001. Without all three parts it returns 1.0 and leaves
		/// rPos alone.
		/// </summary>
		public static double ExponentialStrToD(string sSrc, ref int rPos)
		{
			int num = rPos;
			if (NumStringTools.IsPosOver(sSrc, num + 2))
			{
				return 1.0;
			}
			if ('e' != char.ToLower(sSrc[num]))
			{
				return 1.0;
			}
			num++;
			int num2 = num;
			if ('+' != sSrc[num2] && '-' != sSrc[num2])
			{
				return 1.0;
			}
			num++;
			int pos = num;
			double num3 = NumStringTools.StrToD(sSrc, ref num);
			if (pos == num)
			{
				return 1.0;
			}
			rPos = num;
			if ('-' == sSrc[num2])
			{
				num3 *= -1.0;
			}
			return Math.Pow(10.0, num3);
		}

		/// <summary>
		/// Skips ' ' only. A true result means rPos now indexes a character; false means the end
		/// was reached.
		/// </summary>
		public static bool StepSpace(string sSrc, ref int rPos)
		{
			if (NumStringTools.IsPosOver(sSrc, rPos))
			{
				return false;
			}
			while (' ' == sSrc[rPos])
			{
				rPos++;
				if (NumStringTools.IsPosOver(sSrc, rPos))
				{
					return false;
				}
			}
			return true;
		}

		public static bool IsPosOver(string sSrc, int nPos)
		{
			return nPos < 0 || sSrc.Length <= nPos;
		}

		/// <summary>
		/// Replaces each token equal to oldValue and copies the text between tokens unchanged; num
		/// marks the last character already written. ReplaceFactor("a+ab","a","x") gives "x+ab",
		/// because "ab" is a different token.
		/// </summary>
		public static string ReplaceFactor(string sSrc, string oldValue, string newValue)
		{
			string text = "";
			int num = -1;
			int num2 = 0;
			int num3 = NumStringTools.NextFactor(sSrc, ref num2);
			while (0 < num3)
			{
				string text2 = sSrc.Substring(num2, num3);
				if (text2 == oldValue)
				{
					if (num + 1 < num2)
					{
						text += sSrc.Substring(num + 1, num2 - num - 1);
					}
					text += newValue;
					num = num2 + oldValue.Length - 1;
				}
				num2 += num3;
				num3 = NumStringTools.NextFactor(sSrc, ref num2);
			}
			if (num < sSrc.Length)
			{
				text += sSrc.Substring(num + 1);
			}
			return text;
		}

		public static string ReplaceFactorParenthesis(string sSrc, string oldValue, string newValue)
		{
			// The parentheses keep the inserted text as one operand, e.g. replacing r by 1+2 in
			// "r*2" gives "(1+2)*2".
			newValue = "(" + newValue + ")";
			return NumStringTools.ReplaceFactor(sSrc, oldValue, newValue);
		}

		public static string[] SplitFactor(string sSrc)
		{
			List<string> list = new List<string>();
			int num = 0;
			int num2 = NumStringTools.NextFactor(sSrc, ref num);
			while (0 < num2)
			{
				string item = sSrc.Substring(num, num2);
				list.Add(item);
				num += num2;
				num2 = NumStringTools.NextFactor(sSrc, ref num);
			}
			return list.ToArray();
		}

		private static bool IsExpOpe(char a)
		{
			for (int i = 0; i < NumStringTools.m_cFactorSeparaters.Length; i++)
			{
				if (a == NumStringTools.m_cFactorSeparaters[i])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the length of the next run of non-separator characters and moves rPos to its
		/// start, or returns 0 when only separators remain.
		/// </summary>
		private static int NextFactor(string sSrc, ref int rPos)
		{
			if (NumStringTools.IsPosOver(sSrc, rPos))
			{
				return 0;
			}
			int num = -1;
			int i;
			for (i = rPos; i < sSrc.Length; i++)
			{
				if (!NumStringTools.IsExpOpe(sSrc[i]))
				{
					num = i;
					break;
				}
			}
			if (num < 0)
			{
				return 0;
			}
			int num2 = num;
			for (int j = num + 1; j < sSrc.Length; j++)
			{
				if (NumStringTools.IsExpOpe(sSrc[j]))
				{
					break;
				}
				num2++;
			}
			rPos = num;
			return num2 - num + 1;
		}

		private static readonly char[] m_cFactorSeparaters = new char[]
		{
			' ',
			'　',
			'\t',
			'+',
			'-',
			'/',
			'*',
			'(',
			')',
			'=',
			'!',
			'<',
			'>',
			'&',
			'|',
			'?',
			':',
			'ﾟ',
			'°',
			'\'',
			'′',
			'"',
			'″',
			','
		};
	}
}
