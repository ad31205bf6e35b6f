/*
 * Compares survey station names in a natural order, so that numbers inside them sort by value. 分解
 * cuts a string into runs of digits, signs, dots and other characters as judged by 判定; 測点で並べ替え
 * narrows both strings with StringUtility.GetNarrowString, splits them and compares the runs pair
 * by pair until one pair differs, numerically where a run is a number and as text otherwise. A
 * string whose numeric run fails to parse sorts after one that parses. 昇順 set to false reverses
 * every outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Utils
{
    #region ソートユーティリティ
    /// <summary>
    /// ソートユーティリティ
    /// </summary>
    public class SortUtility
    {
        #region 判定結果の列挙体
        private enum 判定結果
        {
            数値,
            符号,
            文字,
            ドット,
        }
        #endregion

        #region 分解したデータの構造体
        private struct 分解したデータ
        {
            public string Value;
            public 判定結果 判定結果;
        }
        #endregion

        /// <summary>
        /// Full-width digits also pass char.IsDigit, since it accepts any Unicode decimal digit.
        /// </summary>
        private static 判定結果 判定(char ch)
        {
            if (ch == '.')
            {
                return 判定結果.ドット;
            }
            else if (char.IsDigit(ch) == true)
            {
                return 判定結果.数値;
            }
            else if ("+-".Contains(ch.ToString()))
            {
                return 判定結果.符号;
            }
            else
            {
                return 判定結果.文字;
            }
        }

        /// <summary>
        /// Trace for "No.12A": N and o form a text run, the dot joins it, 1 starts a new run, 2
        /// joins it, A starts another; the result is "No." (text), "12" (number), "A" (text). An
        /// empty string gives an empty list, and null comes back when a numeric run fails
        /// StringUtility.StringToDouble.
        /// </summary>
        private static List<分解したデータ> 分解(string value)
        {
            var 最初の1文字 = true;
            var 前の区分 = 判定結果.数値;
            var lstStmt = new List<分解したデータ>();

            var sb = "";
            for (int i = 0; i <= value.Length - 1; i++)
            {
                if (最初の1文字)
                {
                    sb += value[i];
                    前の区分 = 判定(value[i]);
                    最初の1文字 = false;
                }
                else
                {
                    // Two signs in a row never join, so "+-" gives the runs "+" and "-".
                    var 符号が連続する = ((前の区分 == 判定結果.符号) && (判定(value[i]) == 判定結果.符号));

                    // A dot always joins the current run, and any character after a sign or dot
                    // joins too, so "+12.5" stays one run.
                    if (((判定(value[i]) == 判定結果.ドット)
                        || (前の区分 == 判定結果.符号)
                        || (前の区分 == 判定結果.ドット)
                        || (前の区分 == 判定(value[i])))
                        && (符号が連続する == false))
                    {
                        sb += value[i];

                        // The run takes the class of the character after its sign, so "+12"
                        // becomes a number run; a dot between digits leaves the class as number.
                        if ((前の区分 == 判定結果.符号) || (前の区分 == 判定結果.ドット))
                        {
                            前の区分 = 判定(value[i]);
                        }
                        continue;
                    }

                    var stmt = new 分解したデータ();
                    stmt.Value = sb;
                    stmt.判定結果 = 前の区分;
                    double x;
                    if (stmt.判定結果 == 判定結果.数値 && !StringUtility.StringToDouble(sb, out x))
                    {
                        // 万が一、文字列だった場合すり抜ける
                        return null;
                    }
                    lstStmt.Add(stmt);

                    sb = value[i].ToString();
                    前の区分 = 判定(value[i]);
                }

            }

            if (sb != "")
            {
                var stmt = new 分解したデータ();
                stmt.Value = sb;
                // The last run is classed by the string's final character rather than by 前の区分, so
                // a trailing "1." is classed as a dot run and later compared as text.
                stmt.判定結果 = 判定(value[value.Length - 1]);
                double v;
                if (stmt.判定結果 == 判定結果.数値 && !StringUtility.StringToDouble(sb, out v))
                {
                    return null;
                }
                lstStmt.Add(stmt);
            }

            return lstStmt;
        }

        /// <summary>
        /// 測点で並べ替える
        /// </summary>
        public static int 測点で並べ替え(string AValue1, string AValue2, bool 昇順 = true)
        {
            // An empty string skips splitting and uses culture-aware string.Compare, under which
            // the empty string comes first.
            if (AValue1 == "" || AValue2 == "")
            {
                return 昇順 ? string.Compare(AValue1, AValue2) : -string.Compare(AValue1, AValue2);
            }

            var 対象A = new List<分解したデータ>();
            var 対象B = new List<分解したデータ>();
            対象A = 分解(StringUtility.GetNarrowString(AValue1));
            対象B = 分解(StringUtility.GetNarrowString(AValue2));

            // In ascending order a string that failed to split sorts after one that split; if both
            // failed, the original strings are compared as text.
            if (対象A == null || 対象B == null)
            {
                int i;
                if (対象A == null && 対象B == null)
                {
                    i = string.Compare(AValue1, AValue2);
                }
                else if (対象A == null)
                {
                    i = 1;
                }
                else
                {
                    i = -1;
                }
                if (昇順 == false) return i * -1;
                return i;
            }

            int result = 0;
            // Indexes past the shorter list are caught by the two checks below before any list is
            // read.
            for (int i = 0; i <= Math.Max(対象A.Count - 1, 対象B.Count - 1); i++)
            {
                // When A has run out, B's extra run is compared with 0 if numeric; otherwise the
                // longer string sorts later, so "No.12" precedes "No.12A".
                if (i == 対象A.Count)
                {
                    var vd = 対象B[i];
                    if (vd.判定結果 == 判定結果.数値)
                    {
                        double 数値 = Convert.ToDouble(vd.Value);
                        return 昇順 ? MathEx.CompareDbl(0, 数値, 8) : -MathEx.CompareDbl(0, 数値, 8);
                    }
                    return 昇順 ? -1 : 1;
                }
                if (i == 対象B.Count)
                {
                    var vd = 対象A[i];
                    if (vd.判定結果 == 判定結果.数値)
                    {
                        double 数値 = Convert.ToDouble(vd.Value);
                        return 昇順 ? MathEx.CompareDbl(数値, 0, 8) : -MathEx.CompareDbl(数値, 0, 8);
                    }
                    return 昇順 ? 1 : -1;
                }

                var データA = 対象A[i];
                var データB = 対象B[i];
                // Equal values such as "01" and "1" are then ordered as text so they do not tie.
                if (データA.判定結果 == 判定結果.数値 && データB.判定結果 == 判定結果.数値)
                {
                    double 数値A = Convert.ToDouble(対象A[i].Value);
                    double 数値B = Convert.ToDouble(対象B[i].Value);
                    result = MathEx.CompareDbl(数値A, 数値B, 8);

                    // 数値同士で同じ値になる場合、文字列として比較する
                    if (result == 0)
                    {
                        result = string.Compare(データA.Value, データB.Value);
                    }
                }
                else if (データA.判定結果 == 判定結果.数値)
                {
                    double 数値 = Convert.ToDouble(データA.Value);
                    result = MathEx.CompareDbl(数値, 0, 8);
                }
                else if (データB.判定結果 == 判定結果.数値)
                {
                    double 数値 = Convert.ToDouble(データB.Value);
                    result = MathEx.CompareDbl(0, 数値, 8);
                }
                else
                {
                    var a = データA.Value;
                    var b = データB.Value;
                    // Of two text runs, one starting with + or - sorts after one that does not; if
                    // both start with a sign they are compared as text.
                    if ((判定(a[0]) == 判定結果.符号) && (判定(b[0]) == 判定結果.符号))
                    {
                        // 両方符号付きだった場合、そのまま文字列として比較
                        result = string.Compare(a, b);
                    }
                    else
                    {
                        // どちらかが符号付きだったら、符号つきの方を大きいとする
                        if (判定(a[0]) == 判定結果.符号) return 昇順 ? 1 : -1;
                        if (判定(b[0]) == 判定結果.符号) return 昇順 ? -1 : 1;
                    }
                    result = string.Compare(a, b);
                }

                // 0以外で決定する
                if (result != 0) return 昇順 ? result : -result;
            }

            // 0で終了
            return result;
        }
    }
    #endregion
}
