/*
 * Parses and evaluates one arithmetic, comparison, logical or conditional expression from a
 * string, starting at a given position, and reports how far it read. num_expr sets static state
 * (source text, position, error code), then a chain of recursive-descent methods runs from lowest
 * to highest precedence: ternary_expr, logical_operators_expr, expression (comparisons), term (+
 * and -), mdf_expr (* and /), power_expr (^) and factor (numbers, parentheses, signs, named
 * functions). Each level calls the next one down for its operands and moves the shared position
 * forward, with NumStringTools reading numbers and skipping spaces. The first error recorded in
 * m_Errors makes the levels return 0.0, and num_expr returns that code.
 */
using System;

namespace Valsano.Utils
{
	public class NumStringExpression
	{
		public NumStringExpression()
		{
		}

		public const int TOKENLEN = 8;

		private const double TOLERANCE = 1e-08;

		/// <summary>
		/// Text of the expression being parsed; it is set only for the length of a num_expr call
		/// and is cleared to null at its end.
		/// </summary>
		private static string m_Src;

		/// <summary>
		/// Evaluates from rPos onward and writes the stop position back to rPos. Text after a
		/// complete expression is not an error, so "1+2 abc" gives 3 with rPos at the 'a' (index
		/// 4); the caller must compare rPos with the length to know whether everything was
		/// consumed.
		/// </summary>
		public static NumStringExpression.Errors num_expr(string sSrc, ref int rPos, ref double dValue)
		{
			// The error code is reset first because every level checks m_Errors, and a code left
			// over from an earlier failed call would stop this one at once.
			NumStringExpression.m_Errors = NumStringExpression.Errors.SUCCESS;
			// StepSpace skips only ' ', so tabs are turned into spaces here so that they are
			// skipped too.
			NumStringExpression.m_Src = sSrc.Replace('\t', ' ');
			NumStringExpression.m_Pos = rPos;
			dValue = NumStringExpression.ternary_expr();
			if (NumStringExpression.m_Errors == NumStringExpression.Errors.SUCCESS)
			{
				// Trailing spaces are skipped only on success, so after an error rPos shows where
				// parsing stopped.
				NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos);
			}
			rPos = NumStringExpression.m_Pos;
			NumStringExpression.m_Src = null;
			return NumStringExpression.m_Errors;
		}

