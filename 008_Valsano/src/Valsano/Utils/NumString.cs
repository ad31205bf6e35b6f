/*
 * Holds a numeric value as text together with formatting settings. SetNum(double) renders through
 * DoubleToString using the current settings, and GetDouble/GetInt parse the text back with
 * NumStringExpression.num_expr, reporting the outcome as an Errors value. The static DMS helpers
 * split degrees with MathEx.DecodeAngle60, carry any seconds that round to 60, and use NumString
 * instances to format each part. Because formatting reads the fields at call time, SetDoubleFormat
 * must come before SetNum(double) to take effect.
 */
using System;

namespace Valsano.Utils
{
    /// <summary>
    /// 文字数表現のクラス
    /// </summary>
    public class NumString
    {
        #region ● 変数
        /// <summary>
        /// m_nFigureLimit is the maximum number of decimals shown, m_nFigureABS is how many of
        /// those are always printed, and m_nColumn, when positive, is the character position the
        /// decimal point is padded to.
        /// </summary>
        private string m_sStr = "";		//文字列
        private int m_nFigureLimit = 3;	//最大表示桁数
        private int m_nFigureABS = 0;	//表示桁数(ABS)
        private int m_nColumn = 0;		//表示桁数(全体)
        private bool m_bComma = false;		//カンマ区切り表示
        #endregion

        #region ● メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NumString()
        {
            //変数はインスタンス宣言で初期化済み
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nFigureLimit"></param>
        /// <param name="nFigureAbs"></param>
        /// <param name="nColumn"></param>
        /// <param name="bComma"></param>
        public NumString(int nFigureLimit, int nFigureAbs, int nColumn, bool bComma)
            : this()
        {
            SetDoubleFormat(nFigureLimit, nFigureAbs, nColumn, bComma);
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sSrc"></param>
        public NumString(string sSrc) : this()
        {
            // string.Copy throws ArgumentNullException for a null source.
            m_sStr = string.Copy(sSrc);
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="obj"></param>
        public NumString(NumString obj)
            : this(obj.m_sStr)
        {
            // Copies the text through the chained constructor and then all four format settings.
            SetDoubleFormat(obj.m_nFigureLimit, obj.m_nFigureABS, obj.m_nColumn, obj.m_bComma);
        }
        /// <summary>
        /// 変換方法指定
        /// </summary>
        /// <param name="nFigureLimit"></param>
        /// <param name="nFigureABS"></param>
        /// <param name="nColumn"></param>
        /// <param name="bComma"></param>
        public void SetDoubleFormat(int nFigureLimit, int nFigureABS, int nColumn, bool bComma)
        {
            m_nFigureLimit = nFigureLimit;
            m_nFigureABS = nFigureABS;
            m_nColumn = nColumn;
            m_bComma = bComma;
        }
        /// <summary>
        /// 変換方式取得
        /// </summary>
        /// <param name="rFigureLimit"></param>
        /// <param name="rFigureABS"></param>
        /// <param name="rColumn"></param>
        /// <param name="rComma"></param>
        public void GetDoubleFormat(out int rFigureLimit, out int rFigureABS, out int rColumn, out bool rComma)
        {
            rFigureLimit = m_nFigureLimit;
            rFigureABS = m_nFigureABS;
            rColumn = m_nColumn;
            rComma = m_bComma;
        }
        /// <summary>
        /// 文字列で取得
        /// </summary>
        /// <param name="sSrc"></param>
        public void SetStr(string sSrc)
        {
            m_sStr = sSrc;
        }
        /// <summary>
        /// 文字列取得
        /// </summary>
        /// <returns></returns>
        public string GetStr()
        {
            return m_sStr;
        }
        /// <summary>
        /// int型で取得
        /// </summary>
        /// <param name="nInt"></param>
        public void SetNum(int nInt)
        {
            // Integers use plain ToString and ignore the decimal, column and comma settings.
            m_sStr = nInt.ToString();
        }
        /// <summary>
        /// double型で取得
        /// </summary>
        /// <param name="dDouble"></param>
        public void SetNum(double dDouble)
        {
            DoubleToString(dDouble, out m_sStr);
        }
        /// <summary>
        /// int型で取得
        /// </summary>
        /// <returns></returns>
        public int GetInt()
        {
            // The cast truncates toward zero, so "12.7" gives 12 and "-12.7" gives -12.
            return (int)GetDouble();
        }
        /// <summary>
        /// int型で取得
        /// </summary>
        /// <param name="rErr"></param>
        /// <returns></returns>
        public int GetInt(out NumStringExpression.Errors rErr)
        {
            return (int)GetDouble(out rErr);
        }
        /// <summary>
        /// double型で取得
        /// </summary>
        /// <returns></returns>
        public double GetDouble()
        {
            NumStringExpression.Errors rErr = new NumStringExpression.Errors();
            // The parse status is discarded, so a failed parse cannot be told apart from a real
            // value here.
            return GetDouble(out rErr);
        }
        /// <summary>
        /// double型で取得
        /// </summary>
        /// <param name="rErr"></param>
        /// <returns></returns>
        public double GetDouble(out NumStringExpression.Errors rErr)
        {
            int nPtr = 0;
            double dDouble = 0;
            // Parsing starts at index 0; the result is whatever num_expr leaves in dDouble, which
            // starts at 0.
            rErr = NumStringExpression.num_expr(m_sStr, ref nPtr, ref dDouble);
            return dDouble;
        }
        /// <summary>
        /// DMS60進数文字列格納
        /// </summary>
        /// <param name="dAngle"></param>
        /// <param name="nFigure"></param>
        /// <param name="nDisp"></param>
        /// <param name="bIn360Deg"></param>
        /// <param name="sDegMark"></param>
        /// <param name="sMinMark"></param>
        /// <param name="sSecMark"></param>
        /// <returns></returns>
        public static string DoubleToString60(double dAngle, int nFigure, int nDisp, bool bIn360Deg, string sDegMark, string sMinMark, string sSecMark)
        {
            string sDegStr;
            string sMinStr;
            string sSecStr;
            DecodeAngleDMSString(dAngle, nFigure, nDisp, bIn360Deg, out sDegStr, out sMinStr, out sSecStr);
            // Parts are joined as degrees, degree mark, minutes, minute mark, seconds, second
            // mark; any minus sign appears only on the degree part.
            return sDegStr + sDegMark + sMinStr + sMinMark + sSecStr + sSecMark;
        }
        /// <summary>
        /// 角度文字列分解
        /// </summary>
        /// <param name="dAngle"></param>
        /// <param name="nFigure"></param>
        /// <param name="nDisp"></param>
        /// <param name="bIn360Deg"></param>
        /// <param name="rDegStr"></param>
        /// <param name="rMinStr"></param>
        /// <param name="rSecStr"></param>
        public static void DecodeAngleDMSString(double dAngle, int nFigure, int nDisp, bool bIn360Deg, out string rDegStr, out string rMinStr, out string rSecStr)
        {
            int nDAngle;
            int nMAngle;
            double dSAngle;
            MathEx.DecodeAngle60(dAngle, out nDAngle, out nMAngle, out dSAngle);

            // Seconds are rounded to the display precision before the carry test, because
            // formatting could otherwise show "60". For example, 59.9996″ with nFigure = 3 rounds
            // to 60.000, so seconds become 0 and minutes go up by 1, and 60 minutes then carry
            // into degrees.
            double dHoge_dSAngle = Math.Round(dSAngle, nFigure);
            if (60.0 == Math.Abs(dHoge_dSAngle))
            {
                dSAngle = 0.0;
                nMAngle += (0.0 < dHoge_dSAngle ? 1 : -1);
                if (60 == Math.Abs(nMAngle))
                {
                    nMAngle = 0;
                    nDAngle += (0.0 < dHoge_dSAngle ? 1 : -1);
                }
            }

            // C# % keeps the sign of the left operand, so 370 becomes 10 and -370 becomes -10.
            if (bIn360Deg) nDAngle %= 360;

            NumString vDegStr = new NumString();
            NumString vMinStr = new NumString();
            // Only the seconds part gets decimal formatting: at most nFigure decimals, nDisp of
            // them always shown, no padding and no commas. Degrees and minutes are ints and print
            // plainly.
            NumString vSecStr = new NumString(nFigure, nDisp, 0, false);

            vDegStr.SetNum(Math.Abs(nDAngle));
            vMinStr.SetNum(Math.Abs(nMAngle));
            vSecStr.SetNum(Math.Abs(dSAngle));
            // Every part is printed as an absolute value, and one "-" goes on the degrees whenever
            // any part is negative. For example, -0.5° decodes to 0°, -30′, giving "-0" and "30".
            if (0 <= nDAngle && 0 <= nMAngle && 0.0 <= Math.Round(dSAngle, nFigure))
            {
                rDegStr = vDegStr.GetStr();
            }
            else
            {
                rDegStr = "-" + vDegStr.GetStr();
            }
            rMinStr = vMinStr.GetStr();
            rSecStr = vSecStr.GetStr();
        }
        /// <summary>
        /// double→文字列に変換
        /// </summary>
        /// <param name="dDouble"></param>
        /// <param name="rStr"></param>
        protected void DoubleToString(double dDouble, out string rStr)
        {
            // フォーマットの作成
            string format = m_bComma ? "#,##0." : "#0.";
            // Each decimal place up to the limit gets a '0' while fewer than m_nFigureABS have
            // been placed, then '#'. With limit 3 and ABS 1 the pattern is "#0.0##": 2 prints
            // "2.0", 1.5 prints "1.5" and 1.23456 prints "1.235"; with commas, 12345.6 prints
            // "12,345.6".
            for (int i = 0; i < m_nFigureLimit; i++)
            {
                format += (i < m_nFigureABS) ? "0" : "#";
            }

            rStr = dDouble.ToString(format);

            if (0 < m_nColumn)
            {
                //--小数点までの位置を求める
                int nPeriod = rStr.IndexOf('.');

                // IndexOf returns -1 when there is no decimal point, and then the end of the
                // string is used as the alignment point.
                if (nPeriod <= 0) nPeriod = rStr.Length;

                int nBlank = m_nColumn - nPeriod;
                if (0 < nBlank)
                {
                    // Pads on the left so that the decimal point lands at column m_nColumn. For
                    // example, a column of 6 and "12.5" give nPeriod = 2, so 4 spaces are added: "
                    // 12.5". A minus sign counts toward the width, and text already wider than the
                    // column is left as it is.
                    rStr = rStr.PadLeft(nBlank + rStr.Length);
                }
            }
        }
        #endregion
    }
}