		/// <summary>
		/// Reads one operand: a decimal or hex number (optionally in degree-minute-second form), a
		/// parenthesized subexpression, a signed factor, the constant pai, or a call to one of the
		/// names in m_Funcs. On any error it sets m_Errors and returns 0.0.
		/// </summary>
		private static double factor()
		{
			double result = 0.0;
			if (NumStringExpression.m_Errors != NumStringExpression.Errors.SUCCESS)
			{
				return 0.0;
			}
			// StepSpace returns false when the position is past the end; every later index into
			// m_Src relies on this check.
			if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
			{
				return 0.0;
			}
			if ((StringUtility.IsHankaku(NumStringExpression.m_Src[NumStringExpression.m_Pos]) && StringUtility.IsDigit(NumStringExpression.m_Src[NumStringExpression.m_Pos])) || '.' == NumStringExpression.m_Src[NumStringExpression.m_Pos])
			{
				// Any first digit followed by x or X switches to hex. Both characters are skipped
				// because AllowHexSpecifier parsing does not accept the prefix, e.g. "0x1F" reads
				// "1F" and gives 31.
				if (!NumStringTools.IsPosOver(NumStringExpression.m_Src, NumStringExpression.m_Pos + 1) && ('x' == NumStringExpression.m_Src[NumStringExpression.m_Pos + 1] || 'X' == NumStringExpression.m_Src[NumStringExpression.m_Pos + 1]))
				{
					NumStringExpression.m_Pos += 2;
					result = NumStringTools.StrHexToL(NumStringExpression.m_Src, ref NumStringExpression.m_Pos);
				}
				else
				{
					// StrToD stops before an 'e', so the exponent is applied as a separate
					// multiplier: "1.5e+3" reads 1.5, then ExponentialStrToD returns 1000, giving
					// 1500. Without a sign after the e the multiplier is 1 and the 'e' stays
					// unread.
					result = NumStringTools.StrToD(NumStringExpression.m_Src, ref NumStringExpression.m_Pos);
					result *= NumStringTools.ExponentialStrToD(NumStringExpression.m_Src, ref NumStringExpression.m_Pos);
				}
				// Guards the index on the next line when the number ends the string.
				if (NumStringTools.IsPosOver(NumStringExpression.m_Src, NumStringExpression.m_Pos))
				{
					return result;
				}
				// Degree-minute-second form: after the whole-degree part comes ':' or one of the
				// degree marks, then a digit. For "12:30'15\"" the result is 12 + 30/60 + 15/3600
				// = 12.5041666...
				if (((':' == NumStringExpression.m_Src[NumStringExpression.m_Pos] || 'ﾟ' == NumStringExpression.m_Src[NumStringExpression.m_Pos] || '°' == NumStringExpression.m_Src[NumStringExpression.m_Pos]) && !NumStringTools.IsPosOver(NumStringExpression.m_Src, NumStringExpression.m_Pos + 1) && StringUtility.IsDigit(NumStringExpression.m_Src[NumStringExpression.m_Pos + 1])))
				{
					int num = NumStringExpression.m_Pos + 1;
					double num2 = NumStringTools.StrToD(NumStringExpression.m_Src, ref num);
					// The minutes are taken only when a minute mark follows them; otherwise m_Pos
					// stays on the ':' so that a conditional such as "a?1:2" can still consume it.
					if (!NumStringTools.IsPosOver(NumStringExpression.m_Src, num) && ('\'' == NumStringExpression.m_Src[num] || '′' == NumStringExpression.m_Src[num]))
					{
						result += num2 / 60.0;
						NumStringExpression.m_Pos = num + 1;
						// Seconds are optional, but once digits follow the minute mark a closing
						// second mark is required, else SYNTAX.
						if (!NumStringTools.IsPosOver(NumStringExpression.m_Src, NumStringExpression.m_Pos) && StringUtility.IsDigit(NumStringExpression.m_Src[NumStringExpression.m_Pos]))
						{
							num = NumStringExpression.m_Pos;
							num2 = NumStringTools.StrToD(NumStringExpression.m_Src, ref num);
							result += num2 / 3600.0;
							if (!NumStringTools.IsPosOver(NumStringExpression.m_Src, num) && ('"' == NumStringExpression.m_Src[num] || '″' == NumStringExpression.m_Src[num]))
							{
								NumStringExpression.m_Pos = num + 1;
							}
							else
							{
								NumStringExpression.m_Errors = NumStringExpression.Errors.SYNTAX;
							}
						}
					}
				}
			}
			else if ('(' == NumStringExpression.m_Src[NumStringExpression.m_Pos])
			{
				NumStringExpression.m_Pos++;
				// Parentheses restart at the lowest precedence level, so a full conditional is
				// allowed inside them.
				result = NumStringExpression.ternary_expr();
				if (NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos) && ')' == NumStringExpression.m_Src[NumStringExpression.m_Pos])
				{
					NumStringExpression.m_Pos++;
				}
				else
				{
					NumStringExpression.m_Errors = NumStringExpression.Errors.SYNTAX;
				}
			}
			else if ('-' == NumStringExpression.m_Src[NumStringExpression.m_Pos])
			{
				NumStringExpression.m_Pos++;
				// Unary minus negates only the next factor, so it binds tighter than ^: "-2^2"
				// becomes (-2)^2 = 4, and "3--2" is 3 - (-2) = 5.
				result = -NumStringExpression.factor();
			}
			else if ('+' == NumStringExpression.m_Src[NumStringExpression.m_Pos])
			{
				NumStringExpression.m_Pos++;
				result = NumStringExpression.factor();
			}
			else if (char.IsLetter(NumStringExpression.m_Src[NumStringExpression.m_Pos]))
			{
				// Collects the name in lower case while IsAlNum accepts characters. Every such
				// character is consumed, but only the first 8 are kept, so a longer name is
				// compared by its first 8 characters.
				string text = "";
				do
				{
					if (!StringUtility.IsAlNum(NumStringExpression.m_Src[NumStringExpression.m_Pos]))
					{
						break;
					}
					if (text.Length <= 7)
					{
						char value = char.ToLower(NumStringExpression.m_Src[NumStringExpression.m_Pos]);
						text += value.ToString();
					}
					NumStringExpression.m_Pos++;
				}
				while (!NumStringTools.IsPosOver(NumStringExpression.m_Src, NumStringExpression.m_Pos));
				NumStringExpression.Funcs funcs = NumStringExpression.Funcs.NON;
				// The search starts at 1 because slot 0 of m_Funcs is the null entry for
				// Funcs.NON; the matched index is cast straight to Funcs.
				for (int i = 1; i < NumStringExpression.m_Funcs.Length; i++)
				{
					if (NumStringExpression.m_Funcs[i] == text)
					{
						funcs = (NumStringExpression.Funcs)i;
						break;
					}
				}
				if (funcs > NumStringExpression.Funcs.NON)
				{
					// pai is a constant and takes no parentheses.
					if (NumStringExpression.Funcs.FPAI == funcs)
					{
						result = 3.141592653589793;
						return result;
					}
					if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos) || '(' != NumStringExpression.m_Src[NumStringExpression.m_Pos])
					{
						NumStringExpression.m_Errors = NumStringExpression.Errors.SYNTAX;
						result = 0.0;
						return result;
					}
					NumStringExpression.m_Pos++;
					double value2 = 0.0;
					double value3 = 0.0;
					// The first argument, and the second for atan2 and hypot, are each full
					// conditional expressions; a comma between arguments is required only for
					// those two functions.
					value2 = NumStringExpression.ternary_expr();
					if (NumStringExpression.Funcs.FATAN2 == funcs || NumStringExpression.Funcs.FHYPOT == funcs)
					{
						if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos) || ',' != NumStringExpression.m_Src[NumStringExpression.m_Pos])
						{
							NumStringExpression.m_Errors = NumStringExpression.Errors.SYNTAX;
							// result is still 0.0 here, so this syntax error returns 0.0.
							return result;
						}
						NumStringExpression.m_Pos++;
						if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
						{
							NumStringExpression.m_Errors = NumStringExpression.Errors.SYNTAX;
							return result;
						}
						value3 = NumStringExpression.ternary_expr();
					}
					if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos) || ')' != NumStringExpression.m_Src[NumStringExpression.m_Pos])
					{
						NumStringExpression.m_Errors = NumStringExpression.Errors.SYNTAX;
						return result;
					}
					NumStringExpression.m_Pos++;
					NumStringExpression.Funcs funcs2 = funcs;
					// Every function other than pai returns from this switch, so only names absent
					// from m_Funcs reach the UNDEF line below.
					switch (funcs2)
					{
					case NumStringExpression.Funcs.FABS:
						result = Math.Abs(value2);
						return result;
					case NumStringExpression.Funcs.FACOS:
						result = MathEx.Acosd(value2);
						return result;
					case NumStringExpression.Funcs.FASIN:
						result = MathEx.Asind(value2);
						return result;
					case NumStringExpression.Funcs.FATAN:
						result = MathEx.Atand(value2);
						return result;
					case NumStringExpression.Funcs.FATAN2:
						result = MathEx.Atan2d(value2, value3);
						return result;
					case NumStringExpression.Funcs.FCOS:
						result = MathEx.Cosd(value2);
						return result;
					case NumStringExpression.Funcs.FHYPOT:
						// hypot is computed directly as sqrt(a*a + b*b), e.g. hypot(3,4) =
						// sqrt(9+16) = 5.
						result = Math.Sqrt(value2 * value2 + value3 * value3);
						return result;
					case NumStringExpression.Funcs.FSIN:
						result = MathEx.Sind(value2);
						return result;
					case NumStringExpression.Funcs.FSQRT:
						result = Math.Sqrt(value2);
						return result;
					case NumStringExpression.Funcs.FTAN:
						result = MathEx.Tand(value2);
						return result;
					case NumStringExpression.Funcs.FLOOR:
						result = Math.Floor(value2);
						return result;
					case NumStringExpression.Funcs.FCEIL:
						result = Math.Ceiling(value2);
						return result;
					}
				}
				NumStringExpression.m_Errors = NumStringExpression.Errors.UNDEF;
			}
			else
			{
				NumStringExpression.m_Errors = NumStringExpression.Errors.SYNTAX;
			}
			if (NumStringExpression.m_Errors != NumStringExpression.Errors.SUCCESS)
			{
				result = 0.0;
			}
			return result;
		}

		/// <summary>
		/// Applies ^ left to right over factor operands, so "2^3^2" is (2^3)^2 = 64.
		/// </summary>
		private static double power_expr()
		{
			double num = NumStringExpression.factor();
			if (NumStringExpression.m_Errors != NumStringExpression.Errors.SUCCESS)
			{
				return 0.0;
			}
			if (NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
			{
				while ('^' == NumStringExpression.m_Src[NumStringExpression.m_Pos])
				{
					NumStringExpression.m_Pos++;
					// A '^' at the end of the text ends the loop and leaves the left value
					// unchanged.
					if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
					{
						break;
					}
					double p = NumStringExpression.factor();
					if (NumStringExpression.m_Errors != NumStringExpression.Errors.SUCCESS)
					{
						return 0.0;
					}
					num = Math.Pow(num, p);
					if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
					{
						break;
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Handles * and / left to right over power_expr operands.
		/// </summary>
		private static double mdf_expr()
		{
			double num = NumStringExpression.power_expr();
			if (NumStringExpression.m_Errors != NumStringExpression.Errors.SUCCESS)
			{
				return 0.0;
			}
			if (NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
			{
				while (true)
				{
					char c = NumStringExpression.m_Src[NumStringExpression.m_Pos];
					if ('*' != c && '/' != c)
					{
						break;
					}
					// The operator position is saved because m_Pos moves on past the operator and
					// any spaces before the operator is tested below.
					int pos = NumStringExpression.m_Pos;
					NumStringExpression.m_Pos++;
					double num2 = 0.0;
					if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
					{
						break;
					}
					if ('*' == NumStringExpression.m_Src[pos])
					{
						num2 = NumStringExpression.power_expr();
						if (NumStringExpression.m_Errors != NumStringExpression.Errors.SUCCESS)
						{
							return 0.0;
						}
						num *= num2;
					}
					else
					{
						num2 = NumStringExpression.power_expr();
						if (NumStringExpression.m_Errors != NumStringExpression.Errors.SUCCESS)
						{
							return 0.0;
						}
						// A divisor of exactly 0.0 is reported as SYNTAX and yields 0.0 instead of
						// an infinity.
						if (0.0 == num2)
						{
							NumStringExpression.m_Errors = NumStringExpression.Errors.SYNTAX;
							return 0.0;
						}
						num /= num2;
					}
					if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
					{
						break;
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Handles binary + and - left to right over mdf_expr operands; each sum goes through
		/// MathEx.DecimalPlus instead of the plain + operator.
		/// </summary>
		private static double term()
		{
			double num = NumStringExpression.mdf_expr();
			if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
			{
				return num;
			}
			while ('+' == NumStringExpression.m_Src[NumStringExpression.m_Pos] || '-' == NumStringExpression.m_Src[NumStringExpression.m_Pos])
			{
				int pos = NumStringExpression.m_Pos;
				NumStringExpression.m_Pos++;
				if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
				{
					break;
				}
				double num2 = NumStringExpression.mdf_expr();
				if (NumStringExpression.m_Errors != NumStringExpression.Errors.SUCCESS)
				{
					return 0.0;
				}
				if ('+' == NumStringExpression.m_Src[pos])
				{
					num = MathEx.DecimalPlus(num, num2);
				}
				else
				{
					num = MathEx.DecimalPlus(num, -num2);
				}
				if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
				{
					break;
				}
			}
			return num;
		}

		/// <summary>
		/// Handles comparisons left to right, each giving 1.0 or 0.0. A chain compares that result
		/// with the next term, so "1&lt;2&lt;3" is 1&lt;3 = 1.
		/// </summary>
		private static double expression()
		{
			double num = NumStringExpression.term();
			while (NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
			{
				char c;
				// At the end of the text c is set to a space, which matches no second operator
				// character, so only a one-character operator is possible.
				if (!NumStringTools.IsPosOver(NumStringExpression.m_Src, NumStringExpression.m_Pos + 1))
				{
					c = NumStringExpression.m_Src[NumStringExpression.m_Pos + 1];
				}
				else
				{
					c = ' ';
				}
				char opFirst = NumStringExpression.m_Src[NumStringExpression.m_Pos];
				NumStringExpression.Operators operators = NumStringExpression.Operators.NON;
				// Two-character operators advance once here and once more below. A single '='
				// means equality like "==", and "<>", "><" and "!=" all mean not-equal. A lone '!'
				// is not an operator and ends the loop.
				if ('>' == opFirst)
				{
					if ('=' == c)
					{
						operators = NumStringExpression.Operators.FGE;
						NumStringExpression.m_Pos++;
					}
					else if ('<' == c)
					{
						operators = NumStringExpression.Operators.FNE;
						NumStringExpression.m_Pos++;
					}
					else
					{
						operators = NumStringExpression.Operators.FGT;
					}
				}
				else if ('<' == opFirst)
				{
					if ('=' == c)
					{
						operators = NumStringExpression.Operators.FLE;
						NumStringExpression.m_Pos++;
					}
					else if ('>' == c)
					{
						operators = NumStringExpression.Operators.FNE;
						NumStringExpression.m_Pos++;
					}
					else
					{
						operators = NumStringExpression.Operators.FLT;
					}
				}
				else if ('=' == opFirst)
				{
					if ('=' == c)
					{
						operators = NumStringExpression.Operators.FEQ;
						NumStringExpression.m_Pos++;
					}
					else
					{
						operators = NumStringExpression.Operators.FEQ;
					}
				}
				else if ('!' == opFirst && '=' == c)
				{
					operators = NumStringExpression.Operators.FNE;
					NumStringExpression.m_Pos++;
				}
				if (NumStringExpression.Operators.NON == operators)
				{
					break;
				}
				NumStringExpression.m_Pos++;
				double num2 = NumStringExpression.term();
				if (NumStringExpression.m_Errors != NumStringExpression.Errors.SUCCESS)
				{
					return 0.0;
				}
				Operators operators2 = operators;
				switch (operators2)
				{
				case NumStringExpression.Operators.FEQ:
					// Equality and inequality use a tolerance of 1e-08, while < and > are strict:
					// for 1 and 1.000000005 the difference of 5e-9 makes "=" give 1 and "<" also
					// give 1.
					num = ((Math.Abs(num - num2) <= 1e-08) ? 1.0 : 0.0);
					break;
				case NumStringExpression.Operators.FNE:
					num = ((Math.Abs(num - num2) <= 1e-08) ? 0.0 : 1.0);
					break;
				case NumStringExpression.Operators.FGT:
					num = ((num > num2) ? 1.0 : 0.0);
					break;
				case NumStringExpression.Operators.FLT:
					num = ((num < num2) ? 1.0 : 0.0);
					break;
				case NumStringExpression.Operators.FGE:
					// >= and <= shift the difference by the same tolerance, so 1 >= 1.000000005
					// gives 1 because 1 - 1.000000005 + 1e-08 = 5e-9 is not negative.
					num = ((num - num2 + 1e-08 >= 0.0) ? 1.0 : 0.0);
					break;
				case NumStringExpression.Operators.FLE:
					num = ((num - num2 - 1e-08 <= 0.0) ? 1.0 : 0.0);
					break;
				}
			}
			return num;
		}

		/// <summary>
		/// &amp; and | are single-character operators of equal precedence, applied left to right.
		/// Both sides are always evaluated, any nonzero value counts as true, and the result is 1.0
		/// or 0.0. A doubled "&amp;&amp;" leaves the second '&amp;' for factor, which reports
		/// SYNTAX.
		/// </summary>
		private static double logical_operators_expr()
		{
			double num = NumStringExpression.expression();
			while (NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
			{
				char c = NumStringExpression.m_Src[NumStringExpression.m_Pos];
				if ('&' != c && '|' != c)
				{
					break;
				}
				NumStringExpression.m_Pos++;
				if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
				{
					break;
				}
				double num2 = NumStringExpression.expression();
				if (NumStringExpression.m_Errors != NumStringExpression.Errors.SUCCESS)
				{
					return 0.0;
				}
				if ('&' == c)
				{
					num = ((0.0 != num && 0.0 != num2) ? 1.0 : 0.0);
				}
				else if ('|' == c)
				{
					num = ((0.0 != num || 0.0 != num2) ? 1.0 : 0.0);
				}
			}
			return num;
		}

		/// <summary>
		/// Evaluates "cond ? a : b", computing both branches before choosing one by whether cond is
		/// nonzero. Branches are parsed at the logical level, so a nested conditional needs
		/// parentheses.
		/// </summary>
		private static double ternary_expr()
		{
			double num = NumStringExpression.logical_operators_expr();
			if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
			{
				return num;
			}
			if ('?' == NumStringExpression.m_Src[NumStringExpression.m_Pos])
			{
				NumStringExpression.m_Pos++;
				double num2 = NumStringExpression.logical_operators_expr();
				if (!NumStringTools.StepSpace(NumStringExpression.m_Src, ref NumStringExpression.m_Pos))
				{
					return num;
				}
				if (':' != NumStringExpression.m_Src[NumStringExpression.m_Pos])
				{
					NumStringExpression.m_Errors = NumStringExpression.Errors.SYNTAX;
					num = 0.0;
				}
				else
				{
					NumStringExpression.m_Pos++;
					double num3 = NumStringExpression.logical_operators_expr();
					num = ((0.0 != num) ? num2 : num3);
				}
			}
			return num;
		}

		/// <summary>
		/// Names accepted by factor. Index i must equal the value of the matching Funcs member,
		/// because factor casts the matched index to Funcs.
		/// </summary>
		public static readonly string[] m_Funcs = new string[]
		{
			null,
			"abs",
			"acos",
			"asin",
			"atan",
			"atan2",
			"cos",
			"hypot",
			"pai",
			"sin",
			"sqrt",
			"tan",
			"floor",
			"ceil"
		};

		/// <summary>
		/// Current read position in m_Src, shared by all levels and advanced as tokens are
		/// consumed.
		/// </summary>
		private static int m_Pos = 0;

		/// <summary>
		/// First error of the current num_expr call. While it is set, factor returns 0.0 at once,
		/// and most operator loops return 0.0 after an operand fails.
		/// </summary>
		private static NumStringExpression.Errors m_Errors = NumStringExpression.Errors.SUCCESS;

		public enum Errors
		{
			SUCCESS,
			/// <summary>
			/// Error codes start at 1001, so SYNTAX is 1001 and UNDEF (unknown name) is 1002.
			/// </summary>
			SYNTAX = 1001,
			UNDEF
		}

		public enum Funcs
		{
			NON,
			FABS,
			FACOS,
			FASIN,
			FATAN,
			FATAN2,
			FCOS,
			FHYPOT,
			FPAI,
			FSIN,
			FSQRT,
			FTAN,
			FLOOR,
			FCEIL
		}

		public enum Operators
		{
			FEQ = 1,
			FNE,
			FGT,
			FLT,
			FGE,
			FLE,
			/// <summary>
			/// NON is -1 so that it stays apart from the real operators, which are numbered from 1.
			/// </summary>
			NON = -1
		}
	}
}
